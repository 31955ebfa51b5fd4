// Stand-in for Steamworks.NET and its SteamManager (the client is not here): Steam reports running, and
// achievements set are kept in memory, where a test can read them.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool IsSteamRunning() { return true; }
	}

	public static class SteamUserStats
	{
		static readonly HashSet<string> s_achieved = new HashSet<string>();

		/// <summary>The achievements set so far.</summary>
		public static IReadOnlyCollection<string> Achieved { get { return s_achieved; } }

		public static bool SetAchievement(string pchName) { s_achieved.Add(pchName); return true; }
		public static bool StoreStats() { return true; }

		/// <summary>Clears the achievements and SteamManager's initialised flag (Engine.Reset).</summary>
		internal static void Reset()
		{
			s_achieved.Clear();
			SteamManager.m_SteamInitialized = false;
		}
	}
}

public class SteamManager : MonoBehaviour
{
	public static bool m_SteamInitialized;

	void Awake() { m_SteamInitialized = Steamworks.SteamAPI.IsSteamRunning(); }
}
