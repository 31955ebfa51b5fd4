/*
 * Drives the menus with keys, as a player does. Tests cover the pre-game card, the main menu and
 * credits, settings, graphics and eye tracking, control rebinding, character, scenario, difficulty
 * and loadout choices, the intro cards, and pause and quit. Tests that restart with the data path
 * that Play.Start returned check what the game saved to that folder.
 */
using System.Linq;
using Tobii.Gaming;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void PreGameCardWaitsForItsPromptThenSubmitOpensTheCharacterMenu()
	{
		Play.Start();
		// After the card appears, a second Return is ignored until the prompt shows 300 frames
		// later. Only then does Return open the character menu.
		Play.Key(KeyCode.Return, 90);
		Assert.Contains("pregame_1", Play.Screen());
		Play.Key(KeyCode.Return);
		Assert.Contains("pregame_1", Play.Screen());
		HostGame.Frames(300);
		Assert.Contains("ui_ToContinue", Play.Screen());
		Play.Key(KeyCode.Return);
		Assert.DoesNotContain("pregame_1", Play.Screen());
		Assert.Contains("Female Dark", Play.Screen());
	}

	// The main menu's buttons (UIPanel, WN_Button) and the credits (a UISimpleDisplayScreen).
	[Fact]
	public void MainMenuKeysPassTheDisabledContinueAndSubmitTheSelectedItem()
	{
		Play.Start();
		Assert.False(GameObject.Find("btnContinue").GetComponent<Button>().interactable);
		// Two Down presses land on btnSettings, passing the disabled Continue.
		Play.Key(KeyCode.DownArrow, 2);
		Assert.Equal("btnSettings", Play.Selected());
		Play.Choose("btnCredits", 400);
		Image slide = Play.Find<SimpleDisplayCredits>(Tags.UISystem).m_creditsImage;
		Assert.Equal("Credits1", slide.sprite.name);
		Assert.Contains("ui_ToContinue", Play.Screen());
		// Return moves the credits from Credits1 to Credits2, and Escape leaves them for the main
		// menu.
		Play.Key(KeyCode.Return, 150);
		Assert.Equal("Credits2", slide.sprite.name);
		Play.Key(KeyCode.Escape);
		Assert.Contains("New Game", Play.Screen());
	}

	[Fact]
	public void SettingsAreKeptOnCancelSavedOnLeavingAndRestoredToDefaultsOnOK()
	{
		// The returned folder is used again at the restart below, so the values read there are the
		// ones saved on leaving.
		string data = Play.Start();
		Play.Choose("btnSettings");
		Play.SelectWithKeys("sldMasterVolume");
		// Two Left presses take the volume from its default of 1 to 0.8, shown as "8": each press
		// is one step of 0.1.
		Play.Key(KeyCode.LeftArrow, 2);
		Play.Key(KeyCode.LeftArrow, 2);
		Play.Choose("chkAutoZoom");
		// In the language list, two Down presses and Return pick the entry read back as
		// eLanguages.Chinsese.
		Play.Choose("ddLanguage", 5);
		Play.Key(KeyCode.DownArrow, 2);
		Play.Key(KeyCode.Return);
		Assert.Equal("8", GameObject.Find("sldMasterVolume").GetComponentInChildren<Text>().text);
		// Right then Return answers the defaults prompt without taking the defaults, so the
		// changed values survive the Escape that saves them.
		Play.Choose("btnDefaultSettings");
		Play.Key(KeyCode.RightArrow, 2);
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Escape);
		Play.Start(data);
		SavedSettings settings = Play.Find<SavedSettings>(Tags.gameController);
		Assert.Equal(0.8f, AudioListener.volume, 3);
		Assert.False(settings.m_doAutoZoom);
		Assert.Equal(eLanguages.Chinsese, settings.mv_currentLanguage);
		Assert.True(settings.m_subtitlesOn);
		Play.Choose("btnSettings");
		// This time Return answers the same prompt with the defaults, which are checked at once
		// without a restart.
		Play.Choose("btnDefaultSettings");
		Play.Key(KeyCode.Return);
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(settings.m_doAutoZoom);
		Assert.Equal(eLanguages.English, settings.mv_currentLanguage);
		Assert.False(settings.m_subtitlesOn);
	}

	[Fact]
	public void GraphicsApplyKeepsVsyncCancelDropsItEyeTrackingTogglesReachTheSettingsAndEscapeLeavesBothInPlay()
	{
		Play.Start();
		// With eye tracking marked as connected, the eye tracking panel can be used.
		TobiiAPI.IsConnected = true;
		SavedSettings settings = Play.Find<SavedSettings>(Tags.gameController);
		Play.Choose("btnSettings");
		Play.Choose("btnGraphics");
		// Return toggles vsync, and Cancel drops it: the saved level stays 0 and the toggle is off
		// on reopening.
		Play.Key(KeyCode.Return);
		Play.Choose("btnCancel");
		Assert.Equal(0, settings.m_savedVsyncLevel);
		Play.Choose("btnGraphics");
		Assert.False(GameObject.Find("chkVsync").GetComponent<Toggle>().isOn);
		// The same toggle followed by Apply saves level 1 and sets QualitySettings.vSyncCount to
		// 1.
		Play.Key(KeyCode.Return);
		Play.Choose("btnApply");
		Assert.Equal(1, settings.m_savedVsyncLevel);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Play.Choose("btnEyeTracking");
		Toggle aiming = GameObject.Find("chkTobiiAiming").GetComponent<Toggle>();
		// The aiming toggle stays disabled until the eye tracking toggle is turned on.
		Assert.False(aiming.interactable);
		Play.Key(KeyCode.Return);
		Assert.True(settings.m_tobiiOn);
		Assert.True(aiming.interactable);
		Play.Choose("chkTobiiAiming");
		Assert.False(settings.m_tobiiAiming);
		Play.Key(KeyCode.Escape);
		Play.Key(KeyCode.Escape);
		// In a game, Escape from either sub-panel returns to the settings panel, where Master
		// Volume shows, and a further Escape returns to the pause menu.
		Play.NewGame();
		Play.Key(KeyCode.Escape);
		Play.Choose("btnSettings");
		Play.Choose("btnGraphics");
		Play.Key(KeyCode.Escape);
		Assert.Contains("Master Volume", Play.Screen());
		Play.Choose("btnEyeTracking");
		Play.Key(KeyCode.Escape);
		Assert.Contains("Master Volume", Play.Screen());
		Play.Key(KeyCode.Escape);
		Assert.Contains("Resume", Play.Screen());
	}

	[Fact]
	public void ControlsRebindRefusesBlockedKeysUnsetsTheDuplicateAndComesBackOnTheNextStart()
	{
		string data = Play.Start();
		Play.Choose("btnControls");
		Play.Key(KeyCode.Return, 5);
		// F1 is refused with the message that lists the blocked keys.
		Play.Key(KeyCode.F1, 5);
		Assert.Contains("controls_KeysUnavailable  F1 - F15, 1 - 4, Escape.", Play.Screen());
		Play.Key(KeyCode.Z, 5);
		MenuPanelPCControls panel = Play.Find<MenuPanelPCControls>(Tags.UISystem);
		Assert.Equal("Z", panel.m_moveUp.text);
		// The default zoom key is Z, as the reset at the end shows, so binding Z to move up leaves
		// zoom unset.
		Assert.Equal("", panel.m_zoomCamera.text);
		Play.Key(KeyCode.DownArrow, 5);
		Play.Key(KeyCode.Return, 5);
		Play.Key(KeyCode.K, 5);
		Assert.Equal("K", panel.m_moveDown.text);
		Play.Key(KeyCode.Return, 5);
		// After Escape is held for 5 frames, the controls panel is still on screen; the later
		// press leaves it.
		HostGame.Hold(KeyCode.Escape, 5);
		HostGame.Frames(30);
		Assert.Contains("Move Up", Play.Screen());
		Play.Key(KeyCode.Escape);
		Play.Start(data);
		GameInput input = Play.Find<GameInput>(Tags.centralSystems);
		Assert.Equal("Z", input.GetKeyboardBinding(input.m_actionSet.movePlayerUpKey));
		Play.NewGame();
		// K, bound to move down, moves the player to a z of about -1.
		Play.Strafe(KeyCode.K, 60);
		Assert.InRange(Play.Player().transform.position.z, -1.05f, -0.95f);
		Play.Key(KeyCode.Escape);
		Play.Choose("btnControls");
		// Resetting brings move up back to W and zoom back to Z.
		Play.Choose("btnResetToDefaults");
		Assert.Equal("W", input.GetKeyboardBinding(input.m_actionSet.movePlayerUpKey));
		Assert.Equal("Z", input.GetKeyboardBinding(input.m_actionSet.zoomCamera));
	}

	[Fact]
	public void CharacterPickedWithKeysIsSelectedAgainOnComingBackAndDressesThePlayer()
	{
		Play.Start();
		Play.NewGameMenus();
		Play.Choose("btnFemaleDark");
		// Escape returns to the character menu, which must select the character picked before.
		Play.Key(KeyCode.Escape);
		Assert.Equal("btnFemaleDark", Play.Selected());
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Escape);
		PlayerCharSetup setup = Play.Find<PlayerCharSetup>(Tags.player);
		Assert.Equal(ePlayerGender.Female, setup.mv_gender);
		Assert.Equal(ePlayerSkinShade.Dark, setup.mv_skinShade);
		// The first mesh entry is null and the second is active for this look.
		Assert.True(setup.m_meshObjectList[0] == null);
		Assert.True(setup.m_meshObjectList[1].activeSelf);
	}

	// The preachers are rolled at each start; the start is repeated until the roll differs from the last game's.
	[Fact]
	public void SameStoryOnTheScenarioMenuReplaysTheLastGamesPreachers()
	{
		string data = Play.Start();
		Play.NewGame();
		eNarrativeScenario played = Play.Find<MoralitySystem>(Tags.centralSystems).GetScenarioFromPreacherMoralities();
		MoralitySystem morality = null;
		// The loop stops after 20 starts even if every roll matched. Morality stays the component
		// of the latest start, which btnSameStory must set back to the played scenario.
		for (int i = 0; i < 20 && (morality == null || morality.GetScenarioFromPreacherMoralities() == played); i++)
		{
			Play.Start(data);
			morality = Play.Find<MoralitySystem>(Tags.centralSystems);
		}
		Play.NewGameMenus();
		Play.Choose("btnSameStory");
		Assert.Equal(played, morality.GetScenarioFromPreacherMoralities());
		Assert.Contains("Female Dark", Play.Screen());
	}

	[Fact]
	public void HardFromTheDifficultyMenuSetsTheGameAndThePlayersHealth()
	{
		Play.Start();
		Play.NewGameMenus();
		// Return passes the character menu before btnHard is chosen. The player's health then
		// reads 20.
		Play.Key(KeyCode.Return);
		Play.Choose("btnHard");
		Assert.Equal(eDifficultyLevels.Hard, Play.Find<DifficultyLevelManager>(Tags.centralSystems).mv_currentDifficultyLevel);
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Escape);
		Assert.Equal(20f, Play.Find<PlayerHealth>(Tags.player).GetHealth());
	}

	[Fact]
	public void LoadoutOffersTheShownSetsBackPutsTheLastPickBackAndTheRestIsCarried()
	{
		Play.Start();
		Play.NewGameMenus();
		// The two Returns pass the character and difficulty menus, reaching the loadout.
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Return);
		Assert.DoesNotContain("inv_Chloroform", Play.Screen());
		Play.Choose("btnItem1");
		// Picking set 1 then set 0 shows the alarm clocks. Escape puts back only the last pick,
		// set 0, and leaves set 1 chosen.
		Play.Choose("btnItem0");
		Assert.Contains("* inv_AlarmClock (x2)", Play.Screen());
		Play.Key(KeyCode.Escape);
		Assert.Contains("* inv_HealthMedicalKit", Play.Screen());
		Assert.DoesNotContain("* inv_AlarmClock (x2)", Play.Screen());
		Play.Choose("btnStart");
		PlayerCharSetup setup = Play.Find<PlayerCharSetup>(Tags.player);
		// The recorded selection is only index 1, and only set 1's object ends up in the
		// inventory.
		Assert.Equal(new[] { 1 }, setup.mv_preGameInvSelection);
		Play.Key(KeyCode.Escape);
		PlayerInventory inventory = Play.Find<PlayerInventory>(Tags.player);
		Assert.True(inventory.HasObjectAnywhere(inventory.m_playerChosenInventorySets[1].m_objectToAdd));
		Assert.False(inventory.HasObjectAnywhere(inventory.m_playerChosenInventorySets[0].m_objectToAdd));
	}

	[Fact]
	public void NewGameShowsTheIntroCardsInTurnThenStartsTheLevel()
	{
		Play.Start();
		Play.NewGameMenus();
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Return);
		// The cards advance by time (240 and 600 frames) and by Return. Until the last one is
		// dismissed, the level scripts and the health bar stay off.
		Play.Key(KeyCode.Return, 90);
		Assert.Contains("intro_1", Play.Screen());
		Assert.DoesNotContain("intro_2", Play.Screen());
		HostGame.Frames(240);
		Assert.Contains("intro_2", Play.Screen());
		HostGame.Frames(360);
		Play.Key(KeyCode.Return, 90);
		Assert.Contains("intro_3", Play.Screen());
		HostGame.Frames(600);
		Assert.Contains("intro_4", Play.Screen());
		CentralManager central = Play.Find<CentralManager>(Tags.centralSystems);
		HUDManager hud = Play.Find<HUDManager>(Tags.HUD);
		Assert.False(central.mv_levelScriptsGo);
		Assert.False(hud.m_healthSlider.gameObject.activeSelf);
		Play.Key(KeyCode.Return);
		PPClock clock = Play.Find<PPClock>(Tags.centralSystems);
		// The clock must run more than 0.9 s over the 60 frames after the level starts.
		float time = clock.time;
		HostGame.Frames(60);
		Assert.True(central.mv_levelScriptsGo);
		Assert.True(hud.m_healthSlider.gameObject.activeSelf);
		Assert.True(clock.time > time + 0.9f);
		Assert.DoesNotContain("intro_4", Play.Screen());
	}

	[Fact]
	public void PauseStopsTheClockResumeRestartsItAndQuitEndsTheGameFromTheMainMenu()
	{
		Play.Start();
		Play.NewGame();
		PPClock clock = Play.Find<PPClock>(Tags.centralSystems);
		Play.Key(KeyCode.Escape);
		Assert.Contains("Resume", Play.Screen());
		// Pausing sets the clock's timeScale to 0, and Return on Resume sets it back to 1.
		Assert.Equal(0f, clock.timeScale);
		Play.Key(KeyCode.Return);
		Assert.DoesNotContain("Resume", Play.Screen());
		Assert.Equal(1f, clock.timeScale);
		Play.Key(KeyCode.Escape);
		// Quit from the pause menu gets 300 frames to reach the main menu, where Quit asks the
		// engine to quit.
		Play.Choose("btnQuit", 300);
		Assert.Contains("New Game", Play.Screen());
		Play.Choose("btnQuit");
		Assert.True(Engine.QuitRequested);
	}
}
