/*
 * Handles deleting a core file. Pressing the shortcut opens a confirm window, and No or Close
 * hides it. Yes disables the shortcut's collider and runs a timed sequence: it shows the delete
 * window, obscures the screen and removes the shortcut at 1.5 s, then at 2.5 s switches to the
 * missing-file screen with a looping hum. The delete window also closes when its auto-scroll
 * reports completion.
 */
using System.Collections;
using UnityEngine;

public class ThirdCoreFileDeleteScreen : MonoBehaviour
{
	[SerializeField]
	private GameObject deleteShortcut;

	[SerializeField]
	private GameObject confirmWindow;

	[SerializeField]
	private GameObject deleteWindow;

	private void OnButtonPress(GameObject button)
	{
		switch (button.name)
		{
		case "corefile_delete":
			confirmWindow.SetActive(true);
			break;
		case "YesButton":
			confirmWindow.SetActive(false);
			// Turning off the collider keeps the confirm window from being reopened while the
			// sequence runs.
			deleteShortcut.GetComponent<BoxCollider2D>().enabled = false;
			StartCoroutine(DeleteSequence());
			break;
		case "NoButton":
		case "Close":
			confirmWindow.SetActive(false);
			break;
		}
	}

	private void OnAutoScrollComplete()
	{
		deleteWindow.SetActive(false);
	}

	private IEnumerator DeleteSequence()
	{
		deleteWindow.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		ScreenEffects.instance.StartScreenObscure();
		deleteShortcut.SetActive(false);
		AudioController.Instance.PlaySound("tvglitch");
		yield return new WaitForSeconds(1f);
		ScreenEffects.instance.EndScreenObscure();
		ScreenSwitcher.instance.SwitchToScreen("CoreFileMissing");
		AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f, 1f);
	}
}
