// Stand-in for the Tobii eye-tracking API (the plug-in is not here): no eye tracker is connected unless the host
// plugs one in; gaze points are always invalid.
using UnityEngine;

namespace Tobii.Gaming
{
	public static class TobiiAPI
	{
		/// <summary>False: no tracker. The host's side may plug one in (gaze points stay invalid).</summary>
		public static bool IsConnected { get; set; }
		public static GazePoint GetGazePoint() { return new GazePoint(); }
	}

	/// <summary>Always the invalid point: no tracker gives one.</summary>
	public struct GazePoint
	{
		public bool IsValid { get { return false; } }
		public bool IsRecent() { return false; }
		public Vector2 GUI { get { return Vector2.zero; } }
		public Vector2 Screen { get { return Vector2.zero; } }
		public Vector2 Viewport { get { return Vector2.zero; } }
	}
}
