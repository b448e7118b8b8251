using UnityEngine;

/// <summary>
/// Blinks the renderers of its object and children: shown for interval * onRatio seconds, hidden
/// for interval seconds, with a tap as it shows when sound is set. Stop ends the blinking.
/// </summary>
public class BlinkingText : MonoBehaviour
{
	public float interval = 0.5f;
	public float onRatio = 1f;
	public bool sound = true;

	private float timer;
	private bool shown = true;

	void Update()
	{
		timer += Time.deltaTime;
		float limit = shown ? interval * onRatio : interval;
		if (timer >= limit)
		{
			timer -= limit;
			SetVisible(!shown);
			if (shown && sound)
			{
				AudioController.Instance.PlaySound("tap");
			}
		}
	}

	/// <summary>
	/// Stops blinking, leaving the object shown or hidden.
	/// </summary>
	public void Stop(bool visible)
	{
		enabled = false;
		SetVisible(visible);
	}

	private void SetVisible(bool visible)
	{
		shown = visible;
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.enabled = visible;
		}
	}
}
