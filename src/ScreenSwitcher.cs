using UnityEngine;
using System.Collections;

/// <summary>
/// Shows one screen at a time. Screens are the switcher's children, named by their ids; the one
/// active when the scene starts is the current screen. Each switch is reported to the chapter's
/// manager.
/// </summary>
public class ScreenSwitcher : MonoBehaviour
{
	public static ScreenSwitcher instance;

	private const string FLASHBACK_SCREEN = "Flashback";
	private const float TRANSITION_TIME = 0.4f;

	[HideInInspector]
	public string previousScreen;

	/// <summary>
	/// How long the flashback screen shows before the switcher returns from it.
	/// </summary>
	[SerializeField]
	private float flashbackLength = 8f;

	private string currentScreen;

	void Awake()
	{
		instance = this;
		foreach (Transform screen in transform)
		{
			if (currentScreen == null && screen.gameObject.activeSelf)
			{
				currentScreen = screen.name;
			}
		}
	}

	public string GetCurrentScreen()
	{
		return currentScreen;
	}

	/// <summary>
	/// Turns the current screen off and the named one on, then tells the manager.
	/// </summary>
	public void SwitchToScreen(string id)
	{
		Transform next = transform.Find(id);
		if (next == null)
		{
			Debug.LogError("ScreenSwitcher: no screen named " + id);
			return;
		}
		previousScreen = currentScreen;
		Transform current = currentScreen != null ? transform.Find(currentScreen) : null;
		if (current != null)
		{
			current.gameObject.SetActive(false);
		}
		currentScreen = id;
		next.gameObject.SetActive(true);
		if (GameManager.instance != null)
		{
			GameManager.instance.OnScreenSwitch(id);
		}
	}

	public void SwitchToScreen(string id, float delay)
	{
		StartCoroutine(SwitchAfterDelay(id, delay));
	}

	private IEnumerator SwitchAfterDelay(string id, float delay)
	{
		yield return new WaitForSeconds(delay);
		SwitchToScreen(id);
	}

	/// <summary>
	/// Switches behind a short glitch.
	/// </summary>
	public void TransitionToScreen(string id)
	{
		ScreenEffects.instance.Glitch(TRANSITION_TIME);
		SwitchToScreen(id, TRANSITION_TIME);
	}

	/// <summary>
	/// Shows the flashback screen, then returns to the current screen and sends it
	/// OnFlashbackReturn.
	/// </summary>
	public void GoToFlashback()
	{
		string returnScreen = currentScreen;
		SwitchToScreen(FLASHBACK_SCREEN);
		StartCoroutine(ReturnFromFlashback(returnScreen));
	}

	private IEnumerator ReturnFromFlashback(string returnScreen)
	{
		yield return new WaitForSeconds(flashbackLength);
		SwitchToScreen(returnScreen);
		transform.Find(returnScreen).BroadcastMessage("OnFlashbackReturn", SendMessageOptions.DontRequireReceiver);
	}
}
