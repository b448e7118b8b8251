/*
 * Runs the second phase screen. The boss activates when the StartPhase2 dialogue finishes, and
 * Pony collisions reset it. Phase completion plays EndPhase2 before the screen switches to Phase3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoulPhase2Screen : MonoBehaviour {
	[SerializeField]
	private HopelessSoulPhase2 hopelessSoul;

	private void Start () {
		AudioController.Instance.CrossFadeLoop("gravsong", 1f, 0.5f, 1f);
	}

	private void OnCollisionMessage() {
		this.OnPonyCollision();
	}

	private void OnPonyCollision() {
		this.hopelessSoul.Reset();

		ScreenEffects.instance.Flash();
	}

	private void OnPhaseComplete() {
		AudioController.Instance.FadeOutLoop();
		// Stops running coroutines and any dialogue still playing so that only EndPhase2 runs.
		this.StopAllCoroutines();
		this.GetComponent<DesignTools.DialogueSequencer>().StopCurrentSequence();
		this.StartCoroutine(this.GetComponent<DesignTools.DialogueSequencer>().DoSequence("EndPhase2"));	
	}

	private void OnSequenceComplete(string ID) {
		if (ID == "StartPhase2") {
			this.hopelessSoul.Activate();
		}
		else if (ID == "EndPhase2") {
			ScreenEffects.instance.Flash();
			this.StartCoroutine(this.WaitThenSwitch());
		}
	}

	IEnumerator WaitThenSwitch() {
		// Waits 0.2 seconds after the flash before switching screens.
		yield return new WaitForSeconds(0.2f);
		ScreenSwitcher.instance.SwitchToScreen("Phase3");
	}
}
