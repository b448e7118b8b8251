using UnityEngine;

/// <summary>
/// A loading bar: its fill is stretched along x to the fraction shown, 0 to 1.
/// </summary>
public class LoadBar : MonoBehaviour
{
	[SerializeField] private Transform fill;

	public void ShowPercent(float percent)
	{
		fill.localScale = new Vector3(Mathf.Clamp01(percent), fill.localScale.y, fill.localScale.z);
	}

	public void ClearBar()
	{
		ShowPercent(0f);
	}
}
