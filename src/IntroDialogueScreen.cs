/*
 * Plays "GreetingSequence" on start and moves on to "Tutorial1" when a sequence completes.
 */
using UnityEngine;

public class IntroDialogueScreen : MonoBehaviour {
	
	void Start () {
		StartCoroutine(GetComponent<DesignTools.DialogueSequencer>().DoSequence("GreetingSequence"));
	}
	
	void OnSequenceComplete () {
		ScreenSwitcher.instance.TransitionToScreen("Tutorial1");
	}
}
