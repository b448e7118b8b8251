using UnityEngine;

/// <summary>
/// The debug keys: Control with S held skips the current wait or level, Control with U unlocks.
/// </summary>
public static class PIDebug
{
	public static bool SkipCommandPressed()
	{
		return Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.S);
	}

	public static bool UnlockCommandPressed()
	{
		return Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.U);
	}
}
