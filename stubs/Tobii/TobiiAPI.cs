// Stand-in for the Tobii eye-tracking API (the plug-in is not here): no eye tracker is connected.
using UnityEngine;

namespace Tobii.Gaming
{
	public static class TobiiAPI
	{
		public static bool IsConnected { get { return false; } }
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
