/*
 * Drives the menu puzzle as a state machine keyed on the inherited progress counter and a set of
 * named boolean flags. Button presses, option toggles, drag goals and string events arrive through
 * the overrides, which switch screens, play effects and set flags; OnScreenSwitch then starts
 * coroutines for the screen just shown. The Load screen runs in two phases. Before the code lock
 * is solved, a bar climbs to about half and then flickers while progress stays 1. Afterwards a
 * dialogue and a second bar run together, and the dialogue waits on loadingComplete before moving
 * to Game.
 */
using UnityEngine;
using MenuGeneric;
using System.Collections;
using System.Collections.Generic;

public class GMPart1 : GameManager 
{
	/// <summary>
	/// Starting percentage for the second load-bar phase, copied into loadPuzzleCount, so
	/// LoadBarSequence2 resumes the bar at half.
	/// </summary>
	private const int baseLoadPuzzleCount = 50;
	/// <summary>
	/// Counts start presses while progress is 0; nothing in this class resets it.
	/// </summary>
	private int startPressCount;
	private int loadPuzzleCount = baseLoadPuzzleCount;
	
	protected override void Awake()
	{
		base.Awake();
		
		// With no saved flags, every key this class reads is created as false. Indexing a
		// Dictionary with a missing key throws KeyNotFoundException, so any new flag read below
		// must also be added here.
		if (SaveManager.noSavedFlags)
		{
			Dictionary<string, bool> booleanFlags = new Dictionary<string, bool>();
			booleanFlags.Add("backButtonFixed", false);
			booleanFlags.Add("buttonFixed", false);
			booleanFlags.Add("menuFixed", false);
			booleanFlags.Add("menuFixedFinal", false);
			booleanFlags.Add("firstPortalOpen", false);
			
			booleanFlags.Add("loadingComplete", false);
			booleanFlags.Add("firstPonyJumpingSucceeded", false);
			booleanFlags.Add("loadPuzzleComplete", false);
			
			progressFlags = booleanFlags;
		}
	}

	/// <summary>
	/// Raised by the goToLoad event. The flag is set before the 0.35 s wait, so buttons pressed
	/// during the delay already take the Start3 routes.
	/// </summary>
	private IEnumerator FinalLineFirstPuzzle()
	{
		progressFlags["menuFixedFinal"] = true;
		AudioController.Instance.PlaySound("blip1");
		yield return new WaitForSeconds(0.35f);
		ScreenSwitcher.instance.SwitchToScreen("Start3");
		ScreenEffects.instance.Glitch(0.15f,true);
	}

	public override void OnScreenSwitch(string screen)
	{
		switch (screen)
		{
		case "Start2":
			// Coming back to Start2 after the first portal was opened sets its open trigger again,
			// until menuFixedFinal is reached.
			if (progressFlags["firstPortalOpen"] && !progressFlags["menuFixedFinal"])
			{
				GameObject.Find("Portal0_1").GetComponentInChildren<Animator>().SetTrigger("open");
			}
			break;
		case "Load":
			// Before codeLockSuccess, showing Load runs the first bar phase. After it, the
			// dialogue and the second bar run in parallel and meet through the loadingComplete
			// flag.
			if (!progressFlags["loadPuzzleComplete"])
			{
				StartCoroutine(LoadBarSequence1());
			}
			else
			{
				StopCoroutine(LoadBarSequence1());
				StartCoroutine(DialogueSequence1());
				StartCoroutine(LoadBarSequence2());
			}
			break;
		case "Game":
		case "Game2":
		case "Success":
		case "Success2":
			// The gameplay and success screens all ask for the same loop with a 1 s fade.
			AudioController.Instance.FadeLoopIfNotPlaying("enter_pony",1f);
			break;
		case "Continue":
			// The Continue screen opens its Portal after 4 s; pressing that portal is handled
			// under progress 3.
			StartCoroutine(WaitThenOpenPortal());
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The first success only sets its flag and shows Success, whose continue button at progress 2
	/// leads to Game2. Every later success shows Success2 and raises progress, so the second one
	/// takes it from 2 to 3.
	/// </summary>
	public override void OnPonyJumpingSuccess()
	{
		if (!progressFlags["firstPonyJumpingSucceeded"])
		{
			ScreenEffects.instance.Glitch(0.30f,true);
			ScreenSwitcher.instance.SwitchToScreen("Success");
			progressFlags["firstPonyJumpingSucceeded"] = true;
		}
		else
		{
			ScreenEffects.instance.Glitch(0.30f,true);
			ScreenSwitcher.instance.SwitchToScreen("Success2");
			progress ++;
		}
	}

	public override void CodeEvent(string eventID)
	{
		if (eventID == "crash")
		{
            // The achievement is only attempted when the build flag is set and an
            // AchievementManager instance exists.
            if(ScriptDefines.STEAM_BUILD && AchievementManager.instance) {
                AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_PROGRESS_1);
            }
			StartCoroutine(CrashSequence());
		}
		else if (eventID == "ticket")
		{
			AudioController.Instance.PlaySound("blip1");
			// Checks ticket 3, then moves to Success2 after a 0.4 s delay.
			TicketManager.instance.CheckFindTicket(3);
			ScreenSwitcher.instance.SwitchToScreen("Success2",0.4f);
		}
		else if (eventID == "goToLoad")
		{
			StartCoroutine(FinalLineFirstPuzzle());
		}
		else if (eventID == "codeLockSuccess")
		{
			// The flag must be set before Load is shown, because OnScreenSwitch reads it to pick
			// the second phase. Raising progress from 1 to 2 also ends LoadBarSequence1's flicker
			// loop.
			progressFlags["loadPuzzleComplete"] = true;
			ScreenSwitcher.instance.SwitchToScreen("Load",0.4f);
			AudioController.Instance.PlaySound("blip1");
			progress ++;
		}
		else if (eventID == "ScreenGlitch")
		{
			ScreenEffects.instance.QuickFlash();
			ScreenEffects.instance.Glitch(0.1f,true);
		}
	}
	
	public override void OptionChanged(string option, bool on)
	{
		if (option == "FIX START MENU")
		{
			// Only the first enabling at progress 0 drops the back button. Its Rigidbody2D turns
			// non-kinematic so it falls, dragging replaces its menu behaviour, and the fix option
			// gets optionLocked.
			if (!progressFlags["menuFixed"] && progress == 0 && on)
			{
				GameObject buttonBack = GameObject.Find("options_back");
				buttonBack.GetComponent<Rigidbody2D>().isKinematic = false;
				buttonBack.GetComponent<MenuItem>().enabled = false;
				buttonBack.GetComponent<Draggable>().enabled = true;
				GameObject.Find("optionbutton_fix").GetComponent<MenuItem>().optionLocked = true;
			}
			// Stored whichever branch ran above, so switching the option off clears menuFixed.
			progressFlags["menuFixed"] = on;
		}
		else if (option == "FREE TICKET")
		{
			if (on)
			{
				// Enabling the option checks ticket 0; switching it off does nothing.
				TicketManager.instance.CheckFindTicket(0);
			}
		}
	}

	/// <summary>
	/// Each known button gets its menu behaviour back, stops being draggable and records its fixed
	/// flag. The two names are tested separately, so any other name does nothing.
	/// </summary>
	public override void DraggableGoalReached(GameObject draggable)
	{
		if (draggable.name == "optionbutton_fix")
		{
			draggable.GetComponent<MenuItem>().enabled = true;
			draggable.GetComponent<MenuItem>().optionBox = true;
			draggable.GetComponent<Draggable>().enabled = false;	
			AudioController.Instance.PlaySound("blip1");
			progressFlags["buttonFixed"] = true;
		}

		if (draggable.name == "options_back")
		{
			draggable.GetComponent<MenuItem>().enabled = true;
			draggable.GetComponent<Draggable>().enabled = false;
			AudioController.Instance.PlaySound("blip1");
			progressFlags["backButtonFixed"] = true;
		}

	}

	/// <summary>
	/// Dispatches by progress first, then by button name; names not listed under a stage either
	/// flash the screen or are ignored.
	/// </summary>
	public override void ButtonPress(GameObject button)
	{
		string buttonName = button.name;
		if (progress == 0)
		{
// start press					
			if (buttonName == "start")
			{
				startPressCount ++;
				// The count goes up before the test, so presses 1 and 2 do nothing extra, and
				// press 3 (3 > 2) and every later press show the error text.
				if (startPressCount > 2)
				{
					button.GetComponent<TextMesh>().text = "< ERROR >";
					button.GetComponent<RedBlueEffect>().UpdateEffect();
				}
			}
			// start has no branch in this chain, so every start press at progress 0 also falls
			// through to the final else and flashes the screen.
			if (buttonName == "credits")
			{
				ScreenSwitcher.instance.SwitchToScreen("Credits");
				AudioController.Instance.PlaySound("blip1");
			}
			else if (buttonName == "credits_back")
			{
				ScreenSwitcher.instance.SwitchToScreen("Start");
				AudioController.Instance.PlaySound("blip1");
			}
			else if (buttonName == "optionbutton_fix")
			{
				if (!progressFlags["buttonFixed"])
				{
				}
			}

			else if (buttonName == "options")
			{
				ScreenSwitcher.instance.SwitchToScreen("Options");
				AudioController.Instance.PlaySound("blip1");
			}
			else if (buttonName == "options_back")
			{
				// If the menu is fixed but the back button is not, it drops and becomes draggable
				// again. With both fixed it advances; otherwise it simply returns to Start.
				if (progressFlags["menuFixed"] && !progressFlags["backButtonFixed"])
				{
					button.GetComponent<Rigidbody2D>().isKinematic = false;
					button.GetComponent<MenuItem>().enabled = false;
					button.GetComponent<Draggable>().enabled = true;
					AudioController.Instance.PlaySound("blip1");
				}
				else if (progressFlags["menuFixed"])
				{
					// Leaving Options with both fixes done moves progress from 0 to 1.
					progress ++;
					ScreenSwitcher.instance.SwitchToScreen("Start2");	
					AudioController.Instance.PlaySound("blip1");
				}
				else
				{
					ScreenSwitcher.instance.SwitchToScreen("Start");
					AudioController.Instance.PlaySound("blip1");
				}

			}
			else
			{
				ScreenEffects.instance.Flash();
			}
		}
		else if (progress == 1)
		{
//progress 1			
			if (buttonName == "Portal1")
			{
				ScreenEffects.instance.Glitch(0.4f,true);
				ScreenSwitcher.instance.SwitchToScreen("CodePuzzle");
			}
			else if (buttonName == "start")
			{
				// The first press at progress 1 removes the start button and opens Portal0_1.
				// After goToLoad has set menuFixedFinal, start leads to Load.
				if (!progressFlags["menuFixedFinal"])
				{
					ScreenEffects.instance.Glitch(0.30f,true);
					Destroy(button);
					GameObject.Find("Portal0_1").GetComponentInChildren<Animator>().SetTrigger("open");
					progressFlags["firstPortalOpen"] = true;
				}
				else
				{
					ScreenSwitcher.instance.SwitchToScreen("Load");
					AudioController.Instance.PlaySound("blip1");
				}
			}
			else if (buttonName == "options")
			{
				ScreenSwitcher.instance.SwitchToScreen("Options");
				AudioController.Instance.PlaySound("blip1");
			}
			else if (buttonName == "options_back")
			{
				// Before goToLoad the return target is Start2; after it, Start3.
				ScreenSwitcher.instance.SwitchToScreen(progressFlags["menuFixedFinal"] ? "Start3" : "Start2");
				AudioController.Instance.PlaySound("blip1");
			}
			else if (buttonName == "credits")
			{
				ScreenSwitcher.instance.SwitchToScreen("Credits");
				AudioController.Instance.PlaySound("blip1");
			}
			else if (buttonName == "credits_back")
			{
				ScreenSwitcher.instance.SwitchToScreen(progressFlags["menuFixedFinal"] ? "Start3" : "Start2");
				AudioController.Instance.PlaySound("blip1");
			}
			else if (buttonName == "Portal0_1")
			{
				ScreenEffects.instance.Glitch(0.30f,false);
				ScreenSwitcher.instance.SwitchToScreen("CodePuzzle0");
			}
			else
			{
				ScreenEffects.instance.Flash();
			}
		}
		else if (progress == 2)
		{
// progress 2			
            if (buttonName == "continue")
            {
				ScreenSwitcher.instance.SwitchToScreen("Game2");
				AudioController.Instance.PlaySound("blip1");
            }

		}
		else if (progress == 3)
		{
			if (buttonName == "continue")
			{
				ScreenSwitcher.instance.SwitchToScreen("Continue");
				AudioController.Instance.PlaySound("blip1");
				AudioController.Instance.CrossFadeLoop("hum",1f,0.5f,1f);
			}
			else if (buttonName == "TicketPortal")
			{
				ScreenEffects.instance.Glitch(0.4f,true);
				ScreenSwitcher.instance.SwitchToScreen("CodePuzzleTicket");
				// Entering one ticket portal opens the other; TicketPortal2 first checks that
				// TicketPortal still exists.
				GameObject.Find("TicketPortal2").GetComponentInChildren<Animator>().SetTrigger("open");
			}
			else if (buttonName == "TicketPortal2")
			{
				ScreenEffects.instance.Glitch(0.4f,true);
				ScreenSwitcher.instance.SwitchToScreen("Success2");
				if (GameObject.Find("TicketPortal"))
				{
					GameObject.Find("TicketPortal").GetComponentInChildren<Animator>().SetTrigger("open");
				}
			}

			else if (buttonName == "Portal")
			{
				ScreenEffects.instance.Glitch(0.4f,true);
				ScreenSwitcher.instance.SwitchToScreen("CodePuzzle2");
			}
		}				
	}

	/// <summary>
	/// Takes 2.1 s in all: it switches to Continue at 0.3 s, flips the screen at 0.6 s and ends on
	/// the OS screen at 2.1 s.
	/// </summary>
	private IEnumerator CrashSequence()
	{
		ScreenEffects.instance.Glitch(0.5f,true);
		ScreenEffects.instance.ScreenShake(1f);
		yield return new WaitForSeconds(0.3f);
		ScreenEffects.instance.Flash();
		ScreenSwitcher.instance.SwitchToScreen("Continue");
		yield return new WaitForSeconds(0.3f);
		ScreenEffects.instance.ScreenFlip(1f);
		ScreenEffects.instance.Flash();
		yield return new WaitForSeconds(1.0f);
		ScreenEffects.instance.Flash();
		ScreenEffects.instance.Glitch(0.5f,true);
		yield return new WaitForSeconds(0.5f);
		ScreenEffects.instance.Flash();
		ScreenSwitcher.instance.SwitchToScreen("OS");
	}

	private IEnumerator WaitThenOpenPortal()
	{
		// Portal is looked up only after the wait, so it has to exist in the scene by then.
		yield return new WaitForSeconds(4f);
		GameObject.Find("Portal").GetComponentInChildren<Animator>().SetTrigger("open");
	}

	/// <summary>
	/// Types each line and polls every frame until TypedText stops typing before going on, with
	/// pauses between lines. Two extra lines come first when SaveManager reports an earlier
	/// playthrough.
	/// </summary>
	private IEnumerator DialogueSequence1()
	{
		yield return new WaitForSeconds(4f);
		TypedText tt = GameObject.Find("dialogue").GetComponent<TypedText>();
		if (SaveManager.GetNumPlaythroughs() > 0)
		{
			tt.speed = 0.15f;
			tt.TypeMessage("...YOU AGAIN?","satan_voice");
			while(tt.typing) {
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(1f);
			tt.speed = 0.15f;
			tt.TypeMessage("OK, FROM THE TOP","satan_voice");
			while(tt.typing) {
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(1f);
		}

		tt.speed = 0.15f;
		tt.TypeMessage("YOU JUST HAD TO FIX IT, DIDN'T YOU?","satan_voice");
		while(tt.typing) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(1f);
		tt.TypeMessage("IT","satan_voice");
		while(tt.typing) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.2f);
		ScreenEffects.instance.Glitch(0.1f,true);		
		tt.TypeMessage("IT WAS GOING TO WORK","satan_voice");
		while(tt.typing) {
			yield return new WaitForEndOfFrame();
		}
		tt.TypeMessage("I TESTED IT 1000 TIMES","satan_voice");
		while(tt.typing) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(1.5f);
		tt.TypeMessage("...","satan_voice");
		while(tt.typing) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(1.0f);
		tt.TypeMessage("IT'S ALMOST TIME TO PLAY","satan_voice");
		while(tt.typing) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		tt.TypeMessage("WELCOME TO PONY ISLAND","satan_voice");
		while(tt.typing) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(2f);
		tt.Clear();
		// Waits for LoadBarSequence2 to set loadingComplete, so Game appears 1.5 s after whichever
		// of the two sequences finishes later.
		while (!progressFlags["loadingComplete"])
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(1.5f);
		ScreenSwitcher.instance.SwitchToScreen("Game");
	}

	private IEnumerator LoadBarSequence1()
	{
		LoadBar bar = GameObject.Find("load_bar").GetComponent<LoadBar>();
		bar.ShowPercent(0f);
		float loadPercent = 0f;
		// Adds 4 points every 0.5 to 0.999 s, since integer Random.Range excludes 1000. Twelve
		// steps reach 48 and the thirteenth reaches 52, ending the loop; the debug skip command
		// ends it early. ShowPercent takes a fraction, hence the 0.01 factor.
		while(loadPercent < 50f && !PIDebug.SkipCommandPressed())
		{
			yield return new WaitForSeconds(Random.Range(500,1000) * 0.001f);
			loadPercent += 4f;
			bar.ShowPercent(loadPercent * 0.01f);
		}
		ScreenEffects.instance.Glitch(0.3f,true);
		// Opening Portal1 gives access to CodePuzzle under progress 1.
		GameObject.Find("Portal1").GetComponentInChildren<Animator>().SetTrigger("open");
		// Flickers between 55% and 50% until progress leaves 1. The checks stop it from writing to
		// a bar that has been destroyed.
		while (progress == 1)
		{
			if (bar)
				bar.ShowPercent(0.55f);
			yield return new WaitForSeconds(Random.Range(100,500) * 0.001f);
			if (bar)
				bar.ShowPercent(0.5f);
			yield return new WaitForSeconds(Random.Range(100,500) * 0.001f);
		}
	}

	private IEnumerator LoadBarSequence2()
	{
		LoadBar bar = GameObject.Find("load_bar").GetComponent<LoadBar>();
		// Adds 1.525 per step from 50: 32 steps reach 98.8 and the 33rd reaches about 100.3,
		// roughly 16 to 33 s in all. The bar updates before each wait, so the first step shows at
		// once.
		float loadPercent = loadPuzzleCount;
		while(loadPercent < 100f && !PIDebug.SkipCommandPressed())
		{
			loadPercent += 1.525f;
			bar.ShowPercent(loadPercent * 0.01f);
			yield return new WaitForSeconds(Random.Range(500,1000) * 0.001f);
		}
		GameObject.Find("loadingtext").GetComponent<TextMesh>().text = "LOADING COMPLETE";
		GameObject.Find("loadingtext").GetComponent<RedBlueEffect>().UpdateEffect();
		AudioController.Instance.PlaySound("blip1");
		// Releases the final wait in DialogueSequence1.
		progressFlags["loadingComplete"] = true;
	}
}
