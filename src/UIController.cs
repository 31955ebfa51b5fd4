/*
 * Runs the menu screens, black-screen fades, title cards and on-screen button prompts, and
 * receives the menu buttons' callbacks for settings, saving and starting a game. Screens are
 * CanvasGroups: SwitchToScreen and FadeToScreen put a group in m_nextCanvasGroup, and each
 * Update's AnimateOrSetCanvases raises its alpha, gives it UI input and makes it
 * m_currentCanvasGroup, so only one switch can be pending at a time. A separate fade state in
 * mv_currentBlackFade is stepped every frame by HandleFades. ShowUI pauses the world and enables
 * UI input, and HideMenu(true) and EnableGameplay undo this. References taken from the
 * GameController object exist only after Start has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// RequireComponent makes Unity add a WN_UIInputAdapter to this GameObject. Awake fetches it with
/// GetComponent, and every path that moves input between screens goes through it.
/// </summary>
[RequireComponent(typeof(WN_UIInputAdapter))]
public class UIController : MonoBehaviour
{
    /// <summary>
    /// States of the black-screen fade held in mv_currentBlackFade. HandleFades does nothing while
    /// the state is None.
    /// </summary>
    public enum EBlackFade
    {
        None,
        /// <summary>
        /// ToBlack raises the chosen overlay toward alpha 1 and stays in this state. Callers poll
        /// FadeToBlack until it reports an alpha of at least 0.95.
        /// </summary>
        ToBlack,
        /// <summary>
        /// FromBlack lowers the default black overlay toward 0 and also enables gameplay while the
        /// fade runs.
        /// </summary>
        FromBlack,
        /// <summary>
        /// The same fade as FromBlack, but HandleFades never calls EnableGameplay for it.
        /// </summary>
        FromBlackNoGameplay
    }

    // Public class that's used to pass current fade information to external scripts.
    public class FadeInfo
    {
        public FadeInfo() { }

        /// <summary>
        /// Overwrites both values. Until it is called, the fade type is None and the alpha is 0.
        /// </summary>
        public void UpdateFadeInfo(EBlackFade fade, float value)
        {
            m_currentBlackFade = fade;
            m_currentFadeAlpha = value;
        }

        // Get the current fade type.
        public EBlackFade GetCurrentFadeType()
        {
            return m_currentBlackFade;
        }

        // Get the alpha value of the current fade.
        public float GetCurrentFadeAlpha()
        {
            return m_currentFadeAlpha;
        }

        private EBlackFade m_currentBlackFade = EBlackFade.None;
        private float m_currentFadeAlpha = 0.0f;
    }

    /// <summary>
    /// Main menu backdrop. While it is active and no switch is pending, the floating image drifts.
    /// Its position is also the reference point for the offset that ResetScreenFloat restores.
    /// </summary>
    public CanvasGroup m_BackgroundMainMenu = null;
    public Image m_backgroundFloatingImage = null;
    public Image m_mainMenuCornerImageObject = null;
    /// <summary>
    /// Candidate sprites for the corner image. One is picked again each time the floating
    /// background is initialized.
    /// </summary>
    public Sprite[] m_mainMenuCornerImages = null;
    /// <summary>
    /// One of three controller-layout backgrounds. ShowGamepadScreen turns on one of them, and
    /// HideMainMenuBackgrounds turns all three off.
    /// </summary>
    public CanvasGroup m_BackgroundControlsPS4 = null;
    public CanvasGroup m_BackgroundControlsXbox = null;
    public CanvasGroup m_BackgroundControlsSwitch = null;
    public CanvasGroup m_BackgroundInGameMenu = null;

    /// <summary>
    /// Default black overlay. FadeFromBlack always uses it, and FadeToBlack uses it when neither
    /// end-screen case applies.
    /// </summary>
    public CanvasGroup m_blackScreenCanvas = null;
    /// <summary>
    /// Extra black layer. It is turned on when the new-game or post-game screens open, and turned
    /// off when a difficulty is confirmed or the first intro title cards start.
    /// </summary>
    [SerializeField]
    protected CanvasGroup m_blackScreenCanvasTitleFix = null;

    public CanvasGroup m_endDemoCanvas = null;
    /// <summary>
    /// FadeToBlack indexes this array by the integer value of the current difficulty level. It
    /// therefore needs an entry for every difficulty value that can be current when that branch
    /// runs.
    /// </summary>
    public CanvasGroup[] m_endAlphaBuildCanvas = null;
    public CanvasGroup m_textTitleCanvas = null;

    /// <summary>
    /// Main menu group. Awake makes it current, ShowUI(false) returns to it, and MainMenuIsUp tests
    /// whether its GameObject is active.
    /// </summary>
    public CanvasGroup m_startingCanvasGroup = null;
    public CanvasGroup m_inGameCanvasGroup = null;

    public CanvasGroup m_gameScenarioCanvasGroup = null;
    public CanvasGroup m_gameDifficultyCanvasGroup = null;
    public CanvasGroup m_gamePlayerCustomizeCanvasGroup = null;
    public CanvasGroup m_gamePreGameInventoryCanvasGroup = null;
    public CanvasGroup m_settingsCanvasGroup = null;
    public CanvasGroup m_pcControlsCanvasGroup = null;
    public CanvasGroup m_graphicsCanvasGroup = null;
    public CanvasGroup m_tobiiSettingsCanvasGroup = null;
    public CanvasGroup m_postGameEndingNameScreenCanvasGroup = null;
    public CanvasGroup m_replayUnlocksScreenCanvasGroup = null;
    public CanvasGroup m_endingsLockScreenCanvasGroup = null;
    public CanvasGroup m_creditsScreenCanvasGroup = null;
    public CanvasGroup m_loadingScreenCanvasGroup = null;
    public CanvasGroup m_awaitLoginScreenCanvasGroup = null;

    /// <summary>
    /// Awake iterates this list directly and deactivates every group in it. It must therefore be
    /// assigned before the scene starts.
    /// </summary>
    public List<CanvasGroup> m_menuCanvasGroups = null;
    public Button m_eraseSettingsDataButton = null;

    /// <summary>
    /// The overlay that the running black fade animates. It is chosen when a fade starts and kept
    /// after the fade ends.
    /// </summary>
    private CanvasGroup mv_currentBlackFadeCanvas = null;
    /// <summary>
    /// The screen that is shown and owns UI input. ShowUI, HideMenu, SwitchToScreen and the
    /// cross-fade all act on it.
    /// </summary>
    private CanvasGroup m_currentCanvasGroup = null;
    /// <summary>
    /// Pending target of a screen switch. While it is non-null, SwitchToScreen refuses with a
    /// warning and both fade helpers ignore new requests. The switch completes in
    /// AnimateOrSetCanvases, or is abandoned through ResetNextCanvas.
    /// </summary>
    private CanvasGroup m_nextCanvasGroup = null;

    /// <summary>
    /// Alpha added to an incoming screen on every Update frame, not per second. At 0.05, a
    /// FadeToScreen starting from 0 needs 20 frames to reach 1.
    /// </summary>
    public float m_fadeSpeed = 0.05f;
    /// <summary>
    /// Half-size of the box the floating image may wander in, in its world-position units. At 50, a
    /// starting x of 400 allows x from 350 to 450, and the same applies to y.
    /// </summary>
    public float m_maxScreenFloat = 50.0f;
    /// <summary>
    /// Lower and upper bounds, in seconds of m_clock.unscaledTime, for how long the floating image
    /// keeps one random velocity.
    /// </summary>
    private float s_minTimeBetweenTimeChanges = 1.25f;
    private float s_maxTimeBetweenTimeChanges = 2.0f;
    /// <summary>
    /// When false, Start skips the main menu and opens the new-game screens directly. Confirming
    /// the pre-game inventory then fades into gameplay instead of playing the intro title cards.
    /// </summary>
    [HideInInspector]
    public bool m_doMenu = true;
    
    private WN_UIInputAdapter m_UIInput = null;
    private DebugCheats m_debugCheats = null;
    private SavedSettings m_savedSettings = null;
    private MusicManager m_musicManager = null;
    /// <summary>
    /// The fade HandleFades is running. Only FadeToBlack and FadeFromBlack change it, plus
    /// HandleFades itself when a from-black fade finishes.
    /// </summary>
    private EBlackFade mv_currentBlackFade = EBlackFade.None;
    /// <summary>
    /// Multiplied by the elapsed real seconds to give each frame's Lerp factor. At 1.5 with a 0.1 s
    /// step, every frame closes 15% of the remaining gap.
    /// </summary>
    public float m_blackFadeSpeed = 1.5f;
    /// <summary>
    /// Seconds to hold full black after a load before a from-black fade may start lowering the
    /// overlay.
    /// </summary>
    public float m_delayBeforeFadeAfterLoad = 3.0f;
    /// <summary>
    /// Value of m_clock.unscaledTime before which a from-black fade holds at full black. At 0, the
    /// hold ends at once.
    /// </summary>
    private float m_delayUntilStartFadeFromBlack = 0.0f;
    /// <summary>
    /// Clock reading at the previous fade step. Both fade starters reset it so that the first step
    /// measures only the time since the fade began.
    /// </summary>
    private float m_realtimeLast = 0.0f;
    private CentralManager m_centralManager = null;
    private PPClock m_clock = null;
    private ReplayManager m_replayManager = null;
    private HUDManager m_hudManager = null;
    private GameInput m_gameInput = null;
    private MoralitySystem m_morality = null;
    private PPAchievementsManager m_achievementsManager = null;
    private PlayerHealth m_playerHealth = null;
    private DifficultyLevelManager m_difficultyLevel = null;

    public Canvas m_menuHelpTextGroup = null;
    public Text m_helpText1 = null;
    public Text m_helpText1Key = null;
    public Image m_helpText1Button = null;
    public Text m_helpText2 = null;
    public Text m_helpText2Key = null;
    public Image m_helpText2Button = null;

    public Canvas m_menuHelpTextAlternateGroup = null;
    public Text m_helpTextAlternate1 = null;
    public Text m_helpTextAlternate1Key = null;
    public Image m_helpTextAlternate1Button = null;
    public Text m_helpTextAlternate2 = null;
    public Text m_helpTextAlternate2Key = null;
    public Image m_helpTextAlternate2Button = null;
    
    public Text m_menuWatermark = null;

    [HideInInspector]
    public Button m_previousSelection = null;
    /// <summary>
    /// Set when the two-button chord fires on the main menu, so holding the buttons does not
    /// retrigger the special mode every frame. No code in this class clears it.
    /// </summary>
    private bool mv_cheatEnabled = false;

    public UnityEngine.Events.UnityEvent m_cancelAction;

    /// <summary>
    /// Created in Start rather than Awake, so GetFadeInfo returns null to anything that asks before
    /// Start has run.
    /// </summary>
    protected FadeInfo m_fadeInfo = null;

    private DebugTextPrint m_debugText = null;
    private PPStrings m_strings = null;
    private AlarmSystem m_alarmSystem = null;

    /// <summary>
    /// Time on m_clock.unscaledTime at which the floating image picks a new velocity. The initial
    /// -1 forces a pick on the first animated frame.
    /// </summary>
    private float m_directionChangeTime = -1;

    /// <summary>
    /// Bounds for the floating image, filled by InitializeScreenFloat. Only x and y are set and
    /// checked.
    /// </summary>
    private Vector3 m_screenFloatMin;
    private Vector3 m_screenFloatMax;
    /// <summary>
    /// ResetScreenFloat clears this flag. The next animated frame then recomputes the bounds from
    /// the image's current position and rerolls the corner image.
    /// </summary>
    private bool m_screenFloatInitialized = false;
    private Vector3 m_randomFloatingBackgroundVelocity = new Vector3(0, 0, 0);
    /// <summary>
    /// Offset of the floating image from the main menu backdrop, captured at initialization.
    /// ResetScreenFloat uses it to put the image back; before any initialization it is zero.
    /// </summary>
    private Vector3 m_startingScreenFloatOffest = new Vector3(0, 0, 0);
    /// <summary>
    /// Largest velocity on each axis. The velocity is added once per Update, so drift speed depends
    /// on frame rate.
    /// </summary>
    private static float s_maxRandVel = 0.2f;

    [Range(0.0f, 1.0f)]
    public float m_VolumeUIElementSelected = 1.0f;
    [Range(0.0f, 1.0f)]
    public float m_VolumeUIElementClicked = 1.0f;
    [Range(0.0f, 1.0f)]
    public float m_volumeUIElementGoBack = 1.0f;

    /// <summary>
    /// PlaySoundUISelected only ever plays element 0 of this list.
    /// </summary>
    public List<AudioClip> m_SoundsUIElementSelected;
    public AudioClip m_SoundsUIElementClicked;
    public AudioClip m_soundsUIElementGoBack;
    /// <summary>
    /// Added at runtime in Awake instead of being taken from the scene. All one-shot menu sounds
    /// play through it.
    /// </summary>
    protected AudioSource m_UIAudioSource;

    void Awake()
    {
        // The CentralSystems and LevelSpawnController tagged objects must already exist when this
        // Awake runs, because their components are read without null checks.
        GameObject taggedGO = GameObject.FindGameObjectWithTag("CentralSystems");
        m_morality = taggedGO.GetComponent<MoralitySystem>();
        m_achievementsManager = taggedGO.GetComponent<PPAchievementsManager>();
        m_difficultyLevel = taggedGO.GetComponent<DifficultyLevelManager>();
        m_centralManager = taggedGO.GetComponent<CentralManager>();
        m_clock = taggedGO.GetComponent<PPClock>();
        m_UIAudioSource = gameObject.AddComponent<AudioSource>();
        m_strings = taggedGO.GetComponent<PPStrings>();
        m_alarmSystem = taggedGO.GetComponent<AlarmSystem>();

        GameObject levelSpawnTaggedGO = GameObject.FindGameObjectWithTag("LevelSpawnController");
        m_replayManager = levelSpawnTaggedGO.GetComponent<ReplayManager>();

        // keep controlling the menu if we lose focus
        InControl.InputManager.SuspendInBackground = true;

        m_UIInput = GetComponent<WN_UIInputAdapter>();

        // Every listed group starts inactive. The only screens visible afterwards are the ones set
        // up below and in Start.
        foreach(CanvasGroup canvasGroup in m_menuCanvasGroups)
        {
            canvasGroup.gameObject.SetActive(false);
        }

        //turn off everything by default
        HideMainMenuBackgrounds();
        HideInGameMenuBackground();

        //turn on what we need for the start
        m_currentCanvasGroup = m_startingCanvasGroup;
        // The UIInput is set to the starting group.
        m_UIInput.m_currentUICanvas = m_startingCanvasGroup.GetComponent<Canvas>();
        
        // The HUD and game input come from their own static accessors, not from the tagged
        // objects.
        m_hudManager = HUDManager.GetHudManager();
        m_gameInput = GameInput.GetGameInput();

        // A Player-tagged object with PlayerHealth must be in the scene. FadeToBlack reads its
        // reset flag to choose an end-screen overlay.
        GameObject playerGO = GameObject.FindGameObjectWithTag("Player");
        m_playerHealth = playerGO.gameObject.GetComponent<PlayerHealth>();

        m_debugText = GetComponent<DebugTextPrint>();
    }

    public bool IsPlayerLoggedIn()
    {
        return true;
    }

    public void TryToLogPlayerIn()
    {

    }

    public bool LoggedInPlayerChanged()
    {
        return false;
    }

    void Start()
    {
        // Because FadeInfo is made here, another script calling GetFadeInfo from its own Awake
        // receives null.
        m_fadeInfo = new FadeInfo();

        // These three references are set only here. FadeToBlack, FadeFromBlack, HandleHelpText and
        // the settings callbacks all depend on Start having run.
        GameObject controller = GameObject.FindGameObjectWithTag("GameController");
        m_debugCheats = controller.GetComponent<DebugCheats>();
        m_savedSettings = controller.GetComponent<SavedSettings>();
        m_musicManager = controller.GetComponent<MusicManager>();

        // With neither skip flag set, menus are shown. Otherwise the screen goes straight to
        // gameplay through a from-black fade.
        if(!m_debugCheats.m_skipTitlecards && !m_debugCheats.m_levelResetSkipMenus )
        {
            if(m_doMenu)
            {
                // SwitchToScreen queues the await-login screen first, and ShowUI then makes the
                // main menu current. On the next Update the queued switch completes: the main menu
                // is hidden and the login screen takes input.
                if(!IsPlayerLoggedIn() || m_debugCheats.m_testAwaitLoginScreen)
                {
                    SwitchToScreen(m_awaitLoginScreenCanvasGroup);
                    ShowUI(false, false);
                }
                else
                {
                    ShowUI(false, false);
                }
            }
            else
            {
                // ShowUI pauses the world and enables UI input. StartNewGameMenus then skips the
                // main menu and opens scenario selection or player customization.
                ShowUI(false, false);
                StartNewGameMenus();
            }
        }
        else
        {
            // The level-reset skip flag is one-shot. Clearing it here means it skips the menus
            // only once each time it is set.
            if(m_debugCheats.m_levelResetSkipMenus) // could be set if skipping menus up top
            {
                m_debugCheats.m_levelResetSkipMenus = false;
            }
            
            // With its default argument, FadeFromBlack enables gameplay while the overlay fades
            // out.
            FadeFromBlack();
        }
    }

    public void DebugPrintMainMenu(string toPrint, float duration = 0.0f)
    {
        m_debugText.PrintDebugText(toPrint, duration);
    }

    /// <summary>
    /// Hands control from the menus to gameplay. It unpauses the world, hides the prompts, shows
    /// the HUD, turns UI input off and game input on. When startGameplay is true, it also calls
    /// StartLevelParts.
    /// </summary>
    public void EnableGameplay(bool startGameplay)
    {
        m_centralManager.UnpauseGameWorld();
        HideMenuHelpText();
        m_hudManager.ShowHUD();
        DisableMyUIInput();
        GameInput.GetGameInput().EnableGameInput(); //finally let gameplay control itself again

        if(startGameplay)
        {
            m_centralManager.StartLevelParts();
        }
    }

    void Update()
    {
        // Pressing cancel on the in-game menu closes it and resumes play. On that frame the screen
        // switch and the background drift are skipped, but fades and prompts still update.
        if (m_UIInput.m_actions.m_cancel.WasPressed  && m_currentCanvasGroup == m_inGameCanvasGroup)
        {
            HideMenu(true);
        }
        else
        {
            AnimateOrSetCanvases();
        }

        // Fades and help prompts update every frame, whichever branch ran above.
        HandleFades();

        HandleHelpText();
    }

    public UIController.FadeInfo GetFadeInfo()
    {
        return m_fadeInfo;
    }

    /// <summary>
    /// Advances the current black fade by one step, using the real time elapsed since the last
    /// step.
    /// </summary>
    private void HandleFades()
    {
        if(mv_currentBlackFade != EBlackFade.None)
        {
            // The step length is the difference between consecutive m_clock.realtimeSinceStartup
            // readings, not a per-frame delta taken from elsewhere.
            float dt = m_clock.realtimeSinceStartup - m_realtimeLast;
            m_realtimeLast = m_clock.realtimeSinceStartup;

            if (mv_currentBlackFade == EBlackFade.ToBlack) 
            {
                // Lerp toward 1 closes the fraction m_blackFadeSpeed × dt of the remaining gap.
                // From alpha 0 with 1.5 and 0.1 s, alpha reaches 0.15 and then 0.2775. Mathf.Lerp
                // clamps the factor at 1 if a long frame pushes it higher.
                mv_currentBlackFadeCanvas.alpha = Mathf.Lerp(mv_currentBlackFadeCanvas.alpha, 1, m_blackFadeSpeed * dt);
            
                if (mv_currentBlackFadeCanvas.alpha >= 0.95f)
                {
                    // Someone else handles this.
                }
            }
            else if (mv_currentBlackFade == EBlackFade.FromBlack  || mv_currentBlackFade == EBlackFade.FromBlackNoGameplay)
            {
                // The fade holds at full black while a save is loading and until the hold
                // timestamp has passed. With a timestamp of 0, it starts on the first frame.
                if ((!m_debugCheats.LoadingFromASave()) && (m_clock.unscaledTime > m_delayUntilStartFadeFromBlack))
                {
                    // The same proportional step toward 0. At a factor of 0.15 per step, alpha
                    // falls from 1 to below 0.05 after 19 steps, since 0.85^19 ≈ 0.046.
                    mv_currentBlackFadeCanvas.alpha = Mathf.Lerp(mv_currentBlackFadeCanvas.alpha, 0.0f, m_blackFadeSpeed * dt);
                }

                // In FromBlack mode, EnableGameplay(true) runs on every frame of the fade on which
                // m_centralManager.mv_levelScriptsGo is false. This includes frames still held at
                // full black.
                if ( mv_currentBlackFade != EBlackFade.FromBlackNoGameplay)
                {
                    if ( !m_centralManager.mv_levelScriptsGo) // Gameplay should not be enabled unless the script is not going.
                    {
                        EnableGameplay(true);
                    }
                }

                // Lerp toward 0 never reaches 0 exactly, so 0.05 is the cut-off. Below it the
                // state returns to None and the overlay is deactivated.
                if(mv_currentBlackFadeCanvas.alpha <= 0.05f)
                {
                    mv_currentBlackFade = EBlackFade.None;
                    mv_currentBlackFadeCanvas.gameObject.SetActive(false);
                }
            }
        }
    }

    private void HandleHelpText()
    {
        // This sprite is only a starting value. Controller mode converts it to the connected
        // console's art, and keyboard mode replaces it with an icon built from the key text.
        Sprite spriteXboxXButton = m_hudManager.m_spriteXPSButton;
        // The branches are checked in priority order, and only the first match shows prompts. If
        // none matches, both prompt groups and the watermark are hidden.
        if (MenuIsUp())
        {
            bool displayWatermark = false;
            // Confidential builds put the watermark on the main, in-game and settings menus. Other
            // builds watermark only the settings menu.
            if (m_debugCheats.m_confidentialBuild)
            {
                displayWatermark = MainMenuIsUp() || InGameMenuIsUp() || SettingsMenuIsUp();
            }
            else
            {
                displayWatermark = SettingsMenuIsUp();
            }

            DisplayMenuHelpText(false, 
                m_strings.GetString("ui_ToChoose"), "[SPACE]", spriteXboxXButton, 
                m_strings.GetString("ui_ToSelect"), "[ARROWS]", m_hudManager.m_spriteLStickPSButton, 
                displayWatermark);
        }
        else if (DoingDeathTitles() && LastTitleCardPromptUp())
        {
            // At the last prompt of the death titles, the player is offered quit-to-main on [ESC]
            // and a map reset on [SPACE], both in the normal position.
            DisplayMenuHelpText(
                false, 
                m_strings.GetString("ui_ToQuitToMain"), "[ESC]", m_hudManager.m_spriteCirclePSButton, 
                m_strings.GetString("ui_ToResetMap"), "[SPACE]", spriteXboxXButton
            );
        }
        else if (LastTitleCardPromptUp() || DoingSimpleDisplayScreenInputValid())
        {
            // A plain last title card, or a simple display screen that accepts input, gets a
            // single continue prompt.
            DisplayMenuHelpText(
                false, 
                m_strings.GetString("ui_ToContinue"), "[SPACE]", spriteXboxXButton 
            );
        }
        else if (DoingCreditsShowHelpPrompt())
        {
            // The credits prompt uses the alternate position and is only shown when the credits
            // panel asks for it.
            DisplayMenuHelpText( true,
                m_strings.GetString("ui_ToContinue"), "[SPACE]", spriteXboxXButton
            );
        }
        else
        {
            HideMenuHelpText();
        }

        // Holding both cheat buttons on the main menu starts the special new-game mode. The latch
        // stops it firing again on each frame the chord stays held.
        if(MainMenuIsUp() && !mv_cheatEnabled
            && GetInput().m_actions.m_cheatButton1.IsPressed
            && GetInput().m_actions.m_cheatButton2.IsPressed)
        {
            mv_cheatEnabled = true;

            NewGameSpecialMode(); 
        }
    }

    /// <summary>
    /// Both prompt groups must be assigned. The watermark is optional and is checked for null.
    /// </summary>
    public void HideMenuHelpText()
    {
        m_menuHelpTextGroup.gameObject.SetActive(false);
        m_menuHelpTextAlternateGroup.gameObject.SetActive(false);

        if (m_menuWatermark != null)
        {
            m_menuWatermark.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills one of two prompt layouts and hides the other. The second prompt is optional: an empty
    /// help2String hides its icon and key. Key texts are assigned, but only icons end up visible,
    /// because keyboard mode turns each key text into an icon sprite.
    /// </summary>
    private void DisplayMenuHelpText(bool useAlternatePosition, 
        string help1String, string help1KeyString, Sprite help1ButtonIcon,
        string help2String = "", string help2KeyString = "", Sprite help2ButtonIcon = null, bool displayWatermark = false)
    {
        bool doConsoleText = false;

        Canvas helpTextGroup1;
        Canvas helpTextGroup2;
        Text helpText1; 
        Image helpText1Button; 
        Text helpText1Key;
        Text helpText2; 
        Image helpText2Button;
        Text helpText2Key;

        // The alternate position swaps which group is filled and shown and which is hidden. The
        // content is the same either way.
        if(useAlternatePosition)
        {
            helpTextGroup1 = m_menuHelpTextAlternateGroup;
            helpTextGroup2 = m_menuHelpTextGroup;
            helpText1 = m_helpTextAlternate1;
            helpText1Button = m_helpTextAlternate1Button;
            helpText1Key = m_helpTextAlternate1Key;
            helpText2 = m_helpTextAlternate2;
            helpText2Button = m_helpTextAlternate2Button;
            helpText2Key = m_helpTextAlternate2Key;
        }
        else
        {
            helpTextGroup1 = m_menuHelpTextGroup;
            helpTextGroup2 = m_menuHelpTextAlternateGroup;
            helpText1 = m_helpText1;
            helpText1Button = m_helpText1Button;
            helpText1Key = m_helpText1Key;
            helpText2 = m_helpText2;
            helpText2Button = m_helpText2Button;
            helpText2Key = m_helpText2Key;
        }

        helpText1.text = help1String;
        helpText1Key.text = help1KeyString;
        helpText1Button.sprite = help1ButtonIcon;

        helpText2.text = help2String;
        helpText2Key.text = help2KeyString;
        helpText2Button.sprite = help2ButtonIcon;

        // Exactly one group is visible after this, so moving between positions across calls needs
        // no separate cleanup.
        helpTextGroup1.gameObject.SetActive(true);
        helpTextGroup2.gameObject.SetActive(false);

        // With a controller, the passed sprites are converted to the connected console's versions.
        // The second sprite is skipped when there is no second prompt text.
        if (m_gameInput.IsUsingAController())
        {
            helpText1Button.sprite = m_hudManager.ConvertThisSpriteToRightConsole(helpText1Button.sprite, true, true);

            if (helpText2.text != string.Empty)
            {
                helpText2Button.sprite = m_hudManager.ConvertThisSpriteToRightConsole(helpText2Button.sprite, true, true);
            }

            doConsoleText = true;
        }

        // Both modes finish with only the icons active. In keyboard mode the icon comes from the
        // key text, so "[SPACE]" becomes HUDManager's keyboard sprite for that key.
        if(doConsoleText)
        {
            helpText1Key.gameObject.SetActive(false);
            helpText2Key.gameObject.SetActive(false);
            helpText1Button.gameObject.SetActive(true);
            helpText2Button.gameObject.SetActive(true);
        }
        else
        {
            helpText1Button.sprite = m_hudManager.ConvertThisTexToKeyboardSprite(helpText1Key.text);

            helpText1Key.gameObject.SetActive(false);
            helpText1Button.gameObject.SetActive(true);

            if (helpText2.text != string.Empty)
            {
                helpText2Button.sprite = m_hudManager.ConvertThisTexToKeyboardSprite(helpText2Key.text);
            }

            helpText2Key.gameObject.SetActive(false);
            helpText2Button.gameObject.SetActive(true);
        }

        // When there is no second prompt, its slot is hidden after the mode-specific setup above
        // has enabled it.
        if(help2String == string.Empty)
        {
            helpText2Key.gameObject.SetActive(false);
            helpText2Button.gameObject.SetActive(false);
        }

        // The watermark needs to be requested, present, and backed by a non-empty build name.
        // Confidential builds prefix the name with "Build: " and add a second warning line.
        if (displayWatermark && m_menuWatermark != null)
        {
            if (m_debugCheats.m_buildName != string.Empty)
            {
                m_menuWatermark.gameObject.SetActive(true);
                string textToDisplay;
                if (!m_debugCheats.m_confidentialBuild)
                {
                    textToDisplay = m_debugCheats.m_buildName;
                }
                else
                {
                    textToDisplay = "Build: " + m_debugCheats.m_buildName;
                    if (m_debugCheats.m_confidentialBuild)
                    {
                        textToDisplay += " \nConfidential DO NOT DISTRIBUTE";
                    }
                }

                m_menuWatermark.text = textToDisplay;
            }
            else
            {
                m_menuWatermark.gameObject.SetActive(false);
            }
        }
        else if (m_menuWatermark != null)
        {
            m_menuWatermark.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The first call starts a to-black fade, and later calls only report progress. It returns true
    /// once the overlay's alpha is at least 0.95, so callers call it each frame until then.
    /// Repeated calls while already fading to black do not reset the alpha.
    /// </summary>
    public bool FadeToBlack()
    {
        if (mv_currentBlackFade != EBlackFade.ToBlack)
        {
            mv_currentBlackFade = EBlackFade.ToBlack;

            // The end-of-demo and alpha-build overlays replace plain black only when the player's
            // level-reset script has fired. If both build flags are set, the demo overlay wins.
            if (m_debugCheats.m_showDemoEndScreen && m_playerHealth.mv_resetLevelScriptTriggered )
            {
                mv_currentBlackFadeCanvas = m_endDemoCanvas;
            }
            else if (m_debugCheats.m_isAlphaBuild && m_playerHealth.mv_resetLevelScriptTriggered)
            {
                // The difficulty enum's integer value picks the overlay, so the enum's first value
                // selects element 0.
                int index = (int)m_difficultyLevel.mv_currentDifficultyLevel;
                mv_currentBlackFadeCanvas = m_endAlphaBuildCanvas[index];
            }
            else 
            {
                mv_currentBlackFadeCanvas = m_blackScreenCanvas;
            }

            // Starting at alpha 0 and resetting m_realtimeLast makes the first HandleFades step
            // cover only the time since this call.
            mv_currentBlackFadeCanvas.gameObject.SetActive(true);
            mv_currentBlackFadeCanvas.alpha = 0.0f;
            m_realtimeLast = m_clock.realtimeSinceStartup;
        }

        bool helper = false;

        if (mv_currentBlackFadeCanvas.alpha >= 0.95f)
        {
            helper = true;
        }
        return helper;
    }

    /// <summary>
    /// Moves the end of the from-black hold to m_delayBeforeFadeAfterLoad seconds after the current
    /// m_clock.unscaledTime. At the default of 3, a call at 10 holds full black until 13. It does
    /// not start a fade.
    /// </summary>
    public void SetPostLoadFadingOK()
    {
        m_delayUntilStartFadeFromBlack = m_clock.unscaledTime + m_delayBeforeFadeAfterLoad;
    }

    /// <summary>
    /// Starts a fade-in from full black on the default overlay unless a from-black fade is already
    /// running. A second call during the fade does not restart it, even if enableGameplay differs.
    /// </summary>
    public void FadeFromBlack(bool enableGameplay = true)
    {
        if (mv_currentBlackFade != EBlackFade.FromBlack && mv_currentBlackFade != EBlackFade.FromBlackNoGameplay)
        {
            if (enableGameplay)
            {
                mv_currentBlackFade = EBlackFade.FromBlack;
            }
            else 
            {
                mv_currentBlackFade = EBlackFade.FromBlackNoGameplay;
            }

            mv_currentBlackFadeCanvas = m_blackScreenCanvas;
             
            mv_currentBlackFadeCanvas.gameObject.SetActive(true);

            // Alpha is forced to 1 at once, so a screen that was not black cuts to black before
            // fading.
            mv_currentBlackFadeCanvas.alpha = 1.0f;

            // When gameplay is enabled and a save is loading, the fade is held for the post-load
            // delay. Otherwise the hold is cleared, and fading starts as soon as HandleFades
            // allows.
            if (enableGameplay && m_debugCheats.LoadingFromASave())
            {
                m_delayUntilStartFadeFromBlack = m_clock.unscaledTime + m_delayBeforeFadeAfterLoad;
            }
            else
            {
                m_delayUntilStartFadeFromBlack = 0.0f;
            }
            
            m_realtimeLast = m_clock.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Builds the drift box around the image's current position. At (400, 300) with
    /// m_maxScreenFloat of 50, x may range from 350 to 450 and y from 250 to 350.
    /// </summary>
    private void InitializeScreenFloat()
    {
        m_startingScreenFloatOffest = m_backgroundFloatingImage.transform.position - m_BackgroundMainMenu.transform.position;
        m_screenFloatMin.x = m_backgroundFloatingImage.transform.position.x - m_maxScreenFloat;
        m_screenFloatMin.y = m_backgroundFloatingImage.transform.position.y - m_maxScreenFloat;

        m_screenFloatMax.x = m_backgroundFloatingImage.transform.position.x + m_maxScreenFloat;
        m_screenFloatMax.y = m_backgroundFloatingImage.transform.position.y + m_maxScreenFloat;

        m_screenFloatInitialized = true;
    }

    /// <summary>
    /// Picks the corner sprite with RandomPP.Range. It is called together with
    /// InitializeScreenFloat, so each re-initialization can show a different picture.
    /// </summary>
    private void InitializeRandomMainMenuImage()
    {
        //FYI the image set on the prefab will be used if no images are listed in m_mainMenuCornerImages
        if (m_mainMenuCornerImageObject != null && m_mainMenuCornerImages.Length > 0)
        {
            int index = RandomPP.Range(0, m_mainMenuCornerImages.Length);
            m_mainMenuCornerImageObject.sprite = m_mainMenuCornerImages[index];
        }
    }

    /// <summary>
    /// Puts the floating image back at its captured offset from the backdrop. Clearing the flag
    /// also makes the next animated frame rebuild the bounds and reroll the corner image.
    /// </summary>
    public void ResetScreenFloat()
    {
        m_backgroundFloatingImage.transform.position = m_BackgroundMainMenu.transform.position + m_startingScreenFloatOffest;
        m_screenFloatInitialized = false;
    }

    /// <summary>
    /// Each frame does one step of the pending screen switch or, when none is pending, one step of
    /// the main menu background drift.
    /// </summary>
    private void AnimateOrSetCanvases()
    {
        if(m_nextCanvasGroup != null)
        {
            // The cross-fade counts frames: the incoming group gains m_fadeSpeed and the outgoing
            // one takes the complement, for example 0.35 incoming and 0.65 outgoing.
            if(m_nextCanvasGroup.alpha < 1.0f)
            {
                m_nextCanvasGroup.alpha = Mathf.Clamp(m_nextCanvasGroup.alpha + m_fadeSpeed, 0.0f, 1.0f);
                m_currentCanvasGroup.alpha = 1.0f - m_nextCanvasGroup.alpha;
            }
            else
            {
                //done
                m_UIInput.SetCurrentCanvas(m_nextCanvasGroup.GetComponent<Canvas>(), true);
                
                // Input moves to the new screen before the old one is deactivated and replaced.
                // Clearing m_nextCanvasGroup last reopens the switch helpers.
                m_currentCanvasGroup.gameObject.SetActive(false);
                
                m_currentCanvasGroup = m_nextCanvasGroup;

                m_nextCanvasGroup = null;
            }
        }
        else if (m_BackgroundMainMenu && m_BackgroundMainMenu.gameObject.activeSelf)
        {

            // Bounds and the corner image are set up lazily, on the first frame that the backdrop
            // is active with no switch pending.
            if (!m_screenFloatInitialized)
            {
                InitializeScreenFloat();
                InitializeRandomMainMenuImage();
            }
            // Picks a new velocity on each axis within ±s_maxRandVel. The next change is scheduled
            // 1.25 to 2 seconds later on m_clock.unscaledTime.
            if (m_clock.unscaledTime > m_directionChangeTime)
            {
                m_randomFloatingBackgroundVelocity.x = RandomPP.RangeSaveSeed(-s_maxRandVel, s_maxRandVel);
                m_randomFloatingBackgroundVelocity.y = RandomPP.RangeSaveSeed(-s_maxRandVel, s_maxRandVel);
                m_randomFloatingBackgroundVelocity.z = 0;
                m_directionChangeTime = m_clock.unscaledTime + RandomPP.RangeSaveSeed(s_minTimeBetweenTimeChanges, s_maxTimeBetweenTimeChanges);
            }

            // Crossing a bound flips that axis for later frames, and the clamp keeps this frame
            // inside the box. For example, x at 449.9 with velocity 0.2 would reach 450.1, so the
            // velocity becomes -0.2 and x is set to 450.
            Vector3 randomMove = m_backgroundFloatingImage.transform.position;
            randomMove += m_randomFloatingBackgroundVelocity;
            if (randomMove.x < m_screenFloatMin.x || m_screenFloatMax.x < randomMove.x)
            {
                m_randomFloatingBackgroundVelocity.x = -m_randomFloatingBackgroundVelocity.x;
            }
            if (randomMove.y < m_screenFloatMin.y || m_screenFloatMax.y < randomMove.y)
            {
                m_randomFloatingBackgroundVelocity.y = -m_randomFloatingBackgroundVelocity.y;
            }

            randomMove.x = Mathf.Clamp(randomMove.x, m_screenFloatMin.x, m_screenFloatMax.x);
            randomMove.y = Mathf.Clamp(randomMove.y, m_screenFloatMin.y, m_screenFloatMax.y);
            m_backgroundFloatingImage.transform.position = randomMove;
        }

    }

    /// <summary>
    /// Drops a pending switch without finishing it. The pending group keeps its active state and
    /// alpha, and input stays with the current screen.
    /// </summary>
    public void ResetNextCanvas()
    {
        m_nextCanvasGroup = null;
    }

    /// <summary>
    /// Queues a fade-in from alpha 0, which AnimateOrSetCanvases finishes after about 1/m_fadeSpeed
    /// frames. It also sets time scale to 0 through the clock. It is ignored while another switch
    /// is pending.
    /// </summary>
    public void FadeToScreen(CanvasGroup canvasGroup)
    {
        if(m_nextCanvasGroup == null)
        {
            canvasGroup.gameObject.SetActive(true);
            m_nextCanvasGroup = canvasGroup;
            m_nextCanvasGroup.alpha = 0;

            m_clock.SetTimeScale(0);
        }
    }

    /// <summary>
    /// Starts at 0.99, so the next frame clamps the alpha to 1 and the frame after that completes
    /// the switch. It also sets time scale to 0.
    /// </summary>
    public void FastFadeToScreen(CanvasGroup canvasGroup)
    {
        if (m_nextCanvasGroup == null)
        {
            canvasGroup.gameObject.SetActive(true);
            m_nextCanvasGroup = canvasGroup;
            m_nextCanvasGroup.alpha = 0.99f;

            m_clock.SetTimeScale(0);
        }
    }

    /// <summary>
    /// Hides the main menu backdrop and all three controller-layout backgrounds.
    /// </summary>
    public void HideMainMenuBackgrounds()
    {
        m_BackgroundMainMenu.gameObject.SetActive(false);
        m_BackgroundControlsPS4.gameObject.SetActive(false);
        m_BackgroundControlsXbox.gameObject.SetActive(false);
        m_BackgroundControlsSwitch.gameObject.SetActive(false);
    }

    public void HideInGameMenuBackground()
    {
        m_BackgroundInGameMenu.gameObject.SetActive(false);
    }

    private void SwitchToControlsScreenMainMenu()
    {
        SwitchToScreen(m_pcControlsCanvasGroup);
    }

    private void SwitchToControlsScreenInGame()
    {
        SwitchToScreen(m_pcControlsCanvasGroup);
    }

    /// <summary>
    /// Swaps the current backdrop for the controller-layout picture. In the middle of a game it
    /// shows at 0.8 alpha in place of the in-game backdrop. Otherwise it is fully opaque in place
    /// of the main menu backdrop.
    /// </summary>
    public void SwitchToGamepadScreenPCControlsMenu()
    {
        if(m_centralManager.InMiddleOfGame())
        {
            m_BackgroundInGameMenu.gameObject.SetActive(false);
            ShowInGameControlsScreen();
        }
        else
        {
            m_BackgroundMainMenu.gameObject.SetActive(false);
            ShowMainMenuControlsScreen();
        }
    }

    /// <summary>
    /// In builds that show the demo end screen or have load/saving disabled, the in-game menu sits
    /// over the controller-layout picture instead of its usual backdrop.
    /// </summary>
    public void ShowInGameMenuBackground()
    {
        if(m_debugCheats.m_showDemoEndScreen || m_debugCheats.m_disableLoadSaving)
        {
            ShowInGameControlsScreen();
        }
        else
        {
            m_BackgroundInGameMenu.gameObject.SetActive(true);
        }
    }

    public void ShowMainMenuControlsScreen()
    {
        ShowGamepadScreen(1.0f);
    }

    public void ShowInGameControlsScreen()
    {
        ShowGamepadScreen(0.8f);
    }

    /// <summary>
    /// Checks two controller types in turn and falls back to the third background. The fallback may
    /// swap its text through UIControlsTextSwapper for one territory if that component is present.
    /// Backgrounds that are not chosen are left as they were.
    /// </summary>
    public void ShowGamepadScreen(float alpha)
    {
        CanvasGroup canvasToShow;

        if (m_gameInput.IsUsingASwitchController())
        {
            canvasToShow = m_BackgroundControlsSwitch;
        }
        else if (m_gameInput.IsUsingAnXboxController())
        {
            canvasToShow = m_BackgroundControlsXbox;
        }
        else
        {
            canvasToShow = m_BackgroundControlsPS4;

            if (m_gameInput.IsPS4JapaneseTerritory())
            {
                UIControlsTextSwapper textSwapper = canvasToShow.GetComponent<UIControlsTextSwapper>();
                if (textSwapper != null)
                {
                    textSwapper.DoSwap();
                }
            }
        }

        canvasToShow.gameObject.SetActive(true);
        canvasToShow.alpha = alpha;
    }

    /// <summary>
    /// Makes a menu or title screen current and gives it input. It hides the HUD, then shows the
    /// in-game menu with its backdrop, the title cards, or the main menu with its backdrop. Finally
    /// it pauses the world and enables UI input. It does not touch m_nextCanvasGroup, so a switch
    /// queued earlier still completes on the next Update.
    /// </summary>
    public void ShowUI(bool inGame, bool textTitles = false)
    {
        m_hudManager.HideAllHUD(true);

        // The old screen is hidden first, so afterwards only the new current screen is visible,
        // apart from any queued switch target.
        if(m_currentCanvasGroup != null)
        {
            m_currentCanvasGroup.gameObject.SetActive(false);
        }

        if(inGame)
        {
            if(textTitles)
            {
                m_currentCanvasGroup = m_textTitleCanvas;
            }
            else
            {
                ShowInGameMenuBackground();
                m_currentCanvasGroup = m_inGameCanvasGroup;
            }
        }
        else
        {
            m_BackgroundMainMenu.gameObject.SetActive(true);
            m_currentCanvasGroup = m_startingCanvasGroup;
        }

        m_currentCanvasGroup.gameObject.SetActive(true);

        m_UIInput.SetCurrentCanvas(m_currentCanvasGroup.GetComponent<Canvas>(), true);

        // Buttons can be greied out otherwise.
        m_currentCanvasGroup.alpha = 1.0f; 

        m_centralManager.PauseGameWorld();

        EnableMyUIInput();
    }

    public bool MainMenuIsUp()
    {
        return m_startingCanvasGroup.gameObject.activeSelf;
    }

    public bool InGameMenuIsUp()
    {
        return m_inGameCanvasGroup.gameObject.activeSelf;
    }

    public bool SettingsMenuIsUp()
    {
        return m_settingsCanvasGroup.gameObject.activeSelf;
    }

    /// <summary>
    /// True if any one of eight groups is active. Credits, loading, controls, scenario and the
    /// simple display screens are not counted, so their prompts come from other branches of
    /// HandleHelpText or are hidden.
    /// </summary>
    public bool MenuIsUp()
    {
        return m_startingCanvasGroup.gameObject.activeSelf || m_inGameCanvasGroup.gameObject.activeSelf || 
                m_gameDifficultyCanvasGroup.gameObject.activeSelf ||
                m_gamePlayerCustomizeCanvasGroup.gameObject.activeSelf ||
                m_gamePreGameInventoryCanvasGroup.gameObject.activeSelf ||
                m_graphicsCanvasGroup.gameObject.activeSelf ||
                m_tobiiSettingsCanvasGroup.gameObject.activeSelf ||
                m_settingsCanvasGroup.gameObject.activeSelf;
    }

    /// <summary>
    /// Reads the death-title flag from the title canvas's TitleScreenController, but only while
    /// that canvas is active. An inactive canvas gives false.
    /// </summary>
    public bool DoingDeathTitles()
    {
        bool helper = false;
        if (m_textTitleCanvas.gameObject.activeSelf)
        {
            TitleScreenController titleScreen = m_textTitleCanvas.GetComponent<TitleScreenController>();
            helper = titleScreen.m_doDeathTitles;
        }
        return helper;
    }

    /// <summary>
    /// Takes the first active screen among three, checked in a fixed order, and asks its
    /// UISimpleDisplayScreen whether input is accepted. Whichever screen is active must carry that
    /// component.
    /// </summary>
    private bool DoingSimpleDisplayScreenInputValid()
    {
        bool helper = false;

        CanvasGroup theSimpleDisplayScreen = null;

        if (m_postGameEndingNameScreenCanvasGroup.gameObject.activeSelf)
        {
            theSimpleDisplayScreen = m_postGameEndingNameScreenCanvasGroup;
        }
        else if(m_replayUnlocksScreenCanvasGroup.gameObject.activeSelf)
        {
            theSimpleDisplayScreen = m_replayUnlocksScreenCanvasGroup;
        }
        else if (m_awaitLoginScreenCanvasGroup.gameObject.activeSelf)
        {
            theSimpleDisplayScreen = m_awaitLoginScreenCanvasGroup;
        }
        
        if (theSimpleDisplayScreen != null)
        {
            UISimpleDisplayScreen simpleDisplayScreen = theSimpleDisplayScreen.GetComponent<UISimpleDisplayScreen>();
            helper = simpleDisplayScreen.InputValid();
        }

        return helper;
    }

    /// <summary>
    /// While the credits group is active, its SimpleDisplayCredits decides whether the continue
    /// prompt shows.
    /// </summary>
    private bool DoingCreditsShowHelpPrompt()
    {
        bool helper = false;
        if (m_creditsScreenCanvasGroup.gameObject.activeSelf)
        {
            SimpleDisplayCredits credits = m_creditsScreenCanvasGroup.GetComponent<SimpleDisplayCredits>();
            helper = credits.CreditsShowHelpPrompt();
        }
        return helper;
    }
    /// <summary>
    /// While the title canvas is active, TitleScreenController reports whether its last button
    /// prompt is on screen. An inactive canvas gives false.
    /// </summary>
    public bool LastTitleCardPromptUp()
    {
        bool helper = false;
        if (m_textTitleCanvas.gameObject.activeSelf)
        {
            TitleScreenController titleScreen = m_textTitleCanvas.GetComponent<TitleScreenController>();
            helper = titleScreen.LastTitleButtonPromptUp();
        }
        return helper;
    }

    /// <summary>
    /// Hides the current screen and shows the HUD. With inGame true it also hides every backdrop,
    /// unpauses the world and turns UI input off. With false, UI input stays on and the world is
    /// not unpaused, which is how the loading and title-card paths here use it.
    /// m_currentCanvasGroup still refers to the hidden group afterwards.
    /// </summary>
    public void HideMenu(bool inGame)
    {
        m_currentCanvasGroup.gameObject.SetActive(false);

        if(inGame)
        {
            HideInGameMenuBackground();
            HideMainMenuBackgrounds();
            m_centralManager.UnpauseGameWorld();

            DisableMyUIInput();
        }

        m_hudManager.ShowHUD();
    }

    public void GrabTextFromEditField(InputField input)
    {
        Debug.Log("Grabbed input " + input.text);
    }

    /// <summary>
    /// Volume callbacks send normalizedValue, which maps the slider's position to 0–1 across its
    /// range. The label shows ten times the raw value, so a 0–10 slider at 7 sends 0.7 but displays
    /// 70. Master volume goes to MusicManager.
    /// </summary>
    public void SetMasterVolumeUISlider(Slider slider)
    {
        m_musicManager.SetMasterVolume(slider.normalizedValue);
        UpdateSliderTextValue(slider);
    }

    /// <summary>
    /// Music, conversation and SFX volumes go to CentralManager. Each label is refreshed the same
    /// way as for master volume.
    /// </summary>
    public void SetMusicVolumeUISlider(Slider slider)
    {
        float newValue = slider.normalizedValue;
        m_centralManager.SetMusicVolume(newValue);
        UpdateSliderTextValue(slider);
    }

    public void SetConversationVolumeUISlider(Slider slider)
    {
        float newValue = slider.normalizedValue;
        m_centralManager.SetConversationVolume(newValue);
        UpdateSliderTextValue(slider);
    }

    public void SetSFXVolumeUISlider(Slider slider)
    {
        float newValue = slider.normalizedValue;
        m_centralManager.SetSFXVolume(newValue);
        UpdateSliderTextValue(slider);
    }

    /// <summary>
    /// PA voice volume goes to AlarmSystem, with the same normalized value and label update.
    /// </summary>
    public void SetPAVoicesVolumeUISlider(Slider slider)
    {
        float newValue = slider.normalizedValue;
        m_alarmSystem.SetPAVoicesVolume(newValue);
        UpdateSliderTextValue(slider);
    }

    public void SetMusicOnOff(Toggle checkbox)
    {
        m_musicManager.SettingsSetMusicOnOff(checkbox.isOn);
    }

    /// <summary>
    /// After the value changes, the settings panel found under this object has its checkboxes
    /// reset. GetComponentInChildren searches only active objects by default, so that panel must be
    /// active when this runs.
    /// </summary>
    public void SetTobiiOnOff(Toggle checkbox)
    {
        m_savedSettings.m_tobiiOn = checkbox.isOn;

        MenuPanelTobiiSettings tobiiMenu = GetComponentInChildren<MenuPanelTobiiSettings>();
        tobiiMenu.ResetTobiiCheckboxes();
    }

    /// <summary>
    /// These toggles only change SavedSettings in memory. The settings screen's exit callbacks call
    /// SaveSettings to write them.
    /// </summary>
    public void SetTobiiTutorialOnOff(Toggle checkbox)
    {
        m_savedSettings.m_tobiiTutorialOn = checkbox.isOn;
    }

    public void SetTobiiAimingOnOff(Toggle checkbox)
    {
        m_savedSettings.m_tobiiAiming = checkbox.isOn;
    }

    public void SetTobiiCeilingsOnOff(Toggle checkbox)
    {
        m_savedSettings.m_tobiiCeilings = checkbox.isOn;
    }

    public void SetTobiiCleanUIOnOff(Toggle checkbox)
    {
        m_savedSettings.m_tobiiCleanUI = checkbox.isOn;
    }

    public void SetTobiiLookAroundOnOff(Toggle checkbox)
    {
        m_savedSettings.m_tobiiLookAround = checkbox.isOn;
    }

    public void SetTobiiSightConesOnOff(Toggle checkbox)
    {
        m_savedSettings.m_tobiiSightCones = checkbox.isOn;
    }

    public void SetTobiiUseableGlowOnOff(Toggle checkbox)
    {
        m_savedSettings.m_tobiiUseableGlow = checkbox.isOn;
    }

    /// <summary>
    /// Turning tutorial text on also clears the debug flag that suppresses it. Turning it off
    /// leaves that flag unchanged.
    /// </summary>
    public void SetTutorialOnOff(Toggle checkbox)
    {
        if (checkbox.isOn)
        {
            Debug.Log("Tutorial Text is on!");
            m_debugCheats.m_dontDoTutorialText = false;
            m_savedSettings.m_tutorialTextOn = true;
        }
        else
        {
            Debug.Log("Tutorial text is off!");
            m_savedSettings.m_tutorialTextOn = false;
        }
    }

    public void SetSubtitlesOnOff(Toggle checkbox)
    {
        if (checkbox.isOn)
        {
            Debug.Log("Subtitles on!");
            m_savedSettings.m_subtitlesOn = true;
        }
        else
        {
            Debug.Log("Subtitles off!");
            m_savedSettings.m_subtitlesOn = false;
        }
    }

    public void SetAutoZoomOnOff(Toggle checkbox)
    {
        if (checkbox.isOn)
        {
            Debug.Log("AutoZoom on!");
            m_savedSettings.m_doAutoZoom = true;
        }
        else
        {
            Debug.Log("AutoZoom off!");
            m_savedSettings.m_doAutoZoom = false;
        }
    }

    public void SetMouseMovementOnOff(Toggle checkbox)
    {
        if (checkbox.isOn)
        {
            m_savedSettings.m_orientToMouseMovementTankOn = true;
        }
        else
        {
            m_savedSettings.m_orientToMouseMovementTankOn = false;
        }
    }

    public void SetTraditionalViewAndSprintButtonsOnOff(Toggle checkbox)
    {
        if (checkbox.isOn)
        {
            m_savedSettings.m_traditionalViewAndSprintButtons = true;
        }
        else
        {
            m_savedSettings.m_traditionalViewAndSprintButtons = false;
        }

        // Swappable buttons are refreshed immediately, so the new layout applies without leaving
        // the menu.
        m_gameInput.UpdateSwitchSwappableButtons();
    }

    public void SetMouseSensitivity(Slider slider)
    {
    }

    public WN_UIInputHandler.e_inputType GetControllerType()
    {
        return m_UIInput.GetControllerType();
    }

    public void QuitToDesktop()
    {
        Application.Quit();
    }

    /// <summary>
    /// The label shows the value times ten, rounded. For example, 0.47 gives 4.7 and shows "5".
    /// Mathf.Round sends exact halves to the even integer, so 0.25 gives 2.5 and shows "2". The
    /// slider needs a Text among its children.
    /// </summary>
    public static void UpdateSliderTextValue(Slider slider)
    {
        int converted = (int)Mathf.Round(10 * slider.value);
        slider.GetComponentInChildren<Text>().text = converted.ToString();
    }

    /// <summary>
    /// Asks for confirmation before loading only until the player has accepted that warning once.
    /// After that, Continue loads immediately.
    /// </summary>
    public void MainMenuItemContinue()
    {
        if(!m_savedSettings.m_loadGameWarningDisplayed)
        {
            OpenConfirmDialog(m_strings.GetString("ui_ConfirmLoadGame"), ContinueConfirmOKClicked, ContinueConfirmCancelClicked);
        }
        else
        {
            DoContinue();
        }
    }

    /// <summary>
    /// Fades out the music, hides the main menu, shows the loading screen and then asks the
    /// SaveLoad singleton to load.
    /// </summary>
    public void DoContinue()
    {
        m_musicManager.FadeOutMusic();

        HideMenu(false);

        SwitchToLoadingScreen();

        // SwitchToLoadingScreen goes through ShowUI, which pauses the world, so this unpause has
        // to come after it.
        m_centralManager.UnpauseGameWorld();

        SaveLoad saveLoad = SaveLoad.singleton; 

        saveLoad.Load();
    }

    public WN_UIInputAdapter GetInput()
    {
        return m_UIInput;
    }

    public void EnableMyUIInput()
    {
        m_UIInput.EnableUIInput();
    }

    public void DisableMyUIInput()
    {
        m_UIInput.DisableUIInput();
    }

    public bool DoLoadingScreen()
    {
        return true;
    }

    /// <summary>
    /// ShowUI(true) first makes the in-game menu current and shows its backdrop. SwitchToScreen
    /// then hides that menu at once and queues the loading screen, which becomes current on the
    /// next Update.
    /// </summary>
    public void SwitchToLoadingScreen()
    {
        if(DoLoadingScreen())
        {
            ShowUI(true);
            SwitchToScreen(m_loadingScreenCanvasGroup);
        }
    }

    /// <summary>
    /// Applies the test morality and goes straight to player customization, bypassing the scenario
    /// screen.
    /// </summary>
    public void NewGameSpecialMode()
    {
        m_morality.SetSpecialTestMorality();
        SwitchToScreen(m_gamePlayerCustomizeCanvasGroup);
    }

    /// <summary>
    /// Switches at once rather than fading. The old screen is hidden and the new one is shown at
    /// full alpha now. The next AnimateOrSetCanvases finds alpha already at 1 and completes the
    /// input and current-screen handoff. While another switch is pending, the request is refused
    /// with a warning.
    /// </summary>
    public void SwitchToScreen(CanvasGroup newCanvas)
    {

        if (m_nextCanvasGroup != null)
        {
            Debug.LogWarning("SwitchToScreen(" + newCanvas.name + ") failing because m_nextCanvasGroup=" + m_nextCanvasGroup.name);
        }
        else
        {
            Debug.Log("Switch to screen " + newCanvas.name + " called fine!");
            m_currentCanvasGroup.gameObject.SetActive(false);
            newCanvas.gameObject.SetActive(true);
            m_nextCanvasGroup = newCanvas;
            m_nextCanvasGroup.alpha = 1.0f;
        }
    }

    public bool CurrentlyOnAwaitLoginScreen()
    {
        return m_awaitLoginScreenCanvasGroup.gameObject.activeSelf;
    }

    /// <summary>
    /// An interactable Continue button is treated as meaning a save exists, so starting a new game
    /// first asks to confirm erasing it.
    /// </summary>
    public void MainMenuItemNewGame()
    {
        MenuPanelMainMenu menu = m_startingCanvasGroup.GetComponent<MenuPanelMainMenu>();
        if (menu.m_continueButton.interactable)
        {
            OpenConfirmDialog(m_strings.GetString("ui_ConfirmEraseSaveGame"), NewGameConfirmOKClicked, NewGameConfirmCancelClicked);
        }
        else
        {
            DoNewGame();
        }
    }

    /// <summary>
    /// Fades the music and starts the pre-game title cards, which are flagged to lead into the game
    /// start menus.
    /// </summary>
    private void DoNewGame()
    {
        m_musicManager.FadeOutMusic();

        StartPreGameTitleCards();
    }

    public void MainMenuItemEndings()
    {
        SwitchToScreen(m_endingsLockScreenCanvasGroup);
    }

    public void MainMenuItemCredits()
    {
        SwitchToScreen(m_creditsScreenCanvasGroup);
    }

    public void MainMenuItemSettings()
    {
        SwitchToScreen(m_settingsCanvasGroup);
    }
    
    public void MainMenuItemControls()
    {
        SwitchToControlsScreenMainMenu();
    }

    public void MainMenuItemQuit()
    {
        QuitToDesktop();
    }

    /// <summary>
    /// Clears the fixed bindings and sets up defaults using GameInput's cancel-swap choice. It logs
    /// the inventory-down bindings, stores the serialized action set in SavedSettings and then
    /// writes the settings.
    /// </summary>
    public void PCControlsMenuSave()
    {
        m_gameInput.m_actionSet.ClearBindingsFixed();

        m_gameInput.m_actionSet.SetupDefaultBindingsFixed(m_gameInput.ActionCancelSwapInput(false));

        for (int x = 0; x < m_gameInput.m_actionSet.inventoryDown.Bindings.Count; x++)
        {
            Debug.Log("InventoryUp set to " + m_gameInput.m_actionSet.inventoryDown.Bindings[x].Name);
        }

        m_savedSettings.mv_bindingsSaveData = m_gameInput.m_actionSet.Save();
        m_savedSettings.SaveSettings();
    }

    /// <summary>
    /// Bindings are saved before leaving, so every exit from the controls screen persists them.
    /// </summary>
    public void PCControlsMenuItemMainMenu()
    {
        PCControlsMenuSave();
        SwitchToScreen(m_startingCanvasGroup);
    }

    public void PCControlsMenuItemReturnToInGameMenu()
    {
        PCControlsMenuSave();
        SwitchToScreen(m_inGameCanvasGroup);
    }

    /// <summary>
    /// Leaving settings for either menu writes the settings first, which persists the toggle and
    /// slider changes made on that screen.
    /// </summary>
    public void SettingsMenuItemMainMenu()
    {
        m_savedSettings.SaveSettings();
        SwitchToScreen(m_startingCanvasGroup);
    }

    public void SettingsMenuItemReturnToInGameMenu()
    {
        m_savedSettings.SaveSettings();
        SwitchToScreen(m_inGameCanvasGroup);
    }

    /// <summary>
    /// Remembers the selected button so the erase and default-settings handlers can restore focus
    /// afterwards. A UI object must be selected when this is called, because its Button is read
    /// directly. Each caller handler is subscribed before CloseWindow, so it runs before the dialog
    /// closes.
    /// </summary>
    private void OpenConfirmDialog(string theString, 
        BasicDialogBox.OnOKClicked clickedOKButton, BasicDialogBox.OnCancelClicked clickedCancelButton)
    {
        GameObject go = EventSystem.current.currentSelectedGameObject;
        m_previousSelection = go.GetComponent<Button>();

        BasicDialogBox dlg = BasicDialogBoxManager.GetDialog(theString, true, true, null); // the question (Ok/Cancel)
        dlg.OKClicked += clickedOKButton;
        dlg.OKClicked += dlg.CloseWindow;// auto-close on OK

        dlg.CancelClicked += clickedCancelButton;
        dlg.CancelClicked += dlg.CloseWindow; // auto-close cancel
    }

    /// <summary>
    /// A message dialog has no focus to restore, so the stored selection is cleared. If no dialog
    /// is returned, nothing is subscribed.
    /// </summary>
    public void OpenMessageDialog(string theString, BasicDialogBox.OnOKClicked clickedOKButton)
    {
        m_previousSelection = null;

        BasicDialogBox dlg = BasicDialogBoxManager.GetDialog(theString, false, true, null); // Warning Ok button
        if (dlg != null)
        {
            dlg.OKClicked += clickedOKButton;
            dlg.OKClicked += dlg.CloseWindow;// auto-close on OK
        }
    }

    public void SettingsMenuItemDefaultSettings()
    {
        OpenConfirmDialog(m_strings.GetString("ui_ConfirmRevertSettings"), DefaultSettingsConfirmOKClicked, DefaultSettingsConfirmCancelClicked);
    }

    public void SettingsMenuItemEraseSavedData()
    {
        OpenConfirmDialog(m_strings.GetString("ui_ConfirmEraseSaveData"), EraseSavedDataConfirmOKClicked, EraseSavedDataConfirmCancelClicked);
    }

    public void SettingsMenuItemGraphicsSettings()
    {
        SwitchToScreen(m_graphicsCanvasGroup);
    }

    public void SettingsMenuItemTobiiSettings()
    {
        SwitchToScreen(m_tobiiSettingsCanvasGroup);
    }

    public void GraphicsMenuItemApplyChanges()
    {
        MenuPanelGraphics graphicsPanel = m_graphicsCanvasGroup.GetComponent<MenuPanelGraphics>();
        graphicsPanel.ApplyGraphicsSettings();
        SwitchToScreen(m_settingsCanvasGroup);
    }

    public void GraphicsMenuCancelChanges()
    {
        SwitchToScreen(m_settingsCanvasGroup);
    }

    public void TobiiMenuItemReturnToSettings()
    {
        SwitchToScreen(m_settingsCanvasGroup);
    }

    /// <summary>
    /// Marks the load warning as seen, so later Continue presses skip the dialog.
    /// </summary>
    private void ContinueConfirmOKClicked()
    {
        Debug.Log("OK was clicked");
        m_savedSettings.m_loadGameWarningDisplayed = true;
        DoContinue();
    }

    private void ContinueConfirmCancelClicked()
    {
        Debug.Log("Cancel was clicked");
    }

    private void NewGameConfirmOKClicked()
    {
        Debug.Log("OK was clicked");
        DoNewGame();
    }

    private void NewGameConfirmCancelClicked()
    {
        Debug.Log("Cancel was clicked");
    }

    /// <summary>
    /// Erases the player's saved data and then returns focus to the button that opened the dialog,
    /// if one was recorded.
    /// </summary>
    private void EraseSavedDataConfirmOKClicked()
    {
        Debug.Log("OK was clicked");
        m_savedSettings.ErasePlayerSavedData();

        if (m_previousSelection != null)
        {
            m_previousSelection.Select();
        }
    }

    private void EraseSavedDataConfirmCancelClicked()
    {
        Debug.Log("Cancel was clicked");

        if (m_previousSelection != null)
        {
            m_previousSelection.Select();
        }
    }

    /// <summary>
    /// The language is compared before and after the reset, so localization reloads only when the
    /// default differs from the language in use.
    /// </summary>
    private void DefaultSettingsConfirmOKClicked()
    {
        Debug.Log("OK default settings was clicked");
        eLanguages oldLanguage = m_savedSettings.mv_currentLanguage;
        m_savedSettings.SetToDefaultSettings();

        if (oldLanguage != m_savedSettings.mv_currentLanguage)
        {
            m_strings.SetLocalizationLanguage( m_savedSettings.mv_currentLanguage, true );
        }

        if (m_previousSelection != null)
        {
            m_previousSelection.Select();
        }
    }

    private void DefaultSettingsConfirmCancelClicked()
    {
        Debug.Log("Cancel default settings was clicked");

        if (m_previousSelection != null)
        {
            m_previousSelection.Select();
        }
    }

    /// <summary>
    /// The chosen difficulty is stored through the MenuPanelGameStart component on the difficulty
    /// group.
    /// </summary>
    private void UISetDifficultyLevel(eDifficultyLevels newLevel)
    {
        MenuPanelGameStart gamestartPanel = m_gameDifficultyCanvasGroup.GetComponent<MenuPanelGameStart>();

        gamestartPanel.SetDifficultyLevel(newLevel);
    }

    /// <summary>
    /// Each scenario option either fixes the two moralities or leaves them as they are, then moves
    /// on to player customization.
    /// </summary>
    public void ScenariosMenuPlayRandom()
    {
        SwitchToScreen(m_gamePlayerCustomizeCanvasGroup);
    }

    public void ScenariosMenuSameStory()
    {
        m_morality.SetPreacherMoralitiesFromSavedSettingsLastPlayed();
        SwitchToScreen(m_gamePlayerCustomizeCanvasGroup);
    }

    public void ScenariosMenuStoryUnfinished()
    {
        m_morality.SetPreacherMoralitiesToOneThatIsUnfinished();
        SwitchToScreen(m_gamePlayerCustomizeCanvasGroup);
    }

    public void ScenariosMenuDebugAA()
    {
        m_morality.SetPreacherMoralities(ePreacherMorality.Dark, ePreacherMorality.Dark);
        SwitchToScreen(m_gamePlayerCustomizeCanvasGroup);
    }

    public void ScenariosMenuDebugAN()
    {
        // A player
        // N traitor
        m_morality.SetPreacherMoralities(ePreacherMorality.Dark, ePreacherMorality.Light);
        SwitchToScreen(m_gamePlayerCustomizeCanvasGroup);
    }

    public void ScenariosMenuDebugNA()
    {
        // A traitor
        // N player
        m_morality.SetPreacherMoralities(ePreacherMorality.Light, ePreacherMorality.Dark);
        SwitchToScreen(m_gamePlayerCustomizeCanvasGroup);
    }

    public void ScenariosMenuDebugNot()
    {
        m_morality.SetPreacherMoralities(ePreacherMorality.Light, ePreacherMorality.Light);
        SwitchToScreen(m_gamePlayerCustomizeCanvasGroup);
    }

    public void ScenariosMenuCancel()
    {
        SwitchToScreen(m_startingCanvasGroup);
    }

    /// <summary>
    /// Removes the extra black layer that StartNewGameMenus turned on, then opens the pre-game
    /// inventory screen.
    /// </summary>
    public void GameDifficultyMenuItemStart()
    {
        m_blackScreenCanvasTitleFix.gameObject.SetActive(false);

        SwitchToScreen(m_gamePreGameInventoryCanvasGroup);
    }

    /// <summary>
    /// Fades the given group in through FadeToScreen, which also sets time scale to 0 and is
    /// ignored while a switch is pending.
    /// </summary>
    public void DoTitleCanvasSet(CanvasGroup setToUse)
    {
        FadeToScreen(setToUse);
    }

    /// <summary>
    /// Each difficulty button stores its level and then continues exactly as
    /// GameDifficultyMenuItemStart does.
    /// </summary>
    public void GameDifficultyMenuItemDiffEasy()
    {
        UISetDifficultyLevel(eDifficultyLevels.Easy);
        GameDifficultyMenuItemStart();
    }

    public void GameDifficultyMenuItemDiffMedium()
    {
        UISetDifficultyLevel(eDifficultyLevels.Medium);
        GameDifficultyMenuItemStart();
    }

    public void GameDifficultyMenuItemDiffHard()
    {
        UISetDifficultyLevel(eDifficultyLevels.Hard);
        GameDifficultyMenuItemStart();
    }

    public void GameDifficultyMenuItemDiffImpossible()
    {
        UISetDifficultyLevel(eDifficultyLevels.Impossible);
        GameDifficultyMenuItemStart();
    }

    public void GameDifficultyMenuCancel()
    {
        SwitchToScreen(m_gamePlayerCustomizeCanvasGroup);
    }

    public void EndingsMenuItem()
    {
        MenuPanelEndings endingMenu = m_endingsLockScreenCanvasGroup.GetComponent<MenuPanelEndings>();
        endingMenu.PlayCurrentSelectionSong();
    }

    /// <summary>
    /// In the middle of a game, leaving the endings screen opens replay unlocks if more remain, or
    /// otherwise reloads the main scene. From the main menu it simply switches back.
    /// </summary>
    public void EndingsMenuItemReturnToMainMenu()
    {
        if(m_centralManager.InMiddleOfGame())
        {
            if (m_replayManager.MoreReplayUnlocksAvailable())
            {
                GoToPostGameReplayUnlocks();
            }
            else
            {
                m_centralManager.ReloadMainScene(true, false);
            }
        }
        else
        {
            SwitchToScreen(m_startingCanvasGroup);
        }
    }

    /// <summary>
    /// The customization panel commits its final selection before the difficulty screen opens.
    /// </summary>
    public void PlayerCustomizeMenuItem()
    {
        MenuPanelPlayerCustomize player = m_gamePlayerCustomizeCanvasGroup.GetComponent<MenuPanelPlayerCustomize>();
        player.HandleFinalSelection();
        SwitchToScreen(m_gameDifficultyCanvasGroup);
    }

    /// <summary>
    /// Back returns to scenario selection only when the morality system uses that screen, which
    /// matches the route StartNewGameMenus took.
    /// </summary>
    public void PlayerCustomizeMenuCancel()
    {
        if(m_morality.DoScenarioMenu())
        {
            SwitchToScreen(m_gameScenarioCanvasGroup);

        }
        else
        {
            SwitchToScreen(m_startingCanvasGroup);
        }
    }

    public void PlayerPreGameInventoryMenuItem()
    {
        MenuPanelInventoryCustomize inventory = m_gamePreGameInventoryCanvasGroup.GetComponent<MenuPanelInventoryCustomize>();
        inventory.HandleItemSelection();
    }

    /// <summary>
    /// Last step of new-game setup. With m_doMenu false it cleans up the panel, hides the menu and
    /// HUD, and fades from black with gameplay enabled. Otherwise it plays the intro title cards.
    /// </summary>
    public void PlayerPreGameInventoryMenuConfirm()
    {
        MenuPanelInventoryCustomize inventory = m_gamePreGameInventoryCanvasGroup.GetComponent<MenuPanelInventoryCustomize>();
        inventory.HandleFinalThango();

        if(!m_doMenu)
        {
            m_UIInput.m_currentUIPanel.PanelCleanUp();
            HideMenu(false);
            m_hudManager.HideAllHUD(true);
            FadeFromBlack();
        }
        else
        {
            StartBeginGameTitleCardsPart1();
        }
    }

    /// <summary>
    /// The inventory panel decides whether Back leaves this screen (it returns true) or is handled
    /// inside the panel.
    /// </summary>
    public void PlayerPreGameInventoryMenuCancel()
    {
        MenuPanelInventoryCustomize inventory = m_gamePreGameInventoryCanvasGroup.GetComponent<MenuPanelInventoryCustomize>();
        bool shouldChangeToNextScreen = inventory.HandleGoBack();
        if(shouldChangeToNextScreen)
        {
            SwitchToScreen(m_gameDifficultyCanvasGroup);
        }
    }

    /// <summary>
    /// Fades in the title canvas with the pre-game line, plus a second line in alpha builds. It
    /// flags TitleScreenController to go to the game start menus afterwards. HideMenu(false) hides
    /// the main menu and leaves UI input on.
    /// </summary>
    void StartPreGameTitleCards()
    {
        string mainString = string.Empty;
        string secondaryString = string.Empty;

        mainString = m_strings.GetString("pregame_1");

        if (m_debugCheats.m_isAlphaBuild)
        {
            secondaryString = m_strings.GetString("pregame_2alpha");
        }

        // If another switch is pending, this fade is ignored, but the text and flags below are
        // still set.
        FadeToScreen(m_textTitleCanvas);
        TitleScreenController titleScreen = m_textTitleCanvas.GetComponent<TitleScreenController>();
        titleScreen.SetText(mainString, secondaryString, string.Empty, string.Empty, 0);
        titleScreen.Restart();
        titleScreen.m_gotoGameStartMenus = true;
        HideMenu(false);
        m_hudManager.HideAllHUD(true);
    }

    /// <summary>
    /// Shows the extra black layer behind the new-game screens, then opens scenario selection if
    /// the morality system uses it, or otherwise player customization.
    /// </summary>
    public void StartNewGameMenus()
    {
        m_blackScreenCanvasTitleFix.gameObject.SetActive(true);

        if(m_morality.DoScenarioMenu())
        {
            // Clearing any pending switch first guarantees the scenario screen opens. The
            // customize branch does not do this, so it is refused while a switch is pending.
            m_nextCanvasGroup = null;
            SwitchToScreen(m_gameScenarioCanvasGroup); 
        }
        else
        {
            SwitchToScreen(m_gamePlayerCustomizeCanvasGroup);
        }
    }

    /// <summary>
    /// SwitchToScreen queues the screen, then ShowUI(true) makes the in-game menu current and
    /// pauses the world. On the next Update the queued screen takes over and the in-game menu is
    /// hidden.
    /// </summary>
    public void GoToPostGameEndingNameScreen()
    {
        m_blackScreenCanvasTitleFix.gameObject.SetActive(true);
        SwitchToScreen(m_postGameEndingNameScreenCanvasGroup);
        ShowUI(true);
    }

    public void GoToPostGameReplayUnlocks()
    {
        m_blackScreenCanvasTitleFix.gameObject.SetActive(true);
        SwitchToScreen(m_replayUnlocksScreenCanvasGroup);
        ShowUI(true);
    }

    /// <summary>
    /// Unlike the two methods above, this one does not call ShowUI. It only queues the endings
    /// screen and turns UI input on.
    /// </summary>
    public void GoToPostGameTitlesLockScreen()
    {
        m_blackScreenCanvasTitleFix.gameObject.SetActive(true);
        SwitchToScreen(m_endingsLockScreenCanvasGroup);

        EnableMyUIInput();
    }

    /// <summary>
    /// Records the game start, gives the title screen two intro lines with two portraits and a
    /// picture, and flags it to go on to part 2. It then fades the title canvas in, hides menus and
    /// HUD, and removes the extra black layer. The numeric arguments go to SetText as they stand.
    /// </summary>
    void StartBeginGameTitleCardsPart1()
    {
        m_achievementsManager.RecordGameStarted();
        string line1 = m_strings.GetString("intro_1");
        string line2 = m_strings.GetString("intro_2");
        string subtitle1 = string.Empty;

        TitleScreenController titleScreen = m_textTitleCanvas.GetComponent<TitleScreenController>();
        titleScreen.SetText(
            line1, line2, subtitle1, string.Empty, 
            m_morality.m_titleImageIsaacNeutral, 1, false, 
            m_morality.m_titleImageRebeccaNeutral, 1, false, 
            m_morality.m_titleImageWelcomeToFT, 2, null, 1, 0, false);

        titleScreen.Restart();
        titleScreen.m_gotoBeginGameTitleCardsPart2 = true;
        FadeToScreen(m_textTitleCanvas);

        HideMenu(false);
        m_hudManager.HideAllHUD(true);
        m_blackScreenCanvasTitleFix.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the previous titles before setting the second intro card. Its flags make the title
    /// screen start gameplay and begin fading out when it completes.
    /// </summary>
    public void StartBeginGameTitleCardsPart2()
    {
        string line1 = m_strings.GetString("intro_3");
        string line2 = m_strings.GetString("intro_4");

        TitleScreenController titleScreen = m_textTitleCanvas.GetComponent<TitleScreenController>();

        titleScreen.ResetTextTitles();
        titleScreen.SetText(
            line1, line2, string.Empty, string.Empty, 
            m_morality.m_titleImageAlex, 2, false, 
            null, 1, false, 
            m_morality.m_titleImageFTView, 1, null, 0, 0, true);

        titleScreen.Restart();
        titleScreen.mv_startGameplayAtEndThisTime = true;
        titleScreen.m_startGameplayWhenCompleted = true;
        titleScreen.m_startFadeoutWhenCompleted = true;
    }

    public void InGameMenuItemSettings()
    {
        SwitchToScreen(m_settingsCanvasGroup);
    }
    public void InGameMenuItemResume()
    {
        HideMenu(true);
    }

    public void InGameMenuItemControls()
    {
        SwitchToControlsScreenInGame();
    }

    /// <summary>
    /// The menu is closed first, so the world is unpaused and UI input is off before the level
    /// reset runs. A Player-tagged object with PlayerHealth must exist.
    /// </summary>
    public void InGameMenuItemRestartGame()
    {
        HideMenu(true);

        GameObject controller = GameObject.FindGameObjectWithTag("Player");
        PlayerHealth playerHealth = controller.gameObject.GetComponent<PlayerHealth>();

        playerHealth.ResetLevelNow(false, true, false, true);
    }

    /// <summary>
    /// HideMenu runs inside try/catch so that an exception there still lets the save go ahead. Both
    /// outcome callbacks are subscribed before saving, and each handler removes both, so a retry
    /// does not stack duplicate subscriptions.
    /// </summary>
    public void InGameMenuItemSaveAndQuit()
    {
        try
        {
            HideMenu(true);
        }
        catch(System.Exception e)
        {
            Debug.LogError("Weird Unity error when calling HideMenu, so just continue trying to save.  e=" + e);
        }

        SaveLoad saveLoadSingleton = SaveLoad.singleton;

        saveLoadSingleton.d_SaveSucceeded += OnSaveSucceeded;
        saveLoadSingleton.d_DeleteCorruptSucceeded += OnSaveDeletedAfterCorruption;
        saveLoadSingleton.SaveRequested();
    }

    public void InGameMenuItemQuitWithoutSaving()
    {
        HideMenu(true);

        ResetLevelNowToMainMenu();
    }

    /// <summary>
    /// Writes the settings, then waits for the save queue to drain before returning to the main
    /// menu.
    /// </summary>
    void OnSaveSucceeded()
    {
        SaveLoad saveLoadSingleton = SaveLoad.singleton;
        saveLoadSingleton.d_SaveSucceeded -= OnSaveSucceeded;
        saveLoadSingleton.d_DeleteCorruptSucceeded -= OnSaveDeletedAfterCorruption;
        m_savedSettings.SaveSettings();
        StartCoroutine(ResetToMainMenuAfterQueueEmpty());
    }

    /// <summary>
    /// Checks the queue once per frame, logging on every frame it waits, and resets to the main
    /// menu only once the queue is empty.
    /// </summary>
    IEnumerator ResetToMainMenuAfterQueueEmpty()
    {
        while (!SaveLoad.singleton.IsQueueEmpty)
        {
            Debug.LogError("waiting for the queue to empty before loading main menu");
            yield return null;
        }

        ResetLevelNowToMainMenu();
    }

    /// <summary>
    /// The retry reruns the whole save-and-quit path, including HideMenu and fresh subscriptions,
    /// after both current subscriptions have been removed.
    /// </summary>
    void OnSaveDeletedAfterCorruption()
    {
        Debug.LogError("Corrupt save deleted successfully.");
        SaveLoad saveLoadSingleton = SaveLoad.singleton;
        saveLoadSingleton.d_DeleteCorruptSucceeded -= OnSaveDeletedAfterCorruption;
        saveLoadSingleton.d_SaveSucceeded -= OnSaveSucceeded;

        // This is likely the first save of the game.  So, try to save again
        Debug.LogError("Trying to save again...");
        InGameMenuItemSaveAndQuit();
    }

    private void ResetLevelNowToMainMenu()
    {
        GameObject controller = GameObject.FindGameObjectWithTag("Player");
        PlayerHealth playerHealth = controller.gameObject.GetComponent<PlayerHealth>();

        playerHealth.ResetLevelNowToMainMenu(false, true);
    }

    /// <summary>
    /// Fills the title screen and restarts it. A final screen only sets the part-2 flag and does
    /// not call ShowUI. Any other screen goes through ShowUI(true, true), which makes the title
    /// canvas current and pauses the world, and sets the part-1 flag.
    /// </summary>
    public void DoEndingTitles(
        bool finalScreen, string string1, string string2, 
        Sprite head1, int head1Appearance, bool head1Side, 
        Sprite head2, int head2Appearance, bool head2Side, 
        Sprite polaroid, int polaroidAppearance, Sprite note, int noteAppearance, int gameplayTime)
    {
        TitleScreenController titleScreen = m_textTitleCanvas.GetComponent<TitleScreenController>();

        titleScreen.SetText(
            string1, string2, 
            string.Empty, string.Empty,
            head1, head1Appearance, head1Side, 
            head2, head2Appearance, head2Side, 
            polaroid, polaroidAppearance, 
            note, noteAppearance, 
            gameplayTime,
            false);

        titleScreen.Restart();

        if (finalScreen)
        {
            titleScreen.m_endGameTitlesPart2 = true;
        }
        else
        {
            ShowUI(true, true);
            titleScreen.m_endGameTitlesPart2 = false;
            titleScreen.m_endGameTitlesPart1 = true;
        }
    }

    public void DoTextTitles(string string1, string string2, string string3, string string4, int gameplayTime = 0)
    {
        TitleScreenController titleScreen = m_textTitleCanvas.GetComponent<TitleScreenController>();

        titleScreen.SetText(string1, string2, string3, string4, gameplayTime);
        titleScreen.Restart();
        ShowUI(true, true);
    }

    /// <summary>
    /// Sets the death-title flag that HandleHelpText reads to offer the quit and reset prompts at
    /// the last card.
    /// </summary>
    public void DoPlayerDeathTitles(string string1, int gameplayTime)
    {
        TitleScreenController titleScreen = m_textTitleCanvas.GetComponent<TitleScreenController>();
        titleScreen.SetText(
            string1, string.Empty,
            string.Empty, string.Empty,
            gameplayTime);
        titleScreen.Restart();
        titleScreen.m_doDeathTitles = true;
        ShowUI(true, true);
    }

    /// <summary>
    /// Clicks are ignored while the app is unfocused. Otherwise the click sound plays before the
    /// submit is passed to the input adapter.
    /// </summary>
    public void OnClick()
    {
        if (!AppHasFocus())
        {
            return;
        }

        PlayOnClickSound();
        m_UIInput.HandleSubmit();
    }

    public void PlayOnClickSound()
    {
        m_UIAudioSource.PlayOneShot(m_SoundsUIElementClicked, m_VolumeUIElementClicked);
    }

    public void PlayGoBackSound()
    {
        m_UIAudioSource.PlayOneShot(m_soundsUIElementGoBack, m_volumeUIElementGoBack);
    }

    /// <summary>
    /// Toggles submit without the click sound and without the focus check.
    /// </summary>
    public void OnToggle()
    {
        m_UIInput.HandleSubmit();
    }

    /// <summary>
    /// Plays the first selection clip. It is skipped when the audio source is missing or the clip
    /// list is empty, and the list itself must be assigned.
    /// </summary>
    public void PlaySoundUISelected()
    {
        if (!AppHasFocus())
        {
            return;
        }

        if (m_UIAudioSource != null && m_SoundsUIElementSelected.Count > 0)
        {
            AudioClip newSound = m_SoundsUIElementSelected[0];

            m_UIAudioSource.PlayOneShot(newSound, m_VolumeUIElementSelected);
        }
    }

    /// <summary>
    /// Reports Application.isFocused and logs each time input is ignored because of it.
    /// </summary>
    private bool AppHasFocus()
    {
        bool hasFocus = Application.isFocused;
        if (!hasFocus)
        {
            Debug.Log("**** ignoring input because app does not have focus");
        }
        return hasFocus;
    }
}
