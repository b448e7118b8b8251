/*
 * Runs a one-time encounter. Pressing the shortcut opens a window. When the auto-scroll ends, an
 * animation takes its place and dialogue sequence 0 runs with the music lowered to 0.3. When that
 * sequence completes, the volume is restored and "YES" is saved, so on later loads Start disables
 * the whole object.
 */
using UnityEngine;

public class BuerEncounter : MonoBehaviour
{
	[SerializeField]
	private GameObject daemonShortcut;
	[SerializeField]
	private GameObject buerAnim;
	[SerializeField]
	private GameObject buerWindow;

	void Start()
	{
		if (GameData.savedStrings[GameData.SavedStringID.BuerEncountered] == "YES")
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Volume is also restored here so that disabling the object mid-encounter does not leave the
	/// music at 0.3.
	/// </summary>
	void OnDisable()
	{
		AudioController.Instance.GetComponent<AudioSource>().volume = 1f;
	}

	void OnButtonPress(GameObject button)
	{
		if (button == daemonShortcut)
		{
			ScreenEffects.instance.Glitch(0.4f, true);
			buerWindow.SetActive(true);
			button.GetComponent<BoxCollider2D>().enabled = false;
			AudioController.Instance.PlaySound("bootup");
		}
	}

	void OnAutoScrollComplete()
	{
		ScreenEffects.instance.Flash();
		daemonShortcut.SetActive(false);
		buerAnim.SetActive(true);
		buerWindow.SetActive(false);
		AudioController.Instance.GetComponent<AudioSource>().volume = 0.3f;
		StartCoroutine(GetComponent<DesignTools.DialogueSequencer>().DoSequence(0));
	}

	void OnSequenceComplete(string ID)
	{
		ScreenEffects.instance.Flash();
		AudioController.Instance.GetComponent<AudioSource>().volume = 1f;
		TicketManager.instance.CheckFindTicket(21);
		GameData.savedStrings[GameData.SavedStringID.BuerEncountered] = "YES";
		buerAnim.SetActive(false);
	}
}
