/*
 * Runs a text adventure on a console screen, driven by timed messages and typed keywords. The int
 * messageProgress is the state machine. Coroutines queue lines at offsets that all count from the
 * moment they start, and the final line of each prompt raises the counter to an odd value.
 * ProcessMessage acts only on those odd values, so input typed while lines are still appearing is
 * ignored. currentScreen picks the menu branch while the counter is 2. ChangeScreens queues each
 * screen's narration, and the Success screen sets the completion flag and hands over to the soul
 * dialogue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PITextBasedScreen : ConsoleScreen
{
    private enum TextScreen
    {
        Intro,
        Start,
        Options,
        Credits,
        Loading,
        Game,
        Success
    }

	[SerializeField]
	private TextMeshField textField;

	private TextScreen currentScreen;

	/// <summary>
	/// The values come in pairs. An odd value waits for an answer. Answering raises it to the next
	/// even value, which no case handles. The delayed prompt then raises it to the next odd value.
	/// For example, a jump at 3 goes to 4, and 6 seconds later the prompt makes it 5.
	/// </summary>
	private int messageProgress;
	/// <summary>
	/// Cleared only by PreventInputForPeriod while a menu is being described. If two periods
	/// overlap, the first one to finish turns input back on.
	/// </summary>
	private bool acceptInput = true;

	protected override void Start()
	{
		base.Start();

		// All five coroutines start together, so the delays are absolute times after Start, not
		// gaps between lines. The last one moves messageProgress from 0 to 1.
		StartCoroutine(DelayMessage("--> BLACKNESS.", 1f));
		StartCoroutine(DelayMessage("--> A SHIMMER OF LIGHT.", 3f));
		StartCoroutine(DelayMessage("--> A BOLD STAR IS EMBLAZONED ON THE DUSTY SCREEN.", 5f));
		StartCoroutine(DelayMessage("--> 'SYSTEMTECH INCORPORATED' IT SAYS.", 8f));
		StartCoroutine(DelayMessage("--> <CONTINUE>?", 10f, true));
	}

	IEnumerator PreventInputForPeriod(float period)
	{
		acceptInput = false;

		// Hiding the text field while input is blocked means the player has no place to type until
		// the wait ends.
		textField.gameObject.SetActive(false);

		yield return new WaitForSeconds(period);

		textField.gameObject.SetActive(true);
		acceptInput = true;
	}

	/// <summary>
	/// Queues a line after a delay, or at once when PIDebug.SkipCommandPressed() returns true. If
	/// incrementProgress is set, it raises messageProgress at the moment the line appears, which
	/// opens the next answer state.
	/// </summary>
	IEnumerator DelayMessage(string message, float delay, bool incrementProgress = false)
	{
		if (!PIDebug.SkipCommandPressed())
		{
			yield return new WaitForSeconds(delay);
		}

		messageQueue.Add(message);
		if (incrementProgress)
		{
			messageProgress++;
		}
	}

	IEnumerator ChangeScreensAfterDelay(TextScreen screen, float delay)
	{
		yield return new WaitForSeconds(delay);

		ChangeScreens(screen);
	}

	public override void ProcessMessage(string message)
	{
		if (!acceptInput)
			return;

		// State 0 matches no case, so any input before the intro's last line appears is dropped.
		switch (messageProgress)
		{
		// Menu after screen transition
		case 1:
			// Any text at all moves the intro on. It goes to 2 at once, so a second entry does not
			// start the menu twice.
			messageProgress++;
			StartCoroutine(DelayMessage("--> AN ATTRACTIVE MENU APPEARS.", 1f));
			StartCoroutine(DelayMessage("--> TWO BEAUTIFUL PONIES ACCOMPANY THE TEXT: 'PONY ISLAND'", 3f));
			StartCoroutine(ChangeScreensAfterDelay(TextScreen.Start, 3f));
			break;

		// Main Menu
		case 2:
			switch (currentScreen)
			{
				// Start menu
				case TextScreen.Start:
					// Matching is by substring, so a word such as "restart" also counts as
					// "start".
					if (CheckForKeywords(message, "start", "game"))
					{
						// The Start-menu option only loads the game once the Options screen's
						// "fix" or "menu" keyword has set this flag. Until then it prints an
						// error.
						if (GameManager.progressFlags["textBasedMenuFixed"])
						{
							ChangeScreens(TextScreen.Loading);
						}
						else
						{
							StartCoroutine(DelayMessage("<ERROR>", 0f));
						}
					}
					else if (CheckForKeywords(message, "options"))
					{
						ChangeScreens(TextScreen.Options);
					}
					else if (CheckForKeywords(message, "credits"))
					{
						ChangeScreens(TextScreen.Credits);
					}
					break;

				// Options menu
				case TextScreen.Options:
					// These checks run in order and the first match wins. Keywords for the same
					// option therefore only reach a later branch if no earlier list matches.
					if (CheckForKeywords(message, "snowman", "cheerful", "facade", "1010011010"))
					{
						StartCoroutine(DelayMessage("<ERROR>", 0f));
					}
					else if (CheckForKeywords(message, "aliasing", "advanced", "physics", "app", "obscure"))
					{
						StartCoroutine(DelayMessage("YOU CLICK THE OPTION... IT BEEPS BUT NOTHING HAPPENS.", 0f));
					}
					else if (CheckForKeywords(message, "ticket"))
					{
						TicketManager.instance.CheckFindTicket(17);
					}
					else if (CheckForKeywords(message, "fix", "menu"))
					{
						StartCoroutine(DelayMessage("YOU CLICK THE OPTION AND IT BEEPS. BUT WHAT DID IT DO?", 0f));
						GameManager.progressFlags["textBasedMenuFixed"] = true;
					}
					else if (CheckForKeywords(message, "back"))
					{
						ChangeScreens(TextScreen.Start);
					}
					break;
			}
			break;

		// Game question 1
		case 3:
			if (CheckForKeywords(message, "nothing", "shoot"))
			{
				RestartToMainMenu("--> YOU RUN INTO THE GATE. THE SPLINTERS DIG INTO YOUR SHINS AND YOU REGRET LEAVING THE STABLE. EVERYTHING GOES BLACK.");
			}
			else if (CheckForKeywords(message, "jump"))
			{
				// Raises the state to the even waiting value 4. The third queued line raises it to
				// 5 after 6 seconds, and case 5 then handles the next answer.
				messageProgress++;
				StartCoroutine(DelayMessage("--> YOU LEAP MAJESTICALLY OVER THE GATE...", 0f));
				StartCoroutine(DelayMessage("--> BUT ANOTHER GATE APPROACHES!", 3f));
				StartCoroutine(DelayMessage("--> DO YOU <JUMP>, <SHOOT>, OR <DO NOTHING>?", 6f, true));
			}
			break;

		// Game question 2
		case 5:
			if (CheckForKeywords(message, "nothing", "shoot"))
			{
				RestartToMainMenu("--> YOU RUN INTO THE GATE. THE SPLINTERS DIG INTO YOUR SHINS AND YOU REGRET LEAVING THE STABLE. EVERYTHING GOES BLACK.");
			}
			else if (CheckForKeywords(message, "jump"))
			{
				messageProgress++;
				StartCoroutine(DelayMessage("--> YOU CLEAR THE GATE AND LAND RUNNING.", 0f));
				StartCoroutine(DelayMessage("--> BUT NOW AN ENEMY APPROACHES.", 3f));
				StartCoroutine(DelayMessage("--> DO YOU <JUMP>, <SHOOT>, OR <DO NOTHING>?", 6f, true));
			}
			break;

		// Game question 3
		case 7:
			if (CheckForKeywords(message, "nothing", "jump"))
			{
				RestartToMainMenu("--> THE ENEMY FLIES INTO YOU, KILLING ITSELF IN THE PROCESS. EVERYTHING GOES BLACK.");
			}
			else if (CheckForKeywords(message, "shoot"))
			{
				messageProgress++;
				StartCoroutine(DelayMessage("--> LASERS POUR FROM YOUR MOUTH AND FIRE AT THE ENEMY, OBLITERATING IT.", 0f));
				StartCoroutine(DelayMessage("--> ANOTHER GATE APPEARS.", 4f));
				StartCoroutine(DelayMessage("--> IT LOOKS LIKE IT MIGHT BE A LITTLE TOO FAR AWAY.", 6f));
				StartCoroutine(DelayMessage("--> DO YOU <JUMP>, <SHOOT>, OR <DO NOTHING>?", 9f, true));
			}
			break;

		// Game question 4
		case 9:
			if (CheckForKeywords(message, "jump"))
			{
				RestartToMainMenu("--> YOU JUMP, BUT TOO EARLY. REGRET FLOODS YOUR BRAIN AS YOU LAND RIGHT BEFORE THE GATE. EVERYTHING GOES BLACK.");
			}
			else if (CheckForKeywords(message, "do nothing", "shoot"))
			{
				messageProgress++;
				StartCoroutine(DelayMessage("--> YOU ALLOW THE GATE TO GET CLOSER.", 0f));
				StartCoroutine(DelayMessage("--> IT LOOKS JUMPABLE NOW.", 3f));
				StartCoroutine(DelayMessage("--> DO YOU <JUMP>, <SHOOT>, OR <DO NOTHING>?", 6f, true));
			}
			break;

		// Game question 5
		case 11:
			if (CheckForKeywords(message, "nothing", "shoot"))
			{
				RestartToMainMenu("--> YOU RUN INTO THE GATE. THE SPLINTERS DIG INTO YOUR SHINS AND YOU REGRET LEAVING THE STABLE. EVERYTHING GOES BLACK.");
			}
			else if (CheckForKeywords(message, "jump"))
			{
				messageProgress++;
				StartCoroutine(DelayMessage("--> YOU JUMP OVER IT AND FEEL SMART FOR WAITING.", 0f));
				StartCoroutine(DelayMessage("--> A TALL SHIMMERING FLAGPOST APPROACHES.", 3f));
				StartCoroutine(DelayMessage("--> DO YOU <JUMP>, <SHOOT>, OR <DO NOTHING>?", 6f, true));
			}
			break;

		// Game question 6
		case 13:
			// Every listed answer leads to the same ending. The state goes to 14, then the third
			// line makes it 15, which no case handles, so input is ignored from then on.
			if (CheckForKeywords(message, "nothing", "shoot", "jump"))
			{
				messageProgress++;
				StartCoroutine(DelayMessage("--> DIDN'T MATTER.", 0f));
				StartCoroutine(DelayMessage("--> YOUR NECK BREAKS WHEN IT IMPACTS THE FLAGPOST.", 3f));
				StartCoroutine(DelayMessage("--> IT'S OK, YOU ARE NO LONGER THAT PONY.", 6f, true));
				// The Success screen starts 6 seconds later, at the same moment as the last line.
				StartCoroutine(ChangeScreensAfterDelay(TextScreen.Success, 6f));
			}
			break;
		}
	}

	/// <summary>
	/// Used for wrong answers. It sets the state straight to 2, where the Start menu branch takes
	/// the next answer, and it replays the menu description through ChangeScreens.
	/// </summary>
	void RestartToMainMenu(string message)
	{
		StartCoroutine(DelayMessage(message, 0f));

		ChangeScreens(TextScreen.Start);
		messageProgress = 2;
	}

	void ChangeScreens(TextScreen screen)
	{
		// currentScreen is set before the narration, so input is already sorted into the new menu
		// as soon as it is accepted.
		currentScreen = screen;

		switch (screen)
		{
		case TextScreen.Start:
			// Input stays blocked for 7 seconds, but the last menu line arrives at 9 seconds.
			StartCoroutine(PreventInputForPeriod(7f));
			StartCoroutine(DelayMessage("--> THE MENU BUTTONS HOLD SUCH PROMISE.", 3f));
			StartCoroutine(DelayMessage("--> <START GAME> SAYS ONE.", 5f));
			StartCoroutine(DelayMessage("--> <OPTIONS> SAYS ANOTHER.", 7f));
			StartCoroutine(DelayMessage("--> <CREDITS> SAYS THE LAST.", 9f));
			break;

		case TextScreen.Options:
			// Most options share the same 2-second delay and start at the same moment, so they
			// appear together. Input reopens only after 12 seconds.
			StartCoroutine(PreventInputForPeriod(12f));
			StartCoroutine(DelayMessage("--> A VAST ARRAY OF OPTIONS ARE DISPLAYED BEFORE YOU.", 0f));
			StartCoroutine(DelayMessage("--> <ANTI-ALIASING>", 2f));
			StartCoroutine(DelayMessage("--> <CHEERFUL FACADE>", 2f));
			StartCoroutine(DelayMessage("--> <ADVANCED RNG>", 2f));
			StartCoroutine(DelayMessage("--> <FREE TICKET>", 2f));
			StartCoroutine(DelayMessage("--> <PONY PHYSICS>", 2f));
			StartCoroutine(DelayMessage("--> <FIX START MENU>", 2f));
			StartCoroutine(DelayMessage("--> <IN-APP PURCHASES>", 2f));
			StartCoroutine(DelayMessage("--> <1010011010>", 2f));
			StartCoroutine(DelayMessage("--> <OBSCURE OPTIONS>", 2f));
			StartCoroutine(DelayMessage("--> <*SNOWMAN*>", 3f));
			StartCoroutine(DelayMessage("--> AND A <BACK> BUTTON TO LEAVE.", 3f));
			break;

		case TextScreen.Credits:
			StartCoroutine(DelayMessage("--> AS THE CREDITS FLY BY YOU ARE FILLED WITH AWE.", 0f));
			StartCoroutine(DelayMessage("--> ONE NAME STANDS OUT AMONG THE REST...", 3f));
			StartCoroutine(DelayMessage("--> YOU RETURN TO THE MAIN MENU WITH A NEWFOUND APPRECIATION FOR DEVELOPERS.", 6f));
			// Returns to the Start menu after 6 seconds without changing messageProgress.
			StartCoroutine(ChangeScreensAfterDelay(TextScreen.Start, 6f));
			break;

		case TextScreen.Loading:
			StartCoroutine(DelayMessage("--> A LOADING SCREEN APPEARS.", 0f));
			StartCoroutine(DelayMessage("--> LUCKILY, IT IS A WELL PROGRAMMED LOADING SCREEN.", 3f));
			StartCoroutine(DelayMessage("--> IT LOADS VERY QUICKLY", 6f));
			StartCoroutine(DelayMessage("--> VERY QUICKLY", 9f));
			// The Game screen's last prompt raises the state from 2 to 3, the first question.
			StartCoroutine(ChangeScreensAfterDelay(TextScreen.Game, 9f));
			break;

		case TextScreen.Game:
			StartCoroutine(DelayMessage("--> THE GAME IS LOADED AND YOU ARE A PONY.", 0f));
			StartCoroutine(DelayMessage("--> A BEAUTIFUL SUN SETS OVER SOME PERFECT GREEN HILLS.", 3f));
			StartCoroutine(DelayMessage("--> YOU FEEL THE WIND THROUGH YOUR MANE AS YOU GALLOP ACROSS THE GRASSY VALLEY.", 6f));
			StartCoroutine(DelayMessage("--> HARK! A WOODEN GATE APPROACHES!", 10f));
			StartCoroutine(DelayMessage("--> DO YOU <JUMP>, <SHOOT>, OR <DO NOTHING>?", 12f, true));
			break;

		case TextScreen.Success:
			StartCoroutine(DelayMessage("--> AN EXPLOSION OF CONFETTI ANNOUNCES YOUR SUCCESS.", 1f));
			StartCoroutine(DelayMessage("--> YOU GAIN 9 MILLION EXPERIENCE AND REACH LEVEL 1000.", 4f));
			StartCoroutine(DelayMessage("--> SURRENDER YOUR SOUL NOW TO ENABLE GRAPHICS.", 7f));

			// The flag is set as soon as this screen starts, not when its messages finish.
			GameManager.progressFlags["textBasedComplete"] = true;

			// WaitThenSoulDialogue waits 8 seconds, one second after the 7-second line, before it
			// calls the shared SoulDialogueObject.
			StartCoroutine(WaitThenSoulDialogue());
			break;
		}
	}

	IEnumerator WaitThenSoulDialogue()
	{
		yield return new WaitForSeconds(8f);

		SoulDialogueObject.instance.Activate();
	}

	/// <summary>
	/// Returns true on the first keyword found as a substring of the lowercased message. Only the
	/// message is lowercased, so keywords must be written in lowercase. An empty keyword list
	/// returns false.
	/// </summary>
	bool CheckForKeywords(string message, params string[] keywords)
	{
		for (int i = 0; i < keywords.Length; i++)
		{
			if (message.ToLower().Contains(keywords[i]))
			{
				return true;
			}
		}

		return false;
	}
}
