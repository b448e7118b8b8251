/*
 * Handles the menu buttons. Start switches to the 3D game, options flashes the screen, and credits
 * toggles the reference object with a sound. The secret logo glitches the screen, reveals the
 * ticket cube and hides itself, so it works only once.
 */
using UnityEngine;

public class PI3DStartScreen : MonoBehaviour {
	
	[SerializeField]
	private GameObject ticketCube, undertaleReference;
	
	private void OnButtonPress (GameObject button) {
		switch (button.name) {
			case "start_3D":
				ScreenSwitcher.instance.SwitchToScreen("PI3DGame");
				break;
			case "options_3D":
				ScreenEffects.instance.Flash();
				break;
			case "credits_3D":
				AudioController.Instance.PlaySoundAtLimitedFrequency("blip1", 0.2f);
				undertaleReference.gameObject.SetActive(!undertaleReference.activeInHierarchy);
				break;
			case "secret_logo":
				ScreenEffects.instance.Glitch(0.2f, true);
				ticketCube.SetActive(true);
				button.SetActive(false);
				break;
		}
	}
}
