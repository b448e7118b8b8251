/*
 * Runs a chain of code puzzles opened from portals, counting solved puzzles in the inherited
 * progress value and returning to the Intro screen after each one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GMPart3 : GameManager
{
	public const string FLAG_AZAZEL_ACTIVATED = "azazelActivated";
	
	protected override void Awake()
	{
		base.Awake();
		if (SaveManager.noSavedFlags == true)
		{
			progressFlags = new System.Collections.Generic.Dictionary<string,bool>
			{
				{FLAG_AZAZEL_ACTIVATED,false}
			};
		}
	}
	
	private void Start()
	{
        AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f, 0.8f);
	}
	
	#region Puzzles
	
	public override void CodeEvent(string eventID)
	{
        AudioController.Instance.PlaySound("blip1");
		// The event ID is not inspected; any code event plays the blip and finishes the current
		// puzzle.
		StartCoroutine(WaitThenFinishPuzzle());
	}
	
	#endregion
	
	#region Screen Switch Tasks
	
	public override void OnScreenSwitch(string screen)
	{
		switch (screen)
		{
		case "Intro":
			break;
		}
	}
	
	#endregion
	
	public override void ButtonPress(GameObject button)
	{
		if (button.name == "Portal")
		{
			ScreenEffects.instance.Flash();
			// The next puzzle screen is built from progress: with progress at 1, the portal opens
			// CodePuzzle2.
			ScreenSwitcher.instance.SwitchToScreen("CodePuzzle"+(progress+1));
			CoreFileCage.instance.SetCurrentLock(button);
		}
	}

	private IEnumerator WaitThenFinishPuzzle()
	{
		yield return new WaitForSeconds(0.4f);
		// Incrementing here makes the next portal open the following puzzle.
		progress++;

		ScreenSwitcher.instance.SwitchToScreen("Intro");
			GameObject.Find("Intro").GetComponent<BossPuzzleAzazel>().OnPuzzleComplete();
		CoreFileCage.instance.BreakBrokenLocks();
	}
}
