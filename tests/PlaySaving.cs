using UnityEngine;

// Steps of the save jobs, taken with the keys a player presses.
public static partial class Play
{
	/// <summary>The pause key opens the in-game menu; Save and Quit, then the way back to the main menu.</summary>
	public static void SaveAndQuit()
	{
		Key(KeyCode.Escape);
		Choose("btnSaveAndQuit", 240);
	}
}
