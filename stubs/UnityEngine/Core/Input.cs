// Stand-in for UnityEngine.Input (the engine is not here): key, button and mouse state that the host sets
// between frames; GetKeyDown is true in the frame the key went down.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45,
		Period = 46, Slash = 47, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetMouseButton(int button) { return s_held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
		/// <summary>
		/// An axis name that was never set gives 0 in this stub, where Unity throws an
		/// ArgumentException for an axis not defined in its input settings.
		/// </summary>
		public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }
		/// <summary>
		/// This stub reads the axis table, so any nonzero axis value counts as pressed; Unity reads
		/// its own defined virtual buttons instead.
		/// </summary>
		public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0f; }
		public static void ResetInputAxes() { s_held.Clear(); s_down.Clear(); s_axes.Clear(); }

		/// <summary>The host's side: a key (or Mouse0..2) goes down or up before the next frame.</summary>
		public static void SetKey(KeyCode key, bool held)
		{
			if (held && s_held.Add(key)) s_down.Add(key);
			if (!held) s_held.Remove(key);
		}
		public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }
		internal static void EndFrame() { s_down.Clear(); mouseScrollDelta = Vector2.zero; }
		internal static void Reset() { ResetInputAxes(); mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero; }
	}
}
