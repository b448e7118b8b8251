using UnityEngine;

/// <summary>
/// The game's inputs that are not plain clicks.
/// </summary>
public static class InputManager
{
	/// <summary>
	/// Shoot is held with the right mouse button (the left one being the click and the jump) or X.
	/// </summary>
	public static bool GetShootButton()
	{
		return Input.GetMouseButton(1) || Input.GetKey(KeyCode.X);
	}
}
