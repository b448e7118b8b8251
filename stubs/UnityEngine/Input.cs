// Stand-in for the Unity engine: the input of the current frame, set by EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
		internal static readonly bool[] mouseHeld = new bool[3];
		internal static readonly bool[] mousePressed = new bool[3];
		internal static readonly bool[] mouseReleased = new bool[3];

		public static Vector3 mousePosition { get; internal set; }
		public static string inputString { get; internal set; } = "";

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
		public static bool GetMouseButton(int button) { return mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return mousePressed[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseReleased[button]; }
		public static bool anyKey { get { return held.Count > 0 || mouseHeld[0] || mouseHeld[1] || mouseHeld[2]; } }
		public static bool anyKeyDown { get { return pressed.Count > 0 || mousePressed[0] || mousePressed[1] || mousePressed[2]; } }

		internal static void EndFrame()
		{
			pressed.Clear();
			released.Clear();
			for (int i = 0; i < 3; i++)
			{
				mousePressed[i] = false;
				mouseReleased[i] = false;
			}
			inputString = "";
		}

		internal static void Clear()
		{
			EndFrame();
			held.Clear();
			for (int i = 0; i < 3; i++) mouseHeld[i] = false;
			mousePosition = Vector3.zero;
		}
	}

	/// <summary>The system cursor.</summary>
	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}
}
