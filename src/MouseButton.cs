/// <summary>
/// The mouse buttons, numbered as Input.GetMouseButton takes them.
/// </summary>
public enum MouseButton
{
	LeftMouse = 0
}
