using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
	// What the alarm box offers the player: Disable while it works, nothing once it is broken.
	static ePlayerInteractTypeUse BoxUse()
	{
		ePlayerInteractTypeUse use; ePlayerInteractTypeNonLethal nonLethal; ePlayerInteractTypeThird third; ePlayerInteractTypeLethal lethal;
		GameObject.Find("SavedAlarmBox").GetComponent<AlarmBox>().GetUseType(out use, out nonLethal, out third, out lethal);
		return use;
	}

	// The save and the settings files, named from the save system's titles.
	static string SaveFile(string data) { return Path.Combine(data, SteamSaveSystem.singleton.GetGameTitle() + ".sav"); }
	static string PrefsFile(string data) { return Path.Combine(data, SteamSaveSystem.singleton.GetPrefsTitle() + ".sav"); }

	[Fact]
	public void SaveAndQuitThenContinueInANewStartRestoresTheGame()
	{
		string data = Play.Start();
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Escape);
		Play.Key(KeyCode.DownArrow, 5);    // the female look, second shade
		Play.Key(KeyCode.RightArrow, 5);
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.DownArrow, 5);    // Hard
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Escape);
		Play.Strafe(KeyCode.S, 410);       // down the pickup lane, to its letter and map
		foreach (KeyCode key in new[] { KeyCode.I, KeyCode.S, KeyCode.Space, KeyCode.I })
			Play.Key(key, 5);              // the pistol equipped
		Play.Strafe(KeyCode.W, 410);       // and back
		Play.Hold(120, KeyCode.Mouse1, KeyCode.W, KeyCode.D);   // walk to the alarm box ahead on the right,
		Play.Face(KeyCode.D);                                   // turn to it and break it
		Play.Key(KeyCode.Space, 600);      // and play on for ten seconds
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		GameObject central = GameObject.FindGameObjectWithTag("CentralSystems");
		player.transform.position = new Vector3(0.5f, 0f, 0.25f);   // no root motion here: placed where a walk would end
		player.GetComponent<PlayerHealth>().SetHealth(12f);          // as a hit would leave it
		player.GetComponent<PlayerInventory>().mv_gunAmmoCurrent[1] = 3;
		PlayerCharSetup look = player.GetComponent<PlayerCharSetup>();
		ePlayerSkinShade shade = look.mv_skinShade;
		eNarrativeScenario scenario = central.GetComponent<MoralitySystem>().GetScenarioFromPreacherMoralities();
		float time = central.GetComponent<PPClock>().time;
		Assert.Equal(ePlayerInteractTypeUse.none, BoxUse());
		Play.SaveAndQuit();
		Assert.True(File.Exists(SaveFile(data)));
		Assert.Contains("New Game", Play.Screen());

		Play.Start(data);
		SavedSettings settings = Play.Find<SavedSettings>("GameController");
		Assert.Equal(SavedSettings.m_currentSaveGameVersion, settings.m_savedGameAvailableID);
		Assert.Equal(1, settings.mv_gamesStarted);
		Play.Choose("btnContinue");
		Play.Key(KeyCode.Return, 300);     // OK on the load warning
		player = GameObject.FindGameObjectWithTag("Player");
		central = GameObject.FindGameObjectWithTag("CentralSystems");
		look = player.GetComponent<PlayerCharSetup>();
		Assert.Equal(eDifficultyLevels.Hard, central.GetComponent<DifficultyLevelManager>().mv_currentDifficultyLevel);
		Assert.Equal(scenario, central.GetComponent<MoralitySystem>().GetScenarioFromPreacherMoralities());
		Assert.Equal((ePlayerGender.Female, shade), (look.mv_gender, look.mv_skinShade));
		Assert.InRange(central.GetComponent<PPClock>().time, time, time + 3f);
		Assert.Equal(new Vector3(0.5f, 0f, 0.25f), player.transform.position);
		Assert.Equal(12f, player.GetComponent<PlayerHealth>().GetHealth());
		Assert.Equal(3, player.GetComponent<PlayerInventory>().mv_gunAmmoCurrent[1]);
		Assert.Equal(ePlayerInteractTypeUse.none, BoxUse());
		Assert.True(central.GetComponent<CentralManager>().mv_levelScriptsGo);
		PlayerInventory inventory = player.GetComponent<PlayerInventory>();
		Assert.Equal(eInventoryName.Pistol, inventory.mv_myGun.m_objectNameEnum);
		Assert.Contains(inventory.mv_currentUseable, slot => slot.m_object.name == "FoodBanana");
		Assert.Equal(eInventoryName.LetterFromHome, Assert.Single(inventory.mv_currentNotes).m_object.m_objectNameEnum);
	}

	[Fact]
	public void SaveIsRefusedWhileTheAlarmIsOn()
	{
		string data = Play.Start();
		Play.NewGame();
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		Play.Find<AlarmSystem>("CentralSystems").SetOffAlarm(player.transform.position);   // as a guard raising it would
		Play.SaveAndQuit();
		Assert.False(File.Exists(SaveFile(data)));
		Assert.Equal(-1, Play.Find<SavedSettings>("GameController").m_savedGameAvailableID);
		Assert.DoesNotContain("New Game", Play.Screen());
	}

	[Fact]
	public void CorruptSettingsFileIsRefusedWholeAndItsMessageResetsTheSettings()
	{
		string data = Play.Start();
		Play.Choose("btnSettings");
		Play.Choose("chkAutoZoom");
		Play.Key(KeyCode.Escape);          // leaving the settings writes them
		string prefs = PrefsFile(data);
		byte[] bytes = File.ReadAllBytes(prefs);
		Array.Resize(ref bytes, 200);
		File.WriteAllBytes(prefs, bytes);
		Play.Start(data);
		SavedSettings settings = Play.Find<SavedSettings>("GameController");
		Assert.True(settings.m_doAutoZoom);
		Play.Choose("btnSettings");
		Play.Choose("chkAutoZoom");
		Assert.False(settings.m_doAutoZoom);
		// The start's own settings load (SavedSettings.Awake) runs before CentralManager listens; again, with the scene awake:
		PPPlayerPrefs.singleton.Load();
		Assert.Contains("Your settings data is corrupted.", Play.Screen());
		Play.Key(KeyCode.Return);
		Assert.DoesNotContain("Your settings data is corrupted.", Play.Screen());
		Assert.True(settings.m_doAutoZoom);
	}

	[Fact]
	public void EraseSavedDataDeletesTheSaveAndContinueGoesGrey()
	{
		string data = Play.Start();
		Play.NewGame();
		Play.SaveAndQuit();
		Assert.True(GameObject.Find("btnContinue").GetComponent<Button>().interactable);
		Play.Choose("btnSettings");
		Play.Choose("btnEraseSavedData");
		Play.Key(KeyCode.Return);          // OK on the question
		Assert.False(File.Exists(SaveFile(data)));
		Play.Key(KeyCode.Escape);
		Assert.False(GameObject.Find("btnContinue").GetComponent<Button>().interactable);
	}
}
