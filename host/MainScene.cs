// Scene 1, the main scene, as its scene file set it up: the tagged objects the scripts look up, with their
// components and the references the start of the game needs (title cards, menus, gameplay start).
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class MainScene
{
    // Objects wake in the order they are made here (after LevelSpawnController, which wakes first).
    public static void Build()
    {
        // The game controller exists only as an inactive prefab, so its object is passed along by
        // argument: BuildLevelSpawnController stores it as the permanent game controller, and
        // World.Build receives it too.
        GameObject gameController = BuildGameControllerPrefab();
        BuildCentralSystems();
        BuildHUD();
        BuildUISystem();
        // The player has to exist before the camera, the spawn controller and World.Build, because
        // each of them takes the player's transform.
        GameObject player = BuildPlayer();
        BuildMainCamera(player.transform);
        BuildLevelSpawnController(player.transform, gameController);
        // World.Build runs last, so the world's objects wake after everything above.
        World.Build(player.transform, gameController);
    }

    // A prefab is no live object: it sits under an inactive root, so nothing finds it by tag or wakes it.
    static GameObject BuildGameControllerPrefab()
    {
        GameObject prefabs = new GameObject("Prefabs");
        // Deactivating the root before the child is added means the child is created under an
        // inactive parent and never becomes active in the hierarchy.
        prefabs.SetActive(false);
        GameObject gameController = Child("GameController", prefabs.transform);
        // The tag is set on the prefab, so any copy made from it carries the game controller tag.
        gameController.tag = Tags.gameController;
        DebugCheats cheats = gameController.AddComponent<DebugCheats>();
        // Keyboard cheats are switched on for this controller.
        cheats.m_enableKeyboardCheats = true;
        gameController.AddComponent<AudioSource>();
        MusicManager music = gameController.AddComponent<MusicManager>();
        // Each of the six music groups gets a one-element clip array from Track.
        music.m_exploreNeutralTracks = Track("ExploreNeutral");
        music.m_exploreNegativeTracks = Track("ExploreNegative");
        music.m_explorePositiveTracks = Track("ExplorePositive");
        music.m_conclusiveNeutralTracks = Track("ConclusiveNeutral");
        music.m_conclusiveNegativeTracks = Track("ConclusiveNegative");
        music.m_conclusivePositiveTracks = Track("ConclusivePositive");
        gameController.AddComponent<SavedSettings>();
        // Placeholders.Fill runs only after every component and field on the controller has been
        // set.
        Placeholders.Fill(gameController);
        return gameController;
    }

    static void BuildCentralSystems()
    {
        GameObject central = new GameObject("CentralSystems");
        // The tag is how the scripts look this object up; every central manager below sits on this
        // one object.
        central.tag = Tags.centralSystems;
        central.AddComponent<PPClock>();
        central.AddComponent<CentralManager>();
        central.AddComponent<MoralitySystem>();
        central.AddComponent<AlarmSystem>();
        central.AddComponent<BTVoiceManager>();
        central.AddComponent<PPStrings>();
        central.AddComponent<PPObjectManager>();
        central.AddComponent<PPAchievementsManager>();
        central.AddComponent<DifficultyLevelManager>();
        central.AddComponent<TobiiManager>();
        central.AddComponent<TimeOfDayManager>();
        central.AddComponent<HashIDs>();
        central.AddComponent<GameInput>();
        central.AddComponent<TutorialTextRemindersManager>();
        // The EventSystem and the InControl input module share the central object, so UI
        // navigation and submit come through InControl.
        central.AddComponent<EventSystem>();
        central.AddComponent<InControlInputModule>();
        // Objects tagged player or savedObject are the ones the save ID manager tracks. The player
        // is tagged player and gets UniqueSaveID 1 in BuildPlayer.
        central.AddComponent<UniqueSaveIDManager>().m_tagsToSave.AddRange(new string[] { Tags.player, Tags.savedObject });
        central.AddComponent<PrefabReferenceManager>();
        central.AddComponent<Optimizations>();
        Placeholders.Fill(central);
    }

    static void BuildHUD()
    {
        // UIObject with a null parent leaves the HUD at the root of the scene, where its tag can
        // be found.
        GameObject hud = UIObject("HUD", null);
        hud.tag = Tags.HUD;
        hud.AddComponent<Canvas>();
        hud.AddComponent<AudioSource>();
        hud.AddComponent<FontChanger>();
        hud.AddComponent<DebugTextPrint>();
        HUDManager manager = hud.AddComponent<HUDManager>();
        // The health slider's Fill and Handle images are its children, and their RectTransforms
        // become the slider's fill and handle.
        manager.m_healthSlider = UIObject("HealthSlider", hud.transform).AddComponent<Slider>();
        manager.m_healthSlider.fillRect = UIObject("Fill", manager.m_healthSlider.transform).AddComponent<Image>().rectTransform;
        manager.m_healthSlider.handleRect = UIObject("Handle", manager.m_healthSlider.transform).AddComponent<Image>().rectTransform;
        // The ammo and chloroform counts are Text labels, and each has an Icon image as a child.
        manager.m_ammoCount = Label(hud.transform, "AmmoCount", "");
        UIObject("Icon", manager.m_ammoCount.transform).AddComponent<Image>();
        manager.m_chloroformCount = Label(hud.transform, "ChloroformCount", "");
        UIObject("Icon", manager.m_chloroformCount.transform).AddComponent<Image>();
        // Three pickup lines, named ItemPickupText0 to ItemPickupText2, all placed directly under
        // the HUD.
        manager.m_itemPickupText = new Text[3];
        for (int i = 0; i < manager.m_itemPickupText.Length; i++) manager.m_itemPickupText[i] = Label(hud.transform, "ItemPickupText" + i, "");
        // The item list rows, the trunk window with its three rows, the note pages and the map corners.
        manager.m_useableInventoryElementText = Rows<Text>(hud.transform, "InventoryRow", 5);
        // Rows gives parallel arrays: row i of the text, icon and equipped arrays is InventoryRow
        // i, InventoryRowIcon i and InventoryRowEquipped i, for i from 0 to 4.
        manager.m_useableInventoryElementImage = Rows<Image>(hud.transform, "InventoryRowIcon", 5);
        manager.m_useableInventoryEquipIcon = Rows<Image>(hud.transform, "InventoryRowEquipped", 5);
        manager.m_trunkSearchTextBox = Label(hud.transform, "TrunkWindow", "");
        // The trunk's title and its three rows are children of the TrunkWindow label, so they move
        // and hide with it.
        Transform trunk = manager.m_trunkSearchTextBox.transform;
        manager.m_trunkStringTextElement = Label(trunk, "TrunkTitle", "");
        manager.m_trunkContentsTextBoxes = Rows<Text>(trunk, "TrunkRow", 3);
        manager.m_trunkContentsImages = Rows<Image>(trunk, "TrunkRowIcon", 3);
        manager.m_trunkContentsSideHelpText = Rows<Text>(trunk, "TrunkRowHelp", 3);
        manager.m_trunkContentsSideHelpButton = Rows<Image>(trunk, "TrunkRowButton", 3);
        // Two note page images and three map sub-objective texts, named NotePage0 and NotePage1
        // and MapSubObjective0 to MapSubObjective2.
        manager.m_noteElement = Rows<Image>(hud.transform, "NotePage", 2);
        manager.m_mapSubObjectiveTexts = Rows<Text>(hud.transform, "MapSubObjective", 3);
        manager.m_mapTopLeft = UIObject("MapTopLeft", hud.transform).AddComponent<Image>();
        // The two map corners set the map area: top left at (100, 700), bottom right at (900,
        // 100). That spans 800 across and 600 down.
        manager.m_mapTopLeft.transform.position = new Vector3(100f, 700f, 0f);
        manager.m_mapBottomRight = UIObject("MapBottomRight", hud.transform).AddComponent<Image>();
        manager.m_mapBottomRight.transform.position = new Vector3(900f, 100f, 0f);
        Placeholders.Fill(hud);
    }

    static void BuildUISystem()
    {
        // The UI root also sits at the scene root, where its UISystem tag can be found.
        GameObject root = UIObject("UISystem", null);
        root.tag = Tags.UISystem;
        root.AddComponent<Canvas>();
        root.AddComponent<FontChanger>();
        root.AddComponent<DebugTextPrint>();
        UIController ui = root.AddComponent<UIController>();
        Transform t = root.transform;

        // Each background is a CanvasGroup under the UI root, and none of them goes into
        // m_menuCanvasGroups below.
        ui.m_BackgroundMainMenu = Group("BackgroundMainMenu", t);
        ui.m_backgroundFloatingImage = UIObject("FloatingImage", ui.m_BackgroundMainMenu.transform).AddComponent<Image>();
        ui.m_BackgroundControlsPS4 = Group("BackgroundControlsPS4", t);
        ui.m_BackgroundControlsXbox = Group("BackgroundControlsXbox", t);
        ui.m_BackgroundControlsSwitch = Group("BackgroundControlsSwitch", t);
        ui.m_BackgroundInGameMenu = Group("BackgroundInGameMenu", t);
        ui.m_blackScreenCanvas = Group("BlackScreen", t);
        // Both black screens start inactive.
        ui.m_blackScreenCanvas.gameObject.SetActive(false);
        CanvasGroup titleFix = Group("BlackScreenTitleFix", t);
        titleFix.gameObject.SetActive(false);
        // The title-fix black screen is stored in a private field through reflection. If that
        // field is renamed, GetField returns null and SetValue throws.
        typeof(UIController).GetField("m_blackScreenCanvasTitleFix", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ui, titleFix);

        // Each builder returns its screen's CanvasGroup, which goes into the matching UIController
        // field. The builders that take ui also wire their buttons to its handlers.
        ui.m_startingCanvasGroup = BuildMainMenu(ui, t);
        ui.m_textTitleCanvas = BuildTitleCards(t);
        ui.m_gameScenarioCanvasGroup = BuildScenarioMenu(ui, t);
        ui.m_gamePlayerCustomizeCanvasGroup = BuildPlayerCustomizeMenu(ui, t);
        ui.m_gameDifficultyCanvasGroup = BuildDifficultyMenu(ui, t);
        ui.m_gamePreGameInventoryCanvasGroup = BuildPreGameInventoryMenu(ui, t);
        ui.m_inGameCanvasGroup = BuildInGameMenu(ui, t);
        ui.m_settingsCanvasGroup = BuildSettingsMenu(ui, t);
        ui.m_pcControlsCanvasGroup = BuildControlsMenu(ui, t);
        ui.m_graphicsCanvasGroup = BuildGraphicsMenu(ui, t);
        ui.m_tobiiSettingsCanvasGroup = BuildTobiiSettingsMenu(ui, t);
        ui.m_postGameEndingNameScreenCanvasGroup = BuildEndingNameScreen(t);
        ui.m_replayUnlocksScreenCanvasGroup = BuildReplayUnlocksScreen(t);
        ui.m_endingsLockScreenCanvasGroup = BuildEndingsScreen(ui, t);
        ui.m_creditsScreenCanvasGroup = BuildCredits(t);
        // The loading and await-login screens are built inline: a Menu, its display component and
        // one label each.
        ui.m_loadingScreenCanvasGroup = Menu("Loading", t);
        ui.m_loadingScreenCanvasGroup.gameObject.AddComponent<SimpleDisplayLoadingScreen>();
        Label(ui.m_loadingScreenCanvasGroup.transform, "LoadingText", "Loading");
        ui.m_awaitLoginScreenCanvasGroup = Menu("AwaitLogin", t);
        ui.m_awaitLoginScreenCanvasGroup.gameObject.AddComponent<SimpleDisplayAwaitLoginScreen>();
        Label(ui.m_awaitLoginScreenCanvasGroup.transform, "AwaitLoginText", "Sign in to play");
        // Seventeen screens go into m_menuCanvasGroups, every screen built above except the
        // backgrounds and the two black screens.
        ui.m_menuCanvasGroups.AddRange(new CanvasGroup[] {
            ui.m_startingCanvasGroup, ui.m_textTitleCanvas, ui.m_gameScenarioCanvasGroup, ui.m_gamePlayerCustomizeCanvasGroup,
            ui.m_gameDifficultyCanvasGroup, ui.m_gamePreGameInventoryCanvasGroup, ui.m_inGameCanvasGroup, ui.m_settingsCanvasGroup,
            ui.m_pcControlsCanvasGroup, ui.m_graphicsCanvasGroup, ui.m_tobiiSettingsCanvasGroup, ui.m_postGameEndingNameScreenCanvasGroup,
            ui.m_replayUnlocksScreenCanvasGroup, ui.m_endingsLockScreenCanvasGroup, ui.m_creditsScreenCanvasGroup,
            ui.m_loadingScreenCanvasGroup, ui.m_awaitLoginScreenCanvasGroup });

        // The two help text groups are Canvases rather than menus. Each holds two rows, and each
        // row has a text, a key text and a button image.
        ui.m_menuHelpTextGroup = UIObject("MenuHelpText", t).AddComponent<Canvas>();
        Transform help = ui.m_menuHelpTextGroup.transform;
        ui.m_helpText1 = Label(help, "HelpText1", "");
        ui.m_helpText1Key = Label(help, "HelpText1Key", "");
        ui.m_helpText1Button = UIObject("HelpText1Button", help).AddComponent<Image>();
        ui.m_helpText2 = Label(help, "HelpText2", "");
        ui.m_helpText2Key = Label(help, "HelpText2Key", "");
        ui.m_helpText2Button = UIObject("HelpText2Button", help).AddComponent<Image>();
        // The alternate help group repeats the same six elements under its own names, reusing the
        // help variable for its transform.
        ui.m_menuHelpTextAlternateGroup = UIObject("MenuHelpTextAlternate", t).AddComponent<Canvas>();
        help = ui.m_menuHelpTextAlternateGroup.transform;
        ui.m_helpTextAlternate1 = Label(help, "HelpTextAlternate1", "");
        ui.m_helpTextAlternate1Key = Label(help, "HelpTextAlternate1Key", "");
        ui.m_helpTextAlternate1Button = UIObject("HelpTextAlternate1Button", help).AddComponent<Image>();
        ui.m_helpTextAlternate2 = Label(help, "HelpTextAlternate2", "");
        ui.m_helpTextAlternate2Key = Label(help, "HelpTextAlternate2Key", "");
        ui.m_helpTextAlternate2Button = UIObject("HelpTextAlternate2Button", help).AddComponent<Image>();
        // Menus shown only before a game keep their first element in game too (no blank selectable in the menu).
        foreach (UIPanel panel in root.GetComponentsInChildren<UIPanel>(true))
            if (panel.m_initialElementInGame == null) panel.m_initialElementInGame = panel.m_initialElement;
        // Fill runs after the UIPanel loop, so it sees the panels with their in-game first
        // elements already set.
        Placeholders.Fill(root);
    }

    static CanvasGroup BuildMainMenu(UIController ui, Transform parent)
    {
        // Buttons go on rows 0 to 6, from y 0 down to y -360, and New Game at row 0 is the first
        // selected.
        CanvasGroup menu = Menu("MainMenu", parent);
        MenuPanelMainMenu panel = menu.gameObject.AddComponent<MenuPanelMainMenu>();
        panel.m_initialElement = MenuButton(menu.transform, 0, "btnNewGame", "New Game", ui, ui.MainMenuItemNewGame);
        // The Continue button is kept on the panel as well as being wired to the UIController
        // handler.
        panel.m_continueButton = MenuButton(menu.transform, 1, "btnContinue", "Continue", ui, ui.MainMenuItemContinue);
        MenuButton(menu.transform, 2, "btnSettings", "Settings", ui, ui.MainMenuItemSettings);
        MenuButton(menu.transform, 3, "btnControls", "Controls", ui, ui.MainMenuItemControls);
        MenuButton(menu.transform, 4, "btnCredits", "Credits", ui, ui.MainMenuItemCredits);
        MenuButton(menu.transform, 5, "btnQuit", "Quit", ui, ui.MainMenuItemQuit);
        MenuButton(menu.transform, 6, "btnEndings", "Endings", ui, ui.MainMenuItemEndings);
        return menu;
    }

    // Card 0 is the blank card shown first; card N holds the lines up to line N (TitleScreenController.SetText).
    static CanvasGroup BuildTitleCards(Transform parent)
    {
        CanvasGroup menu = Menu("TextTitles", parent);
        TitleScreenController titles = menu.gameObject.AddComponent<TitleScreenController>();
        // Five cards with five display times, index for index: card 0 for 1 and each of cards 1 to
        // 4 for 3, 13 in all.
        titles.m_titleCardSequence = new CanvasGroup[5];
        titles.m_timeForCardVisibility = new float[] { 1f, 3f, 3f, 3f, 3f };
        for (int i = 0; i < titles.m_titleCardSequence.Length; i++)
            titles.m_titleCardSequence[i] = Group("Card" + i, menu.transform);
        // Card i gets i lines, named Line0 up to Line(i-1); card 4 gets Line0 to Line3, and card
        // 0, with no Lines call, stays empty.
        titles.m_textLinesScreen1 = Lines(titles.m_titleCardSequence[1], 1);
        titles.m_textLinesScreen2 = Lines(titles.m_titleCardSequence[2], 2);
        titles.m_textLinesScreen3 = Lines(titles.m_titleCardSequence[3], 3);
        titles.m_textLinesScreen4 = Lines(titles.m_titleCardSequence[4], 4);
        return menu;
    }

    static CanvasGroup BuildScenarioMenu(UIController ui, Transform parent)
    {
        CanvasGroup menu = Menu("Scenario", parent);
        MenuPanelScenario panel = menu.gameObject.AddComponent<MenuPanelScenario>();
        // The question label has no row, so it stays at the menu's local origin.
        panel.m_menuQuestionElement = Label(menu.transform, "Question", "Which story?");
        panel.m_playRandomButton = MenuButton(menu.transform, 0, "btnPlayRandom", "Random Story", ui, ui.ScenariosMenuPlayRandom);
        panel.m_sameStoryButton = MenuButton(menu.transform, 1, "btnSameStory", "Same Story", ui, ui.ScenariosMenuSameStory);
        panel.m_storyUnfinishedButton = MenuButton(menu.transform, 2, "btnStoryUnfinished", "Unfinished Story", ui, ui.ScenariosMenuStoryUnfinished);
        // Random Story (row 0) is selected first. Same Story and Unfinished Story sit on rows 1
        // and 2.
        panel.m_initialElement = panel.m_playRandomButton;
        // Cancel on this screen goes to UIController.ScenariosMenuCancel.
        panel.m_cancelAction.AddListener(ui.ScenariosMenuCancel);
        return menu;
    }

    // One button per look, gender-major as MenuPanelPlayerCustomize counts them; its second Image is the shade swatch.
    static CanvasGroup BuildPlayerCustomizeMenu(UIController ui, Transform parent)
    {
        CanvasGroup menu = Menu("PlayerCustomize", parent);
        MenuPanelPlayerCustomize panel = menu.gameObject.AddComponent<MenuPanelPlayerCustomize>();
        // White is the base colour for the shade buttons.
        panel.m_skinShadeButtonsBaseColor = Color.white;
        // The grid is built from the enum names, so adding a gender or a skin shade to those enums
        // adds a column or a row of buttons here.
        string[] genders = System.Enum.GetNames(typeof(ePlayerGender));
        string[] shades = System.Enum.GetNames(typeof(ePlayerSkinShade));
        for (int g = 0; g < genders.Length; g++)
            for (int s = 0; s < shades.Length; s++)
            {
                // A button is named btn plus gender plus shade and labelled with both names.
                // MenuButton's row is the gender index.
                Button button = MenuButton(menu.transform, g, "btn" + genders[g] + shades[s], genders[g] + " " + shades[s], ui, ui.PlayerCustomizeMenuItem);
                // The localPosition set by MenuButton is overwritten to put shades across and
                // genders down: gender 1, shade 2 lands at (240, -60).
                button.transform.localPosition = new Vector3(120f * s, -60f * g, 0f);
                UIObject("Shade", button.transform).AddComponent<Image>();
                // The list index is g times the shade count plus s, which is the gender-major
                // order.
                panel.m_characterSelectButtons.Add(button);
            }
        // The first button (first gender, first shade) is selected first; this needs both enums to
        // have at least one value.
        panel.m_initialElement = panel.m_characterSelectButtons[0];
        panel.m_cancelAction.AddListener(ui.PlayerCustomizeMenuCancel);
        return menu;
    }

    static CanvasGroup BuildDifficultyMenu(UIController ui, Transform parent)
    {
        CanvasGroup menu = Menu("Difficulty", parent);
        // The difficulty screen uses MenuPanelGameStart as its panel.
        MenuPanelGameStart panel = menu.gameObject.AddComponent<MenuPanelGameStart>();
        MenuButton(menu.transform, 0, "btnEasy", "Easy", ui, ui.GameDifficultyMenuItemDiffEasy);
        // Medium on row 1 is selected first, not the top row. Easy, Hard and Impossible are on
        // rows 0, 2 and 3.
        panel.m_initialElement = MenuButton(menu.transform, 1, "btnMedium", "Medium", ui, ui.GameDifficultyMenuItemDiffMedium);
        MenuButton(menu.transform, 2, "btnHard", "Hard", ui, ui.GameDifficultyMenuItemDiffHard);
        MenuButton(menu.transform, 3, "btnImpossible", "Impossible", ui, ui.GameDifficultyMenuItemDiffImpossible);
        // Cancel here goes to UIController.GameDifficultyMenuCancel.
        panel.m_cancelAction.AddListener(ui.GameDifficultyMenuCancel);
        return menu;
    }

    static CanvasGroup BuildPreGameInventoryMenu(UIController ui, Transform parent)
    {
        CanvasGroup menu = Menu("PreGameInventory", parent);
        MenuPanelInventoryCustomize panel = menu.gameObject.AddComponent<MenuPanelInventoryCustomize>();
        // One button per starting set of the player's inventory (three, see WorldMenus.cs), above Start.
        for (int i = 0; i < 3; i++)
            panel.m_itemSelectButtons.Add(MenuButton(menu.transform, i, "btnItem" + i, "", ui, ui.PlayerPreGameInventoryMenuItem));
        // Start sits on row 3 below the three item buttons and is selected first. The item buttons
        // start with empty labels.
        panel.m_initialElement = MenuButton(menu.transform, 3, "btnStart", "Start", ui, ui.PlayerPreGameInventoryMenuConfirm);
        // Cancel on the inventory screen goes to PlayerPreGameInventoryMenuCancel.
        panel.m_cancelAction.AddListener(ui.PlayerPreGameInventoryMenuCancel);
        return menu;
    }

    static CanvasGroup BuildInGameMenu(UIController ui, Transform parent)
    {
        CanvasGroup menu = Menu("InGameMenu", parent);
        // The in-game menu uses the base UIPanel, and no cancel listener is added to it here.
        UIPanel panel = menu.gameObject.AddComponent<UIPanel>();
        // Resume on row 0 is selected first. The other four buttons fill rows 1 to 4.
        panel.m_initialElement = MenuButton(menu.transform, 0, "btnResume", "Resume", ui, ui.InGameMenuItemResume);
        MenuButton(menu.transform, 1, "btnSettings", "Settings", ui, ui.InGameMenuItemSettings);
        MenuButton(menu.transform, 2, "btnControls", "Controls", ui, ui.InGameMenuItemControls);
        MenuButton(menu.transform, 3, "btnSaveAndQuit", "Save and Quit", ui, ui.InGameMenuItemSaveAndQuit);
        MenuButton(menu.transform, 4, "btnQuit", "Quit Without Saving", ui, ui.InGameMenuItemQuitWithoutSaving);
        return menu;
    }

    // The credits: one image that fades from slide to slide (blank art, named for the slide).
    static CanvasGroup BuildCredits(Transform parent)
    {
        CanvasGroup menu = Menu("Credits", parent);
        SimpleDisplayCredits credits = menu.gameObject.AddComponent<SimpleDisplayCredits>();
        // The credits image is the single Image the display switches between slides.
        credits.m_creditsImage = UIObject("CreditsImage", menu.transform).AddComponent<Image>();
        credits.m_blackSprite = Placeholders.Blank<Sprite>("Black");
        // The black sprite and two slide sprites are all blank sprites from Placeholders.Blank,
        // each named for its use.
        credits.m_creditsSprites = new Sprite[] { Placeholders.Blank<Sprite>("Credits1"), Placeholders.Blank<Sprite>("Credits2") };
        return menu;
    }

    // Rows down the screen: the other screens, the volume sliders (each with its value text), the checkboxes,
    // the language list, then the dialog buttons and the way back (to the main menu or, in a game, the pause menu).
    static CanvasGroup BuildSettingsMenu(UIController ui, Transform parent)
    {
        CanvasGroup menu = Menu("Settings", parent);
        MenuPanelSettingsMain panel = menu.gameObject.AddComponent<MenuPanelSettingsMain>();
        // Rows run from 0 to 15 at 60 apart, so the lowest row sits at y -900.
        Transform m = menu.transform;
        panel.m_gotoGraphicsSettings = MenuButton(m, 0, "btnGraphics", "Graphics", ui, ui.SettingsMenuItemGraphicsSettings);
        panel.m_gotoTobiiSettings = MenuButton(m, 1, "btnEyeTracking", "Eye Tracking", ui, ui.SettingsMenuItemTobiiSettings);
        // Each volume slider passes itself, not the new value, to its UIController setter (see
        // VolumeSlider).
        panel.m_volumeSlider = VolumeSlider(m, 2, "MasterVolume", "Master Volume", ui.SetMasterVolumeUISlider);
        panel.m_musicVolumeSlider = VolumeSlider(m, 3, "MusicVolume", "Music Volume", ui.SetMusicVolumeUISlider);
        panel.m_sfxVolumeSlider = VolumeSlider(m, 4, "SFXVolume", "Effects Volume", ui.SetSFXVolumeUISlider);
        panel.m_paVoicesVolumeSlider = VolumeSlider(m, 5, "PAVolume", "PA Voices Volume", ui.SetPAVoicesVolumeUISlider);
        panel.m_conversationVolumeSlider = VolumeSlider(m, 6, "ConversationVolume", "Conversation Volume", ui.SetConversationVolumeUISlider);
        // Checkboxes 7 to 11 call their UIController setters with the Toggle itself.
        panel.m_tutorialTextCheckbox = Checkbox(m, 7, "TutorialText", "Tutorial Text", ui.SetTutorialOnOff);
        panel.m_subtitlesCheckbox = Checkbox(m, 8, "Subtitles", "Subtitles", ui.SetSubtitlesOnOff);
        panel.m_autoZoomCheckbox = Checkbox(m, 9, "AutoZoom", "Auto Zoom", ui.SetAutoZoomOnOff);
        panel.m_mouseMovementCheckbox = Checkbox(m, 10, "MouseMovement", "Mouse Movement", ui.SetMouseMovementOnOff);
        panel.m_traditionalViewAndSprintButtonsCheckbox = Checkbox(m, 11, "TraditionalButtons", "Traditional View and Sprint Buttons", ui.SetTraditionalViewAndSprintButtonsOnOff);
        // The language label is never positioned, so it stays at the menu's local origin.
        Label(m, "LanguageLabel", "Language");
        panel.m_languageDropdown = UIObject("ddLanguage", m).AddComponent<Dropdown>();
        // The dropdown is placed by hand on row 12 (y -720), since it is not built by one of the
        // row helpers.
        panel.m_languageDropdown.transform.localPosition = new Vector3(0f, -60f * 12, 0f);
        // The language dropdown reports to the panel's own handler, not to UIController.
        panel.m_languageDropdown.onValueChanged.AddListener(panel.OnLanguageDropdownChanged);
        MenuButton(m, 13, "btnDefaultSettings", "Default Settings", ui, ui.SettingsMenuItemDefaultSettings);
        // The Erase Saved Data button is stored on UIController, not on the panel.
        ui.m_eraseSettingsDataButton = MenuButton(m, 14, "btnEraseSavedData", "Erase Saved Data", ui, ui.SettingsMenuItemEraseSavedData);
        panel.m_returnToMainMenu = MenuButton(m, 15, "btnReturnToMainMenu", "Main Menu", ui, ui.SettingsMenuItemMainMenu);
        // Main Menu and Back share row 15 (y -900); both are kept on the panel.
        panel.m_returnToInGameMenu = MenuButton(m, 15, "btnReturnToGame", "Back", ui, ui.SettingsMenuItemReturnToInGameMenu);
        panel.m_initialElement = panel.m_gotoGraphicsSettings;
        // Cancel goes back to the main menu outside a game and to the in-game menu during one, the
        // same handlers as the two row 15 buttons.
        panel.m_cancelAction.AddListener(ui.SettingsMenuItemMainMenu);
        panel.m_cancelActionInGame.AddListener(ui.SettingsMenuItemReturnToInGameMenu);
        return menu;
    }

    static CanvasGroup BuildGraphicsMenu(UIController ui, Transform parent)
    {
        CanvasGroup menu = Menu("Graphics", parent);
        MenuPanelGraphics panel = menu.gameObject.AddComponent<MenuPanelGraphics>();
        // The handler is null, so Checkbox adds no listener and the vsync toggle changes nothing
        // until Apply is chosen.
        panel.m_vsyncCheckbox = Checkbox(menu.transform, 0, "Vsync", "Vertical Sync", null);
        panel.m_initialElement = panel.m_vsyncCheckbox;
        MenuButton(menu.transform, 1, "btnApply", "Apply", ui, ui.GraphicsMenuItemApplyChanges);
        MenuButton(menu.transform, 2, "btnCancel", "Cancel", ui, ui.GraphicsMenuCancelChanges);
        // Cancelling the graphics screen, in a game or not, runs the same cancel handler as the
        // Cancel button.
        panel.m_cancelAction.AddListener(ui.GraphicsMenuCancelChanges);
        panel.m_cancelActionInGame.AddListener(ui.GraphicsMenuCancelChanges);
        return menu;
    }

    // The eye-tracking on and tutorial checkboxes stay usable; the others go grey while eye tracking is off.
    static CanvasGroup BuildTobiiSettingsMenu(UIController ui, Transform parent)
    {
        CanvasGroup menu = Menu("TobiiSettings", parent);
        MenuPanelTobiiSettings panel = menu.gameObject.AddComponent<MenuPanelTobiiSettings>();
        Transform m = menu.transform;
        // Each eye-tracking checkbox calls its own UIController setter with the toggle.
        panel.m_tobiiOnCheckbox = Checkbox(m, 0, "TobiiOn", "Eye Tracking", ui.SetTobiiOnOff);
        panel.m_tobiiTutorialCheckbox = Checkbox(m, 1, "TobiiTutorial", "Eye Tracking Tutorial", ui.SetTobiiTutorialOnOff);
        panel.m_tobiiAimingCheckbox = Checkbox(m, 2, "TobiiAiming", "Aim at Gaze", ui.SetTobiiAimingOnOff);
        panel.m_tobiiCeilingsCheckbox = Checkbox(m, 3, "TobiiCeilings", "Ceilings", ui.SetTobiiCeilingsOnOff);
        panel.m_tobiiCleanUICheckbox = Checkbox(m, 4, "TobiiCleanUI", "Clean UI", ui.SetTobiiCleanUIOnOff);
        panel.m_tobiiLookAroundCheckbox = Checkbox(m, 5, "TobiiLookAround", "Look Around", ui.SetTobiiLookAroundOnOff);
        panel.m_tobiiSightConesCheckbox = Checkbox(m, 6, "TobiiSightCones", "Sight Cones", ui.SetTobiiSightConesOnOff);
        panel.m_tobiiUseableGlowCheckbox = Checkbox(m, 7, "TobiiUseableGlow", "Usable Glow", ui.SetTobiiUseableGlowOnOff);
        // m_tobiiAllButtons holds the six checkboxes from Aim at Gaze to Usable Glow, in row
        // order.
        panel.m_tobiiAllButtons = new Toggle[] { panel.m_tobiiAimingCheckbox, panel.m_tobiiCeilingsCheckbox, panel.m_tobiiCleanUICheckbox,
            panel.m_tobiiLookAroundCheckbox, panel.m_tobiiSightConesCheckbox, panel.m_tobiiUseableGlowCheckbox };
        panel.m_returnToSettingsMenu = MenuButton(m, 8, "btnReturnToSettings", "Back", ui, ui.TobiiMenuItemReturnToSettings);
        panel.m_initialElement = panel.m_tobiiOnCheckbox;
        // Cancel, in a game or not, returns to the settings screen, like the Back button on row 8.
        panel.m_cancelAction.AddListener(ui.TobiiMenuItemReturnToSettings);
        panel.m_cancelActionInGame.AddListener(ui.TobiiMenuItemReturnToSettings);
        return menu;
    }

    // One row per action: its name, then the key bound to it, a button that listens for a new key. Below them
    // reset, the pad layout, the way back, and the information text for refused keys.
    static CanvasGroup BuildControlsMenu(UIController ui, Transform parent)
    {
        CanvasGroup menu = Menu("PCControls", parent);
        MenuPanelPCControls panel = menu.gameObject.AddComponent<MenuPanelPCControls>();
        Transform m = menu.transform;
        // Binding rows 0 to 18 call listen methods on the controls panel itself; only the return
        // buttons and the clicks go through UIController.
        panel.m_moveUp = BindingRow(m, 0, "Move Up", ui, panel.ListenForBindingMoveUp);
        panel.m_moveDown = BindingRow(m, 1, "Move Down", ui, panel.ListenForBindingMoveDown);
        panel.m_moveLeft = BindingRow(m, 2, "Move Left", ui, panel.ListenForBindingMoveLeft);
        panel.m_moveRight = BindingRow(m, 3, "Move Right", ui, panel.ListenForBindingMoveRight);
        panel.m_sprint = BindingRow(m, 4, "Sprint", ui, panel.ListenForBindingSprint);
        panel.m_visionMode = BindingRow(m, 5, "Vision Mode", ui, panel.ListenForBindingViewMode);
        panel.m_moveTowardCursor = BindingRow(m, 6, "Move Toward Cursor", ui, panel.ListenForBindingMoveTowardCamera);
        panel.m_swingCameraUp = BindingRow(m, 7, "Swing Camera Up", ui, panel.ListenForBindingSwingCameraUp);
        panel.m_swingCameraDown = BindingRow(m, 8, "Swing Camera Down", ui, panel.ListenForBindingSwingCameraDown);
        panel.m_swingCameraLeft = BindingRow(m, 9, "Swing Camera Left", ui, panel.ListenForBindingSwingCameraLeft);
        panel.m_swingCameraRight = BindingRow(m, 10, "Swing Camera Right", ui, panel.ListenForBindingSwingCameraRight);
        panel.m_zoomCamera = BindingRow(m, 11, "Zoom Camera", ui, panel.ListenForBindingZoomCamera);
        panel.m_actionGeneral = BindingRow(m, 12, "Action", ui, panel.ListenForBindingActionGeneral);
        panel.m_nonLethalAction = BindingRow(m, 13, "Non-Lethal Action", ui, panel.ListenForBindingActionNonLethal);
        panel.m_lethalAction = BindingRow(m, 14, "Lethal Action", ui, panel.ListenForBindingActionLethal);
        panel.m_throwRock = BindingRow(m, 15, "Throw Rock", ui, panel.ListenForBindingThrowRock);
        panel.m_gearInventory = BindingRow(m, 16, "Gear Inventory", ui, panel.ListenForBindingGearInventory);
        panel.m_notesInventory = BindingRow(m, 17, "Notes Inventory", ui, panel.ListenForBindingNotesInventory);
        panel.m_map = BindingRow(m, 18, "Map", ui, panel.ListenForBindingMap);
        // Reset to Defaults and Gamepad also call the panel; they sit on rows 19 and 20.
        panel.m_resetToDefaults = MenuButton(m, 19, "btnResetToDefaults", "Reset to Defaults", ui, panel.PCControlsMenuItemResetBindingsToDefault);
        panel.m_showGamepad = MenuButton(m, 20, "btnShowGamepad", "Gamepad", ui, panel.PCControlsMenuItemShowGamepad);
        panel.m_returnToMainMenu = MenuButton(m, 21, "btnReturnToMainMenu", "Main Menu", ui, ui.PCControlsMenuItemMainMenu);
        // Main Menu and Back share row 21 (y -1260).
        panel.m_returnToInGameMenu = MenuButton(m, 21, "btnReturnToGame", "Back", ui, ui.PCControlsMenuItemReturnToInGameMenu);
        // The information text has no row and stays at the menu's local origin.
        panel.m_informationDisplay = Label(m, "InformationDisplay", "");
        // BindingRow returns the key Text, and the Button sits on that same object, so
        // GetComponent finds the button for the first row.
        panel.m_initialElement = panel.m_moveUp.GetComponent<Button>();
        // Escape is handled by the panel itself, with a separate method for in-game use.
        panel.m_cancelAction.AddListener(panel.PlayerPressedEscape);
        panel.m_cancelActionInGame.AddListener(panel.PlayerPressedEscapeInGame);
        return menu;
    }

    static CanvasGroup BuildEndingNameScreen(Transform parent)
    {
        CanvasGroup menu = Menu("PostGameEndingName", parent);
        // The ending title label is both made and assigned to the display component here.
        menu.gameObject.AddComponent<SimpleDisplayEndingNameScreen>().m_endingTitle = Label(menu.transform, "EndingTitle", "");
        return menu;
    }

    // Three rows, each a text and the unlocked thing's picture.
    static CanvasGroup BuildReplayUnlocksScreen(Transform parent)
    {
        CanvasGroup menu = Menu("ReplayUnlocks", parent);
        SimpleDisplayReplayUnlockScreen screen = menu.gameObject.AddComponent<SimpleDisplayReplayUnlockScreen>();
        // The heading label has no row; the three text and image pairs below are named UnlockText0
        // to UnlockText2 and UnlockImage0 to UnlockImage2.
        screen.m_unlockString = Label(menu.transform, "UnlockString", "Unlocked for the next game");
        screen.m_unlockTexts = new Text[3];
        screen.m_unlockImages = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            screen.m_unlockTexts[i] = Label(menu.transform, "UnlockText" + i, "");
            screen.m_unlockImages[i] = UIObject("UnlockImage" + i, menu.transform).AddComponent<Image>();
        }
        return menu;
    }

    // One button per ending (eEndingChapterTitleEnum order), its text the ending's name once reached.
    static CanvasGroup BuildEndingsScreen(UIController ui, Transform parent)
    {
        CanvasGroup menu = Menu("EndingsLock", parent);
        MenuPanelEndings panel = menu.gameObject.AddComponent<MenuPanelEndings>();
        // eEndingChapterTitleEnum.count gives the number of buttons, and casting i back to the
        // enum puts each ending's name in its button's name.
        for (int i = 0; i < (int)eEndingChapterTitleEnum.count; i++)
            panel.m_endingButtons.Add(MenuButton(menu.transform, i, "btnEnding" + (eEndingChapterTitleEnum)i, "", ui, ui.EndingsMenuItem));
        // Selecting button 0 first requires the enum to have at least one value before count.
        panel.m_initialElement = panel.m_endingButtons[0];
        // Both cancels go back to the main menu.
        panel.m_cancelAction.AddListener(ui.EndingsMenuItemReturnToMainMenu);
        panel.m_cancelActionInGame.AddListener(ui.EndingsMenuItemReturnToMainMenu);
        return menu;
    }

    static GameObject BuildPlayer()
    {
        GameObject player = new GameObject("Player");
        player.tag = Tags.player;
        player.AddComponent<Rigidbody>();
        CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
        // The capsule is centred at 0.9 with height 1.8, so it runs from the player's feet at y 0
        // up to 1.8, with radius 0.3.
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        // ID 1 marks the player for the save ID manager, which tracks the player tag.
        player.AddComponent<UniqueSaveID>().m_uniqueID = 1;
        // This DifficultyLevelHealth becomes PlayerHealth's starting health object further down.
        DifficultyLevelHealth health = player.AddComponent<DifficultyLevelHealth>();

        // A mesh and a skeleton per gender, each mesh with a skin and a hair material; the look not chosen is
        // destroyed when the game starts.
        PlayerCharSetup setup = player.AddComponent<PlayerCharSetup>();
        // Hair material index 1 matches the order of each mesh's materials below: skin at 0, hair
        // at 1.
        setup.m_hairMaterial = 1;
        string[] genders = System.Enum.GetNames(typeof(ePlayerGender));
        // The three arrays have one slot per gender. Meshes and skeletons are filled in the loop;
        // the avatar slots stay null.
        setup.m_meshObjectList = new GameObject[genders.Length];
        setup.m_skeletonObjectList = new GameObject[genders.Length];
        setup.m_avatarObjectList = new Avatar[genders.Length];
        for (int g = 0; g < genders.Length; g++)
        {
            // Mesh and skeleton objects are named gender plus Mesh or Skeleton and are children of
            // the player.
            setup.m_meshObjectList[g] = Child(genders[g] + "Mesh", player.transform);
            setup.m_meshObjectList[g].AddComponent<MeshRenderer>().materials = new Material[] { Placeholders.Blank<Material>("Skin"), Placeholders.Blank<Material>("Hair") };
            setup.m_skeletonObjectList[g] = Child(genders[g] + "Skeleton", player.transform);
        }
        // Five skin shades and five hair shades, each list running from lightest to darkest.
        setup.m_skinShades = new Color[] {
            new Color(1f, 0.86f, 0.75f, 1f), new Color(0.92f, 0.74f, 0.6f, 1f), new Color(0.76f, 0.56f, 0.42f, 1f),
            new Color(0.55f, 0.38f, 0.26f, 1f), new Color(0.36f, 0.24f, 0.16f, 1f) };
        setup.m_hairShades = new Color[] {
            new Color(0.55f, 0.4f, 0.25f, 1f), new Color(0.4f, 0.28f, 0.16f, 1f), new Color(0.25f, 0.17f, 0.1f, 1f),
            new Color(0.15f, 0.1f, 0.06f, 1f), new Color(0.08f, 0.06f, 0.05f, 1f) };

        player.AddComponent<PlayerCore>();
        player.AddComponent<PlayerMovement>();
        player.AddComponent<PlayerInventory>();
        // PlayerHealth is added after DifficultyLevelHealth, so it can take that component as its
        // starting health.
        player.AddComponent<PlayerHealth>().m_healthObjStarting = health;
        player.AddComponent<PlayerSaver>();
        Placeholders.Fill(player);
        return player;
    }

    static void BuildMainCamera(Transform player)
    {
        GameObject camera = new GameObject("MainCamera");
        camera.tag = Tags.mainCamera;
        // The camera is 14 up and 10 back from the player, about 17.2 away. LookAt then tilts it
        // about 54.5 degrees below horizontal.
        camera.transform.position = player.position + new Vector3(0f, 14f, -10f);
        camera.transform.LookAt(player.position);
        // Camera and CameraMovement are added after the position and rotation are set.
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraMovement>();
        Placeholders.Fill(camera);
    }

    static void BuildLevelSpawnController(Transform player, GameObject gameControllerPrefab)
    {
        GameObject spawnSet = new GameObject("SpawnSet");
        // The set object and its player start both carry the spawn set tag.
        spawnSet.tag = Tags.levelSpawnSet;
        LevelSpawnLocationSet set = spawnSet.AddComponent<LevelSpawnLocationSet>();
        GameObject playerStart = Child("PlayerStart", spawnSet.transform);
        playerStart.tag = Tags.levelSpawnSet;
        playerStart.AddComponent<EntitySpawnLocation>();
        // The only player spawn location is PlayerStart, at the set's origin.
        set.m_playerSpawnLocation = new Transform[] { playerStart.transform };

        GameObject spawner = new GameObject("LevelSpawnController");
        spawner.tag = Tags.levelSpawnController;
        // LevelSpawnController is the first to wake, under the execution order HostGame sets.
        LevelSpawnController controller = spawner.AddComponent<LevelSpawnController>();
        controller.m_player = player;
        // The inactive prefab is the object this field holds, not a live copy.
        controller.m_permanentGameController = gameControllerPrefab;
        controller.m_spawnLocationSets = new LevelSpawnLocationSet[] { set };
        // The replay and findable core managers sit on the spawner object, beside the controller.
        spawner.AddComponent<ReplayManager>();
        spawner.AddComponent<FindableCoreManager>();
        Placeholders.Fill(spawnSet);
        Placeholders.Fill(spawner);
    }

    static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // SetParent with false keeps the local position, rotation and scale the new object was
        // created with, instead of preserving its world placement.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject UIObject(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // RectTransform is added before parenting, so the UI element joins its parent as a rect.
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static CanvasGroup Group(string name, Transform parent)
    {
        // A CanvasGroup on a fresh RectTransform object, used for every screen, card and
        // background.
        return UIObject(name, parent).AddComponent<CanvasGroup>();
    }

    // A menu screen: its own Canvas (the UI input reads the current one) and a CanvasGroup to fade it.
    static CanvasGroup Menu(string name, Transform parent)
    {
        CanvasGroup menu = Group(name, parent);
        menu.gameObject.AddComponent<Canvas>();
        return menu;
    }

    static Text Label(Transform parent, string name, string text)
    {
        // Every label is a Text on its own RectTransform child, with its text set at creation.
        Text label = UIObject(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static T[] Rows<T>(Transform parent, string name, int count) where T : Component
    {
        T[] rows = new T[count];
        // The objects are named name plus index: Rows(t, "TrunkRow", 3) makes TrunkRow0, TrunkRow1
        // and TrunkRow2.
        for (int i = 0; i < count; i++) rows[i] = UIObject(name + i, parent).AddComponent<T>();
        return rows;
    }

    static Text[] Lines(CanvasGroup card, int count)
    {
        Text[] lines = new Text[count];
        // Line objects are named Line0 upward inside the card.
        for (int i = 0; i < count; i++) lines[i] = Label(card.transform, "Line" + i, "");
        return lines;
    }

    // A menu button as the menus wire them: the click goes to UIController.OnClick, which submits the
    // selected WN_Button, whose m_OnSubmit runs the menu item. Rows go down the screen for the move keys.
    static Button MenuButton(Transform parent, int row, string name, string label, UIController ui, UnityAction onSubmit)
    {
        GameObject go = UIObject(name, parent);
        // Rows are 60 apart down the screen: row 3 sits at y -180.
        go.transform.localPosition = new Vector3(0f, -60f * row, 0f);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(ui.OnClick);
        go.AddComponent<WN_Button>().m_OnSubmit.AddListener(onSubmit);
        // The label is added last, as a child Text named Text.
        Label(go.transform, "Text", label);
        return button;
    }

    // A slider from 0 to 1 whose first Text child shows its value (UIController.UpdateSliderTextValue), its name beside it.
    static Slider VolumeSlider(Transform parent, int row, string name, string label, UnityAction<Slider> onChanged)
    {
        // The name label sits on the same row, 200 to the left of the slider.
        Label(parent, name + "Label", label).transform.localPosition = new Vector3(-200f, -60f * row, 0f);
        GameObject go = UIObject("sld" + name, parent);
        go.transform.localPosition = new Vector3(0f, -60f * row, 0f);
        Slider slider = go.AddComponent<Slider>();
        // The Value label is created before Fill and Handle, so it is the slider's first Text
        // child.
        Label(go.transform, "Value", "");
        slider.fillRect = UIObject("Fill", go.transform).AddComponent<Image>().rectTransform;
        slider.handleRect = UIObject("Handle", go.transform).AddComponent<Image>().rectTransform;
        // The new float is dropped and the slider itself goes to the handler.
        slider.onValueChanged.AddListener(value => onChanged(slider));
        return slider;
    }

    // A checkbox with its label as the Text child; a change goes to the handler with the checkbox.
    static Toggle Checkbox(Transform parent, int row, string name, string label, UnityAction<Toggle> onChanged)
    {
        GameObject go = UIObject("chk" + name, parent);
        go.transform.localPosition = new Vector3(0f, -60f * row, 0f);
        Toggle toggle = go.AddComponent<Toggle>();
        Label(go.transform, "Label", label);
        // With a null handler no listener is added; otherwise the handler gets the toggle, not the
        // bool.
        if (onChanged != null) toggle.onValueChanged.AddListener(on => onChanged(toggle));
        return toggle;
    }

    // A controls row: the row object (shown or hidden as one), the action's name, and the Text showing its key,
    // which carries the Button that starts listening for a new key.
    static Text BindingRow(Transform parent, int row, string label, UIController ui, UnityAction onSubmit)
    {
        GameObject go = UIObject("Row" + row, parent);
        // Rows are 60 apart, like MenuButton; row 18 sits at y -1080.
        go.transform.localPosition = new Vector3(0f, -60f * row, 0f);
        // The action name sits 200 left of the key text inside the row.
        Label(go.transform, "Name", label).transform.localPosition = new Vector3(-200f, 0f, 0f);
        Text binding = Label(go.transform, "btnBinding", "");
        // The key Text's object gets both the Button and the WN_Button, so submitting it starts
        // listening for a new key.
        binding.gameObject.AddComponent<Button>().onClick.AddListener(ui.OnClick);
        binding.gameObject.AddComponent<WN_Button>().m_OnSubmit.AddListener(onSubmit);
        return binding;
    }

    static AudioClip[] Track(string name)
    {
        // Each music group is a one-element array holding one clip named for the group, created
        // with length 120.
        return new AudioClip[] { AudioClip.Create(name, 120f) };
    }
}
