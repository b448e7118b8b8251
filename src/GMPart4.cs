/*
 * Handles the boot screens. It plays sounds on Intro and Login and moves on from Intro and
 * OSBootup when autoscrolling ends. On restart it hides the screens and cursor for five seconds,
 * then returns to Intro with the hum loop.
 */
using UnityEngine;
using System.Collections;

public class GMPart4 : GameManager
{
	public const string FLAG_FIRST_CONVERSATION_COMPLETE = "firstConversationComplete";
	public const string FLAG_SECOND_CONVERSATION_COMPLETE = "secondConversationComplete";
	
	
	protected override void Awake() {
		base.Awake();
		
		if (SaveManager.noSavedFlags == true) {
			progressFlags = new System.Collections.Generic.Dictionary<string,bool>
			{
				{ FLAG_FIRST_CONVERSATION_COMPLETE, false },
				{ FLAG_SECOND_CONVERSATION_COMPLETE, false }
			};
		}
	}

	#region Triggers

	public override void OnScreenSwitch(string screen) {
		switch (screen) {
			case "Intro": {
				// intro sound
				AudioController.Instance.PlaySound("bootup");
				break;
			}
			case "Login": {
				// start looping ambience
				AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f);
				break;
			}
		}
	}

	// when a button is pressed
	public override void ButtonPress(GameObject button) {
		switch (button.name) {
			case "option_proceed": {
				AudioController.Instance.PlaySound("blip1");
				ScreenSwitcher.instance.SwitchToScreen("OSBootup");
				break;
			}
			case "option_restart": {
				AudioController.Instance.PlaySound("blip1");
				StartCoroutine(DoRestart());
				break;
			}
		}
	}
	#endregion

	#region Event Triggers
	
	// autoscroll done
	private void OnAutoScrollComplete()
	{
		//just proceed to next part
		switch (ScreenSwitcher.instance.GetCurrentScreen())
		{
		// Only Intro and OSBootup advance when autoscrolling finishes; on any other screen nothing
		// happens.
		case "Intro":
			ScreenSwitcher.instance.SwitchToScreen("CoreFileMissing");
			break;
		case "OSBootup":
			ScreenSwitcher.instance.SwitchToScreen("Login");
			break;
		}
	}
	
	#endregion

	private IEnumerator DoRestart() { // Coroutine for restart
		// stop looping noise
		AudioController.Instance.FadeOutLoop();
		
		// shutdown noise
		AudioController.Instance.PlaySound("shutdown");
		// The static object is found while still active and the reference is kept, because
		// GameObject.Find cannot locate it after SetActive(false). The same reference shows it
		// again five seconds later.
		GameObject staticObj = GameObject.Find("static");
		
		// hide all screens and cursor
		staticObj.SetActive(false);
		ScreenSwitcher.instance.gameObject.SetActive(false);
		Cursor.instance.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(5f);
		// show all screens and cursor, go to intro screen
		staticObj.SetActive(true);
		ScreenSwitcher.instance.gameObject.SetActive(true);
		// The switcher is reactivated before SwitchToScreen is called on it, and the cursor is
		// reactivated before Show.
		ScreenSwitcher.instance.SwitchToScreen("Intro");
		
		Cursor.instance.gameObject.SetActive(true);
		Cursor.instance.Show();
		AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f);
	}
}
