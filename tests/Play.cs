using System.IO;
using UnityEngine;
using UnityEngine.UI;

// Starts the game through the host, as `dotnet run --project host` does, on a fresh data folder.
public static partial class Play
{
	public static string Start(string dataPath = null, string scene = null)
	{
		dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Path.GetRandomFileName());
		HostGame.Start(dataPath, scene);
		return dataPath;
	}

	public static string Screen() { return string.Join("\n", UIScreen.VisibleTexts()); }

	/// <summary>Presses a key and lets the screen settle (menus cross-fade for 20 frames).</summary>
	public static void Key(KeyCode key, int frames = 30)
	{
		HostGame.Press(key);
		HostGame.Frames(frames);
	}

	public static T Find<T>(string tag) { return GameObject.FindGameObjectWithTag(tag).GetComponentInChildren<T>(); }

	/// <summary>New Game from the main menu with the first choice on every screen, the title cards skipped.</summary>
	public static void NewGame()
	{
		Key(KeyCode.Return);
		Key(KeyCode.Escape);
		Key(KeyCode.Return);
		Key(KeyCode.Return);
		Key(KeyCode.Return);
		Key(KeyCode.Escape);
	}
}
