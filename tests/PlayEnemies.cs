using System;
using UnityEngine;

// Steps for the enemies' tests: creeping about with the aim button held, running frames until something comes
// about, and the subtitles turned on.
public static partial class Play
{
	/// <summary>Creeps (aim held, a metre a second) the way the move keys point, until the condition holds or the
	/// frames have run; then lets go. True if the condition came about.</summary>
	public static bool Creep(Func<bool> until, int frames, params KeyCode[] keys)
	{
		Input.SetKey(KeyCode.Mouse1, true);
		foreach (KeyCode key in keys) Input.SetKey(key, true);
		bool done = RunUntil(until, frames);
		Input.SetKey(KeyCode.Mouse1, false);
		foreach (KeyCode key in keys) Input.SetKey(key, false);
		HostGame.Frames(1);
		return done;
	}

	public static void Creep(int frames, params KeyCode[] keys) { Creep(() => false, frames, keys); }

	/// <summary>Runs frames until the condition holds, at most the given number; true if it came about.</summary>
	public static bool RunUntil(Func<bool> condition, int frames)
	{
		for (int i = 0; i < frames && !condition(); i++) HostGame.Frames(1);
		return condition();
	}

	/// <summary>Turns the subtitles on from the pause menu's settings (they are off by default).</summary>
	public static void SubtitlesOn()
	{
		Key(KeyCode.Escape);
		Choose("btnSettings");
		Choose("chkSubtitles");
		Key(KeyCode.Escape);
		Key(KeyCode.Escape);
	}

	/// <summary>A component of the named enemy (or other object) of the world.</summary>
	public static T Npc<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
}
