/*
 * Keeps an object hidden until the pointer hovers over it, showing its renderer and
 * PIVisibleElement only during hover. It destroys itself when a press message names it.
 */
using UnityEngine;

public class HiddenButtonDestroyOnClick : MonoBehaviour
{
	private void Start()
	{
		ToggleShow(false);
	}

	private void OnButtonStartHover()
	{
		ToggleShow(true);
	}

	private void OnButtonStopHover()
	{
		ToggleShow(false);
	}

	private void OnButtonPress(GameObject button)
	{
		if (button == gameObject)
		{
			Destroy(gameObject);
		}
	}

	private void ToggleShow(bool on)
	{
		GetComponent<PIVisibleElement>().enabled = on;
		GetComponent<Renderer>().enabled = on;
	}
}
