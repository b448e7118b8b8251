/// <summary>
/// The game's mouse buttons, numbered as Input.GetMouseButton counts them.
/// </summary>
public enum MouseButton
{
	LeftMouse
}
