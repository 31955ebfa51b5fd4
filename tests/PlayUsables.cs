using UnityEngine;

// Steps for the play tests: keys held together, as a player holds the aim button while moving.
public static partial class Play
{
	public static GameObject Player() { return GameObject.FindGameObjectWithTag("Player"); }

	/// <summary>Holds the keys together for the frames, then lets go and runs one frame.</summary>
	public static void Hold(int frames, params KeyCode[] keys)
	{
		foreach (KeyCode key in keys) Input.SetKey(key, true);
		HostGame.Frames(frames);
		foreach (KeyCode key in keys) Input.SetKey(key, false);
		HostGame.Frames(1);
	}

	/// <summary>Aim with the right mouse button and step sideways with a move key (one metre a second).</summary>
	public static void Strafe(KeyCode key, int frames) { Hold(frames, KeyCode.Mouse1, key); }

	/// <summary>Turns the player toward a move key's direction (no root motion: the player stays put).</summary>
	public static void Face(KeyCode key) { Hold(40, key); HostGame.Frames(5); }
}
