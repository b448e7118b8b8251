/*
 * Runs the core-file boss scene: the discovery dialogue, Azazel's awakening, its taunts as cage
 * locks break, and the deletion that ends the scene. Start either restores the awakened layout
 * when the azazelActivated progress flag is set or plays the discovery dialogue, then calls
 * OnPuzzleComplete, which picks a taunt from GameManager.progress. Presses route through
 * OnButtonPress: the delete shortcut first wakes Azazel, and later opens a confirm window that the
 * Daemon cursor moves to close. Yes on that window starts the final deletion. Each new sequence is
 * preceded by StopAllCoroutines, so starting one cuts off whatever this component was running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossPuzzleAzazel : MonoBehaviour
{
	//Windows
	List<string> azazelProcess = new List<string>{
		"start azezel.exe",
		"booting up demonic RAM",
		"DAEMON sequence activating",
		"checking for latest version of Satantech OS",
		"verifying cache",
		"beginning slave processes",
		"punishing slave processes",
		"BRIMSTONE_ROUTINE initiated",
		"recalibrating pain sensors",
		"re-booting demonRAM",
		"AZAZEL LOGIC BOOTING 5%",
		"AZAZEL LOGIC BOOTING 15%",
		"AZAZEL LOGIC BOOTING 21%",
		"AZAZEL LOGIC BOOTING 25%",
		"AZAZEL LOGIC BOOTING 34%",
		"AZAZEL LOGIC BOOTING 50%",
		"AZAZEL LOGIC BOOTING 55%",
		"AZAZEL LOGIC BOOTING 56%",
		"AZAZEL LOGIC BOOTING 66%",
		"AZAZEL LOGIC BOOTING 666%",
		"AZAZEL LOGIC BOOTING 666%",
		"AZAZEL LOGIC BOOTING 67%",
		"AZAZEL LOGIC BOOTING 71%",
		"AZAZEL LOGIC BOOTING 76%",
		"AZAZEL LOGIC BOOTING 86%",
		"AZAZEL LOGIC BOOTING 91%",
		"AZAZEL LOGIC BOOTING 95%",
		"AZAZEL LOGIC BOOTING 100%",
		"cursor positioning set",
		"preparing cleft hoof",
		"recalibrating Satantech drivers",
		"DAEMON sequence",
		"final check status 100%",
		"AZAZEL.EXE readied",
		"Success! AZAZEL.EXE is now running.",
		"FOOLISH MORTAL",
		"FOOLISH MORTAL",
		"PREPARE TO FACE AZAZEL, LORD OF GOATS"
	};
	/// <summary>
	/// Log lines for the deletion window. FinalSequence appends the list to itself twice, so these
	/// 18 lines print as 72 messages.
	/// </summary>
	List<string> deleteProcess = new List<string>{
		"start:",
		"delete_core_file.exe",
		"removing contents of: ",
		"pony_island/core/1/",
		"LOADING:",
		"CORE FILE PROGRAM",
		"SHIFTING BITS",
		"DELETING 1%",
		"DELETING 2%",
		"DELETING 11%",
		"DELETING 23%",
		"DELETING 50%",
		"DELETING %%%%",
		"DELETING 50%",
		"DELETING %%%%",
		"DELETING 50%",
		"DELETING %%%%",
		"DELETING 99%"
	};
	// ICONS
	[SerializeField]
	GameObject errorText;

	[SerializeField]
	GameObject confirmWindow;

	[SerializeField]
	ChatBox azazelWindow;

	[SerializeField]
	GameObject azazelIcon;

	[SerializeField]
	GameObject deleteIcon;

	[SerializeField]
	GameObject azazelCursor;

	// SPRITES
	[SerializeField]
	Sprite azazelAwake;
	
	/// <summary>
	/// Resting spot the Daemon cursor returns to after its greeting and after closing the confirm
	/// window.
	/// </summary>
	readonly Vector2 AZAZEL_DEFAULT_POS = new Vector2(1.6f, -1.6f);

	[SerializeField]
	GameObject keyboard;

	void Start()
	{
		// Restores the awakened state on reload without replaying the boot: the same icon swap and
		// sprite as ExecuteAzazelSequence, with the cursor shown at once.
		if (GameManager.progressFlags["azazelActivated"])
		{
			Vector2 temp = azazelIcon.transform.position;
			azazelIcon.transform.position = deleteIcon.transform.position;
			deleteIcon.transform.position = temp;

			azazelIcon.GetComponent<SpriteRenderer>().sprite = azazelAwake;
			azazelCursor.SetActive(true);
		}
		else
		{
			StartCoroutine(CoreFileDiscoverSequence());
		}

		// Replays the taunt for the current progress on load. Any nonzero progress calls
		// StopAllCoroutines first, so the discovery dialogue started above survives only when
		// progress is 0.
		OnPuzzleComplete();
	}

	void OnButtonPress(GameObject button)
	{
		if (button == null)
		{
			return;
		}

		switch (button.name)
		{
			case "shortcut_delete":
				// On the first press, the pressed button's collider goes off so it can't be
				// pressed mid-sequence, and the intro dialogue is stopped and cleared. The
				// awakening then sets the flag and re-enables deleteIcon's collider, so later
				// presses take the else branch.
				if (!GameManager.progressFlags["azazelActivated"])
				{
					button.GetComponent<BoxCollider2D>().enabled = false; // No more moving to the delete button...

					StopAllCoroutines();
					GameObject.Find("soul_dialogue").GetComponent<TypedText>().Clear();
					StartCoroutine(ExecuteAzazelSequence());
				}
				else
				{
					StopAllCoroutines();
					AudioController.Instance.PlaySound("blip1");
					confirmWindow.SetActive(true);
					// Sends the cursor toward the window's Close button. A player press of Yes, No
					// or Close runs StopAllCoroutines first, which cancels that approach.
					StartCoroutine(AzazelCancelConfirm());
				}
				break;
			case "YesButton":
				// Stopping coroutines here halts AzazelCancelConfirm before the cursor can close
				// the window under the player.
				StopAllCoroutines();

				deleteIcon.GetComponent<BoxCollider2D>().enabled = false; // I guess these are automatically out of the way during this part...
				azazelIcon.GetComponent<BoxCollider2D>().enabled = false; // ... might as well nab them like in PuzzleDemon_Intro
				confirmWindow.SetActive(false);

				StartCoroutine(FinalSequence());

				AudioController.Instance.PlaySound("blip1");
				break;
			case "NoButton":
			case "Close":
				StopAllCoroutines();
				confirmWindow.SetActive(false);

				AudioController.Instance.PlaySound("blip2");
				break;
		}
	}

	public void OnPuzzleComplete()
	{
		if (GameManager.progress == 0) // These functions will fire off the very first frame
		{
			return;
		}

		StopAllCoroutines();


		// Progress values 1 to 4 each map to one taunt. Any other value returns after coroutines
		// were already stopped above.
		switch (GameManager.progress)
		{
			case 1: // Just unlocked the cage, done in game_Part3
				StartCoroutine(LockBreakSequence1());
				break;
			case 2: // First lock broken, done in Part3
				StartCoroutine(LockBreakSequence2());
				break;
			case 3: // Second lock broken, done in Part4
				StartCoroutine(LockBreakSequence3());
				break;
			case 4: // Third lock broken, done in Part4
				StartCoroutine(CageUnlockSequence());
				break;
			default:
				return;
		}
	}

	#region Sequences
	IEnumerator CoreFileDiscoverSequence()
	{
		yield return new WaitForSeconds(0.1f);
		ScreenEffects.instance.Glitch(0.25f);
		yield return new WaitForSeconds(1f);

		TypedText tt = GameObject.Find("soul_dialogue").GetComponent<TypedText>();
		tt.speed = 0.09f;
		tt.TypeMessage("This is it. This is the CORE FILE.", "soul_voice");
		// Each message is followed by a per-frame wait until TypedText stops typing, then a short
		// pause, so the lines never overlap.
		while (tt.typing)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(0.5f);
		tt.TypeMessage("That looks like a Daemon over there.", "soul_voice");
		while (tt.typing)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(0.3f);
		tt.TypeMessage("It's a kind of defense that HE set up to guard the file.", "soul_voice");
		while (tt.typing)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(0.4f);
		tt.TypeMessage("Shouldn't be a problem since it's locked up...", "soul_voice");
		while (tt.typing)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(0.5f);
		tt.TypeMessage("Strange.", "soul_voice");
		while (tt.typing)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(1f);
		tt.Clear();
	}

	/// <summary>
	/// Swaps the delete icon and the guardian icon; once the guardian is active the delete collider
	/// is re-enabled, so the delete shortcut becomes clickable at its new place.
	/// </summary>
	IEnumerator ExecuteAzazelSequence()
	{
		//Swap icons
		Vector2 temp = azazelIcon.transform.position;
		azazelIcon.transform.position = deleteIcon.transform.position;
		deleteIcon.transform.position = temp;

		azazelIcon.GetComponent<SpriteRenderer>().sprite = azazelAwake;

		ScreenEffects.instance.Glitch(0.15f);
		yield return new WaitForSeconds(0.2f);
		ScreenEffects.instance.Flash();
		yield return new WaitForSeconds(0.5f);

		TypedText tt = GameObject.Find("soul_dialogue").GetComponent<TypedText>();
		tt.speed = 0.09f;

		yield return new WaitForSeconds(0.5f); // Startup sequence

		azazelWindow.transform.parent.gameObject.SetActive(true);
		AudioController.Instance.PlaySound("bootup");
		// Appends the list to itself, so the 38 boot lines are shown twice, as 76 messages. The
		// list stays doubled on the component.
		azazelProcess.AddRange(azazelProcess);

		for (int i = 0; i < azazelProcess.Count; i++)
		{
			// Random.Range with int arguments returns 1 to 9, giving a gap of 0.01 to 0.09 seconds
			// per line.
			yield return new WaitForSeconds(Random.Range(1, 10) * 0.01f);
			azazelWindow.AddMessage(">> " + azazelProcess[i]);

			if (i == 5)
			{
				tt.TypeMessage("Uh oh...", "soul_voice");
			}

			// Glitches on every tenth line (i = 0, 10, ... 70), eight times over the 76 lines.
			if (i % 10 == 0)
			{
				ScreenEffects.instance.Glitch(0.15f);
			}
		}

		tt.Clear();
		ScreenEffects.instance.Flash();
		azazelWindow.transform.parent.gameObject.SetActive(false);
		azazelCursor.SetActive(true);
		yield return new WaitForSeconds(1.5f); // Startup sequence
		ScreenEffects.instance.Glitch(0.2f);
		keyboard.SetActive(true);
		yield return new WaitForEndOfFrame(); // Give time for the Daemon to type
		// From here on, Start restores the awakened layout and the delete shortcut opens the
		// confirm window instead.
		GameManager.progressFlags["azazelActivated"] = true;
		deleteIcon.GetComponent<BoxCollider2D>().enabled = true;

		azazelCursor.GetComponent<DaemonCursor>().moveSpeed = 10f; //speed cursor up
		// Yielding on StartCoroutine waits for each message to finish typing before the next
		// pause.
		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("GREETINGS MORTAL"));

		yield return new WaitForSeconds(1f);

		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("I WAS CREATED TO GUARD"));
		yield return new WaitForSeconds(0.05f);
		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("THIS CORE FILE."));

		yield return new WaitForSeconds(0.25f);

		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("DID YOU BELIEVE"));
		yield return new WaitForSeconds(0.05f);
		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("THIS WOULD BE EASY?"));

		yield return new WaitForSeconds(0.5f);

		ScreenEffects.instance.Glitch(0.2f);
		keyboard.SetActive(false);
		// GoToPosition is not awaited, so the coroutine ends while the cursor is still moving
		// back.
		azazelCursor.GetComponent<DaemonCursor>().GoToPosition(AZAZEL_DEFAULT_POS);
	}


	IEnumerator LockBreakSequence1() //Puzzle 1 breaks
	{
		// Every lock taunt follows the same pattern: glitch, show the keyboard, wait one frame,
		// set cursor speed to 10, type two lines a second apart, then glitch and hide the
		// keyboard.
		yield return new WaitForSeconds(0.5f);
		ScreenEffects.instance.Glitch(0.2f);
		keyboard.SetActive(true);
		yield return new WaitForEndOfFrame(); // Give time for the Daemon to type
		azazelCursor.GetComponent<DaemonCursor>().moveSpeed = 10f; //speed cursor up
		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("CHILDS PLAY"));
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("YOU'LL NOT BREAK ANOTHER"));
		yield return new WaitForSeconds(1f);
		ScreenEffects.instance.Glitch(0.2f);
		keyboard.SetActive(false);
	}

	IEnumerator LockBreakSequence2() //Puzzle 2 breaks
	{
		yield return new WaitForSeconds(0.5f);
		ScreenEffects.instance.Glitch(0.2f);
		keyboard.SetActive(true);
		yield return new WaitForEndOfFrame(); // Give time for the Daemon to type
		azazelCursor.GetComponent<DaemonCursor>().moveSpeed = 10f; //speed cursor up
		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("YOU HAVE LUCK ON YOUR SIDE"));
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("BUT I AM THE GREATER MIND"));
		yield return new WaitForSeconds(1f);
		ScreenEffects.instance.Glitch(0.2f);
		keyboard.SetActive(false);
	}

	IEnumerator LockBreakSequence3() //Puzzle 3 breaks
	{
		yield return new WaitForSeconds(0.5f);
		ScreenEffects.instance.Glitch(0.2f);
		keyboard.SetActive(true);
		yield return new WaitForEndOfFrame(); // Give time for the Daemon to type
		azazelCursor.GetComponent<DaemonCursor>().moveSpeed = 10f; //speed cursor up
		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("WHAT ARE YOU DOING?"));
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("I WILL NOT FAIL MY MASTER"));
		yield return new WaitForSeconds(1f);
		ScreenEffects.instance.Glitch(0.2f);
		keyboard.SetActive(false);
	}

	IEnumerator CageUnlockSequence() //Puzzle 4 undo
	{
		// Unlike the lock-break taunts, this one activates the cursor itself and skips the initial
		// half-second wait.
		ScreenEffects.instance.Glitch(0.2f);
		azazelCursor.SetActive(true);
		keyboard.SetActive(true);
		yield return new WaitForEndOfFrame(); // Give time for the Daemon to type
		azazelCursor.GetComponent<DaemonCursor>().moveSpeed = 10f; //speed cursor up
		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("FOOL"));
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("YOUR PROPHET"));
		yield return new WaitForSeconds(0.15f);
		yield return StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("IS FALSE"));
		yield return new WaitForSeconds(0.05f);
		ScreenEffects.instance.Glitch(0.2f);
		keyboard.SetActive(false);
	}

	IEnumerator FinalSequence()
	{
		yield return new WaitForSeconds(1f);

		TypedText tt = GameObject.Find("soul_dialogue").GetComponent<TypedText>();

		AudioController.Instance.PlaySound("bootup");
		azazelWindow.transform.parent.gameObject.SetActive(true);
		// Reuses the Azazel log window, retitling its Name child for the deletion log.
		azazelWindow.transform.parent.FindChild("Name").GetComponent<TextMesh>().text = "DELETE_CORE_FILE.EXE";

		// The two self-appends turn the 18 lines into 36 and then 72 messages.
		deleteProcess.AddRange(deleteProcess);
		deleteProcess.AddRange(deleteProcess);
		for (int i = 0; i < deleteProcess.Count; i++)
		{
			yield return new WaitForSeconds(Random.Range(1, 10) * 0.01f);
			azazelWindow.AddMessage(">> " + deleteProcess[i]);

			if (i == 10)
			{
				tt.speed = 0.09f;
				tt.TypeMessage("We did it", "soul_voice");
			}

			if (i == 2)
			{
				ScreenEffects.instance.Glitch(0.2f);
				azazelCursor.SetActive(true);
				keyboard.SetActive(true);
				yield return new WaitForEndOfFrame(); // Give time for the Daemon to type
				azazelCursor.GetComponent<DaemonCursor>().moveSpeed = 8f; //speed cursor up
				StartCoroutine(azazelCursor.GetComponent<DaemonCursorType>().DoTypeMessage("YOU HAVE BEEN DECEIVED"));
			}

			if (i % 10 == 0)
			{
				ScreenEffects.instance.Glitch(0.15f);
			}
		}
		ScreenEffects.instance.Flash();
		azazelWindow.transform.parent.gameObject.SetActive(false);
		tt.Clear();

		yield return new WaitForSeconds(0.5f);

		errorText.SetActive(true);
		AudioController.Instance.PlaySound("blip2");

		// Waits for the CoreFileDelete effects sequence to finish before the audio shuts down.
		yield return StartCoroutine(DesignTools.ScreenEffectsSequencer.instance.DoSequence("CoreFileDelete"));
		
		// Runs only when STEAM_BUILD is set. The second test uses Unity's object-to-bool check, so
		// a missing achievement manager skips the unlock.
		if (ScriptDefines.STEAM_BUILD && AchievementManager.instance)
		{
			AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_PROGRESS_3);
		}

		AudioController.Instance.FadeOutLoop();
		AudioController.Instance.PlaySound("shutdown");

		GameObject staticObj = GameObject.Find("static");
		staticObj.SetActive(false); // No more static
		// Ten seconds pass after shutdown before game_Part4 loads.
		yield return new WaitForSeconds(10f);

		SaveManager.DoSceneSwitch("game_Part4");
	}


	void PlayBrokenHum()
	{
		AudioController.Instance.CrossFadeLoop("broken_hum" , 1f, 0.5f, 1f);

		//Finale
		backgroundBinary.auto = false;
		backgroundBinary.GetComponent<TextMesh>().color = MaterialHandler.instance.cyan;
	}
	#endregion

	#region FinalSequence
	[SerializeField, Header("Finale Animation")]
	BinaryColumn backgroundBinary;
	#endregion

	IEnumerator AzazelCancelConfirm()
	{
		// Halts coroutines on the cursor's typing component, so typing running there doesn't
		// continue while the cursor heads for Close.
		azazelCursor.GetComponent<DaemonCursorType>().StopAllCoroutines();

		DaemonCursor cursor = azazelCursor.GetComponent<DaemonCursor>();
		cursor.GoToPosition(confirmWindow.transform.FindChild("Buttons/Close").position);
		// Polls each frame until the cursor is within 0.1 of the Close button, then closes the
		// window as if clicked.
		while (!cursor.IsInRangeOfTarget(0.1f))
		{
			yield return new WaitForEndOfFrame();
		}

		AudioController.Instance.PlaySound("blip2");
		confirmWindow.SetActive(false);

		cursor.ClickAnim();

		// Back to default position (because we ran off it before)
		cursor.GoToPosition(AZAZEL_DEFAULT_POS);
	}
}
