// Stand-in for the Tobii eye-tracking API (the plug-in is not here): no eye tracker is connected unless the host
// plugs one in. A connected tracker reports where the user looks, a screen point the host's side sets; with none
// connected the gaze point is invalid.
using UnityEngine;

namespace Tobii.Gaming
{
	public static class TobiiAPI
	{
		/// <summary>False: no tracker. The host's side may plug one in.</summary>
		public static bool IsConnected { get; set; }

		/// <summary>The host's side: where the user looks, in screen pixels from the bottom left (as
		/// <c>Input.mousePosition</c>). The middle of the screen until set.</summary>
		public static Vector2 GazeOnScreen { get; set; } = Middle();

		/// <summary>The point the user looks at, fresh every frame while a tracker is connected; invalid without one.</summary>
		public static GazePoint GetGazePoint() { return IsConnected ? new GazePoint(GazeOnScreen) : new GazePoint(); }

		internal static void Reset()
		{
			IsConnected = false;
			GazeOnScreen = Middle();
		}

		static Vector2 Middle() { return new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f); }
	}

	/// <summary>A gaze point: valid and recent when the tracker gave it (the default one is neither), in screen
	/// pixels from the bottom left, viewport units (0 to 1 across the screen) and GUI pixels from the top left.</summary>
	public struct GazePoint
	{
		readonly bool m_valid;
		readonly Vector2 m_screen;

		internal GazePoint(Vector2 screen)
		{
			m_valid = true;
			m_screen = screen;
		}

		public bool IsValid { get { return m_valid; } }
		public bool IsRecent() { return m_valid; }
		public Vector2 Screen { get { return m_screen; } }
		public Vector2 Viewport { get { return new Vector2(m_screen.x / UnityEngine.Screen.width, m_screen.y / UnityEngine.Screen.height); } }
		public Vector2 GUI { get { return new Vector2(m_screen.x, UnityEngine.Screen.height - m_screen.y); } }
	}
}
