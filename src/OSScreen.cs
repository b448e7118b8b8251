/*
 * Drives a scripted chat scene with two chat windows. Start seeds both windows with messages and
 * hides them. ProcessMessage advances a per-window progress counter for each accepted player
 * message and queues timed replies through AddMessageDelayed. Each window has an input gate:
 * ProcessMessage closes it on accepting a message, and only a reply queued with finishSegment
 * reopens it. The final satan step forces the cursor toward the pony icon. Update waits for the
 * cursor to arrive, then runs ExitSequence, which flashes the screen and switches scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OSScreen : MonoBehaviour
{
	/// <summary>
	/// This prefix is used where a reply is built by concatenation; the literal messages repeat the
	/// same text inline.
	/// </summary>
	private const string soulName = "<h0peles$0uL> ";

	private const string satanName = "<1U©iF#r> ";

	private const string RED = "";

	private const string END_COLOR = "";

	public static OSScreen instance;

	public OSWindow soulChat;

	public OSWindow satanChat;

	public BoxCollider2D ponyIcon;

	public GameObject gameWindow;

	/// <summary>
	/// Set only after the cursor has been sent toward the pony icon; until then Update does
	/// nothing.
	/// </summary>
	private bool forcingCursor;

	/// <summary>
	/// Number of accepted soul-window messages; each value selects the next case in ProcessMessage.
	/// </summary>
	private int soulProgress;

	private int satanProgress;

	/// <summary>
	/// Makes sure the reply to "father" is sent at most once.
	/// </summary>
	private bool fatherResponseSent;

	/// <summary>
	/// Input gates, one per window: true means the next player message is accepted. Both start open
	/// so the first message is handled.
	/// </summary>
	private bool processInputSoul = true;

	private bool processInputSatan = true;

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		// Tests the custom cursor's position rather than the mouse, because the cursor is being
		// moved by ForceToPosition.
		if (!PauseMenu.paused && forcingCursor && ponyIcon.OverlapPoint(Cursor.instance.transform.position))
		{
			StartCoroutine(ExitSequence());
			// Disabling the component stops Update, so ExitSequence is started only once; a
			// coroutine already started on a disabled component keeps running.
			enabled = false;
		}
	}

	private void OnButtonPress(GameObject button)
	{
		if (button.name == "Shortcut_Chat_Soul")
		{
			button.GetComponent<BoxCollider2D>().enabled = false;
		}
	}

	/// <summary>
	/// Timeline after the cursor arrives: click and glitch at 2 s; flashes at 2.5 s and 3 s; both
	/// cameras hidden from 3 s to 4 s; game window shown at 4 s; a last flash at 5 s; scene switch
	/// at 5.15 s.
	/// </summary>
	private IEnumerator ExitSequence()
	{
		yield return new WaitForSeconds(2f);
		Cursor.instance.Click();
		ScreenEffects.instance.Glitch(1f, true);
		yield return new WaitForSeconds(0.5f);
		AudioController.Instance.PlaySound("bootup");
		ScreenEffects.instance.Flash();
		yield return new WaitForSeconds(0.5f);
		ScreenEffects.instance.Flash();
		// Both cameras are found while still active, since GameObject.Find does not return
		// inactive objects; the kept references are used to turn them back on.
		GameObject screenCamera = GameObject.Find("ScreenCamera");
		GameObject backCamera = GameObject.Find("BackCamera");
		screenCamera.SetActive(false);
		backCamera.SetActive(false);
		yield return new WaitForSeconds(1f);
		ScreenEffects.instance.Flash();
		screenCamera.SetActive(true);
		backCamera.SetActive(true);
		gameWindow.SetActive(true);
		yield return new WaitForSeconds(1f);
		ScreenEffects.instance.Flash();
		yield return new WaitForSeconds(0.15f);
		// The cursor is released before the scene switch.
		Cursor.instance.StopForcing();
		SaveManager.DoSceneSwitch("game_PART2");
	}

	private void Start()
	{
		// The walkthrough window is looked up by name while still active, filled with its text,
		// then hidden.
		GameObject walkthroughWindow = GameObject.Find("Window_Walkthrough");
		walkthroughWindow.GetComponentInChildren<ChatBox>().AddMessage(GameStrings.GetString(GameStrings.GStrings.Part1Walkthrough));
		walkthroughWindow.SetActive(false);
		ChatBox satanChatBox = satanChat.GetComponentInChildren<ChatBox>();
		satanChatBox.AddMessage("<1U©iF#r> Hello again");
		ChatBox soulChatBox = soulChat.GetComponentInChildren<ChatBox>();
		// The soul window's backlog is added now, so the history is already there when the window
		// is first shown.
		soulChatBox.AddMessage("<h0peles$0uL> Hello?");
		soulChatBox.AddMessage("<h0peles$0uL> Hello?");
		soulChatBox.AddMessage("<h0peles$0uL> Are you there?");
		soulChatBox.AddMessage("<h0peles$0uL> Can you see these messages?");
		soulChatBox.AddMessage("<h0peles$0uL> Please respond to me.");
		soulChatBox.AddMessage("<h0peles$0uL> Do you speak english?");
		soulChatBox.AddMessage("<h0peles$0uL> ...");
		soulChatBox.AddMessage("<h0peles$0uL> You must be seeing these, but you just don't care. And why would you?");
		soulChatBox.AddMessage("<h0peles$0uL> RESPOND YOU BASTARD.");
		soulChatBox.AddMessage("<h0peles$0uL> I'm sorry, you don't deserve that.");
		soulChatBox.AddMessage("<h0peles$0uL> Unless you have been reading all of these the whole time.");
		soulChatBox.AddMessage("<h0peles$0uL> What was that?");
		soulChatBox.AddMessage("<h0peles$0uL> Hello?");
		soulChatBox.AddMessage("<h0peles$0uL> Hello?");
		soulChatBox.AddMessage("<h0peles$0uL> Can you see this now?");
		soulChatBox.AddMessage("<h0peles$0uL> Please respond!");
		soulChatBox.AddMessage("<h0peles$0uL> Hello?");
		// Both chat windows start hidden; soul step 3 re-shows the satan window.
		satanChat.gameObject.SetActive(false);
		soulChat.gameObject.SetActive(false);
	}

	private IEnumerator MoveCursorDelayed(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Cursor.instance.ForceToPosition(ponyIcon.transform.position, 1.8f);
		// Setting this after ForceToPosition lets Update begin checking for arrival.
		forcingCursor = true;
	}

	/// <summary>
	/// Waits out the delay, then keeps waiting while the target chat box is inactive, so a message
	/// for a hidden window is held until that window is opened. After posting, it plays the
	/// window's voice sound and sets that window's gate to finishSegment. The gate therefore ends
	/// up holding the flag of whichever reply arrives last. In soul step 1, for example, the
	/// replies at 0.3 s and 1 s leave it closed and the 2.5 s reply opens it.
	/// </summary>
	private IEnumerator AddMessageDelayed(ChatBox c, string message, float delay, bool finishSegment = false)
	{
		yield return new WaitForSeconds(delay);
		while (!c.gameObject.activeInHierarchy)
		{
			yield return new WaitForEndOfFrame();
		}
		c.AddMessage(message);
		// soulChat is tested as a Unity object first, because satan step 2 destroys the soul
		// window; after that the reference reads as false.
		if (soulChat && c == soulChat.GetComponentInChildren<ChatBox>())
		{
			AudioController.Instance.PlaySound("soul_voice");
			processInputSoul = finishSegment;
		}
		if (satanChat && c == satanChat.GetComponentInChildren<ChatBox>())
		{
			AudioController.Instance.PlaySoundWithPitch("satan_voice", 0.95f, 1f);
			processInputSatan = finishSegment;
		}
	}

	public void ProcessMessage(GameObject g, string message)
	{
		// The sender must be the chat box object whose parent holds the OSWindow; that window
		// decides which conversation the message belongs to.
		OSWindow window = g.transform.parent.GetComponent<OSWindow>();
		ChatBox chatBox = g.GetComponent<ChatBox>();
		// Matching uses a lower-cased copy with ">>" removed; the father check below lower-cases
		// the raw message instead.
		string input = message.ToLower();
		input = input.Replace(">>", string.Empty);
		if (window == soulChat)
		{
			if (!processInputSoul)
			{
				return;
			}
			// The gate closes before progress advances, so messages typed while replies are
			// pending are dropped until a finishSegment reply reopens it.
			processInputSoul = false;
			soulProgress++;
			switch (soulProgress)
			{
			case 1:
				// These are substring tests, so any input containing "hi", such as "this", counts
				// as a greeting.
				if (input.Contains("hello") || input.Contains("hi") || input.Contains("hey") || input.Contains("greetings"))
				{
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> My prayers are answered", 0.3f));
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Hello", 1f));
				}
				else
				{
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Hello", 0.3f));
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Not the response I expected, but hello", 1f));
				}
				StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Who are you?", 2.5f, true));
				break;
			case 2:
			{
				// Step 2 takes the reply as the player's name, removes spaces and upper-cases the
				// first letter; "jo anne" becomes "Joanne".
				GameData.playerName = input.Replace(" ", string.Empty);
				if (GameData.playerName.Length > 0)
				{
					string firstLetter = GameData.playerName.Substring(0, 1);
					GameData.playerName = firstLetter.ToUpper() + GameData.playerName.Substring(1);
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Hello " + GameData.playerName, 1.5f));
					// At most one special-name line is queued, and names longer than 12 characters
					// skip the name list.
					if (GameData.playerName.Length > 12)
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Wow, that is a mouthful", 2.5f));
					}
					else if (GameData.playerName.ToLower() == "jesus" || GameData.playerName.ToLower() == "god")
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> HE... will not like that name.", 2.5f));
					}
					else if (GameData.playerName.ToLower() == "david")
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Your name is key.", 2.5f));
					}
					else if (GameData.playerName.ToLower() == "chara" || GameData.playerName.ToLower() == "sans")
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> You might be in the wrong game.", 2.5f));
					}
					else if (GameData.playerName.ToLower() == "bojack")
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Wait... from Horsin' Around?", 2.5f));
					}
					else if (GameData.playerName.ToLower() == "brennick")
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> A fine name!", 2.5f));
					}
					else if (GameData.playerName.ToLower() == "talvia")
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> A lovely name.", 2.5f));
					}
					else if (GameData.playerName.ToLower() == "orrin")
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> You might feel conflicted later.", 2.5f));
					}
					else if (GameData.playerName.ToLower() == "lucifer")
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> That name is a joke... right?", 2.5f));
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> RIGHT?", 3f));
					}
					else if (GameData.playerName.ToLower() == "quessa")
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Good suggestion.", 2.5f));
					}
					else if (GameData.playerName.ToLower() == "omar" || GameData.playerName.ToLower() == "bunk")
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> A man must have a code...", 2.5f));
					}
					else if (GameData.playerName.ToLower() == "solaire")
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Praise the sun!", 2.5f));
					}
					// A saved playthrough count above zero adds an extra line at 2 s, ahead of any
					// special-name line at 2.5 s.
					if (SaveManager.GetNumPlaythroughs() > 0)
					{
						StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Again", 2f));
					}
					StartCoroutine(AddMessageDelayed(chatBox, soulName + GameData.playerName + ", I am a prisoner of this machine.", 5f));
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> I do not want you to panic, but it is possible that we may share the same fate", 10f));
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> I have a plan but I do not have the means to execute it", 15f));
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> You must help me " + GameData.playerName, 18f));
					// Only this last line carries finishSegment, so the soul gate reopens 19 s
					// after the name is accepted.
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Will you help me?", 19f, true));
				}
				else
				{
					// An empty name, such as input of only spaces, gets an immediate reply that
					// reopens the gate, and the counter steps back so the next message is read as
					// the name again.
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Huh?", 0.5f, true));
					soulProgress--;
				}
				break;
			}
			case 3:
				// Step 3 accepts any text and reveals the satan window. Its reply does not reopen
				// the soul gate, so soul input stays blocked until a finishSegment reply to that
				// window is queued elsewhere, as in satan step 1.
				satanChat.gameObject.SetActive(true);
				OSBottomBar.instance.StoreWindow(satanChat);
				StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> What was that?", 2f));
				break;
			case 4:
				if (input.Contains("devil") || input.Contains("lucifer") || input.Contains("satan") || input.Contains("demon") || input.Contains("evil"))
				{
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Of course it is him. Do not speak to him.", 1f));
				}
				else
				{
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> What? Regardless, don't message anyone else on here.", 1f));
				}
				StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Now, my plan.", 4f));
				StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> There are 3 CORE PROGRAM FILES that this entire operating system depends on.", 5.5f));
				StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Deleting a single one will lessen the power that HE wields. But we must delete all 3 to truly escape.", 10f));
				StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Do you understand me?", 18f, true));
				break;
			case 5:
				// The yes list is checked first, so "ok no" counts as agreement. "i know" contains
				// "no" and counts as refusal. Input matching neither list gets no soul reply.
				if (input.Contains("yes") || input.Contains("yeah") || input.Contains("ok") || input.Contains("i do") || input.Contains("i understand") || input.Contains("sure"))
				{
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Good", 0.25f));
				}
				else if (input.Contains("no") || input.Contains("nah") || input.Contains("refuse") || input.Contains("naw"))
				{
					StartCoroutine(AddMessageDelayed(chatBox, "<h0peles$0uL> Seriously?", 0.25f));
				}
				// This step ends with a satan-window reply carrying finishSegment, which opens the
				// satan gate.
				StartCoroutine(AddMessageDelayed(satanChat.GetComponentInChildren<ChatBox>(), "<1U©iF#r> WHO ARE YOU TALKING TO?!", 0.5f, true));
				satanChat.Shake();
				break;
			}
		}
		else
		{
			if (window != satanChat)
			{
				return;
			}
			// This check runs before the gate, so the one-off "Father?" reply can fire even while
			// satan input is blocked.
			if (message.ToLower().Contains("father") && !fatherResponseSent)
			{
				fatherResponseSent = true;
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> Father?", 0.1f));
			}
			if (!processInputSatan)
			{
				return;
			}
			processInputSatan = false;
			satanProgress++;
			switch (satanProgress)
			{
			case 1:
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> You must feel good about yourself", 1f));
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> You hacked your way out of Pony Island", 2f));
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> The positive feedback loop for completing mundane jumping tasks wasn't engaging enough for you", 5f));
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> It was so TERRIBLE that you had to escape", 12.5f));
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> You just had to.", 14.5f));
				// This soul-window line at 12 s reopens the soul gate; every satan line queued in
				// this step leaves the satan gate closed.
				StartCoroutine(AddMessageDelayed(soulChat.GetComponentInChildren<ChatBox>(), "<h0peles$0uL> Who is messaging you?", 12f, true));
				break;
			case 2:
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> You are so arrogant", 1f));
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> I have been making changes to Pony Island", 2f));
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> We will see what you think of it this time", 5f));
				StartCoroutine(AddMessageDelayed(soulChat.GetComponentInChildren<ChatBox>(), "<h0peles$0uL> I asked you not to talk to him.", 7f));
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> Enough of that", 9f));
				StartCoroutine(AddMessageDelayed(soulChat.GetComponentInChildren<ChatBox>(), "<h0peles$0uL> Hey, wait!", 9.5f));
				// The soul window is destroyed at 10.5 s, after its last queued line at 9.5 s.
				Destroy(soulChat.gameObject, 10.5f);
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> You are mine now", 12.5f));
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> Say 'yes master'", 13.5f, true));
				// Pre-fills the satan input field with the expected answer.
				chatBox.field.ForceText("yes master ");
				break;
			case 3:
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> Thank you", 0.5f));
				// The cursor move starts at 2.5 s; when the cursor reaches the icon, Update starts
				// ExitSequence.
				StartCoroutine(MoveCursorDelayed(2.5f));
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> We will see if you're too good for my game this time", 4f));
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> We will see", 6f));
				StartCoroutine(AddMessageDelayed(chatBox, "<1U©iF#r> Welcome back", 9f));
				break;
			}
		}
	}
}
