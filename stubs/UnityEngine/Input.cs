// Stand-in for the Unity engine: the input of the current frame, set by EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static readonly bool[] mouseHeld = new bool[3];
		internal static readonly bool[] mousePressed = new bool[3];
		internal static readonly bool[] mouseReleased = new bool[3];

		public static Vector3 mousePosition { get; internal set; }
		public static string inputString { get; internal set; } = "";

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetMouseButton(int button) { return mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return mousePressed[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseReleased[button]; }

		internal static void EndFrame()
		{
			pressed.Clear();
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

	/// <summary>
	/// Only these keys are declared here, with the same numeric values as in Unity, which defines
	/// many more.
	/// </summary>
	public enum KeyCode
	{
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftControl = 306
	}
}
