using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The desktop's shortcuts, its children. A pressed shortcut "Shortcut_X" opens the window
/// "Window_X" of windows, clears its unread count and puts it on the task bar.
/// </summary>
public class OSShortcuts : MonoBehaviour
{
	public List<OSWindow> windows = new List<OSWindow>();

	private void OnButtonPress(GameObject button)
	{
		string windowName = button.name.Replace("Shortcut_", "Window_");
		foreach (OSWindow window in windows)
		{
			if (window != null && window.name == windowName)
			{
				window.gameObject.SetActive(true);
				window.numNotifications = 0;
				OSBottomBar.instance.StoreWindow(window);
			}
		}
	}
}
