/*
 * Handles button presses in a recycling-bin window. A corrupted entry, or a shortcut to a game
 * whose progress flag is already set, only flashes the screen. Any other shortcut plays a boot
 * sound, scales up the game window and, after 5 seconds, either switches to the screen named in
 * the button or, for "PIMeta", saves and loads the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RecyclingBinHandler : MonoBehaviour
{
	[SerializeField]
	private GameObject ponyIslandWindow;

	void OnButtonPress(GameObject button)
	{
		if (button.name.Contains("Corrupted"))
		{
			ScreenEffects.instance.Flash();
		}
		else if (button.name.Contains("Shortcut")) 
		{
			switch (button.name) 
			{
				case "Shortcut_PITextBased":
					if (GameManager.progressFlags ["textBasedComplete"]) 
					{
						ScreenEffects.instance.Flash ();
						return;
					}
		    	    break;
				case "Shortcut_PI3D":
					if (GameManager.progressFlags ["3DComplete"])
					{
						ScreenEffects.instance.Flash ();
						return;
					}
					break;
				case "Shortcut_PIDevilIsland":
					if (GameManager.progressFlags ["devilIslandComplete"])
					{
						ScreenEffects.instance.Flash ();
						return;
					}
					break;
			}

			AudioController.Instance.PlaySound("bootup");

			ponyIslandWindow.GetComponent<LerpScale>().ScaleTo(new Vector2(4f, 4f));

			// Removing the prefix leaves the screen name, so "Shortcut_PI3D" becomes "PI3D".
			string screen = button.name.Replace("Shortcut_", string.Empty);

			StartCoroutine(StartGameSequence(screen));
		}
	}

	IEnumerator StartGameSequence(string screen)
	{
		yield return new WaitForSeconds(5f);

		ScreenEffects.instance.Flash();

		if (screen == "PIMeta")
		{
			// This short pause gives the flash time to show before the save and the level load.
			yield return new WaitForSeconds(0.1f);

			SaveManager.SaveGame();

			UnityEngine.Cursor.visible = true;
			Application.LoadLevel("main_menu");
			PauseMenu.clearDataDisabled = true;
		}
		else
		{
			ScreenSwitcher.instance.SwitchToScreen(screen);
		}
	}
}
