/*
 * Starts the game and reaches the main menu, then play, by key presses alone, checking that the
 * level scripts stay off through the pregame screens and turn on once they are dismissed.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoaderReachesTheMainMenuThenGameplayFromKeyPresses()
	{
		Play.Start();
		Assert.Equal(1, Engine.ActiveSceneIndex);
		Assert.Contains("New Game", Play.Screen());
		Play.Key(KeyCode.Return, 90);
		Assert.Contains("pregame_1", Play.Screen());
		CentralManager central = Play.Find<CentralManager>("CentralSystems");
		Assert.False(central.mv_levelScriptsGo);
		Play.Key(KeyCode.Escape);
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Escape);
		Assert.True(central.mv_levelScriptsGo);
	}
}
