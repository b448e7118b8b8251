/*
 * Coordinates the world map and its levels. It seeds progress flags, including one locked flag per
 * map section named after the section enum. On each screen switch it picks music, shows or hides
 * map sections from those flags, and runs puzzle follow-ups based on the current node and the
 * previous screen. Code events update flags, switch screens and start short coroutines that finish
 * puzzles. The static levelSuccessFlag carries a level's outcome back to the world map handler.
 */
using UnityEngine;
using System.Collections;

public class GMPart5 : GameManager
{
	//progress flags
	public const string FLAG_LASERS_FIXED = "lasersFixed";
	public const string FLAG_WINGS_UNLOCKED = "wingsUnlocked";
	public const string FLAG_FLASHBACK_SEEN = "flashback2Seen";
	public const string FLAG_QUESTION_ASKED = "question2Asked";
	public const string FLAG_QUITPANEL_STARTED = "quitPanelStarted";
	public const string FLAG_QUITPANEL_COMPLETE = "quitPanelComplete";
	public const string FLAG_COIN_FOUND = "coinFound";
	public const string FLAG_COIN_SPENT = "coinSpent";
	
		//each section that is unlocked in the world map
	public enum UnlockableMapSection
	{
		Section1,
		Section2,
		Section3,
		Section4,
		Section5,
		Section6,
		Section7,
		Section8,
		Section9,
		Section10,
		Section11,
		Section12,
		Section13,
		/// <summary>
		/// With thirteen sections before it, this equals 13, the exclusive loop bound in Awake and
		/// OnScreenSwitch.
		/// </summary>
		NUM_SECTIONS //MUST BE LAST (used to determine how many sections there are)
	}
	
	//make sure message gets passed to portal and back
	public static bool levelSuccessFlag = false;
	
	/// <summary>
	/// Used both when returning from the exp level and when the LevelUp event completes.
	/// </summary>
	[SerializeField]private LevelUpPuzzle levelUpPuzzle;
	
	protected override void Awake()
	{
		base.Awake();
		if (SaveManager.noSavedFlags == true)
		{
			progressFlags = new System.Collections.Generic.Dictionary<string,bool>();
			
			progressFlags.Add(FLAG_LASERS_FIXED,false);
			progressFlags.Add(FLAG_WINGS_UNLOCKED,false);
			progressFlags.Add(FLAG_FLASHBACK_SEEN,false);
			progressFlags.Add(FLAG_QUESTION_ASKED,false);
			progressFlags.Add(FLAG_QUITPANEL_STARTED,false);
			progressFlags.Add(FLAG_QUITPANEL_COMPLETE,false);
			progressFlags.Add(FLAG_COIN_FOUND,false);
			progressFlags.Add(FLAG_COIN_SPENT,false);
			
			//all sections default to locked
			for (int i = 0; i < (int)UnlockableMapSection.NUM_SECTIONS; i++)
			{
				// Section flags are keyed by the enum name, so Section1 is stored under the string
				// Section1. The map handler reads them back with the same ToString call.
				progressFlags.Add(((UnlockableMapSection)i).ToString(),false);
			}
		}
	}

	#region Triggers

	public override void OnScreenSwitch(string screen) {
		if (screen == "WorldMap")
		{
			//World map background music
			if (progressFlags[UnlockableMapSection.Section1.ToString()])
			{
				//World map music if first section is unlocked
				AudioController.Instance.CrossFadeLoop("adventure", 1f);
			}
			else
			{
				//play dialogue sequence if section one locked (first time game)
				StartCoroutine(DesignTools.DialogueSequencer.instance.DoSequence("WorldMapIntro"));
			}
			
			//upgrade exp when returning from exp level (if it was unlocked)
			if (WorldMapController.instance.currentNode.name == "MapNodeExp" && levelSuccessFlag == true && progressFlags[FLAG_WINGS_UNLOCKED] == false && ScreenSwitcher.instance.previousScreen == "Level3")
			{
				// Levels up only when all four conditions hold: the node is MapNodeExp, the level
				// succeeded, wings are still locked and the previous screen was Level3.
				levelUpPuzzle.OnExpLevelComplete();
			}
			
			//enable sections based on saved progress flags
			for (int i = 0; i < (int)UnlockableMapSection.NUM_SECTIONS; i++)
			{
				// Index i selects both the flag name and mapSections[i], so that array must be in
				// enum order and hold at least 13 entries.
				string section = ((UnlockableMapSection)i).ToString();
				if (progressFlags[section])
				{
					//enable sections that are supposed to be unlocked
					WorldMapController.instance.mapSections[i].SetActive(true);
				}
				else
				{
					//disable the mapsectiongameobjects that are meant to be locked
					WorldMapController.instance.mapSections[i].SetActive(false);
				}
			}
			
			//check what current node is, to if puzzle needs to play
			WorldMapController.instance.OnReturnFromLevel();
			
			// Runs only on the gap node with Section3 still locked and no level success recorded.
			if (WorldMapController.instance.currentNode.name == "MapNodeGap" && progressFlags[UnlockableMapSection.Section3.ToString()] == false && levelSuccessFlag == false)
			{
				WorldMapScreen.instance.OnLevel2Exit();
			}
			
			if(ScreenSwitcher.instance.previousScreen == "ButtonPuzzle")
			{
				QuitPanelPuzzle.instance.OnPuzzleComplete();
			}
		}
		else if (screen.Contains("Level"))
		{
			//level music
			if (screen == "Level1" && progressFlags[FLAG_LASERS_FIXED] == false)
			{
				//adaptive music for level 1 lasers
				Pony.instance.GetComponentInChildren<PonyHead>().lasersEnabled = progressFlags[FLAG_LASERS_FIXED];
				// Inside this branch FLAG_LASERS_FIXED is false, so the head's lasers are set off.
				// Once EnableLasers sets the flag, Level1 matches neither this test nor the named
				// levels below, so it falls to the glitchpunk branch.
				AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f);
			}
			else if (screen == "CoinLevel" || screen == "FinalLevel" || screen == "Level2")
			{
				//don't change volume
				AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f);
			}
			else
			{
				AudioController.Instance.FadeOutThenPlayAfterDelay("glitchpunk", 1f);
			}
		}
        else if (screen.Contains("Puzzle") || screen == "Console")
        {
            // Checked after the Level branch, so a screen name containing both Level and Puzzle
            // gets the Level music.
            AudioController.Instance.CrossFadeLoopIfNotPlaying("hum", 1f, 0.5f);
        }
        else if (screen == "BrokenWorld3")
        {
            AudioController.Instance.CrossFadeLoop("adventure_broken", 1f, 0.5f);
        }
	}
	
	#endregion
	
	#region Menu/Button Switch Tasks
	
	// when a button is pressed
	public override void ButtonPress(GameObject button) {
		if (button.name == "AdventureMode")
		{
			// Activate adventure mode
			if (ScreenSwitcher.instance.GetCurrentScreen() == "Start")
			{
				// On the Start screen, the press is forwarded by SendMessage to OnButtonPress on
				// the StartScreen object; on any other screen it opens Load.
				GameObject.Find("StartScreen").SendMessage("OnButtonPress", button);
			}
			else
			{
				ScreenSwitcher.instance.SwitchToScreen("Load");
				AudioController.Instance.PlaySound("blip1");
			}
		}
	}
	
	#endregion
	
	#region CodeEvents
	
	public override void CodeEvent(string eventID)
	{
		switch (eventID)
		{
		case "FirstPuzzleComplete": //screen 3-2
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("CodePuzzle2", 0.4f);
			break;
		case "SecondPuzzleComplete": //screen 3-2
			StartCoroutine(WaitThenCompletePuzzle());
			break;
		case "TicketPuzzle1Complete":
			TicketManager.instance.CheckFindTicket(11);
			ScreenSwitcher.instance.SwitchToScreen("Start", 0.4f);
			break;
		case "EnableLasers": //level 1 screen
			GameManager.progressFlags[FLAG_LASERS_FIXED] = true;
			ScreenEffects.instance.Glitch(0.3f, true);
			ScreenSwitcher.instance.SwitchToScreen("Level1", 0.4f);
			break;
		case "LevelUp": //World map exp level
			AudioController.Instance.PlaySound("levelup");
			ScreenSwitcher.instance.SwitchToScreen("WorldMap", 0.4f);
			// The exp puzzle is finished by a coroutine because the world map switch is requested
			// first, and the puzzle component may not be active yet.
			StartCoroutine(ExpPuzzleWaitThenComplete());
			break;
		case "ProgressPuzzleComplete":
			AudioController.Instance.PlaySound("blip1");
			StartCoroutine(WaitThenCompleteProgressPuzzle());
			break;
		case "ButtonPuzzleComplete":
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("WorldMap", 0.4f);
			// Written through the static progressFlags, the same dictionary seeded in Awake.
			GameManager.progressFlags[GMPart5.FLAG_QUITPANEL_COMPLETE] = true;
			break;
		case "FirstBrokenWorldPuzzleComplete":
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("BrokenWorld2", 0.4f);
			ScreenEffects.instance.Glitch(0.8f, true);
			break;
		case "FinalCodePuzzle":
			AudioController.Instance.PlaySound("blip1");
			ScreenSwitcher.instance.SwitchToScreen("BrokenWorld3", 0.4f);
			ScreenEffects.instance.Glitch(0.8f, true);
			break;
		}
	}
	
	private IEnumerator ExpPuzzleWaitThenComplete()
	{
		// Polls once per frame until the level-up puzzle is active and enabled; if it never
		// becomes so, the coroutine keeps waiting.
		while (!levelUpPuzzle.isActiveAndEnabled)
		{
			yield return new WaitForEndOfFrame();
		}
		
		levelUpPuzzle.OnExpPuzzleComplete();
	}
	
	private IEnumerator WaitThenCompleteProgressPuzzle()
	{
		yield return new WaitForSeconds(0.4f);
		ScreenSwitcher.instance.SwitchToScreen("WorldMap");
		
		WorldMapController.instance.UnlockSection(UnlockableMapSection.Section7);
		// GameObject.Find only returns active objects, so this lookup depends on ProgressPortal
		// being active after the switch to WorldMap.
		GameObject.Find("ProgressPortal").SetActive(false);
	}
	
	private IEnumerator WaitThenCompletePuzzle() //screen 3-2
	{
        AudioController.Instance.PlaySound("blip1");
		yield return new WaitForSeconds(0.5f);
		ScreenEffects.instance.Glitch(0.25f, true);
		ScreenSwitcher.instance.SwitchToScreen("StartFixed");
        AudioController.Instance.PlaySound("blip1");
	}
	
	#endregion
}
