/*
 * Keeps the player's options, long-term progress flags and play statistics in one component, and
 * moves them to and from PPPlayerPrefs under fixed string keys. Awake finds the GameController
 * object's DebugCheats and MusicManager, fills every field with defaults, and then, unless a debug
 * flag skips it, asks PPPlayerPrefs to load and reads the stored values in OnPrefsLoaded.
 * GetPrefValues reads each key only when the stored settings version is at least the version that
 * added that key. SaveSettings writes every key plus the current version stamp, then flushes. The
 * static Serialization class turns saved integer IDs back into scene objects through
 * UniqueSaveIDManager, with -1 meaning no object, and walks a GameObject hierarchy depth-first.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;

//!!Must be an attached component on Game Manager Object since it is destroyed when loading the first gameplay level...
public class SavedSettings : MonoBehaviour 
{
	//these are the global state vars that get set back to 'defaults' when the game boots up, 
	//meaning when you hit ctrl-esc in play mode, those values 'tutorialTextOn', etc. are used...These values are used at the 'start' of a new game when the game settings reset to defaults, and act as the player's default control/tutorial settings
	[Header("These are the settings defaults for the game.")]
	public bool m_defaultTutorialTextOn = true;

	/// <summary>
	/// Not copied into m_masterVolume: SetToDefaultSettings passes this value straight to
	/// MusicManager.SetMasterVolume.
	/// </summary>
	public float m_defaultMasterVolume = 1.0f;
	public float m_defaultMusicVolume = 0.4f;
	public float m_defaultConversationVolume = 1.0f;
	public float m_defaultSFXVolume = 0.5f;
	public float m_defaultPAVolume = 1.0f;
	public bool m_defaultMusicOn = true;
	public bool m_defaultAutoZoomOn = true;
	public bool m_defaultMouseMovementOn = true;
	/// <summary>
	/// These three defaults are false unless set in the Inspector, since C# initializes bool fields
	/// to false.
	/// </summary>
	public bool m_defaultTobiiOn;
	public bool m_defaultSubtitlesOn;
    public bool m_defaultMouseTankMovementOn;
	/// <summary>
	/// The runtime values below are overwritten in Awake by SetToDefaultSettings and
	/// DefaultPlayerSavedData, so their field initializers only matter before Awake runs.
	/// </summary>
	[HideInInspector]
	public bool m_tutorialTextOn = true;
	[HideInInspector]
	public float m_masterVolume = 1.0f;
	[HideInInspector]
	public float m_conversationVolume = 1.0f;
	[HideInInspector]
	public float m_sfxVolume = 0.5f;
	/// <summary>
	/// The 0.5 initializer is replaced in Awake by m_defaultPAVolume.
	/// </summary>
	[HideInInspector]
	public float m_paVolume = 0.5f;
	[HideInInspector]
	public float m_musicVolume = 0.5f;
	[HideInInspector]
	public bool m_musicOn = true;
	/// <summary>
	/// SetToDefaultSettings sets all seven m_tobii* sub-options to true, whatever the Inspector
	/// defaults say.
	/// </summary>
	[HideInInspector]
	public bool m_tobiiAiming = true;
	[HideInInspector]
	public bool m_tobiiCeilings = true;
	[HideInInspector]
	public bool m_tobiiCleanUI = true;
	[HideInInspector]
	public bool m_tobiiLookAround = true;
	[HideInInspector]
	public bool m_tobiiSightCones = true;
	[HideInInspector]
	public bool m_tobiiUseableGlow = true;
	[HideInInspector]
	public bool m_tobiiTutorialOn = true;
	[HideInInspector]
	public bool m_doAutoZoom = true;
    [HideInInspector]
	public bool m_tobiiOn;
	[HideInInspector]
	public bool m_orientToMouseMovementOn;
    [HideInInspector]
    public bool m_orientToMouseMovementTankOn;
    [HideInInspector]
    public bool m_traditionalViewAndSprintButtons;
    [HideInInspector]
	public bool m_subtitlesOn = true;

	//legacy variables for converting old game save settings to newest format currently
	[HideInInspector]
	public eNarrativeScenario m_lastPlayedScenario = eNarrativeScenario.Count;
	/// <summary>
	/// After a reset this holds one flag per scenario index, 0 to Count-1; a load replaces it with
	/// whatever array was stored.
	/// </summary>
	[HideInInspector]
	public bool[] m_scenarioFinished;

	/// <summary>
	/// Set to -1 by DefaultPlayerSavedData, but read back as 0 when the key is missing from a
	/// version 15+ save.
	/// </summary>
	[HideInInspector]
	public int m_savedGameAvailableID;
	[HideInInspector]
	public bool m_completedTutorialSection = false;
	/// <summary>
	/// m_tutorialCompleted is sized by eTutorialTextSet.Count and mv_tutorialBlockCompleted by
	/// eTutorialTextBlocks.Count; both are cleared by InitTutorialTextReminders.
	/// </summary>
	[HideInInspector]
	public bool[] m_tutorialCompleted;
	[HideInInspector]
	public bool[] mv_tutorialBlockCompleted;
	[HideInInspector]
	public bool[] m_endingChapterTitleAchieved;
	/// <summary>
	/// Runs parallel to m_endingChapterTitleAchieved: both are sized by
	/// MoralitySystem.staticEndingChapterTitleCount, so index i of each describes the same ending
	/// title.
	/// </summary>
	[HideInInspector]
	public eDifficultyLevels[] m_endingChapterTitleAchievedMaxDifficulty;
	[HideInInspector]
	public bool m_loadGameWarningDisplayed = false;
	/// <summary>
	/// Sized from PlayerInventory.m_playerChosenInventorySets on reset, so index i matches
	/// inventory set i.
	/// </summary>
	[HideInInspector]
	public bool[] mv_inventoryPlayerSelectablesUnlocked;
    /// <summary>
    /// Only SetVsync and ResetPrefs change this, so it stays in the range 0 to 2.
    /// </summary>
    [HideInInspector]
    public int m_savedVsyncLevel;

    /// <summary>
    /// GetPrefValues reads 0, not -1, when this key is absent from a version 9+ save.
    /// </summary>
    [HideInInspector]
	public int m_lastLevelStartNoteShown = -1; //-1 is used to mark all levels still eligible to display the level start note...
	[HideInInspector]
	public int m_endingsAchievedCount = 0;

	// stats to see how players play
	[HideInInspector]
	public int mv_takedownCount = 0;
	[HideInInspector]
	public int mv_rocksDistractionCount = 0;
	[HideInInspector]
	public int mv_stickUpSearchCount = 0;
	[HideInInspector]
	public int mv_gotCapturedCount = 0;
	[HideInInspector]
	public int mv_hidBodyCount = 0;
	[HideInInspector]
	public int mv_alarmSetOffs = 0;
	[HideInInspector]
	public int mv_gamesStarted = 0;

	/// <summary>
	/// Seeded by PPStrings.DetectLanguage in SetToDefaultSettings and updated by ChangeLanguage
	/// after it applies a language.
	/// </summary>
	[HideInInspector]
	public eLanguages mv_currentLanguage;
	/// <summary>
	/// Serialized input bindings that RestoreBindings feeds to the action set; an empty string
	/// means nothing has been stored.
	/// </summary>
	[HideInInspector]
	public string mv_bindingsSaveData;

	/// <summary>
	/// Not read anywhere in this class; it is public for other code.
	/// </summary>
	public static int m_currentSaveGameVersion = 12; //increment this when your save game version changes, because you need to ignore the older game saves from previous builds.
	/// <summary>
	/// Written under m_settingsVersionNumberString on every save. GetPrefValues compares the stored
	/// number against thresholds 1 to 26, so a new key needs this value raised and a matching block
	/// added. Example: prefs stamped 20 run the blocks up to &gt;= 20, and the 21 to 26 blocks are
	/// skipped, so PA volume, bindings and vsync keep their Awake values.
	/// </summary>
	private static int m_currentBuildSettingsVersion = 26;
	/// <summary>
	/// These strings are the storage keys; renaming one leaves the value saved under the old key
	/// unreachable on the next load.
	/// </summary>
	private static string m_settingsVersionNumberString = "settingsVersion";

	private static string m_tutorialTextOnString = "tutorialTextOn";
	private static string m_musicOnString = "musicOn";
	private static string m_autoZoomOnString = "autoZoomOn";
	private static string m_mouseMovementOnString = "mouseMovementOn";
    private static string m_mouseMovementTankOnString = "mouseMovementTankOn";
    private static string m_subtitlesOnString = "subtitlesOn";
	private static string m_tobiiOnString = "tobiiOn";
	private static string m_traditionalViewAndSprintButtonsString = "traditionalViewSprintButtons";
	private static string m_tobiiAimingString = "tobiiAiming";
	private static string m_tobiiCeilingsString = "tobiiCeilings";
	private static string m_tobiiCleanUIString = "tobiiCleanUI";
	private static string m_tobiiLookAroundString = "tobiiLookAround";
	private static string m_tobiiSightConesString = "tobiiSightCones";
	private static string m_tobiiUseableGlowString = "tobiiUseableGlow";
	private static string m_tobiiTutorialOnString = "tobiiTutorialOn";

	/// <summary>
	/// These two keys persist fields that live on DebugCheats, not on this component.
	/// </summary>
	private static string m_spawnSetUsedLastTimeString = "spawnLast";
	private static string m_npcObjectiveLastTimeString = "npcObjectiveLast";

	/// <summary>
	/// The master volume uses this key and the music volume uses m_musicVolumeString; keep the two
	/// strings distinct so neither value overwrites the other.
	/// </summary>
	private static string m_masterVolumeString = "musicVolume";
	private static string m_paVolumeString = "paVolume";
	private static string m_sfxVolumeString = "sfxVolume";
	private static string m_conversationVolumeString = "conversationVolume";
	private static string m_musicVolumeString = "actualMusicVolume";
    private static string m_vsyncSettingString = "vsyncSetting";

    private static string m_lastPlayedScenarioString = "lastPlayedScenario";
	private static string m_scenarioFinishedString = "scenarioFinished";
	private static string m_chapterTitleAchievedString = "chapterTitleAchieved";
	private static string m_chapterTitleAchievedMaxDifficultyString = "chapterMaxDifficulty";
	private static string m_tutorialCompletedString = "tutorialCompleted";
	private static string m_tutorialBlockCompletedString = "tutorialBlockCompletedString";
	private static string m_loadGameWarningDisplayedString = "loadGameWarningDisplayed";
	
	/// <summary>
	/// Still written and read under the version 4 block, so older saves keep their tutorial state.
	/// </summary>
	private static string m_completedTutorialSectionString = "tutorialSectionFinished";  //legacy reminder
	private static string m_lastLevelStartNoteShownString = "lastLevelStartNoteShown";

	private static string m_inventoryPlayerSelectablesUnlockedString = "inventoryUnlocks";

	private static string m_savedGameAvailableString = "savedGameAvailable";

	private static string m_endingsAchievedCountString = "endingsAchievedCount";

	//statistics string pref names
	private static string m_takedownCountString = "takedownCount";
	private static string m_rockDistractionCountString = "rockDistractionCount";
	private static string m_stickUpSearchCountString = "stickUpSearchCount";
	private static string m_gotCapturedCountString = "gotCapturedCount";
	private static string m_hidBodyCountString = "hidBodyCount";
	private static string m_alarmSetOffsString = "alarmSetOffsString";
	private static string m_gamesStartedString = "gamesStartedString";

	private static string m_currentLanguageString = "currentLanguageString";
	private static string m_bindingsString = "bindingsString";

  /// <summary>
  /// Filled in Awake and used without null checks by the default, save and load methods, so Awake
  /// must run first.
  /// </summary>
  private MusicManager m_musicManager = null;
  private DebugCheats m_debugCheats = null;
  /// <summary>
  /// Stays null until SetupAchievementPlatform runs; AwardAchievement logs an error instead of
  /// throwing if it is still null.
  /// </summary>
  private BaseAchievementPlatform m_achievementPlatform = null;
	
	//your initialisation code
	void Awake() 
	{
  // The scene must hold a GameController-tagged object with DebugCheats and MusicManager, because
  // ResetPrefs below uses both and no null check guards obj.
  GameObject obj = GameObject.FindGameObjectWithTag("GameController");
  m_debugCheats = obj.GetComponent<DebugCheats>();
  m_musicManager = obj.GetComponent<MusicManager>();
		
		//call our defaults function 
    SetupAchievementPlatform();
		// ResetPrefs sets mv_currentLanguage from language detection; only a non-English result
		// needs to be applied through ChangeLanguage.
		ResetPrefs(); 
    if(mv_currentLanguage != eLanguages.English) {
      ChangeLanguage(mv_currentLanguage);
    }

	  // With the demo end screen or a forced first-time experience, stored prefs are never loaded,
	  // so the session runs on the defaults set above.
	  if(!m_debugCheats.m_showDemoEndScreen && !m_debugCheats.m_forceFirstTimePlayerExperience) {
      // Subscribed before Load so that OnPrefsLoaded is not missed if Load raises the event during
      // the call.
      PPPlayerPrefs.singleton.d_PlayerPrefsLoaded += OnPrefsLoaded;
      PPPlayerPrefs.singleton.Load();    
    }
	}
	
	/**
	 * Set default settings f prefs, we should stick these in PlayerPrefs so that if they are not found when loading prefs, we can use the struct value defaults for them
	 * !!Call this method upon initial startup of application, in other words, in OnEnable() or wherever there is a singleton instance of setting
	 */
	public void  ResetPrefs() 
	{
    // Resets the saved vsync level only; QualitySettings.vSyncCount is not changed here.
    Debug.Log("prefs reset");
    m_savedVsyncLevel = 0;
	  // Set our gloabl vars with defaults, we can tie these in with PlayerPrefs if we need
	  //setting in question here just becomes a property of the !!global SavedSettings SINGLETON
	  SetToDefaultSettings();
		DefaultPlayerSavedData();
	}

  protected void OnDestroy() {
    PPPlayerPrefs.singleton.d_PlayerPrefsLoaded -= OnPrefsLoaded;
  }

  protected void OnPrefsLoaded() {
    LoadSettings(); 
  }
	
	/**
	* Resets game options values to all defaults
	*/
	
	//this works as expected out of the box for a new player!
	//super nifty!
	public void SetToDefaultSettings() 
	{
    // The language default comes from detection rather than an Inspector field.
    mv_currentLanguage = PPStrings.DetectLanguage();
		//now passing defaults along
		m_tutorialTextOn = m_defaultTutorialTextOn;
		m_musicOn = m_defaultMusicOn;
    // The master volume goes to MusicManager rather than into m_masterVolume.
    m_musicManager.SetMasterVolume(m_defaultMasterVolume);
		m_musicVolume = m_defaultMusicVolume;
		m_conversationVolume = m_defaultConversationVolume;
		m_sfxVolume = m_defaultSFXVolume;
		m_paVolume = m_defaultPAVolume;
		m_subtitlesOn = m_defaultSubtitlesOn;
		m_doAutoZoom = m_defaultAutoZoomOn;
		m_orientToMouseMovementOn = m_defaultMouseMovementOn;
		// This option has no Inspector default and always resets to false.
		m_traditionalViewAndSprintButtons = false;
        m_orientToMouseMovementTankOn = m_defaultMouseTankMovementOn;
        // With the mouse control option disabled, the tank-style mouse movement is forced off,
        // whatever its Inspector default.
        if(m_debugCheats.m_disableMouseControlOption) {
				  m_orientToMouseMovementTankOn = false;
        }
		m_tobiiOn = m_defaultTobiiOn;
		// The sub-options reset to true even when m_tobiiOn comes out false, so they are ready if
		// the main flag is switched on.
		m_tobiiAiming = true;
		m_tobiiCeilings = true;
		m_tobiiCleanUI = true;
		m_tobiiLookAround = true;
		m_tobiiSightCones = true;
		m_tobiiUseableGlow = true;
		m_tobiiTutorialOn = true;
	}

	public void DefaultPlayerSavedData()
	{
		m_lastPlayedScenario = eNarrativeScenario.Count;
		// Fresh arrays replace any loaded ones, so an array of a different stored length is
		// discarded here.
		m_scenarioFinished = new bool[(int)eNarrativeScenario.Count];
		for(int i = 0; i < m_scenarioFinished.Length; i++) 
		{
			m_scenarioFinished[i] = false;
		}
    // Both arrays share one length, keeping the title and difficulty entries aligned by index.
    m_endingChapterTitleAchieved = new bool[MoralitySystem.staticEndingChapterTitleCount];
    m_endingChapterTitleAchievedMaxDifficulty = new eDifficultyLevels[MoralitySystem.staticEndingChapterTitleCount];
    for(int i = 0; i < MoralitySystem.staticEndingChapterTitleCount ; i++) {
      m_endingChapterTitleAchieved[i] = false;
      m_endingChapterTitleAchievedMaxDifficulty[i] = eDifficultyLevels.Easy;
    }

		m_endingsAchievedCount = 0;

		mv_takedownCount = 0;
		mv_rocksDistractionCount = 0;
		mv_stickUpSearchCount = 0;
		mv_gotCapturedCount = 0;
		mv_hidBodyCount = 0;
		mv_alarmSetOffs = 0;
		mv_gamesStarted = 0;

		m_loadGameWarningDisplayed = false;
		// -1 is the reset value; GetPrefValues uses 0 when the key is missing.
		m_savedGameAvailableID = -1;
		m_completedTutorialSection = false;
		m_lastLevelStartNoteShown = -1;

		//use this as the template minus the booleans declared here for the player's inventory
		//that way, in case we need to set the total number unlocked to zero, to hide them from the game, 
		//we can reinit from there while resetting game
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		PlayerInventory playerInventory = player.GetComponent<PlayerInventory>();
		mv_inventoryPlayerSelectablesUnlocked = new bool[playerInventory.m_playerChosenInventorySets.Length]; //set size to number of playerselects
		//initialize to false no matter what!
		for(int i = 0; i < playerInventory.m_playerChosenInventorySets.Length; i++) {
			mv_inventoryPlayerSelectablesUnlocked[i] = false;
		}

		// Both arrays must be allocated before InitTutorialTextReminders, which indexes them.
		mv_tutorialBlockCompleted = new bool[(int)eTutorialTextBlocks.Count];
		m_tutorialCompleted = new bool[(int)eTutorialTextSet.Count];
		InitTutorialTextReminders();
	}
	
	/// <summary>
	/// Scans the whole array with no early exit and returns true if at least one ending title flag
	/// is set; an empty array gives false.
	/// </summary>
	public bool AnyEndingAchieved()
	{
		bool returnValue = false;
  
			for(int j = 0; j < m_endingChapterTitleAchieved.Length; j++) 
			{
				if(m_endingChapterTitleAchieved[j]) 
				{
					returnValue = true;
				}
			}
   
		return returnValue;
	}

	/// <summary>
	/// Resets the in-memory progress and erases the current save game, but does not call
	/// SaveSettings, so the stored prefs keep the old progress until the next save.
	/// </summary>
	public void ErasePlayerSavedData()
	{
		//reinit the default saved data for the player.
		DefaultPlayerSavedData();
		SaveLoad saveLoad = SaveLoad.singleton;
		saveLoad.EraseCurrentSaveGame(false);
	}

	/// <summary>
	/// Loops up to the enum counts, not the array lengths, so both arrays must hold at least that
	/// many entries.
	/// </summary>
	public void InitTutorialTextReminders()
	{
		for(int i = 0; i < (int)eTutorialTextSet.Count; i++)
		{
			m_tutorialCompleted[i] = false;
		}
   
    for(int i = 0; i < (int)eTutorialTextBlocks.Count; i++)
    {
      mv_tutorialBlockCompleted[i] = false;
    }
	}

	/// <summary>
	/// Writes every setting into PPPlayerPrefs without flushing; SaveSettings calls Save afterward.
	/// Bools are stored as 1 or 0, and enums as their int values.
	/// </summary>
	protected void SetPrefValues() 
	{
		// The version stamp comes first and is always the current build value, so the next
		// GetPrefValues runs every version block.
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_settingsVersionNumberString, SavedSettings.m_currentBuildSettingsVersion);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_tutorialTextOnString, m_tutorialTextOn ? 1 : 0);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_autoZoomOnString, m_doAutoZoom ? 1 : 0);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_mouseMovementOnString, m_orientToMouseMovementOn ? 1 : 0);
    PPPlayerPrefs.singleton.SetInt(SavedSettings.m_mouseMovementTankOnString, m_orientToMouseMovementTankOn ? 1 : 0);
    PPPlayerPrefs.singleton.SetInt(SavedSettings.m_traditionalViewAndSprintButtonsString, m_traditionalViewAndSprintButtons ? 1 : 0);
    PPPlayerPrefs.singleton.SetInt(SavedSettings.m_subtitlesOnString, m_subtitlesOn ? 1 : 0);

		PPPlayerPrefs.singleton.SetFloat(SavedSettings.m_masterVolumeString, m_masterVolume);
		PPPlayerPrefs.singleton.SetFloat(SavedSettings.m_sfxVolumeString, m_sfxVolume);
		PPPlayerPrefs.singleton.SetFloat(SavedSettings.m_conversationVolumeString, m_conversationVolume);
		PPPlayerPrefs.singleton.SetFloat(SavedSettings.m_paVolumeString, m_paVolume);
		PPPlayerPrefs.singleton.SetFloat(SavedSettings.m_musicVolumeString, m_musicVolume);

		// These two values come from DebugCheats, so they persist across sessions along with the
		// player settings.
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_spawnSetUsedLastTimeString, m_debugCheats.m_spawnSetUsedLastTime);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_npcObjectiveLastTimeString, (int)m_debugCheats.m_npcObjectiveLastTime);

    PPPlayerPrefs.singleton.SetInt(SavedSettings.m_vsyncSettingString, m_savedVsyncLevel);

		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_tobiiOnString, m_tobiiOn ? 1 : 0 );
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_tobiiAimingString, m_tobiiAiming ? 1 : 0);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_tobiiCeilingsString, m_tobiiCeilings ? 1 : 0);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_tobiiCleanUIString, m_tobiiCleanUI ? 1 : 0);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_tobiiLookAroundString, m_tobiiLookAround ? 1 : 0);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_tobiiSightConesString, m_tobiiSightCones ? 1 : 0);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_tobiiUseableGlowString, m_tobiiUseableGlow ? 1 : 0);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_tobiiTutorialOnString, m_tobiiTutorialOn ? 1 : 0);

		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_lastPlayedScenarioString, (int)m_lastPlayedScenario);
		PPPlayerPrefs.singleton.SetArray<bool>(SavedSettings.m_scenarioFinishedString, m_scenarioFinished);
		PPPlayerPrefs.singleton.SetArray<bool>(SavedSettings.m_chapterTitleAchievedString, m_endingChapterTitleAchieved);
		// The difficulty array is stored through the generic SetArray, just like the bool arrays.
		PPPlayerPrefs.singleton.SetArray<eDifficultyLevels>(SavedSettings.m_chapterTitleAchievedMaxDifficultyString, m_endingChapterTitleAchievedMaxDifficulty);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_completedTutorialSectionString, (m_completedTutorialSection) ? 1 : 0);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_lastLevelStartNoteShownString, m_lastLevelStartNoteShown);
		PPPlayerPrefs.singleton.SetArray<bool>(SavedSettings.m_tutorialCompletedString, m_tutorialCompleted);
    PPPlayerPrefs.singleton.SetArray<bool>(SavedSettings.m_tutorialBlockCompletedString, mv_tutorialBlockCompleted);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_loadGameWarningDisplayedString, (m_loadGameWarningDisplayed) ? 1 : 0);
		PPPlayerPrefs.singleton.SetArray<bool>(SavedSettings.m_inventoryPlayerSelectablesUnlockedString, mv_inventoryPlayerSelectablesUnlocked);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_savedGameAvailableString, m_savedGameAvailableID);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_endingsAchievedCountString, m_endingsAchievedCount);
		
		//statistics
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_takedownCountString, mv_takedownCount);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_rockDistractionCountString, mv_rocksDistractionCount);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_stickUpSearchCountString, mv_stickUpSearchCount);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_gotCapturedCountString, mv_gotCapturedCount);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_hidBodyCountString, mv_hidBodyCount);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_alarmSetOffsString, mv_alarmSetOffs);
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_gamesStartedString, mv_gamesStarted);

		// The language is stored as its int value and cast back to eLanguages on load.
		PPPlayerPrefs.singleton.SetInt(SavedSettings.m_currentLanguageString, (int)mv_currentLanguage);
		PPPlayerPrefs.singleton.SetString(SavedSettings.m_bindingsString, mv_bindingsSaveData);
	}

  /// <summary>
  /// Accepts only 0, 1 or 2, the Unity vSyncCount values for off, every vertical blank and every
  /// second one. Example: SetVsync(3) logs an error and changes neither QualitySettings nor
  /// m_savedVsyncLevel.
  /// </summary>
  public void SetVsync(int vsyncLevel) {
    if(vsyncLevel >= 0 && vsyncLevel <= 2) {
      QualitySettings.vSyncCount = vsyncLevel;
      m_savedVsyncLevel = vsyncLevel;
    } else { Debug.LogError("Vsync value out of range! " + vsyncLevel); }
  }
	
	// private accessor used when we load settings (applies for native PC apps)
	// and because this uses the native PlayerPrefs API for loading prefs, the prefs keys used to store out global settings
	// need to be stateful (static) and constant
	protected void GetPrefValues() 
	{
		// A missing version key reads as 0, so no block runs and every field keeps the defaults
		// set in Awake. Otherwise each block reads the keys added at that version; any key still
		// missing inside a block comes back as 0, 0.0f, false or empty.
		int lastSavedSettingsBuildVersion = PPPlayerPrefs.singleton.GetInt(SavedSettings.m_settingsVersionNumberString, 0);
		if(lastSavedSettingsBuildVersion >= 1) {
			m_tutorialTextOn = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_tutorialTextOnString, 0) == 1 ? true : false);
      // With no stored value this sets the master volume to 0.0f, not to m_defaultMasterVolume.
      m_musicManager.SetMasterVolume(PPPlayerPrefs.singleton.GetFloat(SavedSettings.m_masterVolumeString, 0.0f));
		}
		if(lastSavedSettingsBuildVersion >= 3) {
			m_lastPlayedScenario = (eNarrativeScenario)PPPlayerPrefs.singleton.GetInt(SavedSettings.m_lastPlayedScenarioString, 0);
			// The loaded array replaces the default one, so its length is whatever was stored.
			m_scenarioFinished = PPPlayerPrefs.singleton.GetArray<bool>(SavedSettings.m_scenarioFinishedString);
		}
		if(lastSavedSettingsBuildVersion >= 4) {
			m_completedTutorialSection = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_completedTutorialSectionString, 0) == 1 ? true : false);
		}
		if(lastSavedSettingsBuildVersion >= 5) {
			m_tobiiOn = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_tobiiOnString, 0) == 1 ? true : false);
		}

		if(lastSavedSettingsBuildVersion >= 6) {
			m_tutorialCompleted = PPPlayerPrefs.singleton.GetArray<bool>(SavedSettings.m_tutorialCompletedString);
		}
		if(lastSavedSettingsBuildVersion >= 7) {
			//new chapter title earned
			m_endingChapterTitleAchieved = PPPlayerPrefs.singleton.GetArray<bool>(SavedSettings.m_chapterTitleAchievedString);
		}
		if(lastSavedSettingsBuildVersion >= 8) {
			//Outfit unlocked so player can use for outfit picks in new chapters 
			mv_inventoryPlayerSelectablesUnlocked = PPPlayerPrefs.singleton.GetArray<bool>(SavedSettings.m_inventoryPlayerSelectablesUnlockedString);
		}
		if(lastSavedSettingsBuildVersion >= 9) {
			m_lastLevelStartNoteShown = PPPlayerPrefs.singleton.GetInt(SavedSettings.m_lastLevelStartNoteShownString, 0);
		}
		if(lastSavedSettingsBuildVersion >= 10) {
			m_tobiiAiming = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_tobiiAimingString, 0) == 1 ? true : false);
			m_tobiiCeilings = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_tobiiCeilingsString, 0) == 1 ? true : false);
			m_tobiiCleanUI = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_tobiiCleanUIString, 0) == 1 ? true : false);
			m_tobiiLookAround = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_tobiiLookAroundString, 0) == 1 ? true : false);
			m_tobiiSightCones = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_tobiiSightConesString, 0) == 1 ? true : false);
			m_tobiiUseableGlow = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_tobiiUseableGlowString, 0) == 1 ? true : false);
		}
		if(lastSavedSettingsBuildVersion >= 11) {
			mv_tutorialBlockCompleted = PPPlayerPrefs.singleton.GetArray<bool>(SavedSettings.m_tutorialBlockCompletedString);
		}
		if(lastSavedSettingsBuildVersion >= 12) {
			m_subtitlesOn = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_subtitlesOnString, 0) == 1 ? true : false);
			m_doAutoZoom = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_autoZoomOnString, 0) == 1 ? true : false);
		}
		if(lastSavedSettingsBuildVersion >= 14) {
			m_orientToMouseMovementOn = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_mouseMovementOnString, 0) == 1 ? true : false);
			m_orientToMouseMovementTankOn = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_mouseMovementTankOnString, 0) == 1 ? true : false);
		}
		if(lastSavedSettingsBuildVersion >= 15) {
			m_savedGameAvailableID = PPPlayerPrefs.singleton.GetInt(SavedSettings.m_savedGameAvailableString, 0);
		}
		if(lastSavedSettingsBuildVersion >= 16) {
			m_endingsAchievedCount = PPPlayerPrefs.singleton.GetInt(SavedSettings.m_endingsAchievedCountString, 0);
		}
		if(lastSavedSettingsBuildVersion >= 17) {
			mv_takedownCount = PPPlayerPrefs.singleton.GetInt(SavedSettings.m_takedownCountString, 0);
			mv_rocksDistractionCount = PPPlayerPrefs.singleton.GetInt(SavedSettings.m_rockDistractionCountString, 0);
			mv_stickUpSearchCount = PPPlayerPrefs.singleton.GetInt(SavedSettings.m_stickUpSearchCountString, 0);
			mv_gotCapturedCount = PPPlayerPrefs.singleton.GetInt(SavedSettings.m_gotCapturedCountString, 0);
			mv_hidBodyCount = PPPlayerPrefs.singleton.GetInt(SavedSettings.m_hidBodyCountString, 0);
		}
		if(lastSavedSettingsBuildVersion >= 18) {
			mv_alarmSetOffs = PPPlayerPrefs.singleton.GetInt(SavedSettings.m_alarmSetOffsString, 0);
			mv_gamesStarted = PPPlayerPrefs.singleton.GetInt(SavedSettings.m_gamesStartedString, 0);
		}
		if(lastSavedSettingsBuildVersion >= 19) {
			// ChangeLanguage both applies the language and records it in mv_currentLanguage.
			eLanguages language = (eLanguages)PPPlayerPrefs.singleton.GetInt(SavedSettings.m_currentLanguageString, 0);
			ChangeLanguage(language);
		}
		if(lastSavedSettingsBuildVersion >= 20) {
			m_traditionalViewAndSprintButtons = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_traditionalViewAndSprintButtonsString, 0) == 1 ? true : false);
		}
		if(lastSavedSettingsBuildVersion >= 21) {
			m_endingChapterTitleAchievedMaxDifficulty = PPPlayerPrefs.singleton.GetArray<eDifficultyLevels>(SavedSettings.m_chapterTitleAchievedMaxDifficultyString);
			m_loadGameWarningDisplayed = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_loadGameWarningDisplayedString, 0) == 1 ? true : false);
		}
		if(lastSavedSettingsBuildVersion >= 22) {
			m_tobiiTutorialOn = (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_tobiiTutorialOnString, 0) == 1 ? true : false);
		}
		if(lastSavedSettingsBuildVersion >= 23) {
			// An empty result means no bindings were stored, so the current bindings are kept.
			mv_bindingsSaveData = PPPlayerPrefs.singleton.GetString(SavedSettings.m_bindingsString, String.Empty);
			if(mv_bindingsSaveData != String.Empty) {
				RestoreBindings();
			} else {
				Debug.Log("Bindings string is empty quote!  This is OK if the controls screen has never been visisted since settings were last reset.");
			}
		}
		if(lastSavedSettingsBuildVersion >= 24) {
			// Needs a CentralSystems-tagged object with CentralManager and AlarmSystem. These
			// volumes go through those components, not into the volume fields of this class.
			CentralManager centralManager = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<CentralManager>();
			centralManager.SetMusicVolume(PPPlayerPrefs.singleton.GetFloat(SavedSettings.m_musicVolumeString, 0.0f));
			centralManager.SetSFXVolume(PPPlayerPrefs.singleton.GetFloat(SavedSettings.m_sfxVolumeString, 0.0f));
			centralManager.SetConversationVolume(PPPlayerPrefs.singleton.GetFloat(SavedSettings.m_conversationVolumeString, 0.0f));
			AlarmSystem alarmSystem = centralManager.GetComponent<AlarmSystem>();
			alarmSystem.SetPAVoicesVolume(PPPlayerPrefs.singleton.GetFloat(SavedSettings.m_paVolumeString, 0.0f));
		}
		if(lastSavedSettingsBuildVersion >= 25) {
			// These two values are restored onto DebugCheats, mirroring SetPrefValues.
			m_debugCheats.m_spawnSetUsedLastTime = PPPlayerPrefs.singleton.GetInt(SavedSettings.m_spawnSetUsedLastTimeString, 0);
			m_debugCheats.m_npcObjectiveLastTime = (NPCName)PPPlayerPrefs.singleton.GetInt(SavedSettings.m_npcObjectiveLastTimeString, 0);
		}
    if(lastSavedSettingsBuildVersion >= 26) {
      // Passed through SetVsync, so a stored value outside 0 to 2 is logged and ignored.
      SetVsync(PPPlayerPrefs.singleton.GetInt(SavedSettings.m_vsyncSettingString, 0));
    }

    // Applied after every version block, so this override wins over any loaded value for
    // m_orientToMouseMovementOn.
    if(m_debugCheats.m_disableMouseControlOption) {
			m_orientToMouseMovementOn = true;
    }
	}

  /// <summary>
  /// If no CentralSystems object exists, the language is only recorded, not applied to PPStrings.
  /// </summary>
  private void ChangeLanguage(eLanguages languageToSet) {
    GameObject obj = GameObject.FindGameObjectWithTag("CentralSystems");
    if(obj != null) {
      PPStrings pPStrings = obj.GetComponent<PPStrings>();
      pPStrings.SetLocalizationLanguage(languageToSet, false);
    }
    mv_currentLanguage = languageToSet;
  }

  /// <summary>
  /// Does nothing when the action set is null or no bindings string is held, so it can be called
  /// before the controls have ever been saved.
  /// </summary>
  public void RestoreBindings() {
    GameInput gameInput = GameInput.GetGameInput();
		if(gameInput.m_actionSet != null && mv_bindingsSaveData != String.Empty) {
			gameInput.m_actionSet.Load(mv_bindingsSaveData);
		}
  }	
	
	//debug method to list values of prefs
	protected void DebugPrefValues() 
	{
		Debug.Log("SAVED SETTINGS VERSION = " + PPPlayerPrefs.singleton.GetInt(SavedSettings.m_settingsVersionNumberString, 0));
		Debug.Log("m_tutorialTextOn = " + (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_tutorialTextOnString, 0) == 1 ? true : false));
		Debug.Log("m_masterVolume = " + PPPlayerPrefs.singleton.GetFloat(SavedSettings.m_masterVolumeString, 0.0f));
		Debug.Log("m_tobiicOn = " + (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_tobiiOnString, 0) == 1 ? true : false));

		Debug.Log("m_lastPlayedScenario = " + PPPlayerPrefs.singleton.GetInt(SavedSettings.m_lastPlayedScenarioString, 0));
		Debug.Log("m_completedTutorialSection = " + (PPPlayerPrefs.singleton.GetInt(SavedSettings.m_completedTutorialSectionString, 0) == 1 ? true : false));
		
		Debug.Log("Not printing everything!  RR3 stopped updating this.");
	}
	
	//Call this method to save these settings.
	//!!This should be called for a new player, or after a new game is started to 'reset' all players' settings to the default!!
	//meaning once a player has seen/completed the tutorial, it will not show again on subsequent playthroughs/new games...
	//no danger of a rescarcity scenario due to centralized nature of the saving, as order of calling does not matter
	public void SaveSettings()
	{
		// SetPrefValues must run before Save, or Save writes out the previous values.
		SetPrefValues();
		PPPlayerPrefs.singleton.Save();
	}
	
	/// <summary>
	/// Unsubscribes itself first, so each subscription runs this at most once before flushing
	/// prefs.
	/// </summary>
	protected void OnPrefsDeleted() {
		SaveLoad.singleton.d_DeleteCorruptPrefsSucceeded -= OnPrefsDeleted;
		PPPlayerPrefs.singleton.Save();
	}
	/**
	* And to pull the data back in upon loading our saved settings again
	*/
	public void LoadSettings()
	{
		// Reached through OnPrefsLoaded once PPPlayerPrefs has finished loading.
		GetPrefValues();
	}
	/**
	 * Call when finished all the tutorial info!
	 */
	public void SetTutorialSectionCompleted() 
	{
		// Also turns off m_tobiiTutorialOn, and saves at once so the completion persists even if
		// the session ends before another save.
		m_completedTutorialSection = true;
		m_tobiiTutorialOn = false;
		SaveSettings();  //save state to user settings that player has completed the tutorial at least once in any game, thus suppressing no need to show it at all to player ever again
	}
	
 
    #region IAchievementPlatform Passthrus
    /// <summary>
    /// Forwards the index with a fixed 100.0f value to the platform.
    /// </summary>
    public void AwardAchievement(int iAchIndex)
  {
    if(m_achievementPlatform != null)
    {
      m_achievementPlatform.AwardAchievement(iAchIndex, 100.0f);
    }
    else
    {
      Debug.LogError("Achievement award attempted but achievement platform was null.");
    }
  }


  /// <summary>
  /// Creates a SteamAchievementPlatform and initializes it; Awake calls this once, before
  /// ResetPrefs.
  /// </summary>
  private void SetupAchievementPlatform() {
    m_achievementPlatform = new SteamAchievementPlatform();
    if(m_achievementPlatform != null) {
      m_achievementPlatform.Initialize();
    }
  }
  #endregion

  
}

/// <summary>
/// Save data stores scene references as integer IDs; these helpers map them back through
/// UniqueSaveIDManager, and -1 stands for no reference.
/// </summary>
public static class Serialization {
  /// <summary>
  /// A -1 ID or an ID with no object both leave default(T); otherwise the result is
  /// GetComponent&lt;T&gt; on the found object. The log message shows the variable's value from
  /// before the overwrite.
  /// </summary>
  public static void RestoreVariableFromID<T>(int saveID, ref T variableToRestore) {
    if(saveID == -1) {
      variableToRestore = default(T);
    } else {
      GameObject gameObject = UniqueSaveIDManager.GetGameObjectByID(saveID);

      if(gameObject == null) {
        Debug.Log("Serialization.SetComponentVariableFromID: Error, could not restore player's variable " + variableToRestore + " from the stored ID: " + saveID);
        variableToRestore = default(T);
      } else {
        T componentFound = gameObject.GetComponent<T>();
        variableToRestore = componentFound;
      }
    }
  }

  /// <summary>
  /// Same lookup as RestoreVariableFromID but returns the GameObject itself; both -1 and an unknown
  /// ID give null.
  /// </summary>
  public static void RestoreGameObjectFromID(int saveID, ref GameObject variableToRestore) {
    if(saveID == -1) {
      variableToRestore = null;
    } else {
      GameObject restoredObject = UniqueSaveIDManager.GetGameObjectByID(saveID);
      if(restoredObject == null) {
        Debug.Log("PlayerCore.RestoreFromSave: Error, could not restore player's variable " + variableToRestore + " from the stored ID: " + saveID);
        variableToRestore = null;
      } else {
        variableToRestore = restoredObject;
      }
    }
  }

  /// <summary>
  /// Returns null after logging an error when there is no CentralSystems-tagged object or it lacks
  /// the component, so callers must check the result.
  /// </summary>
  public static UniqueSaveIDManager GetUniqueSaveIDManager() {
    UniqueSaveIDManager uniqueIDManager = null;
    GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
    if(centralSystems != null) {
      uniqueIDManager = centralSystems.GetComponent<UniqueSaveIDManager>();
    } else {
      Debug.LogError("SaveLoadController.GetUniqueSaveIDManager: Error, no GameObject found with the 'CentralSystems' tag.");
      return null;
    }
    if(uniqueIDManager == null) {
      Debug.LogError("UniqueSaveIDEditor.GetUniqueSaveIDManager: Error, there is no UniqueSaveIDManager component attached to the CentralSystems GameObject in the scene!");
      return null;
    }

    return uniqueIDManager;
  }
  /// <summary>
  /// Extension method that calls function on gameObj first and then recurses into each child in
  /// index order, which is a depth-first preorder walk. Example: A with children B (child D) and C
  /// gives A, B, D, C. childCount is read after function runs on gameObj.
  /// </summary>
  public static void WalkTransform(this GameObject gameObj, Action<GameObject> function) {
    function(gameObj);
    int childCount = gameObj.transform.childCount;
    for(int i = 0; i < childCount; ++i) {
      WalkTransform(gameObj.transform.GetChild(i).gameObject, function);
    }
  }
}
