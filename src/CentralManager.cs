/*
 * Coordinates one level's runtime: Awake wires references and subscribes to save/prefs events,
 * StartLevelParts starts the level systems in a fixed order, and the volume setters write
 * SavedSettings and then refresh the affected audio sources. Every audio level is derived in
 * GetAudioVolume as a base volume times the ratio of a saved setting to its default. World
 * positions become map fractions through quadrant anchors, each spanning from its own transform to
 * its m_lowerRightMarker. EndSceneUpdate drives capture, demo restart, death screen or scene
 * reload once the screen is black. Three flags round-trip through CentralManagerSaveData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CentralManager : MonoBehaviour, ISaveDataContainer
{
    //audio
    public AudioSource  m_ambientAudio;
    /// <summary>
    /// Inspector volume of the ambient source, read once before any scaling overwrites it; 0
    /// doubles as the "not read yet" marker.
    /// </summary>
    private float       m_ambientAudioBaseVolume = 0;
    public AudioSource  m_narrationVoiceOver;

    /// <summary>
    /// Seconds to fade from volume 1 to 0: Update subtracts 1/duration per second, so with 3.0 a
    /// volume of 0.6 drops under 0.01 after about 1.77 seconds.
    /// </summary>
    public  float       m_audioFadeDuration = 3.0f;

    /// <summary>
    /// True from PlayNarrationVoice until Update sees the clip end or StopNarrationVoice runs; it
    /// pairs each ConversationStartHandlePADialog with one ConversationEndHandlePADialog.
    /// </summary>
    private bool        m_narrationPlaying = false;

    //map system
    public  MapMarker   m_mapAnchorMain;
    /// <summary>
    /// Each quadrant anchor's transform marks its upper-left corner and its m_lowerRightMarker the
    /// opposite corner, as FindCurrentPlayerQuadrant tests.
    /// </summary>
    public  MapMarker   m_mapAnchorUpperLeftQuadrant;
    public  MapMarker   m_mapAnchorUpperRightQuadrant;
    public  MapMarker   m_mapAnchorLowerLeftQuadrant;
    public  MapMarker   m_mapAnchorLowerRightQuadrant;

    // references
    private AlarmSystem m_alarmSystem;
    private DebugCheats m_debugCheats;
    private MusicManager m_musicManager;
    private PPClock     m_clock;
    private SavedSettings m_savedSettings;

    /// <summary>
    /// Inspector volume of the narration source, kept as the base because PlayAudioOnSource
    /// overwrites source.volume.
    /// </summary>
    private float       m_narrationVolume;
    /// <summary>
    /// When true, Update fades the ambient loop out; here it changes only through RestoreFromSave.
    /// </summary>
    private bool   mv_fadeAudio        = false;
    [HideInInspector]
    public  bool   mv_levelScriptsGo   = false;
    [HideInInspector]
    public  bool   mv_destoryNPCsOffScreen = false;
    public  float       m_showDemoEndScreenDuration = 10.0f;
    /// <summary>
    /// Unscaled seconds spent on the demo end screen; it is saved and restored with the other two
    /// flags.
    /// </summary>
    private float       mv_showDemoEndScreenTimer = 0.0f;
    // references
    private MoralitySystem        m_moralitySystem;
    private DifficultyLevelManager m_difficultyManager;
    private GameObject m_player;
    private HUDManager m_hudManager;
    /// <summary>
    /// Filled by StartLevelParts; SetupFindableObjects iterates it, so that call needs
    /// StartLevelParts to have run first, since foreach over a null array throws.
    /// </summary>
    private GameObject[] m_spawnerObjectList;
    /// <summary>
    /// Set when a reload coroutine starts and cleared when the load finishes, so repeated calls
    /// from EndSceneUpdate start only one load.
    /// </summary>
    private bool m_sceneReloading = false;
    private UIController m_uiController;
    private SaveLoad m_saveLoad;

    /// <summary>
    /// Finds the GameController-tagged object and takes its settings, music and debug components,
    /// plus this object's AlarmSystem and the Player. m_debugCheats acts as the done flag, so the
    /// lookups run once, and the public setters can call this before Awake has.
    /// </summary>
    private void SetupCoreReferences()
    {
        if (m_debugCheats == null)
        {
            GameObject theGameController = GameObject.FindGameObjectWithTag("GameController");
            m_debugCheats = theGameController.GetComponent<DebugCheats>();
            m_savedSettings = theGameController.GetComponent<SavedSettings>();
            m_musicManager = theGameController.GetComponent<MusicManager>();
            m_alarmSystem = gameObject.GetComponent<AlarmSystem>(); // had to move it out of START because SetupDifficultyLevel(m_alarmSystem.m_minAlarmID); on MoralitySystem.cs was running before the Start()
            m_player = GameObject.FindGameObjectWithTag("Player");
        }
    }
	// Use this for initialization
	void Awake ()
    {
        // Core references come first because the SaveLoad and volume code below depends on
        // m_savedSettings and m_alarmSystem.
        SetupCoreReferences();
        mv_showDemoEndScreenTimer = 0.0f;
        m_hudManager = HUDManager.GetHudManager();
        m_moralitySystem = GetComponent<MoralitySystem>();
        m_difficultyManager = GetComponent<DifficultyLevelManager>();
        m_clock = GetComponent<PPClock>();
        m_uiController = GameObject.FindGameObjectWithTag("UISystem").GetComponentInChildren<UIController>();
        m_saveLoad = SaveLoad.singleton;
        // All four SaveLoad events are subscribed here; OnDestroy removes the corrupted-load and
        // corrupted-prefs handlers.
        m_saveLoad.d_SaveNoSpace += SaveLoad_OnSaveNoSpace;
        m_saveLoad.d_LoadCorrupted += SaveLoad_OnLoadCorrupted;
        m_saveLoad.d_PrefsCorrupted += SaveLoad_OnPrefsCorrupted;
        m_saveLoad.d_PrefsNoSpace += SaveLoad_OnPrefsNoSpace;

        // Captured before any playback so later scaling always starts from the authored level, not
        // an already scaled one.
        m_narrationVolume = m_narrationVoiceOver.volume;
    }

    private void Start()
    {
        if (m_ambientAudio != null)
        {
            // The base must be read before PlayAudioOnSource replaces the source volume with the
            // scaled one.
            SetupAmbientAudioBaseVolume();
            PlayAudioOnSource(m_ambientAudio, m_ambientAudioBaseVolume, eAudioType.SFX);
        }
    }

    private void SetupAmbientAudioBaseVolume()
    {
        // A source authored at volume 0 stays at 0 here, and the check simply repeats on each
        // call.
        if (m_ambientAudioBaseVolume == 0)
        {
            m_ambientAudioBaseVolume = m_ambientAudio.volume;
        }
    }

    private void SaveLoad_OnLoadCorrupted()
    {
    }

    private void DataCorruptionDialog_OKClicked()
    {
        // Reloads without the loading screen and resets the player's saved data.
        ReloadMainScene(false, true);
    }

    private void SaveLoad_OnSaveCorrupted()
    {
    }

    private void SaveLoad_OnSaveNoSpace()
    {
    }

    private void SaveLoad_OnPrefsCorrupted()
    {
        // The dialog's OK callback resets the prefs through PrefsCorruptionDialog_OKClicked.
        m_uiController.OpenMessageDialog("Your settings data is corrupted.", PrefsCorruptionDialog_OKClicked);
    }

    private void SaveLoad_OnPrefsNoSpace()
    {
    }

    private void SaveLoad_OnDeletePrefsSucceeded()
    {
        SetupCoreReferences();
        // Unsubscribes itself first so the reset runs once per subscription.
        m_saveLoad.d_DeleteCorruptPrefsSucceeded -= SaveLoad_OnDeletePrefsSucceeded;
        m_savedSettings.ResetPrefs();
    }

    private void PrefsCorruptionDialog_OKClicked()
    {
        SetupCoreReferences();
        m_savedSettings.ResetPrefs();
    }

    public void UpdateAmbientAudioVolume()
    {
        SetupAmbientAudioBaseVolume();
        // Recomputed from the stored base rather than the current volume, so repeated slider
        // changes do not compound.
        m_ambientAudio.volume = GetAudioVolume(m_ambientAudioBaseVolume, eAudioType.SFX);
    }

    public void SetMusicVolume(float musicVolume)
    {
        SetupCoreReferences();

        // The stored value feeds GetAudioVolume, so the PA voice and music sources are refreshed
        // right after it.
        m_savedSettings.m_musicVolume = musicVolume;

        m_alarmSystem.RefreshPAVoiceVolume();
        m_musicManager.SetMusicAudioSourceVolume();
    }

    public void SetConversationVolume(float volume)
    {
        SetupCoreReferences();

        // Nothing is refreshed here; the value takes effect the next time a conversation clip
        // plays through PlayAudioOnSource.
        m_savedSettings.m_conversationVolume = volume;
    }

    public void SetSFXVolume(float volume)
    {
        SetupCoreReferences();

        // The ambient loop and the alarm siren are refreshed at once; other SFX sources pick up
        // the value when next played.
        m_savedSettings.m_sfxVolume = volume;
        if (m_ambientAudio != null)
        {
            UpdateAmbientAudioVolume();
        }
        m_alarmSystem.UpdateSirenVolume();
    }

    // occurs every game loop
    void Update ()
    {
        // Fading runs only at normal speed, so a paused world (time scale 0) holds the ambient
        // volume where it is.
        if (m_ambientAudio != null && m_ambientAudio.isPlaying && (m_clock.timeScale == 1.0f))
        {
            if (mv_fadeAudio)
            {
                // With a 3.0 s duration and a 0.02 s frame, 0.0067 is subtracted this frame.
                float decrementAmount = (1.0f/m_audioFadeDuration) * m_clock.deltaTime;
                m_ambientAudio.volume = m_ambientAudio.volume - decrementAmount;

                // check that it's virtually off.
                if (m_ambientAudio.volume < 0.01f)
                {
                    // A linear decrement never lands exactly on zero, so the source stops once it
                    // is below 0.01.
                    m_ambientAudio.Stop();
                }
            }
        }

        // Handle the narration coming to an end
        if (m_narrationPlaying && (m_narrationVoiceOver.isPlaying == false))
        {
            HandleNarrationStopped();
        }
    }
    private void OnDestroy()
    {
        // Removes two of the handlers Awake added to the SaveLoad singleton.
        if (m_saveLoad != null)
        {
            m_saveLoad.d_LoadCorrupted -= SaveLoad_OnLoadCorrupted;
            m_saveLoad.d_PrefsCorrupted -= SaveLoad_OnPrefsCorrupted;
        }
    }

    public void StopAmbientAudio()
    {
        if (m_ambientAudio != null)
        {
            m_ambientAudio.Stop();
        }
    }

    private void HandleNarrationStopped()
    {
        // The alarm system is told the conversation ended before the flag clears, mirroring the
        // start call in PlayNarrationVoice.
        m_alarmSystem.ConversationEndHandlePADialog();
        m_narrationPlaying = false;
    }

    /// <summary>
    /// Starts a clip when nothing is narrating or a different clip is requested; the same clip
    /// while it is still playing is ignored, so it doesn't restart.
    /// </summary>
    public void PlayNarrationVoice(AudioClip clipToPlay)
    {
        // the duplicate request can happen because the script where this is called a few times before finishing
        if ((m_narrationPlaying == false) || (clipToPlay != m_narrationVoiceOver.clip))
        {
            m_alarmSystem.ConversationStartHandlePADialog();
            m_narrationPlaying = true;

            m_narrationVoiceOver.clip = clipToPlay;
            // Narration is scaled by the conversation setting against the base captured in Awake.
            PlayAudioOnSource(m_narrationVoiceOver, m_narrationVolume, eAudioType.Conversation);
        }
    }

    // the PPwater script can stop this
    public void StopNarrationVoice()
    {
        if (m_narrationPlaying)
        {
            m_narrationVoiceOver.Stop();
            HandleNarrationStopped();
        }
    }
    
    // runs end of Start on DGManager so that we can still check m_firstRunDone on the DGManager
    public void StartLevelParts()
    {
        RandomPP.PrintRandCount();

        LevelSpawnController levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<LevelSpawnController>();

        // -1 marks that no saved game is available to load.
        m_savedSettings.m_savedGameAvailableID = -1; // once we start a new game - we can't load that old save.

        levelSpawnController.DoPlayerNPCSpawning();

        m_musicManager.StartMusic();

        BTVoiceManager voiceManager = GetComponent<BTVoiceManager>();
        voiceManager.EnablePAVoice();

        // start everything going
        mv_levelScriptsGo = true;

        // Start the ambient audio loop if there is one
        if (m_ambientAudio != null)
        {
            // Start may already have begun the loop; this avoids restarting it from the beginning.
            if (m_ambientAudio.isPlaying == false)
            {
                PlayAudioOnSource(m_ambientAudio, m_ambientAudioBaseVolume, eAudioType.SFX);
            }
        }

        m_hudManager.GameStartShowHUD();


        // must be before player setup
        m_difficultyManager.SetupDifficultyLevelParts();

        PlayerCharSetup playerSetup = m_player.GetComponent<PlayerCharSetup>();
        playerSetup.SetupPlayerCharacter();

        // have to do the morality as the last element here because it needs stuff done by other items, on morality scenarios
        m_moralitySystem.HandleMoralityObjects();
        // Marks the scenario as played and stamps its start time only after the morality objects
        // are handled.
        m_moralitySystem.RecordCurrentScenarioAsPlayed();
        m_moralitySystem.SetStartTime();

        // setup any checkpoints on findable objects, must occur after the NPC's have been created as the NPCs register against the findable objects in Awake
        GameObject[] objList = GameObject.FindGameObjectsWithTag("UsableObject");
        // Only UsableObject-tagged objects with a SearchTrunk get initialised; others are skipped.
        foreach (GameObject obj in objList)
        {
            SearchTrunk searchTrunk = obj.GetComponent<SearchTrunk>();
            if (searchTrunk != null)
            {
                searchTrunk.DoLevelInitStuff();
            }
        }

        // set the default state of enemies
        objList = GameObject.FindGameObjectsWithTag("Enemy");
        // Same pass for Enemy-tagged objects carrying SearchBody.
        foreach (GameObject obj in objList)
        {
            SearchBody searchBody = obj.GetComponent<SearchBody>();
            if (searchBody != null)
            {
                searchBody.DoLevelInitStuff();
            }
        }

        // get once, used at multiple points
        m_spawnerObjectList = GameObject.FindGameObjectsWithTag("Spawner");
        // false selects the first-stage spawners; a later call with true adds the second-stage
        // inventory.
        SetupFindableObjects(false); // must occur AFTER level init stuff for the search trunk/items has happened
    }

    /// <summary>
    /// Scales a base volume by setting/default for the given channel, e.g. SFX setting 0.5, default
    /// 1.0, base 0.8 gives 0.4. A type outside the four cases yields 0, silencing the source.
    /// </summary>
    public float GetAudioVolume(float baseVolume, eAudioType theType)
    {
        float newVolume = 0f;

        switch(theType)
        {
            case eAudioType.Conversation:
                { newVolume = m_savedSettings.m_conversationVolume / m_savedSettings.m_defaultConversationVolume; }break;
            case eAudioType.SFX:
                { newVolume = m_savedSettings.m_sfxVolume / m_savedSettings.m_defaultSFXVolume; }break;
            case eAudioType.Music:
                { newVolume = m_savedSettings.m_musicVolume / m_savedSettings.m_defaultMusicVolume; }break;
            case eAudioType.PAVoice:
                { newVolume = m_savedSettings.m_paVolume / m_savedSettings.m_defaultPAVolume; }break;
        }

        return (newVolume * baseVolume);
    }

    public void PlayAudioOnSource(AudioSource source, float baseVolume, eAudioType theType)
    {
        // The volume is set before Play so the clip never starts at the old level.
        source.volume = GetAudioVolume(baseVolume, theType);
        source.Play();
    }

    public void SetupFindableObjects(bool doSecondStageInventory)
    {
        foreach (GameObject spawner in m_spawnerObjectList)
        {
            if (spawner != null)
            {
                FindableObjects findableObjects = spawner.GetComponent<FindableObjects>();

                // Only spawners whose stage flag equals the requested stage add their items, so
                // each stage's items are added by its own call.
                if ((findableObjects != null) && (findableObjects.m_secondStageInventory == doSecondStageInventory))
                {
                    findableObjects.DoAllAddItems();
                }
            }
        }
    }

    public void PauseGameWorld()
    {
        // Time scale 0 also stops Update's ambient fade, which requires a scale of exactly 1.
        m_clock.SetTimeScale(0.0f);

        if (m_player != null)
        {
            PlayerCore scriptPlayer = m_player.GetComponent<PlayerCore>();
            if (scriptPlayer != null)
            {
                // Footsteps are stopped explicitly because pausing the clock does not silence a
                // playing footstep sound.
                scriptPlayer.StopFootstepsSound();
            }
        }
    }
    public void UnpauseGameWorld()
    {
        m_clock.SetTimeScale(1.0f);

        // After the scale returns to 1 this sets the fixed step to 0.02 s.
        m_clock.SetFixedDeltaTime(0.02f * m_clock.timeScale); // 0.2 is safe for the de-capping of the time scale
    }

    private MapMarker GetAnchorFromQuadrant(eMapQuadrants quadrantToUse)
    {
        MapMarker temp;
        // None and any unnamed value fall to the main map anchor.
        switch(quadrantToUse)
        {
            case eMapQuadrants.UpperLeft:
                { temp = m_mapAnchorUpperLeftQuadrant; }break;
            case eMapQuadrants.UpperRight:
                { temp = m_mapAnchorUpperRightQuadrant; }break;
            case eMapQuadrants.LowerLeft:
                { temp = m_mapAnchorLowerLeftQuadrant; }break;
            case eMapQuadrants.LowerRight:
                { temp = m_mapAnchorLowerRightQuadrant; }break;
            default:
                { temp = m_mapAnchorMain; }break;
        }
        return temp;
    }

    public eMapQuadrants FindCurrentPlayerQuadrant()
    {
        MapMarker tempAnchor;
        Vector3 playerWorldPosition = m_player.transform.position;

        eMapQuadrants retVal = eMapQuadrants.None;
        float shortestDistance = -1;
        // Tests the values 1 to 4 cast to eMapQuadrants; a value not named in
        // GetAnchorFromQuadrant would test the main anchor.
        for (int i = 1; i <= 4; i++)
        {
            tempAnchor = GetAnchorFromQuadrant((eMapQuadrants)i);
            // Inside means x lies between the anchor's x and the lower-right x, and z lies between
            // the lower-right z and the anchor's z, since z decreases downward on the map.
            if (tempAnchor.transform.position.x < playerWorldPosition.x)
            {
                if (tempAnchor.transform.position.z > playerWorldPosition.z)
                {
                    if (tempAnchor.m_lowerRightMarker.transform.position.x > playerWorldPosition.x)
                    {
                        if (tempAnchor.m_lowerRightMarker.transform.position.z < playerWorldPosition.z)
                        {
                            // we're in this quadrant.
                            Vector3 middlePoint =tempAnchor.MapSectionCenter();
                            Vector3 distanceVec = playerWorldPosition - middlePoint;
                            // Height is zeroed so only the horizontal distance to the section
                            // centre counts.
                            distanceVec[1] = 0.0f;
                            float thisDistance = distanceVec.sqrMagnitude;
                            // -1 means no match yet; where quadrants overlap, the nearest centre
                            // wins, and a player in none returns None.
                            if ((shortestDistance == -1) || (thisDistance < shortestDistance))
                            {
                                retVal = (eMapQuadrants)i;
                                shortestDistance = thisDistance;
                            }
                        }
                    }
                }
            }
        }
        
        return retVal;
    }

    // this uses a corner trick to get the overall highlight as we only actually have two textures in game - but the
    // map is 4 textures (so i'm using the logic flip to use the same 1-2 textures in multiple ways to create 4.
    public void GetMainMapHighlightPercentage(eMapQuadrants quadrantToUse, out float horizontalPercentage, out float verticalPercentage)
    {
        MapMarker theMap = GetAnchorFromQuadrant(quadrantToUse);

        horizontalPercentage = 0.0f;
        verticalPercentage = 0.0f;

        if ((theMap != null) && (theMap.m_lowerRightMarker != null))
        {
            Vector3 worldPositionToMark = new Vector3();
            // Midpoint of the quadrant's two corners, i.e. its centre.
            worldPositionToMark = (theMap.transform.position  + theMap.m_lowerRightMarker.transform.position)  / 2;

            // Fraction of the main map's width and height, e.g. main x from 0 to 100 and a centre
            // at 25 gives 0.25.
            horizontalPercentage = (worldPositionToMark.x - m_mapAnchorMain.transform.position.x) / (m_mapAnchorMain.m_lowerRightMarker.transform.position.x - m_mapAnchorMain.transform.position.x);
            verticalPercentage = (worldPositionToMark.z - m_mapAnchorMain.transform.position.z) / (m_mapAnchorMain.m_lowerRightMarker.transform.position.z - m_mapAnchorMain.transform.position.z);
        }
    }

    public void GetMapPercentages(MapPickup mapToUse, Vector3 worldPositionToMark, out float horizontalPercentage, out float verticalPercentage)
    {
        MapMarker anchor = null;

        anchor = GetAnchorFromQuadrant(mapToUse.m_myQuadrant);

        if ((anchor != null) && (anchor.m_lowerRightMarker != null))
        {

            // calculate where the object is on the map as a percentage
            horizontalPercentage = (worldPositionToMark.x - anchor.transform.position.x) / (anchor.m_lowerRightMarker.transform.position.x - anchor.transform.position.x);
            verticalPercentage = (worldPositionToMark.z - anchor.transform.position.z) / (anchor.m_lowerRightMarker.transform.position.z - anchor.transform.position.z);
        }
        else
        {
            Debug.Log("Map positions not set up!");
            // Falls back to the map centre when the anchors are missing.
            horizontalPercentage = 0.5f;
            verticalPercentage = 0.5f;
        }
    }

    public void EndSceneUpdate()
    {
        // Nothing happens until FadeToBlack returns true, so this is called repeatedly while the
        // fade progresses.
        if (m_uiController.FadeToBlack())
        {
            PlayerHealth playerHealth = m_player.GetComponent<PlayerHealth>();
            
            // if player captured - reverse the scene...
            if (playerHealth.CapturePlayer())
            {
                m_uiController.FadeFromBlack(false);
                m_hudManager.GameStartShowHUD();
            }
            else
            { // player not captured 
                // always reset on alpha
                if ((m_debugCheats.m_showDemoEndScreen || m_debugCheats.m_isAlphaBuild) && playerHealth.mv_resetLevelScriptTriggered)
                {
                    PauseGameWorld();

                    // show demo end screen and/or timer to restart
                    mv_showDemoEndScreenTimer = mv_showDemoEndScreenTimer + m_clock.unscaledDeltaTime; // use clock

                    // must ensure that the demo restart screen doesn't show tutorial text hints
                    m_savedSettings.InitTutorialTextReminders();

                    // With the 10-second default, the reload starts once about ten real seconds
                    // have passed, and it erases save data.
                    if (mv_showDemoEndScreenTimer > m_showDemoEndScreenDuration)
                    {
                        ReloadMainScene(true, true);
                    }
                    // don't bother with the various normal scenarios if this occurs.
                }
                else if (m_clock.timeScale != 0) // if not already paused
                { // normal scenarios
                    if (playerHealth.mv_resetLevelScriptTriggered || playerHealth.mv_resetLevelFromMenu)
                    { // player alarm mode?
                        // Save data is erased only when the demo end screen cheat is on.
                        ReloadMainScene(true, m_debugCheats.m_showDemoEndScreen);
                    }
                    else
                    {
                        // has player finished the tutorial before?
                        if (m_savedSettings.m_completedTutorialSection == false)
                        {
                            // Resets the tutorial hints before the death screen if the tutorial
                            // was never finished.
                            m_savedSettings.InitTutorialTextReminders();
                        }

                        m_moralitySystem.SetupAndLaunchDeathScreen();
                    }
                }
            }
        }
    }

    public void TriggerGameReset()
    {
        Debug.Log("@@@@@ TriggerGameReset()");
        ReloadMainScene(true, false);
    }

    /// <summary>
    /// The loading screen is requested even during a reload in progress; only the rest is skipped
    /// then.
    /// </summary>
    public void ReloadMainScene(bool doLoadingScreen, bool eraseSaveData = false)
    {
        if (doLoadingScreen)
        {
            m_uiController.SwitchToLoadingScreen();
        }

        if (m_sceneReloading)
        {
            return;
        }

        if (eraseSaveData)
        {
            m_savedSettings.DefaultPlayerSavedData();
        }

        m_debugCheats.IncrementLoadSceneCount();

	    DebugCheats.LogPrintStage1("ABOUT TO RELOAD LEVEL");
        DebugCheats.LogPrintStage2("yaaaay");
        DebugCheats.LogPrintStage3("doit");

        // The coroutine runs synchronously until its first yield, and the flag is set right after.
        StartCoroutine(ReloadMainSceneCoroutine());
        m_sceneReloading = true;
    }

    IEnumerator ReloadMainSceneCoroutine()
    {
        Scene currentScene = SceneManager.GetActiveScene();

        // Reloads the active scene by name in Single mode, replacing every loaded scene.
        AsyncOperation op = SceneManager.LoadSceneAsync(currentScene.name, LoadSceneMode.Single);

        while (!op.isDone)
        {
            yield return null;
        }

        Debug.Log("Finished reloading the loader scene");

        m_sceneReloading = false;
    }


    public bool InMiddleOfGame()
    {
        // used to determine if the pause menu should leave or end the game
        return mv_levelScriptsGo;
    }

    public T GetSaveData<T>()
    {
        // Serializes a fresh snapshot of the three saved fields into whatever form T is.
        return Serializer.singleton.GetSerializedData<T>(CreateSaveData(), false);
    }

    protected CentralManagerSaveData CreateSaveData()
    {
        // Only the fade flag, the off-screen NPC flag and the demo timer are saved; other state is
        // rebuilt by StartLevelParts.
        return new CentralManagerSaveData(mv_fadeAudio, mv_destoryNPCsOffScreen, mv_showDemoEndScreenTimer);
    }

    public void RestoreFromSave<T>(T data)
    {
        // Returns null when the data cannot be converted; the log below reports it.
        CentralManagerSaveData saveData = Serializer.singleton.GetDeserializedData<CentralManagerSaveData, T>(data);

        if (saveData == null)
        {
            Debug.Log("CentralManager.RestoreFromSave: Error, save data passed in cannot cast to CentralManagerSaveData.  Cannot restore. ");
        }

        // A null saveData throws NullReferenceException on the first assignment, which is caught,
        // leaving all three fields unchanged.
        try
        {
            mv_fadeAudio = saveData.m_fadeAudio;
            mv_destoryNPCsOffScreen = saveData.m_destroyNPCsOffScreen;
            mv_showDemoEndScreenTimer = saveData.m_showDemoEndScreenTimer;
        }
        catch (NullReferenceException e)
        {
            Debug.Log("CentralManager.RestoreFromSave: Error, tried to restore but some data was null. " + e.Message);
        }
    }

     public void DebugLogCurrentLevelSettings()
    {
        DebugCheats.LogPrintStage2("CURRENT LEVEL SETTINGS");
        // Prints both morality values and the difficulty level between the stage markers.
        DebugCheats.Log("*********  Morality is Isaac " + m_moralitySystem.mv_moralityIsaac + " Rebecca " + m_moralitySystem.mv_moralityRebecca);
        DebugCheats.Log("*********  Difficulty is " + m_difficultyManager.mv_currentDifficultyLevel);
        DebugCheats.LogPrintStage3("EOT");
    }
}

/// <summary>
/// Plain serializable holder for CentralManager's three saved fields; the empty constructor lets
/// serializers create it before filling the fields.
/// </summary>
[Serializable]
public class CentralManagerSaveData
{
    public bool m_fadeAudio;
    public bool m_destroyNPCsOffScreen;
    public float m_showDemoEndScreenTimer;

    public CentralManagerSaveData() { }

    public CentralManagerSaveData(bool fadeAudio, bool destroyNPCsOffScreen, float showDemoEndScreenTimer)
    {
        m_fadeAudio = fadeAudio;
        m_destroyNPCsOffScreen = destroyNPCsOffScreen;
        m_showDemoEndScreenTimer = showDemoEndScreenTimer;
    }
}
