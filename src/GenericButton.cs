using UnityEngine;

/// <summary>
/// A desktop icon button. A click, or with doubleClick set a second click soon after the first,
/// reports the press to the screens above it (OnButtonPress) and to the chapter's manager.
/// </summary>
public class GenericButton : MonoBehaviour
{
	private const float DOUBLE_CLICK_TIME = 0.5f;

	public bool doubleClick;

	private float lastClickTime = float.NegativeInfinity;

	void OnMouseDown()
	{
		if (!enabled) return;
		if (doubleClick)
		{
			// Real time, so a double click also counts while the game's time is stopped.
			bool second = Time.unscaledTime - lastClickTime <= DOUBLE_CLICK_TIME;
			lastClickTime = second ? float.NegativeInfinity : Time.unscaledTime;
			if (!second) return;
		}
		gameObject.SendMessageUpwards("OnButtonPress", gameObject, SendMessageOptions.DontRequireReceiver);
		if (GameManager.instance != null)
		{
			GameManager.instance.ButtonPress(gameObject);
		}
	}
}
