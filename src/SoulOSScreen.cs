/*
 * Runs one profile's chat as a staged conversation tracked by messageProgress. OnEnable starts the
 * first message sequence. Update advances the stage when the search tool opens and later when it
 * is solved. Each sequence advances it again once its lines are posted. Player messages reach
 * ProcessMessage, which answers only at certain stages. A portal tool places a portal at the
 * cursor: the broken one after the first conversation, the working one otherwise. Pressing the
 * working portal leads to the next scene.
 */
using UnityEngine;
using System.Collections;

public class SoulOSScreen : OSScreenBase
{
	[SerializeField]
	private SearchToolPuzzle searchTool;

	/// <summary>
	/// Chosen in Start. OnButtonPress and PortalToolActivate use it, so Start must have run before
	/// logout or the tool is used.
	/// </summary>
	private GameObject portalToolPortal;
	[SerializeField]
	private GameObject portalToolPortalBroken;
	[SerializeField]
	private GameObject portalToolPortalWorking;

	/// <summary>
	/// Stages: 0 before MessageSequence1, 1 after it, 2 when the search tool opens, 3 after
	/// MessageSequence2, 4 when the search is solved, and 5 part-way through MessageSequence3.
	/// </summary>
	private int messageProgress;
	private bool explained;
	private bool portalToolActive;
	private float portalToolActiveTimer;
	private bool portalToolDialogueDone;

	/// <summary>
	/// Cleared while MessageSequence1 runs so the logout button only glitches. It stays cleared
	/// until MessageSequence3 sets it back.
	/// </summary>
	private bool logoutEnabled = true;

	void Start()
	{
		if (GameManager.progressFlags["firstConversationComplete"])
		{
			// Build saved messages
			targetChatBox.DisplaySavedLines();
			for (int i = 0; i < targetChatBox.messages.Count; i++)
			{
				// Existing ">>" markers become "<Guest>" and the soul user name becomes ">>", the
				// prefix this screen gives its other user. Order matters: replacing the name first
				// would let the second step turn those new ">>" into "<Guest>".
				targetChatBox.messages[i] = targetChatBox.messages[i].Replace(">>", "<Guest>");
				targetChatBox.messages[i] = targetChatBox.messages[i].Replace(GameStrings.soulUserName, ">>");
			}
			targetChatBox.DisplayMessages();

			portalToolPortal = portalToolPortalBroken;
		}
		else
		{
			portalToolPortal = portalToolPortalWorking;
		}

		// After the second conversation the component disables itself, which stops Update and its
		// stage checks.
		if (GameManager.progressFlags["secondConversationComplete"])
			enabled = false;
	}

	void OnEnable()
	{
		otherUsername = ">> ";

		// The first sequence starts only between the two conversations and before any stage has
		// been reached.
		if (GameManager.progressFlags["firstConversationComplete"] && !GameManager.progressFlags["secondConversationComplete"] && messageProgress == 0)
		{
			StartCoroutine(MessageSequence1());
		}
	}

	/// <summary>
	/// Logout resets the cursor and the tool, stops every running coroutine including pending chat
	/// lines, hides the placed portal and switches to "Login".
	/// </summary>
	void OnButtonPress(GameObject button)
	{
		if (button.name == "LogOutButton")
		{
			if (logoutEnabled)
			{
				Cursor.instance.SetCursorType(Cursor.CursorType.Default);
				portalToolActive = false;
				StopAllCoroutines();
				portalToolPortal.SetActive(false);
				ScreenSwitcher.instance.SwitchToScreen("Login");
			}
			else
			{
				ScreenEffects.instance.Glitch(0.1f, true);
			}
		}
		if (button.name == "Shortcut_Portal_Tool")
		{
			// Arming resets the timer. Update fires only after 0.5 s with the left button held, so
			// the click on the shortcut doesn't place a portal at once.
			Cursor.instance.SetCursorType(Cursor.CursorType.Targeting);
			portalToolActive = true;
			portalToolActiveTimer = 0f;
		}
		// Compared by reference, so only the working portal starts the scene switch.
		if (button == portalToolPortalWorking)
		{
			StartCoroutine(PortalClickedSequence());
		}
	}

	protected override void ProcessMessage(string message)
	{
		// Only stages 3 and 5 get replies; other stages ignore input. Keyword checks use the
		// lower-cased message, but the number check below uses the raw text.
		switch (messageProgress)
		{
		case 3:
			// The explanation is given once. After that, a message containing "how" gets the same
			// "What?" reply as anything else.
			if (message.ToLower().Contains("how") && !explained)
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "We need the right settings ticked.", 0.1f, "soul_voice"));
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "The data is garbled. Try messing with those sliders.", 2f, "soul_voice"));
				explained = true;
			}
			else
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "What?", 0.1f, "soul_voice"));
			}
			break;
		case 5:
			// Checks run in order and the first match wins, so a message containing both "how" and
			// "password" gets the where/how reply.
			if (message.ToLower().Contains("prophet"))
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Do not speak of prophets.", 0.2f, "soul_voice"));
			}
			else if (message.ToLower().Contains("where") || message.ToLower().Contains("how"))
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "The CORRUPTED profile next to mine may be worth investigating.", 0.4f, "soul_voice"));
			}
			else if (message.ToLower().Contains("error"))
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "ASDIJOIAS001AKJS0:L", 0.4f, "satan_voice"));
			}
			else if (message.ToLower().Contains("password"))
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "That profile is so corrupted, I doubt any password would work...", 0.25f, "soul_voice"));
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Try entering text and see what happens I suppose.", 1.75f, "soul_voice"));
			}
			else if (message.Contains("1132"))
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "1 Kings.", 1.2f, "satan_voice"));
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Speak the name of my servant to Lord Baphomet.", 3f, "satan_voice"));
			}
			else
			{
				StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "I only wish I could help more.", 0.25f, "soul_voice"));
			}
			break;
		default:
			break;
		}
	}

	void Update()
	{
		if (PauseMenu.paused) return;

		// The timer counts even while the tool is idle; only arming it sets it back to 0.
		portalToolActiveTimer += Time.deltaTime;

		if (Input.GetMouseButton(0) && portalToolActive && portalToolActiveTimer > 0.5f)
		{
			portalToolActive = false;
			StartCoroutine(PortalToolActivate());
		}

		if (messageProgress == 1 && searchTool.isActiveAndEnabled)
		{
			// The stage is bumped before the coroutine starts, so the condition is false on the
			// next frame and each sequence starts once.
			messageProgress++;
			StartCoroutine(MessageSequence2());
		}
		if (messageProgress == 3 && searchTool.solved)
		{
			messageProgress++;
			StartCoroutine(MessageSequence3());
		}
	}

	IEnumerator PortalToolActivate()
	{
		Cursor.instance.SetCursorType(Cursor.CursorType.Default);
		portalToolPortal.SetActive(true);
		// The portal's parent is moved to the cursor, so the portal keeps its local offset inside
		// that parent.
		portalToolPortal.transform.parent.position = Cursor.instance.transform.position;
		portalToolPortal.GetComponent<PuzzlePortal>().Open();
		yield return new WaitForSeconds(0.25f);
		// The working portal stays open to be pressed. The broken one shows the exception text for
		// 0.5 s and then hides. The chat lines below are added once, and only from stage 5.
		if (portalToolPortal == portalToolPortalBroken)
		{
			Transform exceptionText = portalToolPortal.transform.parent.FindChild("ExceptionText");
			if (exceptionText != null)
			{
				ScreenEffects.instance.Glitch(0.1f, true);
				exceptionText.GetComponent<PITextMesh>().Text = "SECURITY__\nEXCEPTION_";
				yield return new WaitForSeconds(0.5f);
				exceptionText.GetComponent<PITextMesh>().Text = string.Empty;
				portalToolPortal.SetActive(false);

				if (!portalToolDialogueDone && messageProgress >= 5)
				{
					portalToolDialogueDone = true;
					StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "If only it were so easy.", 0.25f, "soul_voice"));
					StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "I need you in a program with lower security for that to work.", 1f, "soul_voice"));
				}
			}
		}
	}

	IEnumerator MessageSequence1()
	{
		logoutEnabled = false;
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "You made it over.", 1f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Welcome to my home.", 2f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "HE's never guessed my password thus far.", 2f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Anyways. My plan.", 1f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Open up the 'Search_Progs' tool.", 2f, "soul_voice"));
		messageProgress++;
	}

	IEnumerator MessageSequence2()
	{
		yield return new WaitForSeconds(3f);
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Yes, that's the one.", 1f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "We need to find a program with the worst possible security.", 3f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Something less than 5% could allow me to open another portal to the second CORE FILE.", 2f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "It would need to be incredibly poorly programmed...", 5f, "soul_voice"));
		messageProgress++;
	}

	IEnumerator MessageSequence3()
	{
		// The flag is set first. Logout is re-enabled part-way, so logging out during the last
		// three lines stops them but keeps this progress.
		GameManager.progressFlags["secondConversationComplete"] = true;
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "There! Look!", 1f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "PonyIsland.exe...", 1f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "You see what this means?", 2f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "If you want to be free of this machine you must delve into Pony Island once more.", 3f, "soul_voice"));
		logoutEnabled = true;
		messageProgress++;

		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "I don't envy you... but it must be done.", 3f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "Find Pony Island and play it. As soon as I am able I will open a portal for you.", 4f, "soul_voice"));
		yield return StartCoroutine(AddMessageDelayed(targetChatBox, otherUsername + "The CORRUPTED profile next to mine may be worth investigating.", 4f, "soul_voice"));
	}

	IEnumerator PortalClickedSequence()
	{
		ScreenEffects.instance.QuickFlash();
		portalToolPortalWorking.GetComponentInChildren<BoxCollider2D>().enabled = false;
		portalToolPortalWorking.GetComponentInChildren<Animator>().SetTrigger("corefile_clicked");
		portalToolPortalWorking.transform.FindChild("Binary").GetComponentInChildren<BinaryColumn>().ExpandToSize(90, 42, 80f);
		AudioController.Instance.PlaySound("bootup");
		ScreenEffects.instance.StartScreenObscure();
		
		// 2.45 s plus 0.15 s gives 2.6 s of effects before switching to "game_PART6".
		yield return new WaitForSeconds(2.45f);
		
		ScreenEffects.instance.Flash();
		yield return new WaitForSeconds(0.15f);
		SaveManager.DoSceneSwitch("game_PART6");
	}
}
