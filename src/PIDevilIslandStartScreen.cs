/*
 * Hovering over the pony logo opens its mouth, plays its particles and makes the blood background
 * widen every frame. Moving off closes the mouth and stops the particles; the growth pauses but
 * does not shrink back. The menu buttons start the game, flash the screen for options, or open the
 * credits.
 */
using UnityEngine;

public class PIDevilIslandStartScreen : MonoBehaviour {
	
	[SerializeField]
	private Transform bloodBackground;
	[SerializeField]
	private Sprite ponyMouthClosed, ponyMouthOpen;
	
	private bool enableRisingBlood = false;
	
	private void OnButtonStartHover (GameObject button) {
		if (button.name == "logo_pony") {
			button.GetComponent<SpriteRenderer>().sprite = ponyMouthOpen;
			button.GetComponent<RedBlueEffect>().UpdateEffect();
			button.GetComponentInChildren<ParticleSystem>().Play();
			enableRisingBlood = true;
		}
	}
	
	private void OnButtonStopHover (GameObject button) {
		if (button.name == "logo_pony") {
			button.GetComponent<SpriteRenderer>().sprite = ponyMouthClosed;
			button.GetComponent<RedBlueEffect>().UpdateEffect();
			button.GetComponentInChildren<ParticleSystem>().Stop();
			enableRisingBlood = false;
		}
	}
	
	private void OnButtonPress (GameObject button) {
		switch (button.name) {
			case "start":
				AudioController.Instance.PlaySound("blip1");
				ScreenSwitcher.instance.SwitchToScreen("PIDevilIslandLoad");
				break;
			case "options":
				ScreenEffects.instance.Flash();
				break;
			case "credits":
				AudioController.Instance.PlaySound("blip1");
				ScreenSwitcher.instance.SwitchToScreen("PIDevilIslandCredits");
				break;
		}
	}
	
	void Update () {
		if (PauseMenu.paused)
			return;
		
		if (enableRisingBlood) {
			// The x scale grows by 0.2 per second. Starting from 1, for example, it reaches 9.5
			// after (9.5 − 1) / 0.2 = 42.5 s of hovering. From then on, ticket 18 is checked every
			// frame while the pointer stays on the logo.
			if (bloodBackground.localScale.x < 9.5f) {
				bloodBackground.localScale = new Vector2(bloodBackground.localScale.x + Time.deltaTime * 0.2f, bloodBackground.localScale.y);				
			}
			else {
				TicketManager.instance.CheckFindTicket(18);
			}
		}
	}
}
