using UnityEngine;

/// <summary>
/// A level's progress bar: its pointer moves along the bar from the start to the goal.
/// </summary>
public class ProgressBar : MonoBehaviour
{
	[SerializeField] private Transform pointer;
	[SerializeField] private float barLength = 9f;

	/// <summary>
	/// The remaining distance, 1 at the start (pointer at the bar's left end) to 0 at the goal.
	/// </summary>
	public void SetProgress(float normalizedValue)
	{
		pointer.localPosition = new Vector2(-barLength / 2f + (1f - normalizedValue) * barLength, pointer.localPosition.y);
	}
}
