/*
 * Holds the game's debug and cheat settings as inspector-set fields and lives across scene loads,
 * turning key presses and controller d-pad input into changes to time scale, camera, AI, morality,
 * alarms, spawning and player state. Scene references are filled only by LevelResetComplete, and
 * until then Update logs an error and returns on each frame. After each reset, the first Update
 * fetches the input action set and clock and returns, so cheats act from the next frame on. Other
 * systems read its public and static flags, such as invincibility, AI deletion, trigger numbers
 * and random-seed reuse. The static helpers reach the one instance through the GameController tag
 * or go straight to the HUD and UI.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// A MonoBehaviour that is expected on the same GameObject as a MusicManager, because Awake and
/// DebugToggleMusicOnOff both read that component from this object with no null check.
/// </summary>
public class DebugCheats : MonoBehaviour
{
    public string m_buildName = string.Empty;
    public bool m_confidentialBuild = true;
	public bool m_enableKeyboardCheats = true;
    [Tooltip("With this option off, it's like the final game - where players can't go back to a previous save if they die, etc")]
	public bool m_savesAlwaysAvailable = true;
    public bool m_musicOffByDefault;
	public bool m_voicesOffByDefault;

    [HeaderAttribute("Special Demo")]
    public bool m_showAchievementDebugPrint = false;

    [Tooltip("9/8/17 Effects - tutorialtextoff,fixedspawnintrunks,music in order,spawn points in order,force debug morality,no DisplayFirstNote")]
    public bool m_debugDemoMode = false;
    public bool m_forcePlayerSpawnsInOrder = false;
    public bool m_showDemoEndScreen;
    public bool m_isAlphaBuild;
    public bool m_showGameplayTime;
    /// <summary>
    /// Enables the shared cheat keys (inventory, warp, frame rate, time scale, draw distance,
    /// camera swing, invincibility) without the full keyboard cheat set that m_enableKeyboardCheats
    /// adds.
    /// </summary>
    public bool m_endableMinorKeyboardCheats;
    public bool m_enableStartScenarioMenus;
    public bool m_disableLoadSaving;
    public bool m_disableEndingsMenu;
    [Tooltip("Tobii is PC only, this has no effect on other platforms")]
    public bool m_disableTobii;
    public bool m_disableSteamworksIntegration;
    public bool m_dontAllowSubtitles;
    public bool m_dontAllowLanguages;
    public bool m_dontAllowCredits;
    public bool m_displayNoteSubtitles;
    public bool m_disableMouseControlOption;
    public bool m_testSwitchButtons;

    public bool m_displayFramerate;
    public bool m_skipTitlecards;
    public bool m_forceLevelReloadAtStart;
    public bool m_showInventorySelectionAtStart;
    public bool m_allInventoryAvailable;
    public bool m_deleteAllAI;
    public bool m_debugPlayerInvincible;
    public bool m_debugInfiniteAmmo;
    public bool m_debugDisableHUD;
    public bool m_alwaysShowSpottedIndicators = false;

    // Used for screenshots
    [HeaderAttribute("Screenshot Build Options")]
    public bool m_debugDisableCeilings = false;
    public bool m_debugEnemiesDontDoDetection = false;
    public bool m_debugDisableItemGlow = false;
    public bool m_debugAllowCameraToStayZoomed = false;		// Prevents camera from reseting when extremely zoomed in
    public bool m_debugForceSneak = false;
    public bool m_dontDoTutorialText = false;
    public bool m_showAllEndingsOnMenu = false;
    public bool m_testAwaitLoginScreen = false;
    public bool m_testLoadingScreen = false;

    /// <summary>
    /// Sets the length of m_debugTriggerNumber in Awake; Update writes indices 1 to 9, so this
    /// value must stay at least 10.
    /// </summary>
    static int m_debugTriggerNumbersCount = 10;

    // Temporary testing bools
    //----------------------------------------------------------------------------------------------------------------RANDOM SEED DEBUGGING
    private static int m_storedRandomSeed;
    /// <summary>
    /// These statics outlive the instance and any scene reload, so a stored seed and the resume
    /// flag still hold when the next level loads.
    /// </summary>
    private static bool m_shouldResumeLoadLevel;
    private static bool m_reuseRandomSeed;
    [HeaderAttribute("Random Seed")]
    public bool m_debugUseDebugRandomSeed;
    /// <summary>
    /// Used in place of the stored seed whenever m_debugUseDebugRandomSeed is on; see
    /// GetStoredRandomSeed.
    /// </summary>
    public int m_debugRandomSeed;

    public bool m_doDebugDifficulty;
    public eDifficultyLevels m_debugDifficulty = eDifficultyLevels.Medium;

    //----------------------------------------------------------------------------------------------------------------ACHIEVEMENTS
    public bool m_doDebugReplayUnlockLevels;
    public int m_debugReplayUnlockLevel = 0;
    public static bool m_destroyAllAIExceptSelected;
    public static bool m_destroyAllAIExceptSelectedAndSpecial;

    //----------------------------------------------------------------------------------------------------------------LEVEL SPAWN CONTROLLER
    public bool m_useDebugSpawnLocation;
    public bool m_useDebugLevelSpawnControllerSets;
    public bool m_forceFirstTimePlayerExperience;
    public bool m_dontDoGoalNPCS;
    public bool m_dontDoFriendlyNPCSets;
    public bool m_doAllFriendlyNPCSets;

    //----------------------------------------------------------------------------------------------------------------CHARACTERS
    [HeaderAttribute("CHARACTERS")]
    public bool m_doDebugCharacterSetup;
    public ePlayerGender m_debugCharacterGender;
    public ePlayerSkinShade m_debugCharacterSkinShade;

    //----------------------------------------------------------------------------------------------------------------MORALITY
    public bool m_doDebugMorality;
    public bool m_debugMoralityFirstTimeOnly;
    public ePreacherMorality m_debugTestMoralityIsaac = ePreacherMorality.count;
    public ePreacherMorality m_debugTestMoralityRebecca = ePreacherMorality.count;

    // Used by special cheats
    public ePreacherMorality m_specialTestMoralityIsaac = ePreacherMorality.count;
    public ePreacherMorality m_specialTestMoralityRebecca = ePreacherMorality.count;


    // -----------------------------------------------------------------------------------------------------------------------------
    // -----------------------------------------------------------------------------------------------------------------------------
    // Private variables
    private int m_loadSceneCount; 
    /// <summary>
    /// Scene references, all set in LevelResetComplete; every one stays null until the first reset,
    /// which is why Update checks m_centralSystems before using any of them.
    /// </summary>
    private GameObject m_playerObject = null;
    private PlayerHealth m_playerHealth = null;
    private HUDManager m_hudManager = null;
    private CameraMovement m_cameraMovement = null;
    private GameObject m_centralSystems = null;

    [HideInInspector]
    public bool m_cameraFollowNodes = false;
    private bool m_firstTime;

    [HideInInspector]
    public bool m_skipMainMenu;
    [HideInInspector]
    public bool m_isFirstPlayThrough;

    [HideInInspector]
    public bool m_reuseSpawnSet = false;

    [HideInInspector]
    public bool m_doSpecialDialogNow = false;
    [HideInInspector]
    public bool m_playNextDialogNow = false;

    [HideInInspector]
    public NPCName m_npcObjectiveLastTime;

    [HideInInspector]
    public bool m_levelResetSkipMenus = false;

    /// <summary>
    /// Set to 1 to 5 by the Left Alt plus digit cheats through DoCameraPath; -1 is the starting
    /// value.
    /// </summary>
    public int m_doCameraPath = -1;

    [HideInInspector]
    public bool m_PAVoiceOn = true;

    /// <summary>
    /// Makes the m_forceLevelReloadAtStart reload happen only once for the lifetime of this
    /// component.
    /// </summary>
    private bool m_firstTimeLevelReloadComplete = false;
    /// <summary>
    /// Each marker sphere is created lazily by its DrawDebugSphere method and then reused, so every
    /// call moves the one sphere instead of adding another.
    /// </summary>
    GameObject m_debugSphere = null;
    Material m_debugSphereMaterial = null;

    GameObject m_debugSphere2 = null;
    Material m_debugSphere2Material = null;

    [HideInInspector]
    public int m_spawnSetUsedLastTime = -1;

    /// <summary>
    /// Flags 1 to 9 are raised by Left Alt plus a digit; the array is built in Awake with
    /// m_debugTriggerNumbersCount entries, all false.
    /// </summary>
    [HideInInspector]
    public bool[] m_debugTriggerNumber = null;

    /// <summary>
    /// Nulled in LevelResetComplete so Update fetches it again from the new GameInput; Update
    /// treats null as the sign that references need fetching.
    /// </summary>
    private WN_PlayerActionSet m_actionSet = null;
    private PPClock m_clock = null;

    /// <summary>
    /// Stored values and their "is stored" flags are written only in pairs by StoreDifficultyLevel
    /// and StoreGenderSkinShade.
    /// </summary>
    [HideInInspector]
    public bool mv_difficultyLevelIsStored;

    [HideInInspector]
    public eDifficultyLevels mv_storedDifficultylevel;

    [HideInInspector]
    public bool mv_characterGenderSkinShadeStored;
    [HideInInspector]
    public ePlayerGender mv_storedGender;
    [HideInInspector]
    public ePlayerSkinShade mv_storedSkinShade;

    /// <summary>
    /// Flipped by the d-pad up command in Update.
    /// </summary>
    [HideInInspector]
    public bool m_swingCameraHold = false;

    // -----------------------------------------------------------------------------------------------------------------------------
    public void IncrementLoadSceneCount()
    {
        // Counts calls only; nothing in this class resets it, so it keeps growing across scene
        // loads.
        ++m_loadSceneCount;
    }

    public int GetLoadSceneCount()
    {
        return m_loadSceneCount;
    }

    /// <summary>
    /// Finds the DebugCheats instance through the GameController tag, so it works from static code
    /// anywhere in the scene that has that object.
    /// </summary>
    public static void DrawDebugSphere(Vector3 position, Color useThisColor, float scale = 1.0f)
    {
        DebugCheats debugCheats = GameObject.FindGameObjectWithTag("GameController").GetComponent<DebugCheats>();
        // The first call builds a primitive sphere and keeps its material; later calls only
        // recolour, scale and move it.
        if( debugCheats.m_debugSphere == null )
        {
            debugCheats.m_debugSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            debugCheats.m_debugSphereMaterial = debugCheats.m_debugSphere.GetComponent<Renderer>().materials[0];
            // Removes the sphere's collider so the marker does not block or collide with gameplay
            // objects.
            Destroy(debugCheats.m_debugSphere.GetComponent<Collider>());
        }
        // Colour, scale and position are applied on every call; for example scale 2 gives a sphere
        // of localScale (2, 2, 2) centred on position.
        debugCheats.m_debugSphereMaterial.color = useThisColor;
        debugCheats.m_debugSphere.transform.localScale = new Vector3(scale, scale, scale);
        debugCheats.m_debugSphere.transform.position = position;
    }

    /// <summary>
    /// Works like DrawDebugSphere but with its own sphere and material, so two positions can be
    /// marked at once.
    /// </summary>
    public static void DrawDebugSphere2(Vector3 position, Color useThisColor, float scale = 1.0f)
    {
        DebugCheats debugCheats = GameObject.FindGameObjectWithTag("GameController").GetComponent<DebugCheats>();
        if (debugCheats.m_debugSphere2 == null)
        {
            debugCheats.m_debugSphere2 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            debugCheats.m_debugSphere2Material = debugCheats.m_debugSphere2.GetComponent<Renderer>().materials[0];
            Destroy(debugCheats.m_debugSphere2.GetComponent<Collider>());
        }
        debugCheats.m_debugSphere2Material.color = useThisColor;
        debugCheats.m_debugSphere2.transform.localScale = new Vector3(scale, scale, scale);
        debugCheats.m_debugSphere2.transform.position = position;
    }

    /// <summary>
    /// Sets the value before the flag so anything that checks mv_difficultyLevelIsStored finds a
    /// value already in place.
    /// </summary>
    public void StoreDifficultyLevel(eDifficultyLevels difficultyToStore)
    {
        mv_storedDifficultylevel = difficultyToStore;
        mv_difficultyLevelIsStored = true;
    }

    /// <summary>
    /// Stores both appearance values together and then marks them stored; the flag covers the pair,
    /// not each value alone.
    /// </summary>
    public void StoreGenderSkinShade( ePlayerGender genderToStore, ePlayerSkinShade skinShadeToStore)
    {
        mv_storedGender = genderToStore;
        mv_storedSkinShade = skinShadeToStore;
        mv_characterGenderSkinShadeStored = true;
    }
    // -----------------------------------------------------------------------------------------------------------------------------
    void Awake()
    {
        // Keeps this object alive across scene loads, so the instance fields and the reset
        // bookkeeping carry over between levels.
        DontDestroyOnLoad(this);

        // Starts music as the inverse of m_musicOffByDefault; the voice flag on the next line
        // follows the same rule with m_voicesOffByDefault.
        MusicManager musicManager = GetComponent<MusicManager>();
        musicManager.m_debugMusicOnCurrently = !m_musicOffByDefault;

		m_PAVoiceOn = !m_voicesOffByDefault;

        m_firstTime = true;
        m_skipMainMenu = false;
        m_reuseSpawnSet = false;

        m_levelResetSkipMenus = false;

        // Builds a fresh array of all-false trigger flags sized by the static count.
        m_debugTriggerNumber = new bool[m_debugTriggerNumbersCount];
        for( int i = 0; i < m_debugTriggerNumbersCount; ++i )
        {
            m_debugTriggerNumber[i] = false;
        }
    }

    /// <summary>
    /// Makes the next LevelResetComplete report m_isFirstPlayThrough as true again.
    /// </summary>
    public void ResetFirstTime()
    {
        m_firstTime = true;
    }

    // -----------------------------------------------------------------------------------------------------------------------------
    void Update()
    {
        // Get the references from the game input
        if (m_actionSet == null)
        {
            // m_centralSystems is null until LevelResetComplete has run, so before the first reset
            // this logs an error on every frame and does nothing else.
            if (m_centralSystems == null)
            {
                Debug.LogError("CENTRAL SYSTEMS NOT FOUND in DebugCheats");
                return;
            }

            GameInput gameInput = m_centralSystems.GetComponent<GameInput>();
            if( gameInput == null)
            {
                Debug.LogError("GAME CONTROL COMPONENT NOT FOUND on the Central Systems GameObject");
            }

            // The action set comes from the GameInput on the central systems object, so it changes
            // whenever a new central systems object is found after a reset.
            m_actionSet = gameInput.m_actionSet;
            if(m_actionSet == null)
            {
                Debug.LogError("ACTION SET NOT FOUND on the GameInput component");
            }

            m_clock = m_centralSystems.GetComponent<PPClock>();
            // Returns after fetching, so the cheat checks below start on the next frame, once
            // m_actionSet is set.
            return;
        }


        // Don't bother to continue with debug cheats if the scene is being torn down
        if( m_centralSystems == null )
        {
            // Reached when the central systems object has been destroyed while the action set is
            // still cached; no cheat runs in that state.
            return;
        }

        // Keys in this block work with either cheat flag; the block after it needs
        // m_enableKeyboardCheats alone.
        if(m_enableKeyboardCheats || m_endableMinorKeyboardCheats)
        {
            // INVENTORY
            if (Input.GetKeyDown(KeyCode.Slash))       // Give all inventory
            {
                PlayerInventory playerInventory = m_playerObject.GetComponent<PlayerInventory>();
                playerInventory.GiveAllInventory();
            }

            // PLAYER SPAWN
            if (Input.GetKeyDown(KeyCode.F7))       // Warp player to the Alex spawn point
            {
                // Moves the player straight onto the position of the spawn object held in the
                // LevelSpawnController's m_NPCAlex field.
                LevelSpawnController levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<LevelSpawnController>();
                GameObject alexSpawnPoint = levelSpawnController.m_NPCAlex.gameObject;
                m_playerObject.transform.position = alexSpawnPoint.transform.position;
            }

            // FRAME RATE
            if ( Input.GetKeyDown (KeyCode.Quote))       // Show Frame Rate
            {
                m_displayFramerate = !m_displayFramerate;
            }



            // TIME SCALE
            float savedTimeScale = m_clock.timeScale;
            // Remembers the time scale before the bracket keys run, so a change can be detected
            // below and the fixed step updated once.
            if ( Input.GetKeyDown(KeyCode.RightBracket))       // Increase TIME SCALE
            {
                // Steps by 0.5 at or above 1 and by 0.1 below it: from 1.0 the next value is 1.5,
                // from 0.5 it is 0.6.
                if( m_clock.timeScale >= 1.0f )
                {
                    m_clock.SetTimeScale(m_clock.timeScale + 0.5f);
                }
                else
                {
                    m_clock.SetTimeScale(m_clock.timeScale + 0.1f);
                }
            }
            if ( Input.GetKeyDown (KeyCode.LeftBracket))    // Decrease TIME SCALE
            {
                // From 1.5 a press gives 1.0; from 1.0 the else branch runs and gives 0.9, so
                // slowing below normal speed goes in 0.1 steps.
                if (m_clock.timeScale > 1.0f)
                {
                    m_clock.SetTimeScale(m_clock.timeScale - 0.5f);
                }
                else
                {
                    // Only steps down while the scale is above 0.1, so the scale does not go below
                    // about 0.1.
                    if (m_clock.timeScale > 0.1f)
                    {
                        m_clock.SetTimeScale(m_clock.timeScale - 0.1f);
                    }
                }
            }

            if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Comma))
            {
                // The setting is stored squared, so it is turned into a distance, changed by 10
                // and squared again: 2500 gives 50, then 40, then 1600.
                float distToCheck = Mathf.Sqrt(Optimizations.Instance.m_distanceSqrForObjectDisable);
                distToCheck -= 10.0f;
                Optimizations.Instance.m_distanceSqrForObjectDisable = distToCheck * distToCheck;
            }
            // Left Alt plus Period raises the distance by 10; Period without Left Alt is the
            // camera zoom out in the full cheat block.
            if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Period))
            {
                float distToCheck = Mathf.Sqrt(Optimizations.Instance.m_distanceSqrForObjectDisable);
                distToCheck += 10.0f;
                Optimizations.Instance.m_distanceSqrForObjectDisable = distToCheck * distToCheck;
            }

            // Scales the fixed step with the time scale, so a scale of 1.5 gives 0.03 and 0.5
            // gives 0.01.
            if (savedTimeScale != m_clock.timeScale)
            {
                Debug.Log("TimeScale: " + m_clock.timeScale);
                m_clock.SetFixedDeltaTime(0.02f * m_clock.timeScale);
            }

            // SWING CAMERA
            if (m_actionSet.dPadUpCommand.WasPressed)
            {
                // The d-pad lets controller players toggle this without a keyboard.
                m_swingCameraHold = !m_swingCameraHold;
            }

            // INVINCIBLE / INFINITE AMMO 
            if (Input.GetKeyDown (KeyCode.G) || m_actionSet.dPadDownCommand.WasPressed)
            {
                // don't allow these to be set if the build is paused - there is no way to change them without resuming
                if(!m_clock.GameIsPaused() )
                {
                    // Both flags flip together and the direction is chosen by
                    // m_debugPlayerInvincible alone, so if ammo was set on its own in the
                    // inspector the next press turns both off.
                    if (!m_debugPlayerInvincible)
                    {
                        DebugPrint("Player Invincible/Infinite Ammo", 5.0f);
                        m_debugInfiniteAmmo = true;
                        m_debugPlayerInvincible = true;
                    }
                    else
                    {
                        DebugPrint("Invincible/Infinite Ammo OFF", 5.0f);
                        m_debugInfiniteAmmo = false;
                        m_debugPlayerInvincible = false;
                    }
                }
            }
        } // if(m_enableKeyboardCheats || m_endableMinorKeyboardCheats)
        
        // Everything else is keyboard cheats
        if (m_enableKeyboardCheats)
        {
            // CHECK NOTE TRANSLATIONS
            if (Input.GetKeyDown(KeyCode.J))
            {
                PPStrings ppStrings = m_centralSystems.GetComponent<PPStrings>();

                // Looks up each HUD note element's sprite name in the string table and logs a
                // warning for each lookup that returns string.Empty.
                for ( int x = 0; x < m_hudManager.m_noteElement.Length; ++x )
                {
                    string stringToUse = ppStrings.GetString( m_hudManager.m_noteElement[x].sprite.name);
                    if (stringToUse == string.Empty)
                    {
                        Debug.LogWarning("No translation found for note " + m_hudManager.m_noteElement[x].sprite.name);
                    }
                }

            }

            // HUD TOGGLES
            if (Input.GetKeyDown(KeyCode.Semicolon))        // Toggle debug HUD
            {
                m_debugDisableHUD = !m_debugDisableHUD;
            }

            // Camera cheats need CameraMovement on the main camera; without it this group is
            // skipped.
            if (m_cameraMovement != null)
            {
                Camera camera = m_cameraMovement.GetComponent<Camera>();
                // Zooming out pushes the far clip plane 10 units farther and the shadow distance
                // 40 farther, and zooming in does the reverse; the Left Alt check keeps these keys
                // apart from the draw distance cheat above.
                if (!Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Period))        // Zoom Out
                {
                    camera.farClipPlane += 10.0f;
                    QualitySettings.shadowDistance += 40.0f;
                }
                if (!Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Comma))         // Zoom In
                {
                    camera.farClipPlane -= 10.0f;
                    QualitySettings.shadowDistance -= 40.0f;
                }

                if (Input.GetKeyDown(KeyCode.Minus))        // Decrease FOV
                {
                    camera.fieldOfView -= 2.0f;
                }
                if (Input.GetKeyDown(KeyCode.Equals))       // Increase FOV
                {
                    camera.fieldOfView += 2.0f;
                }
            }

            // The LevelSpawnController is found by tag on each key press.
            if (Input.GetKeyDown (KeyCode.PageDown))             // TEST ALEX SPAWN CYCLE - forces an alex spawn
            {
                LevelSpawnController levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<LevelSpawnController>();
                levelSpawnController.TestAlexSpawnCycle();
            }
            if (Input.GetKeyDown(KeyCode.F11))                // Reset game and play title cards
            {
                // Asks the CentralManager to reset the game.
                CentralManager centralMan = m_centralSystems.GetComponent<CentralManager>();
                centralMan.TriggerGameReset();
            }

            // INTER_USE
            if (Input.GetKeyDown(KeyCode.F2))            // Play the special dialog now
            {
                // Sets both dialog flags at once; they are public, so other code reads and acts on
                // them.
                m_doSpecialDialogNow = true;
                m_playNextDialogNow = true;
            }

            // MUSIC
            if (Input.GetKeyDown(KeyCode.U))            // Turn on/off music layers
            {
                DebugToggleMusicOnOff();
            }

            // COSTUME
            if (Input.GetKeyDown(KeyCode.O))            // Put on Preacher's costume
            {
                PlayerInventory playerInventory = m_playerObject.GetComponent<PlayerInventory>();
                playerInventory.PutOnCostumeCheat();
            }

            // PA VOICE
            if (Input.GetKeyDown(KeyCode.V))            // Turn on/off PA voice
            {
                TogglePAVoiceOnOff();
            }

            // AI - Detection
            if (Input.GetKeyDown(KeyCode.P))            // Toggle NPC_AI detection of the player
            {
                m_debugEnemiesDontDoDetection = !m_debugEnemiesDontDoDetection;
            }

            // CAMERA
            if (Input.GetKeyDown(KeyCode.Insert))                // Camera starts following camera nodes
            {
                // Insert detaches the camera to follow camera nodes and Backslash attaches it
                // again.
                m_cameraMovement.ToggleDetachedCamera(true);
            }
            if (Input.GetKeyDown(KeyCode.Backslash))        // Camera stops  following the camera nodes
            {
                m_cameraMovement.ToggleDetachedCamera(false);
            }

            // TIME OF DAY
            if (Input.GetKeyDown(KeyCode.F1))
            {
                TimeOfDayManager tDMan = m_centralSystems.GetComponent<TimeOfDayManager>();
                // The TimeOfDayManager may be absent, so the key does nothing in that case.
                if (tDMan != null)
                {
                    tDMan.NextTimeOfDay();
                }
            }


            // BT_VoiceMAnager - display Play List
            if (Input.GetKeyDown(KeyCode.F3))            // Display the PA Play List
            {
                BTVoiceManager btVoiceManager = m_centralSystems.GetComponent<BTVoiceManager>();
                Debug.Log("---------------------------------------------");
                // Logs each dialog line in play order with its index, then the current index, so
                // the two can be compared.
                for( int x = 0; x < btVoiceManager.mv_dialogLinesInPlayOrder.Count; ++x)
                {
                    Debug.Log("Sound " + x + "  " + btVoiceManager.mv_dialogLinesInPlayOrder[x].name);
                }
                Debug.Log("------------------------- Index " + btVoiceManager.mv_currentVoiceIndex);
           }

            // ALARM
            if (Input.GetKeyDown(KeyCode.F4))            // Force an alarm
            {
                // Sets the alarm off at the player's position and then calls ResetAlarmDelay with
                // -1.
                AlarmSystem alarmSystem = m_centralSystems.GetComponent<AlarmSystem>();
                alarmSystem.SetOffAlarm(m_playerObject.transform.position);
                alarmSystem.ResetAlarmDelay(-1.0f);
            }


            // MURDER COUNTER
            MoralitySystem moralitySystem = m_centralSystems.GetComponent<MoralitySystem>();
            // MoralitySystem is fetched from the central systems object on every frame while
            // keyboard cheats are on, before any of these keys are checked.
            if (Input.GetKeyDown(KeyCode.F5))                // KEEANNE ENDING
            {
                moralitySystem.mv_keeAnneSpecialEnding = true;
                Debug.Log("KeeAnne ending set!");
            }
            // Digit 5 alone deals 99999 damage to the player at the player's own position; with
            // Left Alt held it runs camera path 5 instead.
            if (!Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha5) )   // Kill the player
            {
                m_playerHealth.TakeDamage(99999.0f, false, m_playerHealth.transform.position);
            }
            if (Input.GetKeyDown(KeyCode.F12))                   // Get past tutorial
            {
                moralitySystem.MakeAFewMurderers();
            }
            if (!Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha6))   // Make a big time murderer
            {
                moralitySystem.MakeBigTimeMurderer();
            }
            if (!Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha7))   // Get detected a lot
            {
                moralitySystem.MakeDetectedALot();
            }


            // SPAWN SET #1
            if (Input.GetKeyDown(KeyCode.F8))            // Use Debug Spawn Set #1
            {
                LevelSpawnController levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<LevelSpawnController>();
                levelSpawnController.UseDebugSeconarySpawnSet();
            }

            // WARP PLAYER TO CAMERA
            if( !Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown (KeyCode.Alpha8))
            {
                // Puts the player where the main camera is.
                m_playerObject.transform.position = Camera.main.gameObject.transform.position;
            }

            // DELETE AI (EXCEPT SELECTED)
            if (m_deleteAllAI || (!Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha9)))
            {
                // With m_deleteAllAI on, this flag is set again on every frame, so the clearing in
                // LevelResetComplete lasts only until the next cheat pass.
                m_destroyAllAIExceptSelected = true;
            }

            // DELETE AI (EXCEPT SELECTED AND SPECIAL AI)
            if ( Input.GetKeyDown(KeyCode.Alpha0))
            {
                // Unlike digits 5 to 9, digit 0 has no Left Alt check.
                m_destroyAllAIExceptSelectedAndSpecial = true;
            }

            // Trigger various events so you can test them!
            if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.Alpha1))     // Trigger to point to a certain object
            {
                // These use GetKey, not GetKeyDown, so the path and trigger flag are set again on
                // every frame the keys stay held.
                DoCameraPath(1);
                m_debugTriggerNumber[1] = true;
            }
            if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.Alpha2))     // Trigger to point to a certain object
            {
                DoCameraPath(2);
                m_debugTriggerNumber[2] = true;
            }
            if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.Alpha3))     // Trigger to point to a certain object
            {
                DoCameraPath(3);
                m_debugTriggerNumber[3] = true;
            }
            if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.Alpha4))     // Trigger to point to a certain object
            {
                DoCameraPath(4);
                m_debugTriggerNumber[4] = true;
            }
            if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.Alpha5))     // Trigger to point to a certain object
            {
                DoCameraPath(5);
                m_debugTriggerNumber[5] = true;
            }
            // Digits 6 to 9 with Left Alt only raise trigger flags and choose no camera path.
            if (Input.GetKey(KeyCode.LeftAlt))
            {
                if (Input.GetKey(KeyCode.Alpha6))     // Trigger to point to a certain object
                {
                    m_debugTriggerNumber[6] = true;
                }
                if (Input.GetKey(KeyCode.Alpha7))     // Trigger to point to a certain object
                {
                    m_debugTriggerNumber[7] = true;
                }
                if (Input.GetKey(KeyCode.Alpha8))     // Trigger to point to a certain object
                {
                    m_debugTriggerNumber[8] = true;
                }
                if (Input.GetKey(KeyCode.Alpha9))     // Trigger to point to a certain object
                {
                    m_debugTriggerNumber[9] = true;
                }
            }

            // Force the lower left HUD fadeout to happen
            if (Input.GetKey(KeyCode.T))
            {
                // GetKey makes this toggle run on every frame that T is held.
                m_hudManager.ToggleLowerLeftFadeOut();
            }
        }   // If the "normal" keyboard cheats are enabled




        // FORCE LEVEL RELOAD AT START
        if ( m_forceLevelReloadAtStart && !m_firstTimeLevelReloadComplete)
        {
            // Set before the reload so the check above is false from then on and the reload is
            // asked for once.
            m_firstTimeLevelReloadComplete = true;

            CentralManager centralMan = m_centralSystems.GetComponent<CentralManager>();
            // Puts Unity's time scale back to 1 before reloading, so a changed scale does not
            // carry into the new scene.
            Time.timeScale = 1.0f;
            centralMan.ReloadMainScene(false, false);
        }
    }

    private void DoCameraPath( int whichPath)
    {
        m_doCameraPath = whichPath;
    }

    /// <summary>
    /// Called once a level reset is done to refetch scene references, apply one-shot flags and
    /// clear per-level state; it clears m_actionSet last so the next Update fetches input from the
    /// new central systems object.
    /// </summary>
    public void LevelResetComplete()
    {
        // References
        m_playerObject = GameObject.FindGameObjectWithTag("Player");
        // Needs an object tagged Player in the loaded scene, since its PlayerHealth is read with
        // no null check.
        m_playerHealth = m_playerObject.GetComponent<PlayerHealth>();
        m_hudManager = HUDManager.GetHudManager();
        m_cameraMovement = Camera.main.gameObject.GetComponent<CameraMovement>();
        // Once this is set, Update stops returning early and starts fetching input.
        m_centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");

        // Seed reuse lasts one load, so ReuseRandomSeed(true) must be called again before each
        // load that should reuse the seed; m_debugUseDebugRandomSeed still forces reuse.
        m_reuseRandomSeed = false;

        // Main menu gets set up based on this load
        GameObject uiSystem = GameObject.FindGameObjectWithTag("UISystem");
        // m_skipMainMenu is consumed only when a UISystem object exists; if none is found it stays
        // set for a later reset.
        if ( uiSystem != null )
        {
            UIController uiController = uiSystem.GetComponentInChildren<UIController>();
            // Skipping the menu is one-shot: the menu is off for this load and the flag is then
            // cleared.
            uiController.m_doMenu = !m_skipMainMenu;
            m_skipMainMenu = false;
        }

        // Only the first reset after Awake or ResetFirstTime is reported as a first play-through.
        m_isFirstPlayThrough = m_firstTime;
        m_firstTime = false;

        // The AI deletion requests are cleared for each new level.
        m_destroyAllAIExceptSelected = false;
        m_destroyAllAIExceptSelectedAndSpecial = false;

        // Get rid of the action set to make it get referenced again for the new game central managaer
        m_actionSet = null;
    }

    // -----------------------------------------------------------------------------------------------------------------------------
    public static void LogPrintStage1(string toPrint)
    {
    }

    public static void LogPrintStage2(string toPrint)
    {
    }

    public static void LogPrintStage3(string toPrint)
    {
    }

    // -----------------------------------------------------------------------------------------------------------------------------
    public static void DebugPrintMainMenu(string stringToPrint, float duration = 0.0f)
    {
        // Does nothing when no UISystem object is in the scene.
        GameObject uiSystem = GameObject.FindGameObjectWithTag("UISystem");
        if (uiSystem != null)
        {
            UIController uiController = uiSystem.GetComponentInChildren<UIController>();
            uiController.DebugPrintMainMenu(stringToPrint, duration);
        }
    }

    public static void DebugPrintMainMenuLong(string stringToPrint)
    {
        // Same as DebugPrintMainMenu with a 3 second duration; DebugPrintLong does the same for
        // the HUD.
        DebugCheats.DebugPrintMainMenu(stringToPrint, 3.0f);
    }

    public static void DebugPrintLong(string stringToPrint)
    {
        DebugCheats.DebugPrint(stringToPrint, 3.0f);
    }

    // -----------------------------------------------------------------------------------------------------------------------------
    public static void Log(string logToPrint)
    {
        return;
    }

    // -----------------------------------------------------------------------------------------------------------------------------
    public static void DebugPrint(string stringToPrint, float duration = 0.0f)
    {
        // Sends the text to the HUD manager for the given duration.
        HUDManager hudManager = HUDManager.GetHudManager();
        hudManager.DebugPrint(stringToPrint, duration);

    }

    // -----------------------------------------------------------------------------------------------------------------------------
    public static void DebugPrintIfSelected(string stringToPrint, GameObject theGameObject)
    {
        // turned off for ship
        bool toPrint = false;       
        if (toPrint)
        {
            DebugCheats.DebugPrint(stringToPrint);
        }
    }
    // -----------------------------------------------------------------------------------------------------------------------------
    public void StoreRandomSeed(int storeValue )
    {
        // Written to a static field, so the seed survives the scene reload it is kept for.
        m_storedRandomSeed = storeValue;
    }

    /// <summary>
    /// Cleared again in LevelResetComplete, so this has to be set between a reset and the load that
    /// uses the seed.
    /// </summary>
    public void ReuseRandomSeed(bool shouldReuse)
    {
        m_reuseRandomSeed = shouldReuse;
    }

    /// <summary>
    /// The debug seed takes priority: with it on, reuse is reported as true whatever
    /// m_reuseRandomSeed holds.
    /// </summary>
    public bool ShouldReuseRandomSeed()
    {
        // Use debug random seed overrides this
        if( m_debugUseDebugRandomSeed)
        {
            return true;
        }

        return m_reuseRandomSeed;
    }

    public int GetStoredRandomSeed()
    {
        // Matches ShouldReuseRandomSeed, so callers that check both get the debug seed from this
        // when the debug option is on.
        if (m_debugUseDebugRandomSeed)
        {
            return m_debugRandomSeed;
        }

        return m_storedRandomSeed;
    }

    public bool LoadingFromASave()
    {
        return ShouldResumeLoadLevel();
    }

    // -----------------------------------------------------------------------------------------------------------------------------
    public bool ShouldResumeLoadLevel()
    {
        return (m_shouldResumeLoadLevel) ? true : false;
    }

    /// <summary>
    /// Stored statically, so the resume request outlives the scene being replaced and is read by
    /// ShouldResumeLoadLevel and LoadingFromASave.
    /// </summary>
    public void SetResumeLoadLevel(bool loadLevel)
    {
        m_shouldResumeLoadLevel = loadLevel;
    }

    // -----------------------------------------------------------------------------------------------------------------------------
    private void DebugToggleMusicOnOff()
    {
        // Uses the MusicManager on this same object, the same one Awake set up.
        MusicManager musicManager = GetComponent<MusicManager>();
        musicManager.DebugToggleMusicOnOff();
    }

    // -------------------------------------------------------------------------------
    // Toggle the PA Voice on and off
    // -------------------------------------------------------------------------------
    private void TogglePAVoiceOnOff()
    {
        // Looks up the central systems object by tag on each call, not through the cached
        // reference.
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        BTVoiceManager btVoiceManager = centralSystems.GetComponent<BTVoiceManager>();

        // m_PAVoiceOn is switched first and then the matching enable or disable call is made, so
        // the flag and the voice manager change together.
        if( m_PAVoiceOn )
        {
            m_PAVoiceOn = false;
            Debug.Log("Voice is Off");
            btVoiceManager.DisablePAVoice();
        }
        else
        {
            m_PAVoiceOn = true;
            Debug.Log("Voice is On");
            btVoiceManager.EnablePAVoice();
        }
    }
}
