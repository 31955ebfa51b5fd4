using UnityEngine;
using UnityEngine.EventSystems;

// Steps of the save jobs, taken with the keys a player presses.
public static partial class Play
{
	/// <summary>Moves down the current menu until the named button is selected, then presses Return on it.</summary>
	public static void Choose(string button)
	{
		for (int i = 0; i < 20 && EventSystem.current.currentSelectedGameObject.name != button; i++) Key(KeyCode.DownArrow, 5);
		Key(KeyCode.Return);
	}

	/// <summary>The pause key opens the in-game menu; Save and Quit, then the way back to the main menu.</summary>
	public static void SaveAndQuit()
	{
		Key(KeyCode.Escape);
		Choose("btnSaveAndQuit");
		HostGame.Frames(240);
	}
}
