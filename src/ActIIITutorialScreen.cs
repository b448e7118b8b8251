/*
 * Reacts to what the pony touches: the dialogue trigger pauses the music and plays
 * "TutorialSequence2", and the malfunctioning flag pauses the music, plays a glitch sound and
 * plays sequence 0. Separate handlers resume the music and switch to "PBreak".
 */
using UnityEngine;
using DesignTools;

public class ActIIITutorialScreen : MonoBehaviour {
	[SerializeField]
	private GameObject speechBubble;
	
	void OnSequenceComplete () {
		speechBubble.SetActive(false);
	}
	
	void OnPonyCollision (GameObject other) {
		if (other.name == "DialogueTrigger") {
			AudioController.Instance.PauseLoop();
			StartCoroutine(GetComponent<DialogueSequencer>().DoSequence("TutorialSequence2"));
			// Destroying the trigger stops it from starting the sequence again; the flag is not
			// destroyed.
			Destroy(other);
		}
		else if (other.name == "MalfunctioningFlag") {
			AudioController.Instance.PauseLoop();
			AudioController.Instance.PlaySound("glitch");
			StartCoroutine(GetComponent<DialogueSequencer>().DoSequence(0));
		}
	}
	
	void OnMusicResume () {
		AudioController.Instance.ResumeLoop();
	}
	
	void OnMalfunctioningFlagComplete () {
		ScreenSwitcher.instance.SwitchToScreen("PBreak");
	}
}
