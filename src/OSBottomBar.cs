using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The desktop's task bar: a tab, named after its window, for every window opened, in the order
/// they were opened. A window gone from the desktop loses its tab.
/// </summary>
public class OSBottomBar : MonoBehaviour
{
	public static OSBottomBar instance;

	[SerializeField]
	private TextMesh tabsText;

	private readonly List<OSWindow> storedWindows = new List<OSWindow>();

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if (storedWindows.RemoveAll(w => w == null) > 0) ShowTabs();
	}

	public void StoreWindow(OSWindow window)
	{
		if (!storedWindows.Contains(window)) storedWindows.Add(window);
		ShowTabs();
	}

	private void ShowTabs()
	{
		List<string> tabs = new List<string>();
		foreach (OSWindow window in storedWindows)
		{
			tabs.Add(window.name.Replace("Window_", string.Empty));
		}
		tabsText.text = string.Join("  ", tabs.ToArray());
	}
}
