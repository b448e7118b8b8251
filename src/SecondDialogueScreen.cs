/*
 * Moves on to "Level2" when the dialogue sequence completes.
 */
using UnityEngine;

public class SecondDialogueScreen : MonoBehaviour {
	
	void OnSequenceComplete () {
		ScreenSwitcher.instance.TransitionToScreen("Level2");
	}
}
