/*
 * On start, sends the player straight to the configured screen if the flashback has already been
 * seen.
 */
using UnityEngine;

public class FlashbackReturn : MonoBehaviour
{
	public string returnScreen;

	private void Start()
	{
		if (GameManager.progressFlags["flashbackSeen"])
		{
			ScreenSwitcher.instance.SwitchToScreen(returnScreen);
		}
	}
}
