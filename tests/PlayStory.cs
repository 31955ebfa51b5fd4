using UnityEngine;

// The story's steps: a new game at a chosen difficulty, finding Alex and leaving by boat (debug cheats F7 and
// F8, which the scene has on), and reading the story's systems.
public static partial class Play
{
	/// <summary>New Game with the first look and loadout, at Medium or, with hard, the row below it.</summary>
	public static void NewGame(bool hard)
	{
		Key(KeyCode.Return);
		Key(KeyCode.Escape);
		Key(KeyCode.Return);
		if (hard) Key(KeyCode.DownArrow, 5);
		Key(KeyCode.Return);
		Key(KeyCode.Return);
		Key(KeyCode.Escape);
	}

	/// <summary>F7 warps the player to Alex, where his captors' cage closes on him.</summary>
	public static void FindAlex() { Key(KeyCode.F7); }

	/// <summary>F8 puts the player at the debug spawn set's start, the boat, in the way-out volume.</summary>
	public static void LeaveByBoat() { Key(KeyCode.F8); }

	/// <summary>A new game played to its ending screen: Alex found, then away by boat.</summary>
	public static void FinishGame(bool hard = false)
	{
		NewGame(hard);
		FindAlex();
		LeaveByBoat();
	}

	/// <summary>The screen in the frame a key goes down, before it is let go (the loading screen lasts that frame:
	/// the scene it waits for loads on the next).</summary>
	public static string ScreenAsKeyGoesDown(KeyCode key)
	{
		Input.SetKey(key, true);
		HostGame.Frames(1);
		string screen = Screen();
		Input.SetKey(key, false);
		HostGame.Frames(1);
		return screen;
	}

	public static MoralitySystem Morality() { return Find<MoralitySystem>("CentralSystems"); }

	public static SavedSettings Settings() { return Object.FindObjectOfType<SavedSettings>(); }

	public static AudioSource Music() { return Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>(); }
}
