using UnityEngine;

/// <summary>
/// A slider knob dragged with the mouse along its track, between its low and high local positions.
/// sliderAmount is how far along the track it sits, from 0 at the low end to 1 at the high end.
/// </summary>
public class BaseSlider : MonoBehaviour
{
	public float sliderAmount;

	[SerializeField] private Vector2 lowPosition;
	[SerializeField] private Vector2 highPosition;

	void Start()
	{
		MoveTo(sliderAmount);
	}

	void OnMouseDrag()
	{
		if (Camera.main == null) return;
		Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Vector2 local = transform.parent != null ? transform.parent.InverseTransformPoint(mouse) : mouse;
		Vector2 track = highPosition - lowPosition;
		MoveTo(Mathf.Clamp01(Vector2.Dot(local - lowPosition, track) / track.sqrMagnitude));
	}

	private void MoveTo(float amount)
	{
		sliderAmount = amount;
		Vector2 position = Vector2.Lerp(lowPosition, highPosition, amount);
		transform.localPosition = new Vector3(position.x, position.y, transform.localPosition.z);
	}
}
