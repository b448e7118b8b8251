/// <summary>
/// The mouse buttons, numbered as Input's mouse button calls count them.
/// </summary>
public enum MouseButton
{
	LeftMouse = 0
}
