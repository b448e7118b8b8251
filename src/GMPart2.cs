/*
 * Runs the pony game's menus, load bar, game screen and scripted dialogue by reacting to base game
 * manager callbacks: screen switches, button presses, option toggles, code events and drag goals.
 * Progress lives in the static progressFlags dictionary, which Awake seeds when nothing is saved.
 * Most handlers branch on those flags, so the same button or screen behaves differently as the
 * player advances. Dialogue is typed through the object named dialogue by coroutines that poll its
 * typing state each frame. The gameover_back button stops every coroutine on this manager and
 * clears that text. A local counter tracks repeated game overs while lasers are off.
 */
using UnityEngine;
using System.Collections;

public class GMPart2 : GameManager
{
	/// <summary>
	/// Counts game overs reached after firstTimePonyRunning is already false while lasers are still
	/// off. It is a plain instance field, not a progress flag, so it starts at zero each time this
	/// manager is created.
	/// </summary>
	private int enemiesFailCount = 0;
	
	protected override void Awake()
	{
		base.Awake();
		// The dictionary is replaced with these defaults only when the save manager reports no
		// saved flags; otherwise the existing dictionary is kept. Every key read below through the
		// indexer must exist in it, or the lookup throws KeyNotFoundException.
		if (SaveManager.noSavedFlags == true)
		{
			progressFlags = new System.Collections.Generic.Dictionary<string,bool>
			{
				{"firstTimePonyRunning",true},
				{"lasersEnabled",false},
				{"lasersMusicStarted",false},
				{"firstPonyJumpingSucceeded",false},
				{"flashbackSeen",false},
				{"questionAsked",false},
				{"advancedPlaced",false},
				{"optionsPlaced",false}
			};
		}
	}

	public override void OnPonyJumpingSuccess()
	{
		// The spawner and pony are reset before the screen changes. Only the first success shows
		// the Success screen with a glitch and sets firstPonyJumpingSucceeded; every later success
		// goes to Rage. That flag also switches on rain and new spawn parameters on the Game
		// screen.
		EnemySpawner.instance.Reset();
		GameObject.Find("Pony").GetComponent<Pony>().Reset();
		if (progressFlags["firstPonyJumpingSucceeded"] == false)
		{
			ScreenEffects.instance.Glitch(0.3f);
			ScreenSwitcher.instance.SwitchToScreen("Success");
			progressFlags["firstPonyJumpingSucceeded"] = true;
		}
		else
		{
			ScreenSwitcher.instance.SwitchToScreen("Rage");
		}
	}
	
	#region Code Events
	
	public override void CodeEvent(string eventID)
	{
		if (eventID == "increase_size")
		{
            AudioController.Instance.PlaySound("blip1");
			// After the blip, the switch to LaserOption and both puzzle callbacks run half a
			// second later in a coroutine.
			StartCoroutine(WaitThenPuzzleSuccess());
		}
        else if (eventID == "print_ticket")
        {
            AudioController.Instance.PlaySound("blip1");
            // Checks ticket 9 and returns to Start. On each later Start visit, the Start handler
            // disables the hidden pony portal's collider if that ticket counts as found.
            TicketManager.instance.CheckFindTicket(9);
            ScreenSwitcher.instance.SwitchToScreen("Start", 0.4f);
        }
	}
	private IEnumerator WaitThenPuzzleSuccess()
	{
		yield return new WaitForSeconds(0.5f);
        AudioController.Instance.PlaySound("blip1");
		ScreenSwitcher.instance.SwitchToScreen("LaserOption");
		InvisiblePortals.instance.OnPuzzleComplete();
		MouseDodge.instance.OnPuzzleComplete();
	}
	
	#endregion
	
	#region Triggers
	
	public override void OptionChanged(string option, bool on)
	{
		// The three checks are independent ifs, not an else chain, and each compares the option
		// name exactly, including case and spaces. Only switching PONY LASERS on is handled;
		// switching it off changes no flag here.
		if (option == "PONY LASERS" && on == true)
		{
			// The achievement is attempted only in Steam builds when an achievement manager
			// instance exists. The laser flag and the laser screen update happen either way.
			if (ScriptDefines.STEAM_BUILD && AchievementManager.instance)
			{
				AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_PROGRESS_2);
			}
			progressFlags["lasersEnabled"] = true;
			LaserOptionScreen.instance.OnLasersEnabled();
		}
		if (option == " ")
		{
			ScreenEffects.instance.Flash();
			Destroy(GameObject.Find("optionbutton_snowman"));
		}
        if (option == "PRINT TICKET")
        {
            TicketManager.instance.CheckFindTicket(8);
        }
	}
	
	public override void DraggableGoalReached(GameObject draggable)
	{
        AudioController.Instance.PlaySound("blip1");
		if (draggable.name == "draggable_advanced")
		{
			progressFlags["advancedPlaced"] = true;
		}
		else if (draggable.name == "draggable_options")
		{
			progressFlags["optionsPlaced"] = true;
		}
		// Each draggable sets its own flag, so the two can arrive in either order. The reveal runs
		// on whichever call finds both flags true, and again on any later goal reach.
		// advanced_options is revealed by enabling its renderer and collider, because
		// GameObject.Find only returns active objects and must locate it here.
		if (progressFlags["advancedPlaced"] && progressFlags["optionsPlaced"])
		{
			GameObject advancedOptions = GameObject.Find("advanced_options");
			advancedOptions.GetComponent<Renderer>().enabled = true;
			advancedOptions.GetComponent<Collider2D>().enabled = true;
			GameObject.Find("labyrinth_door").GetComponent<SpriteRenderer>().enabled = true;
			ScreenEffects.instance.Glitch(0.2f, true);
		}
	}
	
	#endregion
	
	#region Screen Switch Tasks
	
	public override void OnScreenSwitch(string screen)
	{
		switch (screen)
		{
		case "GameOver":
			// Worked trace from a fresh save: the first game over plays GameOverSequence and
			// clears firstTimePonyRunning without counting. The second raises enemiesFailCount to
			// 1, and the third raises it to 2 and plays GameOverSequence2. Because the test is ==
			// 2, later game overs play nothing. Once lasersEnabled is true, no counting happens at
			// all.
			if (progressFlags["firstTimePonyRunning"])
			{
				StartCoroutine(GameOverSequence());
				progressFlags["firstTimePonyRunning"] = false;
			}
			else if (progressFlags["lasersEnabled"] == false)
			{
				enemiesFailCount++;
				if (enemiesFailCount == 2)
				{
					StartCoroutine(GameOverSequence2());
				}
			}
			break;
		case "Start":
			// After the first game over, every visit to Start reveals the options button: its
			// renderer is enabled, its scale is set to 0.1 and its particles play.
			if (progressFlags["firstTimePonyRunning"] == false)
			{
				GameObject go = GameObject.Find("options");
				go.GetComponent<Renderer>().enabled = true;
				go.transform.localScale = new Vector2(0.1f, 0.1f);
				GameObject.Find("options_particles").GetComponent<ParticleSystem>().Play();
			}
			// The dialogue is cleared only when an active object with that name exists.
			if (GameObject.Find("dialogue"))
			{
				GameObject.Find("dialogue").GetComponent<TypedText>().Clear();
			}
            if (TicketManager.instance.IsTicketFound(9))
            {
                GameObject hiddenPortalPony = GameObject.Find("HiddenPortalPony");
                // Both the object and its BoxCollider2D are checked for null before the collider
                // is disabled.
                if (hiddenPortalPony != null && hiddenPortalPony.GetComponent<BoxCollider2D>() != null)
                {
                    hiddenPortalPony.GetComponent<BoxCollider2D>().enabled = false;
                }
            }
			break;
		case "Game":
			if (progressFlags["firstPonyJumpingSucceeded"])
			{
				// The spawn parameters and rain change only after the first successful jump;
				// earlier visits leave the spawner as it is.
				EnemySpawner.instance.SetSpawnParams(0f, 3f);
				GameObject.Find("RainParticles").GetComponent<ParticleSystem>().Play();
			}
			break;
		case "AdvancedOptionsBase":
			if (progressFlags["lasersEnabled"])
			{
				// Once lasers are on, option_B1 loses its renderer and menu item, along with the
				// renderer of its first child. The object needs at least one child, or GetChild(0)
				// throws.
				GameObject go = GameObject.Find("option_B1");
				go.GetComponent<Renderer>().enabled = false;
				go.GetComponent<MenuGeneric.MenuItem>().enabled = false;
				go.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
			}
			break;
		case "Load":
			StartCoroutine(LoadBarSequence1());
			break;
		case "Success":
			AudioController.Instance.FadeLoopIfNotPlaying("boss_music", 2.5f);
			break;
		default:
			break;
		}
	}
	
	#endregion
	
	#region Menu/Button Switch Tasks
	
	// when a button is pressed
	public override void ButtonPress(GameObject button)
	{
		string buttonName = button.name;
		
		// Every press, whatever the button, first resets the hidden pony portal if an active
		// object with that name exists.
		GameObject hiddenPortalPony = GameObject.Find("HiddenPortalPony");
		if (hiddenPortalPony)
		{
			hiddenPortalPony.GetComponent<HiddenPortalButton>().Reset();
		}
		
		
		// Buttons are matched by GameObject name in one else-if chain, so only the first match
		// acts.
		if (buttonName == "password_console")
		{
			ScreenEffects.instance.Glitch(0.5f, true);
			ScreenSwitcher.instance.SwitchToScreen("Console");
		}
		else if (buttonName == "start")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("Load");

			// The dialogue is cleared, not deactivated, so later GameObject.Find("dialogue") calls
			// still find it.
			if (progressFlags["firstTimePonyRunning"] == false)
			{
			    GameObject dialogue = GameObject.Find("dialogue");
				if (dialogue)
				{
					dialogue.GetComponent<TypedText>().Clear();
				}
			}
		}
        else if (buttonName == "TicketPortal")
        {
            ScreenEffects.instance.Glitch(0.25f, true);
            ScreenSwitcher.instance.SwitchToScreen("TicketPuzzle");
        }
        else if (buttonName == "TicketPortal_back")
        {
            ScreenEffects.instance.Glitch(0.25f, true);
            ScreenSwitcher.instance.SwitchToScreen("Start");
        }
		else if (buttonName == "options")
		{
			// Before the first game over, the options button only flashes the screen; afterwards
			// it opens the Options screen.
			if (progressFlags["firstTimePonyRunning"] == false)
			{
				AudioController.Instance.PlaySound("blip1");
				ScreenSwitcher.instance.SwitchToScreen("Options");
			}
			else
			{
				ScreenEffects.instance.Flash();
			}
		}
		else if (buttonName == "gameover_back")
		{
			// If the laser music was marked as started, the flag is cleared and the loop
			// cross-fades back to hum.
			if (progressFlags["lasersMusicStarted"] == true)
			{
				progressFlags["lasersMusicStarted"] = false;
				AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f);
			}
			// StopAllCoroutines halts every coroutine started on this manager, including a
			// half-finished load bar or dialogue sequence, so none of their remaining steps run.
			// The dialogue is then cleared so partly typed text does not stay on screen.
			StopAllCoroutines();
			GameObject go = GameObject.Find("dialogue");
			if (go)
			{
				go.GetComponent<TypedText>().Clear();
			}
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("Start");
		}
		else if (buttonName == "continue")
		{
			ScreenSwitcher.instance.SwitchToScreen("Game");
			AudioController.Instance.PlaySound("blip1");
		}
		else if (buttonName.StartsWith("LOPuzzle"))
		{
			ScreenEffects.instance.Glitch(0.2f, true);
			// The button's own name is used as the target screen name, so each LOPuzzle button
			// must share its name with a screen.
			ScreenSwitcher.instance.SwitchToScreen(buttonName);
			Cursor.instance.ClearFocusPoint();
		}
		else if (buttonName == "options_back")
		{
			ScreenSwitcher.instance.SwitchToScreen("Start");
			AudioController.Instance.PlaySound("blip1");
		}
		else if (buttonName == "advanced_options")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("AdvancedOptionsBase");
		}
		else if (buttonName == "options_back_base")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("Options");
		}
		else if (buttonName == "option_B1")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("B1_main_1_");
		}
		else if (buttonName == "option_B2")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("B2_Main_");
		}
		else if (buttonName == "option_B3")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("B3_SoundSliders_");
		}
		else if (buttonName == "option_B2_flipped")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("AdvancedOptionsBase");
		}
		else if (buttonName == "option_B3_flipped")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("AdvancedOptionsBase");
		}
		else if (buttonName == "options_password")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("B2_Password_");
		}
		else if (buttonName == "options_chatlog")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("B2_ChatLog_");
		}
		else if (buttonName == "options_back_security")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("B2_Main_");
		}
		else if (buttonName.StartsWith("option_main_"))
		{
			AudioController.Instance.PlaySound("blip1");
			// Every occurrence of option_ is removed, and the rest is wrapped in B1_ and _. For
			// example, option_main_2 becomes main_2 and then B1_main_2_.
			ScreenSwitcher.instance.SwitchToScreen("B1_"+buttonName.Replace("option_", string.Empty)+"_");
		}
		else if (buttonName == "options_back_advanced")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("AdvancedOptionsBase");
		}
		else if (buttonName == "to_lasers")
		{
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("LaserOption");
			AudioController.Instance.CrossFadeLoop("sanctuary", 2f, 0.5f);
		}
		else if (buttonName == "option_prelasers")
		{
			ScreenSwitcher.instance.SwitchToScreen("B1_PreLasers_");
			ScreenEffects.instance.Glitch(0.15f, true);
		}
		else if (buttonName == "FinalPortal")
		{
			// The click is handed to the RageScreen component, which must sit on an active object
			// named RageScreen.
			GameObject.Find("RageScreen").GetComponent<RageScreen>().OnPortalClick();
		}
	}
	
	#endregion
	
	#region Coroutine Sequences
	
	private IEnumerator LoadBarSequence1()
	{
		// Fills the bar from 0 to 100 percent in steps of 4, which is 25 steps, each after a
		// random pause. ShowPercent takes a fraction, so 40 percent is passed as 0.4.
		LoadBar bar = GameObject.Find("load_bar").GetComponent<LoadBar>();
		bar.ShowPercent(0f);
		float loadPercent = 0f;
		
		//extra wait for first playthrough
		if (progressFlags["firstTimePonyRunning"])
		{
			yield return new WaitForSeconds(1.5f);
			// The dialogue object must be active here, because its TypedText is read without a
			// null check.
			TypedText tt = GameObject.Find("dialogue").GetComponent<TypedText>();
			tt.speed = 0.125f;
			tt.TypeMessage("IMPROVED LOAD TIMES", "satan_voice");
		}
		
		while (loadPercent < 100f)
		{
			// The int overload of Random.Range excludes its upper bound, so each pause lasts 10 to
			// 199 milliseconds. The whole fill takes roughly 0.25 to 5 seconds.
			yield return new WaitForSeconds(Random.Range(10, 200) * 0.001f);
			loadPercent += 4f;
			bar.ShowPercent(loadPercent * 0.01f);
		}
		
		GameObject.Find("loadingtext").GetComponent<TextMesh>().text = "LOADING COMPLETE";
		GameObject.Find("loadingtext").GetComponent<RedBlueEffect>().UpdateEffect();

        AudioController.Instance.PlaySound("blip1");
		ScreenSwitcher.instance.SwitchToScreen("Game");
		GameObject.Find("Pony").GetComponent<Pony>().Reset();
		
		// firstTimePonyRunning is cleared only by the GameOver screen handler, so every load
		// before the first game over repeats this intro.
		if (progressFlags["firstTimePonyRunning"])
		{
			// The spawner stays disabled while the first line types and is re-enabled only when
			// typing ends. The second line then shows for 3.5 seconds before the text is cleared.
			EnemySpawner.instance.enabled = false;
			yield return new WaitForSeconds(0.5f);
			TypedText tt = GameObject.Find("dialogue").GetComponent<TypedText>();
			tt.speed = 0.125f;
			tt.TypeMessage("YOU THOUGHT IT WAS TOO EASY", "satan_voice");
			while (tt.typing == true)
			{
				yield return new WaitForEndOfFrame();
			}
			EnemySpawner.instance.enabled = true;
			
			tt.TypeMessage("WHAT DO YOU THINK NOW?", "satan_voice");
			yield return new WaitForSeconds(3.5f);
			tt.Clear();
		}
	}
	
	private IEnumerator GameOverSequence()
	{
		// Each line waits for typing to finish by polling once per frame, then pauses half a
		// second. The exception is OR..., which is followed at once by the last line. The last
		// line stays for 3.5 seconds before clearing.
		yield return new WaitForSeconds(1.5f);
		TypedText tt = GameObject.Find("dialogue").GetComponent<TypedText>();
		tt.speed = 0.15f;
		
		tt.TypeMessage("MY GAME IS CHALLENGING BUT FAIR", "satan_voice");
		while (tt.typing == true)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		
		tt.TypeMessage("COME BACK WHEN YOUR SKILLS IMPROVE", "satan_voice");
		while (tt.typing == true)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		
		tt.TypeMessage("OR...", "satan_voice");
		while (tt.typing == true)
		{
			yield return new WaitForEndOfFrame();
		}
		
		tt.TypeMessage("JUST SURRENDER YOUR SOUL", "satan_voice");
		while (tt.typing == true)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(3.5f);
		tt.Clear();
	}
	
	private IEnumerator GameOverSequence2()
	{
		// Starts after half a second instead of the 1.5 seconds used by the first sequence, with
		// the same wait-for-typing pattern.
		yield return new WaitForSeconds(0.5f);
		TypedText tt = GameObject.Find("dialogue").GetComponent<TypedText>();
		tt.speed = 0.15f;
		
		tt.TypeMessage("THIS IS PAINFUL EVEN FOR ME", "satan_voice");
		while (tt.typing == true)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		
		tt.TypeMessage("STOP TRYING AND LOOK ELSEWHERE", "satan_voice");
		while (tt.typing == true)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(3.5f);
		tt.Clear();
	}
	
	public void UnlockedLasersStartSequence()
	{
		// Lets other components run this sequence as a coroutine owned by this manager, which
		// means gameover_back's StopAllCoroutines also stops it.
		StartCoroutine(UnlockedLasersSequence());
	}
	
	private IEnumerator UnlockedLasersSequence()
	{
		TypedText tt = GameObject.Find("dialogue").GetComponent<TypedText>();
		tt.speed = 0.13f;
		
		// One end-of-frame wait passes before the first line is typed.
		yield return new WaitForEndOfFrame();
		tt.TypeMessage("GO BACK IN AND TURN THAT OFF", "satan_voice");
		while (tt.typing == true)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		
		tt.TypeMessage("YOU CAN'T PLAY WITH THAT", "satan_voice");
		while (tt.typing == true)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		tt.Clear();
	}
	
	#endregion
}
