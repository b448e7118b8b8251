/*
 * Pressing the ticket button plays its particles, sprite animation and sound at once, then checks
 * ticket 22 one second later through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class CheerfulIntroScreen : MonoBehaviour {
	
	private void OnButtonPress (GameObject button) {
		if (button.name == "TicketButton") {
			StartCoroutine(WaitThenCheckTicket());
			button.GetComponentInChildren<ParticleSystem>().Play();
			button.GetComponentInChildren<AnimatingEffectSprite>().StartAnimatingWithDecrementedIndex();
			AudioController.Instance.PlaySoundWithPitch("noisemaker", 1, 0.6f);
			// With the collider off, repeat presses can't start more coroutines.
			button.GetComponent<BoxCollider2D>().enabled = false;
		}
	}
	
	private IEnumerator WaitThenCheckTicket () {
		yield return new WaitForSeconds(1f);
		TicketManager.instance.CheckFindTicket(22);
	}
}
