using UnityEngine;

/// <summary>
/// The game's own helpers on Color.
/// </summary>
public static class ColorExtensions
{
	/// <summary>
	/// The colour as RRGGBBAA hex, each channel clamped to 0..1 and scaled to 0..255.
	/// </summary>
	public static string ToHexStringRGBA(this Color color)
	{
		return Channel(color.r) + Channel(color.g) + Channel(color.b) + Channel(color.a);
	}

	private static string Channel(float value)
	{
		return Mathf.RoundToInt(Mathf.Clamp01(value) * 255f).ToString("X2");
	}
}
