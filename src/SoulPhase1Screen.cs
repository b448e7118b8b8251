/*
 * Drives the first phase screen. An intro moves the boss into view and then activates it. A Pony
 * collision resets the boss and flashes the screen. The boss's OnPhaseComplete message starts the
 * EndPhase1 dialogue, and when that finishes the screen switches to Phase2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoulPhase1Screen : MonoBehaviour {
	[SerializeField]
	private HopelessSoulPhase1 hopelessSoul;
	[SerializeField]
	private Animation fadeScreenAnim;

	private void Start () {
		this.StartCoroutine(this.IntroSequence());
	}

	private void OnCollisionMessage() {
		this.OnPonyCollision();
	}

	private void OnPonyCollision(GameObject other) {
		// Destroys the object that hit the Pony before the reset.
		Destroy(other);
		this.OnPonyCollision();
	}

	private void OnPonyCollision() {
		this.hopelessSoul.Reset();

		ScreenEffects.instance.Flash();
	}

	IEnumerator IntroSequence() {
		yield return new WaitForSeconds(1f);

		// The boss glides in while the fade plays and only becomes hittable one second later.
		this.hopelessSoul.MoveToPosition(new Vector2(12.1f, HopelessSoulPhase1.DEFAULT_Y), 2.5f);
		this.fadeScreenAnim.Play();

		yield return new WaitForSeconds(1f);
		this.hopelessSoul.Activate();
	}

	private void OnPhaseComplete() {
		AudioController.Instance.FadeOutLoop();
		this.StartCoroutine(this.GetComponent<DesignTools.DialogueSequencer>().DoSequence("EndPhase1"));	
	}

	private void OnSequenceComplete(string ID) {
		if (ID == "EndPhase1") {
			ScreenSwitcher.instance.SwitchToScreen("Phase2");
			ScreenEffects.instance.Flash();
		}
	}
}
