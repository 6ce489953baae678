// Stand-in for UnityEngine.Input (engine not rebuilt): keys, mouse and axes are fed by the host
// (the Player's input script, or a test) and read by the scripts.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Return = 13, Space = 32, A = 97, C = 99, D = 100, E = 101, Q = 113, S = 115, T = 116, W = 119, X = 120, Y = 121, Z = 122,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, F2 = 283, F4 = 285, F5 = 286, F10 = 291,
		RightShift = 303, LeftShift = 304, LeftControl = 306, LeftAlt = 308,
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), taps = new HashSet<KeyCode>();
		static readonly bool[] button = new bool[3], buttonDown = new bool[3], buttonUp = new bool[3], clicks = new bool[3];
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Vector3 mouse;
		public static string inputString = "";

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButton(int b) { return button[b] || buttonDown[b]; }
		public static bool GetMouseButtonDown(int b) { return buttonDown[b]; }
		public static bool GetMouseButtonUp(int b) { return buttonUp[b]; }
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }

		/// <summary>The first key that went down this frame (for Event.current).</summary>
		internal static KeyCode FirstDown() { foreach (KeyCode k in down) return k; return KeyCode.None; }

		// The host's side: what the player does, applied before the frame runs.

		public static void KeyDown(KeyCode key) { if (held.Add(key)) down.Add(key); }
		public static void KeyUp(KeyCode key) { held.Remove(key); }
		/// <summary>Down this frame, up the next.</summary>
		public static void KeyTap(KeyCode key) { KeyDown(key); taps.Add(key); }
		public static void MouseDown(int b) { if (!button[b]) buttonDown[b] = button[b] = true; }
		public static void MouseUp(int b) { if (button[b]) { button[b] = false; buttonUp[b] = true; } }
		/// <summary>Pressed this frame, released the next.</summary>
		public static void Click(int b) { MouseDown(b); clicks[b] = true; }
		/// <summary>Moves the mouse (screen pixels from the bottom left); Mouse X/Y give the move.</summary>
		public static void MoveMouse(float x, float y)
		{
			axes["Mouse X"] = (x - mouse.x) * 0.1f;
			axes["Mouse Y"] = (y - mouse.y) * 0.1f;
			mouse = new Vector3(x, y, 0);
		}
		/// <summary>An axis value that holds until set again (Mouse ScrollWheel holds for one frame).</summary>
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void Type(string text) { inputString += text; }

		internal static void EndFrame()
		{
			down.Clear();
			foreach (KeyCode k in taps) KeyUp(k);
			taps.Clear();
			for (int b = 0; b < 3; b++)
			{
				buttonDown[b] = buttonUp[b] = false;
				if (clicks[b]) MouseUp(b);
				clicks[b] = false;
			}
			inputString = "";
			axes.Remove("Mouse X");
			axes.Remove("Mouse Y");
			axes.Remove("Mouse ScrollWheel");
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); taps.Clear();
			for (int b = 0; b < 3; b++) button[b] = buttonDown[b] = buttonUp[b] = clicks[b] = false;
			axes.Clear();
			mouse = Vector3.zero;
			inputString = "";
		}
	}
}
