/*
 * Tracks the two preachers' moralities, the player's conduct counters and the special NPCs'
 * statuses, and turns them into an ending. Awake caches the scene components and Start picks or
 * applies the preacher moralities. Each frame, Update re-derives the player's conduct state,
 * starts the post-Alex countdown and, when that countdown runs out, picks the in-game apocalypse
 * state exactly once. When an ending is launched, SetupAndLaunchEndingScreen chooses the ending
 * text, images, voice line and song, and records the result in SavedSettings; later
 * DoEndingTextTitlesPart1 and Part2 pass those choices to the UI. The run state is written and
 * read back through the ISaveDataContainer methods, and SetStartTime must be called before the
 * elapsed-time checks mean anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//
// This component manages the morality of the game and how it influences other parts of the game
//

public class MoralitySystem : MonoBehaviour, ISaveDataContainer
{
    //Local Class Members
    public Transform[] m_objectsForDarkMorality;              //destroy if NOT dark
    /// <summary>
    /// HandleMoralityObjects destroys these when PreachersMixed() is false, that is, when both
    /// preachers hold the same morality value, so they survive only when the two values differ.
    /// </summary>
    public Transform[] m_objectsForMixed;                     //destroy if NOT mixed
    /// <summary>
    /// HandleMoralityObjects keeps this set only for the exact pair Isaac Dark with Rebecca Light;
    /// every other pair destroys it. The next array is the mirror case.
    /// </summary>
    public Transform[] m_objectsForIsaacDarkRebeccaLight;     //Destory if 1 isn't dark and other isn't light
    public Transform[] m_objectsForIsaacLightRebeccaDark;     //Destory if 1 isn't light and other isn't dark
    /// <summary>
    /// HandleMoralityObjects keeps this set only when both preachers are Light. The same rule
    /// applies to m_objectsForDarkMorality above, which survives only when both are Dark; one
    /// matching preacher is not enough.
    /// </summary>
    public Transform[] m_objectsForLightMorality;      //destroy if NOT light
    /// <summary>
    /// These four per-preacher arrays each depend on one preacher only: the Isaac pair ignores
    /// Rebecca's morality and the Rebecca pair ignores Isaac's. HandleMoralityObjects reads their
    /// Length directly without a null check, so they must be assigned.
    /// </summary>
    public Transform[] m_objectsForIsaacDarkMorality;  //destroy if NOT dark
    public Transform[] m_objectsForIsaacLightMorality; //destroy if NOT light
    public Transform[] m_objectsForRebeccaDarkMorality;  //destroy if NOT dark
    public Transform[] m_objectsForRebeccaLightMorality; //destroy if NOT light

    //Ending Audio
    [Header("Ending Audio")]
    public AudioClip m_audioStellaEndLeftAlex;
    /// <summary>
    /// Each clip in this group is a candidate for m_achievedEndingVoiceLine;
    /// SetupAndLaunchEndingScreen picks one. The Male and Female clips below are used only for the
    /// join-cult ending, chosen by PlayerCharSetup.mv_gender.
    /// </summary>
    public AudioClip m_audioStellaEndLeftAlexBad;
    public AudioClip m_audioStellaEndRescueAlexAgainst;
    public AudioClip m_audioStellaEndRescueAlexSavedFT;
    public AudioClip m_audioStellaEndVicStayedMale;
    public AudioClip m_audioStellaEndVicStayedFemale;
    public AudioClip m_audioStellaEndRescueAlexLostFT;
    public AudioClip m_audioStellaEndVicKiller;
    /// <summary>
    /// Chosen when mv_keeAnneSpecialEnding is set and no apocalypse was triggered; among the ending
    /// voice lines, only the join-cult case takes priority over it.
    /// </summary>
    public AudioClip m_audioKeeanneEnd;

    //Images for Beginning and End
    [Header("Beginning and Ending Images")]
    public Sprite m_titleImageAlex;
    public Sprite m_titleImageIsaacNeutral;
    /// <summary>
    /// The Dark and Light preacher images fill the left and right head slots of the second ending
    /// panel; m_titleImageAlex is the fixed head for the first panel.
    /// </summary>
    public Sprite m_titleImageIsaacDark;
    public Sprite m_titleImageIsaacLight;
    public Sprite m_titleImageRebeccaNeutral;
    public Sprite m_titleImageRebeccaDark;
    public Sprite m_titleImageRebeccaLight;

    public Sprite m_titleImageWelcomeToFT;
    public Sprite m_titleImageFTView;

    /// <summary>
    /// Alex polaroid for the first ending panel. AtBoat is used when he is extracted and
    /// PassedOutInBoat when he is extracted but Dead. Dead is used when he is killed and not
    /// extracted. Worship is used when he stayed and at least one preacher is Light, InCage when he
    /// stayed and both are Dark, and WorshipNoAlex only for the join-cult ending.
    /// </summary>
    public Sprite m_endingAlex_AtBoat;
    public Sprite m_endingAlex_Dead;
    public Sprite m_endingAlex_InCabin;
    public Sprite m_endingAlex_PassedOutInBoat;
    public Sprite m_endingAlex_Worship;
    public Sprite m_endingAlex_WorshipNoAlex;

    /// <summary>
    /// Each line-3 branch of SetupAndLaunchEndingScreen assigns one of these polaroids together
    /// with a matching note from the next group, so the two are chosen as a pair.
    /// </summary>
    public Sprite m_endingFinal_ChurchFire;
    public Sprite m_endingFinal_FightOnBoth;
    public Sprite m_endingFinal_FightOnIsaac;
    public Sprite m_endingFinal_FightOnRebecca;
    public Sprite m_endingFinal_FreedomTownAbandoned;
    public Sprite m_endingFinal_SuicideIsaacOnlyDead;
    public Sprite m_endingFinal_SuicideIsaacRebeccaDead;
    public Sprite m_endingFinal_JoinCult;
    public Sprite m_endingFinal_KeeAnnePreaches;

    /// <summary>
    /// Notes shown next to the final polaroid. The plain LiveOn branch leaves the note null, so
    /// that ending shows no note.
    /// </summary>
    public Sprite m_endingFinalNote_IsaacWeJustWanted;
    public Sprite m_endingFinalNote_RebeccaFire;
    public Sprite m_endingFinalNote_IsaacFightOnTogether;
    public Sprite m_endingFinalNote_IsaacFightOnAlone;
    public Sprite m_endingFinalNote_RebeccaFightOnAlove;
    public Sprite m_endingFinalNote_FreedomTownAbandoned;
    public Sprite m_endingFinalNote_KeeAnneFightOn;
    public Sprite m_endingFinalNote_IsaacJoinCult;


    //Variables not saved or restored

    //Local class members
    private DebugCheats m_debugCheats;                //to look up the debug state
    private DifficultyLevelManager m_difficultyManager; //to look up the difficulty level
    private MusicManager m_musicManager;              //to look up the current state of the music
    private HUDManager m_hudManager;                  //to look up the state of the HUD for playing chapter titles
    private PPStrings m_strings;                        //for retrieving ending title strings
    private CentralManager m_centralManager;    //to get the central PP systems
    private AlarmSystem m_alarmSystem;   // to check if the fire alarm is live and ringing.
    private GameObject m_playerObject;                  //to get the player for logic
    /// <summary>
    /// m_clock.time drives the gameplay timers in Update. m_clock.unscaledTime drives the
    /// ending-title timers and the total play time recorded at game end.
    /// </summary>
    private PPClock m_clock;                            //For background music position logic
    /// <summary>
    /// Holds data that outlives a single run: which scenarios are finished, the last played
    /// scenario, the endings achieved and their maximum difficulty, and the endings count. The
    /// Record* methods write to it and then call SaveSettings.
    /// </summary>
    private SavedSettings m_savedSettings;              //for keeping track of save data for finished scenarios
    /// <summary>
    /// Supplies the m_NPCAlex, m_NPCIsaac and m_NPCRescue references used for rescue and capture
    /// checks, and removes the original preacher NPCs when the apocalypse state is picked.
    /// </summary>
    private LevelSpawnController m_levelSpawnController;          //to access info about where NPCs are, etc.
    private UIController m_myUIController;          //to communicate about transitions
    private PPAchievementsManager m_achievementsManager; // For checking if the player got any Game achievements.


    //The max amount of time after the campsite you wait until you can trigger PA dialog medium state
    private float mv_PADialogMediumStateTime;  // in seconds

    //Local class members
    public ePreacherMorality m_debugTestMoralityIsaac    = ePreacherMorality.count;
    public ePreacherMorality m_debugTestMoralityRebecca  = ePreacherMorality.count;
    /// <summary>
    /// The thresholds are floats, but they are compared with the integer counters using &gt;=. With
    /// the default of 2, the second alarm set-off moves the player to DetectedALot unless a murder
    /// state applies first.
    /// </summary>
    public float m_playerAlarmSetOffsThreshold = 2f;
    /// <summary>
    /// During play, both murder thresholds also require mv_alarmDeadBodies &gt; 0.
    /// CalculatePlayerMoralityEnding drops that requirement, so at game end 5 or more murders
    /// always rank as BigtimeMurderer and 2 to 4 as AFewMurders.
    /// </summary>
    public float m_playerAFewMurdersThreshold = 2f;
    public float m_playerBigtimeMurdererThreshold = 5f;
    [Tooltip("The distance an NPC can be away from the player for them to be extracted at game end")]
    public float m_distanceForNPCRescue = 10.0f;
    public float m_PADialogMediumStateTimeMinutes = 15f;  //in minutes
    /// <summary>
    /// Converted to seconds and added to m_clock.time when the post-Alex countdown is scheduled.
    /// With the default of 10, the ending logic fires 600 seconds after scheduling.
    /// </summary>
    public float m_postAlexLogicDelayMin = 10f;
    /// <summary>
    /// GetDialogDelayModifier returns this in place of 1 once SavedSettings records at least one
    /// achieved ending.
    /// </summary>
    public float m_multiEndingsDialogDelayModifier = 1.5f;

    //Local class members
    private bool m_playerCanJoinCult = false;  // computed to determine if the player can join the cult or not

    [HideInInspector]
    public AudioClip m_achievedEndingVoiceLine = null;   //AN AUDIO CLIP
    private string m_achievedEndingString1 = string.Empty;       //A LOC STRING
    private string m_achievedEndingString2 = string.Empty;       //A LOC STRING
    private string m_achievedEndingString3 = string.Empty;       //A LOC STRING
    private string m_achievedEndingString4 = string.Empty;       //A LOC STRING
    private Sprite m_achievedEndingAlexPolaroid = null;     //AN image
    private Sprite m_achievedEndingFreedomTownPolaroid = null; //AN image
    private Sprite m_achievedEndingFreedomTownNote = null;  //AN image
    /// <summary>
    /// Each head flag is passed unchanged to UIController.DoEndingTitles: the left side takes
    /// leftPlayerFTBG and the right side takes rightPlayerLoseLeft from SetupAndLaunchEndingScreen.
    /// </summary>
    private Sprite m_achievedEndingLeftHead = null;         //AN image
    private bool m_achievedEndingLeftHeadSide = false;
    private Sprite m_achievedEndingRightHead = null;        //AN image
    private bool m_achievedEndingRightHeadSide = false;
    [HideInInspector]
    public int m_achievedEndingStringIndex = -1;            //The index of the  ending to be displayed
    [HideInInspector]
    public int m_achievedEndingSongIndex = -1;              //The index of the image to be displayed at the end
    [HideInInspector]
    public bool m_inEndingTitles = false;                   //True when the player has reached the end of the game

    /// <summary>
    /// -1 means not scheduled. Each timer holds an absolute m_clock.unscaledTime value and is reset
    /// to -1 when it fires, so it fires once.
    /// </summary>
    private float m_endingTimeForVoiceLine = -1f;           //Set to the time that the ending voiceline should play
    private float m_endingTimeForMusic = -1f;               //Set to the time that the ending music should play
    /// <summary>
    /// Worked example: launching at unscaled time 100 with an 8-second clip plays the voice at the
    /// first frame after 101. The music is then scheduled for that frame's time + 8 + 1.5, about
    /// 110.5.
    /// </summary>
    public float m_delayUntilEndingVoiceLine = 1f; // How long after the title screen has unrolled to play the voice line.
    public float m_delayUntilEndingMusic = 1.5f; // How long AFTER the voice line to play the ending music.
  
    /// ****************************************
    // End Screen Stuff
    //*****************************************
    private string[] romanNumerals = {"I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X", "XI", "XII", "XIII", "XIV", "XV", "XVI", "XVII", "XVIII", "XIX", "XX"};

    ///****************************************
    // Morality Stuff
    //*****************************************
    private bool m_moralityExplicitlySet = false;
    /// <summary>
    /// mv_moralityIsaac and mv_moralityRebecca drive nearly every branch below, and only Dark and
    /// Light are handled. m_moralityExplicitlySet, set by SetPreacherMoralityToScenario, makes
    /// Start keep these values instead of the random picks, so a scenario must be chosen before
    /// Start runs.
    /// </summary>
    [HideInInspector]
    public ePreacherMorality mv_moralityIsaac;
    [HideInInspector]
    public ePreacherMorality mv_moralityRebecca;
    /// <summary>
    /// Drawn at random in Start on every run, independent of scenario selection. It is read only
    /// through IsaacAffair and RebeccaAffair.
    /// </summary>
    [HideInInspector]
    public ePreacherAffair mv_preacherAffair;
    /// <summary>
    /// Raised by RecordAlarmSetOff, floored by SetCaptureAlarmSetOffs and forced to 10000 by
    /// MakeDetectedALot. It only matters once it reaches m_playerAlarmSetOffsThreshold.
    /// </summary>
    private int mv_alarmSetOffsThisGame = 0;  //counter for the number of alarm set offs this game
    /// <summary>
    /// During play, the murder states need this above zero, so murders that no alarm found do not
    /// change the player's state until the ending recount.
    /// </summary>
    private int mv_alarmDeadBodies = 0; // number of bodies found by the fire alarm.
    private int mv_playerMurders = 0; // counter for the number of murders by the player
    /// <summary>
    /// Re-derived from the counters every frame. Keeping it in a field lets CalcualtePlayerMorality
    /// detect transitions for chapter titles and lets Update check whether the player has left
    /// MostlyNotDected.
    /// </summary>
    private ePlayerMoralityState mv_playerMoralityState = ePlayerMoralityState.MostlyNotDected;  //A persistant way to remember the playerMoralityState

    ///****************************************
    // Note collection states
    //*****************************************
    private int mv_collectedNoteCount = 0; // Number of notes collected.
    /// <summary>
    /// Both note counters only ever increase here, through NoteCollected and
    /// IncrementTotalNoteCount, and are carried across saves.
    /// </summary>
    private int mv_totalNoteCount = 0; // The total number of notes in the current level

    //***************************************************************
    //Things related to special NPCs: Isaac, Rebecca, Alex
    //***************************************************************

    //Alex
    [HideInInspector]
    public eSpecialNPCStatusNew mv_alexNPCStatus = eSpecialNPCStatusNew.Start;


    //****************************************
    //Isaac/Rebecca - Preachers
    //***************************************
    [HideInInspector]
    public eSpecialNPCStatusNew mv_isaacNPCStatus = eSpecialNPCStatusNew.Start;   //Defines the visual state of the character
    /// <summary>
    /// The Alex, Isaac and Rebecca statuses change only through ReportNPCStateChange, which moves
    /// them toward more severe states (TalkedTo, Unoconscious, InCage, Dead) and never back to
    /// Start.
    /// </summary>
    [HideInInspector]
    public eSpecialNPCStatusNew mv_rebeccaNPCStatus = eSpecialNPCStatusNew.Start;   //Defines the visual state of the character

    //for each of these allow to set to DEAD -> set to InCage --> set to Unconscious --> Move to 'TalkedTo' Never move past 'Talked' to

    //disable the rest of the capture logic once a state for preachers/AAlex is reached
    [HideInInspector]
    private bool mv_suppressCapture = false;
    //Alarm Timer stuff
    private float mv_startTime;
    /// <summary>
    /// Unscaled baseline set by SetStartTime. CalculateEndingTime and the game length passed to the
    /// achievements both measure from it.
    /// </summary>
    private float mv_startTimeUnscaled;
    /// <summary>
    /// Order matters: an entry's position gives its roman numeral. The list is created in Awake,
    /// and RestoreFromSave appends to it rather than replacing it.
    /// </summary>
    private List<eChapterTitles> mv_chapterTitlesDone;

    [HideInInspector]
    public List<BTEnemyCore> mv_friendlyNPCInLevel;       // A list of all of the friendly NPCs In the level.

    [HideInInspector]
    public bool mv_keeAnneSpecialEnding = false;     // Set to true after you defeat Rebecca and don't kill her.


    //Stuff for determining the ending for campsite outputs and stuff
    [HideInInspector]
    public eApocalypseState mv_triggeredApocalypseState = eApocalypseState.none;  // WHICH ONE was triggered
    [HideInInspector]
    public eLogicState mv_triggerFinalApocalypse = eLogicState.False;
    [HideInInspector]
    public bool mv_apocalypseAborted = false;  // Set to true when you defuse 1/2 apocalypse that was running.
    [HideInInspector]
    public bool mv_didIsaacRebeccaPositions = false;
    [HideInInspector]
    public eLogicState mv_triggerCampSecondState = eLogicState.False;  // Gets incremeneted before PA camp second state message.
    [HideInInspector]
    public eLogicState mv_PAdialogMiddleState = eLogicState.False; // Set when the PA dialog middle state is triggered
    /// <summary>
    /// Makes the apocalypse-selection block in Update run exactly once per run; it is saved so that
    /// a loaded game does not run it again.
    /// </summary>
    private bool mv_finalStateTriggered = false; // set to true when logic branching in methods decides final state is triggered.
    /// <summary>
    /// 0 means the post-Alex countdown has not been scheduled. Otherwise it holds the absolute
    /// m_clock.time deadline after which Update picks the apocalypse state.
    /// </summary>
    private float mv_postAlexDetectedTimer = 0f;
    [HideInInspector]
    public eApocalypseCountdown mv_apocalypseCountdownState = eApocalypseCountdown.none; // Stuff to track if the player makes it 15 minutes post talking to Alex and doesn't die.

    /// <summary>
    /// Update waits while this manager's PA-off timer is active, so the end-state logic never
    /// starts in the middle of a PA line.
    /// </summary>
    private BTVoiceManager m_PAVoiceManager;     // To make sure that we're not doing the PA voice at the 15 minute mark while a voice is still going.

    //****************************************
    // Local class methods
    //****************************************

    //Unity Methods

    void Awake()
    {
        // Awake only caches references and resets run state. Every tagged object used below must
        // exist when Awake runs, because GetComponent is called directly on the result of
        // FindGameObjectWithTag.
        m_hudManager = HUDManager.GetHudManager();

        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        m_debugCheats = gameController.GetComponent<DebugCheats>();
        m_savedSettings = gameController.GetComponent<SavedSettings>();

        m_musicManager = gameController.GetComponent<MusicManager>();

        //Get needed objects for logic
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        m_centralManager = centralSystems.GetComponent<CentralManager>();
        m_strings = centralSystems.GetComponent<PPStrings>();
        m_clock = centralSystems.GetComponent<PPClock>();
        m_PAVoiceManager = centralSystems.GetComponent<BTVoiceManager>();

        m_alarmSystem = centralSystems.GetComponent<AlarmSystem>(); // To check for fire alarm, firealarm set offs.
        m_difficultyManager = centralSystems.GetComponent<DifficultyLevelManager>();
        m_achievementsManager = centralSystems.GetComponent<PPAchievementsManager>();

        // The player object is kept for its position (alarm origin and rescue distance) and for
        // its PlayerMovement and PlayerCharSetup components.
        m_playerObject = GameObject.FindGameObjectWithTag("Player").gameObject;

        GameObject UIController = GameObject.FindGameObjectWithTag("UISystem");
        m_myUIController = UIController.GetComponentInChildren<UIController>();

        // The NPC statuses start at Start so that AlexReached and the capture checks treat the run
        // as fresh until a restore overwrites them.
        mv_alexNPCStatus = eSpecialNPCStatusNew.Start;
        mv_isaacNPCStatus = eSpecialNPCStatusNew.Start;
        mv_rebeccaNPCStatus = eSpecialNPCStatusNew.Start;

        m_levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<LevelSpawnController>();
        mv_keeAnneSpecialEnding = false;
        // HasDoneChapterTitle, DoChapterTitle and RestoreFromSave all use this list, so none of
        // them may run before Awake.
        mv_chapterTitlesDone = new List<eChapterTitles>();
        // Converted once here, so later changes to the minutes field at runtime have no effect.
        // For example, 15 becomes 900 seconds.
        mv_PADialogMediumStateTime = m_PADialogMediumStateTimeMinutes * 60f;
    }

    // Use this for initialization
    void Start()
    {
        // Both random values are drawn on every Start, even when a scenario was set explicitly and
        // they go unused.
        ePreacherMorality randomIsaacStart = (ePreacherMorality)RandomPP.Range(0, 2);
        ePreacherMorality randomRebeccaStart = (ePreacherMorality)RandomPP.Range(0, 2);

        //Logic for morality stuff, these may be overwritten in debug settings
        // Choose Isaac's starting morality.
        if (!m_moralityExplicitlySet)
        {
            // Only an explicit scenario from SetPreacherMoralityToScenario skips the random picks;
            // SetPreacherMoralities and SetSpecialTestMorality do not set that flag.
            mv_moralityIsaac = randomIsaacStart;
            // Choose Rebecca's starting morality.
            mv_moralityRebecca = randomRebeccaStart;
        }

        // Choose the romantic relationship status of Rebecca & Isaac.
        mv_preacherAffair = (ePreacherAffair)RandomPP.Range(0, 2);

        //if we're in demoMode use the debug value
        if (m_debugCheats.m_debugDemoMode)
        {
            // Overrides apply in order: random or explicit scenario first, then these demo-mode
            // inspector values, then the DebugCheats values below. The last one applied wins, and
            // each preacher is overridden independently.
            if (m_debugTestMoralityIsaac != ePreacherMorality.count)
            {
                mv_moralityIsaac = m_debugTestMoralityIsaac;
            }

            if (m_debugTestMoralityRebecca != ePreacherMorality.count)
            {
                mv_moralityRebecca = m_debugTestMoralityRebecca;
            }
        }

        //Check what state debug test morality is in, might overwrite once the save system is in place
        bool debugMoralitySet = false;
        // The DebugCheats override applies only when m_doDebugMorality is set and either it is not
        // limited to the first playthrough or this is the first playthrough.
        if (( !m_debugCheats.m_debugMoralityFirstTimeOnly || m_debugCheats.m_isFirstPlayThrough ) && m_debugCheats.m_doDebugMorality)    //DON'T even try to set the morality if ONLY first time and not first time)
        {
            if ( m_debugCheats.m_debugTestMoralityIsaac != ePreacherMorality.count)
            {
                debugMoralitySet = true;
                mv_moralityIsaac = m_debugCheats.m_debugTestMoralityIsaac;
            }

            if ( m_debugCheats.m_debugTestMoralityRebecca != ePreacherMorality.count)
            {
                debugMoralitySet = true;
                mv_moralityRebecca = m_debugCheats.m_debugTestMoralityRebecca;
            }
        }

        // The check only picks which log line to write; the morality values were already settled
        // above.
        if (m_debugCheats.m_isFirstPlayThrough && debugMoralitySet)
        {
            DebugCheats.Log("********* FIRST TIME Morality Isaac " + mv_moralityIsaac + " Rebecca " + mv_moralityRebecca + " and affair " + mv_preacherAffair);
        }
        else
        {
            DebugCheats.Log("*********  Morality is Isaac " + mv_moralityIsaac + " Rebecca " + mv_moralityRebecca + " and affair " + mv_preacherAffair);
        }

        //Reinitalize some other things
        mv_didIsaacRebeccaPositions = false;
    }

    /// <summary>
    /// Per-frame order: re-derive player state, schedule the post-Alex countdown, check the PA
    /// middle-state timer, report elapsed time to achievements, pick the apocalypse state once,
    /// then advance the ending-title timers.
    /// </summary>
    public void Update()
    {
        // Running this first means the countdown check below sees this frame's player state.
        CalcualtePlayerMorality();

        //When the player gets to Alex, schedule a count down for pre-ending screens - only start this once per play through
        if (mv_postAlexDetectedTimer == 0 && mv_playerMoralityState != ePlayerMoralityState.MostlyNotDected && mv_alexNPCStatus != eSpecialNPCStatusNew.Start )
        {
            //Set the post alex detected Timer to curr time + the amount of time needed for M12 to happen, trigger it to happen
            mv_postAlexDetectedTimer = m_clock.time + (m_postAlexLogicDelayMin * 60f);
            // Reached once per run: the timer becomes nonzero when the player has left
            // MostlyNotDected and Alex has left Start. For example, with the clock at 1200 s and
            // the default 10-minute delay, the deadline is 1800 s. The PA middle state is forced
            // here even if its own timer has not elapsed.
            TriggerPADialogMiddleState();
            mv_apocalypseCountdownState = eApocalypseCountdown.Started;
        }

        //PADialog15MinState timer
        if (m_clock.time - mv_startTime > mv_PADialogMediumStateTime)
        {
            // Elapsed time is measured from mv_startTime, so until SetStartTime runs it counts
            // from clock zero. Repeated calls are harmless because the trigger is idempotent.
            TriggerPADialogMiddleState();
        }

        //Check achievement times.
        m_achievementsManager.CheckAchievementTimes(m_clock.time - mv_startTime);

        // This is the main trigger you need to move past to reach the endings
        if ( !mv_finalStateTriggered  && mv_postAlexDetectedTimer > 0 && m_clock.time > mv_postAlexDetectedTimer && !m_PAVoiceManager.PAVoiceOffTimerActive() && mv_apocalypseCountdownState != eApocalypseCountdown.Blocked )
        {
            // Reached only when: the state has not been picked yet, a deadline is scheduled and
            // has passed, no PA line is pending, and the countdown is not Blocked. The next music
            // track is stopped before the preacher logic runs.
            m_musicManager.GameLogicStopNextMusicTrack();

            //PK MECHANIC
            //If both isaac and rebecca are still alive
            if (!IsaacDeadOrIncapacitated() && !RebeccaDeadOrIncapacitated())
            {
                //If both are DARK
                if (mv_moralityIsaac == ePreacherMorality.Dark && mv_moralityRebecca == ePreacherMorality.Dark)
                {
                    // With both preachers active: both Dark gives IsaacAndRebecca, Dark/Light
                    // gives IsaacOnly, Light/Dark gives RebeccaOnly, and in all three cases both
                    // original preacher NPCs are removed. Both Light gives FightUntilDeath with no
                    // removal.
                    mv_triggeredApocalypseState = eApocalypseState.IsaacAndRebecca;
                    //Kill Isaacs NPC - someone else transitions to dead state
                    m_levelSpawnController.DestroyOriginalIsaac();
                    m_levelSpawnController.DestroyOriginalRebecca();
                }
                else if (mv_moralityIsaac == ePreacherMorality.Dark && mv_moralityRebecca == ePreacherMorality.Light)
                {
                    mv_triggeredApocalypseState = eApocalypseState.IsaacOnly;
                    m_levelSpawnController.DestroyOriginalIsaac();
                    m_levelSpawnController.DestroyOriginalRebecca();
                }
                else if (mv_moralityIsaac == ePreacherMorality.Light && mv_moralityRebecca == ePreacherMorality.Dark)
                {
                    mv_triggeredApocalypseState = eApocalypseState.RebeccaOnly;
                    m_levelSpawnController.DestroyOriginalIsaac();
                    m_levelSpawnController.DestroyOriginalRebecca();
                }
                else if (mv_moralityIsaac == ePreacherMorality.Light && mv_moralityRebecca == ePreacherMorality.Light)
                {
                    mv_triggeredApocalypseState = eApocalypseState.FightUntilDeath;
                }
                else
                {
                    // Reached only when a morality value is neither Dark nor Light, for example
                    // the count sentinel; the state then stays none.
                    Debug.Log("Failure!  Unsupported Isaac/Rebecca state!");
                }
            }
            else if (!IsaacDeadOrIncapacitated() && RebeccaDeadOrIncapacitated())
            {
                // Only Isaac is active here: a Dark Isaac alone triggers IsaacOnly and only his
                // original is removed; otherwise the result is FightUntilDeath.
                if (mv_moralityIsaac == ePreacherMorality.Dark)
                {
                    mv_triggeredApocalypseState = eApocalypseState.IsaacOnly;
                    m_levelSpawnController.DestroyOriginalIsaac();
                }
                else
                {
                    mv_triggeredApocalypseState = eApocalypseState.FightUntilDeath;
                }
            }
            else if (IsaacDeadOrIncapacitated() && !RebeccaDeadOrIncapacitated())
            {
                // Mirror of the Isaac-only case: a Dark Rebecca alone triggers RebeccaOnly and
                // only her original is removed.
                if (mv_moralityRebecca == ePreacherMorality.Dark)
                {
                    mv_triggeredApocalypseState = eApocalypseState.RebeccaOnly;
                    m_levelSpawnController.DestroyOriginalRebecca();
                }
                else
                {
                    mv_triggeredApocalypseState = eApocalypseState.FightUntilDeath;
                }
            }
            else
            {
            }

            // If both preachers are dead or incapacitated no branch assigns a state, so it stays
            // none and the ending later follows the non-apocalypse paths. The flag is set
            // regardless, so this block never runs again.
            mv_finalStateTriggered = true;
            // Runs once, together with the state pick, whatever branch was taken.
            m_levelSpawnController.RemoveAllFriendliesNotTalkedTo();
        }

        //Add checks to the Ending Titles
        UpdateEndingTitles();
    }

    /// <summary>
    /// Two-stage sequence driven by unscaled time: the voice line fires first and schedules the
    /// music, which fires on a later frame. Nothing happens until SetupAndLaunchEndingScreen sets
    /// m_inEndingTitles and the voice timer.
    /// </summary>
    void UpdateEndingTitles()
    {
        if (m_inEndingTitles)
        {
            // The else-if chain means at most one stage fires per frame; the music timer is only
            // set when the voice fires, so the music cannot start before the voice.
            if (m_endingTimeForVoiceLine != -1f && m_endingTimeForVoiceLine < m_clock.unscaledTime)
            {
                // set m_endingTimeForVoiceLine to -1 so fires once.
                m_endingTimeForVoiceLine = -1f;

                // Play the ending Voice Line
                m_centralManager.PlayNarrationVoice(m_achievedEndingVoiceLine);

                // Set the time to start the song.
                m_endingTimeForMusic = m_clock.unscaledTime + m_achievedEndingVoiceLine.length + m_delayUntilEndingMusic;
            }
            else if (m_endingTimeForMusic != -1f && m_endingTimeForMusic < m_clock.unscaledTime)
            {
                // Set m_endingTimeForMusic to -1 so it fires once.
                m_endingTimeForMusic = -1f;

                // Play the ending song that was chosen.
                m_musicManager.PlayEndingSong((eEndingSongEnum)m_achievedEndingSongIndex);
            }
        }
    }

    /// <summary>
    /// Applies each DebugCheats special override that is not count and returns whether any was
    /// applied. It does not set m_moralityExplicitlySet, so a later Start can still overwrite these
    /// values.
    /// </summary>
    public bool SetSpecialTestMorality()
    {
        bool debugMoralitySet = false;
        if (m_debugCheats.m_specialTestMoralityIsaac != ePreacherMorality.count)
        {
            debugMoralitySet = true;
            mv_moralityIsaac = m_debugCheats.m_specialTestMoralityIsaac;
        }

        if (m_debugCheats.m_specialTestMoralityRebecca != ePreacherMorality.count)
        {
            debugMoralitySet = true;
            mv_moralityRebecca = m_debugCheats.m_specialTestMoralityRebecca;

        }
        Debug.Log("********* SPECIAL Morality Isaac " + mv_moralityIsaac + " Rebecca " + mv_moralityRebecca);
        return debugMoralitySet;
    }


    //Morality syetms
    public void SetPreacherMoralities(ePreacherMorality isaacMorality, ePreacherMorality rebecccaMorality)
    {
        // Writes both moralities as given, without validating them and without setting the
        // explicit flag.
        mv_moralityIsaac = isaacMorality;
        mv_moralityRebecca = rebecccaMorality;
        Debug.Log("************* EXPLICITLY Morality set -  Morality Isaac " + mv_moralityIsaac + " Rebecca " + mv_moralityRebecca);
    }

    /// <summary>
    /// Maps each of the four scenarios to its morality pair. Count logs an error and leaves the
    /// current moralities unchanged.
    /// </summary>
    public void SetPreacherMoralityToScenario(eNarrativeScenario theScenario)
    {
        switch (theScenario)
        {
            case (eNarrativeScenario.IsaacDarkRebeccaDark):
                {
                    SetPreacherMoralities(ePreacherMorality.Dark, ePreacherMorality.Dark);
                    break;
                }
            case (eNarrativeScenario.IsaacDarkRebeccaLight):
                {
                    SetPreacherMoralities(ePreacherMorality.Dark, ePreacherMorality.Light);
                    break;
                }
            case (eNarrativeScenario.IsaacLightRebeccaDark):
                {
                    SetPreacherMoralities(ePreacherMorality.Light, ePreacherMorality.Dark);
                    break;
                }
            case (eNarrativeScenario.IsaacLightRebeccaLight):
                {
                    SetPreacherMoralities(ePreacherMorality.Light, ePreacherMorality.Light);
                    break;
                }
            case (eNarrativeScenario.Count):
                {
                    Debug.LogError("Tried Setting to a Count Narrative Scenario!");
                    break;
                }
        }

        // Set even for Count, so Start will keep whatever moralities are already present instead
        // of rolling random ones.
        m_moralityExplicitlySet = true;
    }

    /// <summary>
    /// Inverse of SetPreacherMoralityToScenario. It returns Count whenever either morality is not
    /// Dark or Light, and callers that index arrays with the result need one of the four real
    /// scenarios.
    /// </summary>
    public eNarrativeScenario GetScenarioFromPreacherMoralities()
    {
        eNarrativeScenario currScenario = eNarrativeScenario.Count;
        if ( mv_moralityIsaac == ePreacherMorality.Dark && mv_moralityRebecca == ePreacherMorality.Dark )
        {
            currScenario = eNarrativeScenario.IsaacDarkRebeccaDark;
        }
        else if (mv_moralityIsaac == ePreacherMorality.Dark && mv_moralityRebecca == ePreacherMorality.Light)
        {
            currScenario = eNarrativeScenario.IsaacDarkRebeccaLight;
        }
        else if (mv_moralityIsaac == ePreacherMorality.Light && mv_moralityRebecca == ePreacherMorality.Dark)
        {
            currScenario = eNarrativeScenario.IsaacLightRebeccaDark;
        }
        else if (mv_moralityIsaac == ePreacherMorality.Light && mv_moralityRebecca == ePreacherMorality.Light)
        {
            currScenario = eNarrativeScenario.IsaacLightRebeccaLight;
        }
        return currScenario;
    }

    /// <summary>
    /// RecordCurrentScenarioAsFinished clears the last played scenario to Count, so after a
    /// finished run this call takes the Count branch and leaves the moralities as they are.
    /// </summary>
    public void SetPreacherMoralitiesFromSavedSettingsLastPlayed()
    {
        SetPreacherMoralityToScenario(m_savedSettings.m_lastPlayedScenario);
    }

    /// <summary>
    /// Collects the indices whose finished flag is false, treating index i as eNarrativeScenario i,
    /// and picks one with the save-seeded random range. If every scenario is finished, nothing
    /// changes and the explicit flag is not set.
    /// </summary>
    public void SetPreacherMoralitiesToOneThatIsUnfinished()
    {
        List<eNarrativeScenario> notPlayedScenarios = new List<eNarrativeScenario>();
        //Find the scenarios that haven't been finished
        for (int i = 0; i < m_savedSettings.m_scenarioFinished.Length; i++)
        {
            if (!m_savedSettings.m_scenarioFinished[i])
            {
                notPlayedScenarios.Add((eNarrativeScenario)i);
            }
        }

        if (notPlayedScenarios.Count > 0)
        {
            int randIndex = RandomPP.RangeSaveSeed(0, notPlayedScenarios.Count);
            eNarrativeScenario scanarioToSet = notPlayedScenarios[randIndex];
            SetPreacherMoralityToScenario(scanarioToSet);
        }
    }

    /// <summary>
    /// True only for the six listed titles and only with zero recorded murders. For example,
    /// IARA_Pacifist with 0 murders gives true, with 1 murder gives false, and IARA_AlexLeft is
    /// always false.
    /// </summary>
    public bool FinishedWithNoMurders(eEndingChapterTitleEnum endingChaptertitleAchieved)
    {
        bool pacifistTitle = false;
        if (endingChaptertitleAchieved == eEndingChapterTitleEnum.IARA_Pacifist
            || endingChaptertitleAchieved == eEndingChapterTitleEnum.IARN_Pacifist
            || endingChaptertitleAchieved == eEndingChapterTitleEnum.INRA_Pacifist
            || endingChaptertitleAchieved == eEndingChapterTitleEnum.INRN_AlexExtracted
            || endingChaptertitleAchieved == eEndingChapterTitleEnum.INRN_AlexLeft
            || endingChaptertitleAchieved == eEndingChapterTitleEnum.INRN_Joined)
        {
            pacifistTitle = true;
        }

        return pacifistTitle && mv_playerMurders <= 0;
    }

    /// <summary>
    /// Order: mark the scenario finished, check for all-finished, record the ending and its best
    /// difficulty, bump the endings count, report achievements, clear the last played scenario,
    /// then save. It is called from SetupAndLaunchEndingScreen after the ending is chosen.
    /// </summary>
    public void RecordCurrentScenarioAsFinished(eEndingChapterTitleEnum endingChaptertitleAchieved)
    {
        eNarrativeScenario currScenario = GetScenarioFromPreacherMoralities();
        // The current moralities must map to one of the four scenarios here, since the result is
        // used as an array index.
        m_savedSettings.m_scenarioFinished[(int)currScenario] = true;

        int numberFinished = 0;
        for (int i = 0; i < m_savedSettings.m_scenarioFinished.Length; i++)
        {
            if (m_savedSettings.m_scenarioFinished[i])
            {
                numberFinished++;
            }
        }
        // Fires on every finished run once all flags are true, not only on the run that completes
        // the set.
        if (numberFinished == m_savedSettings.m_scenarioFinished.Length)
        {
            m_achievementsManager.AchievementTypeCompleted(eAchievementStats.FinishedAllScenarios);
        }

        m_savedSettings.m_endingChapterTitleAchieved[(int)endingChaptertitleAchieved] = true;
        // Keeps the highest difficulty at which this ending was reached; an equal or lower
        // difficulty leaves the stored value alone.
        if (m_difficultyManager.mv_currentDifficultyLevel > m_savedSettings.m_endingChapterTitleAchievedMaxDifficulty[(int)endingChaptertitleAchieved])
        {
            m_savedSettings.m_endingChapterTitleAchievedMaxDifficulty[(int)endingChaptertitleAchieved] = m_difficultyManager.mv_currentDifficultyLevel;
        }
        // GetDialogDelayModifier reads this count, so dialog delays lengthen from the run after
        // the first ending.
        m_savedSettings.m_endingsAchievedCount += 1;

        // Real elapsed seconds measured on the unscaled clock from SetStartTime.
        float gameTime = m_clock.unscaledTime - mv_startTimeUnscaled;

        // Check for achievement uplaod!
        m_achievementsManager.HandleGameEndingAchievements(gameTime, endingChaptertitleAchieved);   // Check and do endgame logic relating to ENDINGS

        // Clear the last played scenario.
        m_savedSettings.m_lastPlayedScenario = eNarrativeScenario.Count; 
    
    
        // Clearing the last played scenario before saving keeps DoScenarioMenu from treating a
        // finished run as one still in progress.
        m_savedSettings.SaveSettings();
    }

    /// <summary>
    /// Returns 1 until the player has any recorded ending, then the modifier; with the default this
    /// is 1.5.
    /// </summary>
    public float GetDialogDelayModifier()
    {
        float delayModifier = 1f;
        if (m_savedSettings.m_endingsAchievedCount > 0)
        {
            delayModifier = m_multiEndingsDialogDelayModifier;
        }
        return delayModifier;
    }

    /// <summary>
    /// Scaled seconds since SetStartTime, using the same baseline as the PA middle-state timer.
    /// </summary>
    public float GetCurrentGameplayTime()
    {
        return m_clock.time - mv_startTime;
    }

  
    /// <summary>
    /// Saved immediately, so the scenario survives even if the run ends without an ending; a
    /// completed ending resets it to Count.
    /// </summary>
    public void RecordCurrentScenarioAsPlayed()
    {
        m_savedSettings.m_lastPlayedScenario = GetScenarioFromPreacherMoralities();
        m_savedSettings.SaveSettings();
    }

    /// <summary>
    /// Never shown in alpha builds. Otherwise it is shown when a run was left unfinished, when some
    /// but not all scenarios are done, or when the debug flag forces it.
    /// </summary>
    public bool DoScenarioMenu()
    {
        bool doTheScenarioMenu = false;

        if (!m_debugCheats.m_isAlphaBuild)
        {
            if (m_savedSettings.m_lastPlayedScenario != eNarrativeScenario.Count || HasFinishedAndUnfinishedScenarios() || m_debugCheats.m_enableStartScenarioMenus )
            {
                doTheScenarioMenu = true;
            }
        }
        return doTheScenarioMenu;
    }

    /// <summary>
    /// Counts the finished flags and compares the count against the literal 4. For example, 0
    /// finished gives false, 2 gives true and 4 gives false.
    /// </summary>
    public bool HasFinishedAndUnfinishedScenarios()
    {
        //Check if the player has finished and unfinished scenarios
        int numberFinished = 0;
        for (int i = 0; i < m_savedSettings.m_scenarioFinished.Length; i++)
        {
            if (m_savedSettings.m_scenarioFinished[i])
            {
                numberFinished++;
            }
        }
        bool hasFinishedAndUnfinishedScenarios = false;
        if (numberFinished > 0 && numberFinished < 4)
        {
            hasFinishedAndUnfinishedScenarios = true;
        }
        return hasFinishedAndUnfinishedScenarios;
    }

    /// <summary>
    /// Sets the flag before setting off the alarm, so anything the alarm triggers already sees the
    /// second camp state.
    /// </summary>
    public void TriggerCampSecondState()
    {
        mv_triggerCampSecondState = eLogicState.True;
        m_alarmSystem.SetOffAlarm(m_playerObject.transform.position); // Set off the alarm, preacher dialog, etc.
    }

    /// <summary>
    /// Idempotent: Update calls this every frame once the timer passes, and only the first call
    /// changes anything.
    /// </summary>
    public void TriggerPADialogMiddleState()
    {
        if (mv_PAdialogMiddleState != eLogicState.True )
        {
            mv_PAdialogMiddleState = eLogicState.True;
        }
    }

    /// <summary>
    /// Only records the abort; the effect appears in the ending text choices.
    /// </summary>
    public void AbortApocalypse()
    {
        mv_apocalypseAborted = true;
    }

    public void BlockApocalypse()   // Blocks M12 when you talk to Alex or get him carried out.
    {
        // Update writes Started only when it schedules the post-Alex timer, so a Block set after
        // that moment holds for the rest of the run.
        mv_apocalypseCountdownState = eApocalypseCountdown.Blocked;
    }

    public void SetStartTime()
    {
        // Sets the baseline for both clocks at once; all elapsed-time and play-time measurements
        // in this class depend on it.
        mv_startTime = m_clock.time;
        mv_startTimeUnscaled = m_clock.unscaledTime;
    }


    /// <summary>
    /// Skips a null array, but each element must be non-null because its gameObject is read. The
    /// objects are removed through Unity's Destroy.
    /// </summary>
    void DestroyObjectArray(Transform[] arrayToDestroy)
    {
        if (arrayToDestroy != null)
        {
            for (int j = 0; j < arrayToDestroy.Length; j++)
            {
                Destroy(arrayToDestroy[j].gameObject);
            }
        }
    }

    //
    // Handle the morality destruction of assets.
    //
    public void HandleMoralityObjects()
    {
        // Destroys every morality-gated object that does not match the current pair. For example,
        // Isaac Dark with Rebecca Light removes the both-Dark, both-Light and Light/Dark sets and
        // the Isaac-Light and Rebecca-Dark sets, and keeps the Dark/Light, mixed, Isaac-Dark and
        // Rebecca-Light sets.
        DebugCheats.LogPrintStage2("Handling morality objects!");

        // currTransArray is reused for several steps and reset to null between them, so only the
        // step that assigns it destroys anything.
        Transform[] currTransArray = null;

        if (mv_moralityIsaac != ePreacherMorality.Dark || mv_moralityRebecca != ePreacherMorality.Dark)
        {
            DestroyObjectArray(m_objectsForDarkMorality);
        }
        currTransArray = null;

        if (mv_moralityIsaac != ePreacherMorality.Light || mv_moralityRebecca != ePreacherMorality.Light)
        {
            DestroyObjectArray(m_objectsForLightMorality);
        }

        if (mv_moralityIsaac != ePreacherMorality.Dark || mv_moralityRebecca != ePreacherMorality.Light)
        {
            DestroyObjectArray(m_objectsForIsaacDarkRebeccaLight);
        }

        if (mv_moralityIsaac != ePreacherMorality.Light || mv_moralityRebecca != ePreacherMorality.Dark)
        {
            DestroyObjectArray(m_objectsForIsaacLightRebeccaDark);
        }

        currTransArray = null;

        //if the preachers have the same morality - destroy the mixed-morality objects
        if (!PreachersMixed())
        {
            // Same-morality pairs destroy the mixed set; when the preachers differ, currTransArray
            // stays null and the loop below is skipped.
            currTransArray = m_objectsForMixed;
        }

        if (currTransArray != null)
        {
            for (int j = 0; j < currTransArray.Length; j++)
            {
                Destroy(currTransArray[j].gameObject);
            }
        }


        // Any Isaac value other than Light, not only Dark, falls to the else branch and destroys
        // the Isaac-Light objects.
        if (mv_moralityIsaac == ePreacherMorality.Light)
        {
            currTransArray = m_objectsForIsaacDarkMorality;
        }
        else //(m_moralityIsaac == ePreacherMorality.Dark)
        {
            currTransArray = m_objectsForIsaacLightMorality;
        }

        for (int j = 0; j < currTransArray.Length; j++)
        {
            Destroy(currTransArray[j].gameObject);
        }

        // Same rule for Rebecca: Light removes her Dark set, and any other value removes her Light
        // set.
        if (mv_moralityRebecca == ePreacherMorality.Light)
        {
            currTransArray = m_objectsForRebeccaDarkMorality;
        }
        else //(m_moralityRebecca == ePreacherMorality.Dark)
        {
            currTransArray = m_objectsForRebeccaLightMorality;
        }

        for (int j = 0; j < currTransArray.Length; j++)
        {
            Destroy(currTransArray[j].gameObject);
        }
    }

    /// <summary>
    /// The counters only increase; nothing here compares collected with total.
    /// </summary>
    public void NoteCollected()
    {
        mv_collectedNoteCount++;
    }

    public void IncrementTotalNoteCount()
    {
        mv_totalNoteCount++;
    }

    public bool IsaacLight()
    {
        return mv_moralityIsaac == ePreacherMorality.Light;
    }

    public bool IsaacDark()
    {
        return mv_moralityIsaac == ePreacherMorality.Dark;
    }

    public bool RebeccaLight()
    {
        return mv_moralityRebecca == ePreacherMorality.Light;
    }

    public bool RebeccaDark()
    {
        return mv_moralityRebecca == ePreacherMorality.Dark;
    }

    public bool BothPreachersDark()
    {
        return mv_moralityIsaac == ePreacherMorality.Dark && mv_moralityRebecca == ePreacherMorality.Dark;
    }

    public bool BothPreachersLight()
    {
        return mv_moralityIsaac == ePreacherMorality.Light && mv_moralityRebecca == ePreacherMorality.Light;
    }

    /// <summary>
    /// Compares the two values directly, so Dark/Dark and Light/Light both count as not mixed.
    /// </summary>
    public bool PreachersMixed()
    {
        return ( mv_moralityIsaac != mv_moralityRebecca );
    }

    public bool IsaacAffair()
    {
        return mv_preacherAffair == ePreacherAffair.IsaacAffair;
    }

    public bool RebeccaAffair()
    {
        return mv_preacherAffair == ePreacherAffair.RebeccaAffair;
    }

    /// <summary>
    /// Raises the counter to at least the threshold and never lowers it. For example, 0 becomes 2
    /// with the default threshold and 5 stays 5; a threshold of 2.7 would be truncated to 2.
    /// </summary>
    public void SetCaptureAlarmSetOffs()
    {
        if (mv_alarmSetOffsThisGame < m_playerAlarmSetOffsThreshold)
        {
            mv_alarmSetOffsThisGame = ((int)m_playerAlarmSetOffsThreshold);
        }
    }

    /// <summary>
    /// Each call adds exactly one; the threshold comparison happens in the next
    /// CalcualtePlayerMorality.
    /// </summary>
    public void RecordAlarmSetOff()
    {
        mv_alarmSetOffsThisGame += 1;
        Debug.Log("Alarm SetOffs " + mv_alarmSetOffsThisGame);
    }

    public int AlarmSetOffCount()
    {
        return mv_alarmSetOffsThisGame;
    }

    public void RecordAlarmSetOffDeadBody()
    {
        mv_alarmDeadBodies += 1;
        Debug.Log("Alarm Dead Body SetOffs " + mv_alarmDeadBodies);
    }

    public void RecordPlayerMurder()
    {
        mv_playerMurders += 1;
        Debug.Log("Player murders " + mv_playerMurders);
    }

    /// <summary>
    /// Dead, InCage and Unoconscious count as out of play; Start and TalkedTo count as active.
    /// </summary>
    public bool NPCDeadOrIncapacitated(eSpecialNPCStatusNew theNPCStatus)
    {
        return theNPCStatus == eSpecialNPCStatusNew.Dead || theNPCStatus == eSpecialNPCStatusNew.InCage || theNPCStatus == eSpecialNPCStatusNew.Unoconscious;
    }

    public bool AlexDeadOrIncapacitated()
    {
        return NPCDeadOrIncapacitated(mv_alexNPCStatus);
    }

    public bool IsaacDeadOrIncapacitated()
    {
        return NPCDeadOrIncapacitated(mv_isaacNPCStatus);
    }

    public bool RebeccaDeadOrIncapacitated()
    {
        return NPCDeadOrIncapacitated(mv_rebeccaNPCStatus);
    }

    /// <summary>
    /// Severity order is Dead &gt; InCage &gt; Unoconscious &gt; TalkedTo, and a report only
    /// applies if the current status is not more severe. For example, Unoconscious followed by
    /// TalkedTo stays Unoconscious, and InCage followed by Dead becomes Dead. Start and any other
    /// value are ignored.
    /// </summary>
    void ReportNPCStateChange( eSpecialNPCStatusNew newState, ref eSpecialNPCStatusNew theNPCStatus )
    {
        switch (newState)
        {
            case eSpecialNPCStatusNew.Dead:
                {
                    theNPCStatus = newState;
                    break;
                }
            case eSpecialNPCStatusNew.InCage:
                {
                    if (theNPCStatus != eSpecialNPCStatusNew.Dead)
                    {
                        theNPCStatus = newState;
                    }
                    break;
                }
            case eSpecialNPCStatusNew.Unoconscious:
                {
                    if (theNPCStatus != eSpecialNPCStatusNew.Dead && theNPCStatus != eSpecialNPCStatusNew.InCage)
                    {
                        theNPCStatus = newState;
                    }
                    break;
                }
            case eSpecialNPCStatusNew.TalkedTo:
                {
                    if (theNPCStatus != eSpecialNPCStatusNew.Dead && theNPCStatus != eSpecialNPCStatusNew.Unoconscious && theNPCStatus != eSpecialNPCStatusNew.InCage)
                    {
                        theNPCStatus = newState;
                    }
                    break;
                }
        }
    }

    public void ReportAlexNPCStateChange(eSpecialNPCStatusNew newState)
    {
        // The old status is captured so side effects run only on a real change; a repeated Dead
        // report does nothing.
        eSpecialNPCStatusNew oldState = mv_alexNPCStatus;
        ReportNPCStateChange(newState, ref mv_alexNPCStatus);
        
        if (mv_alexNPCStatus != oldState)
        {
            // Alex entering Dead shows the AlexKilled chapter title and tells the spawn controller
            // to act on the preachers.
            if (mv_alexNPCStatus == eSpecialNPCStatusNew.Dead)
            {
                DoChapterTitle(eChapterTitles.AlexKilled);
                m_levelSpawnController.DoIsaacRebeccaOurList();
            }
        }
    }

    public void ReportIsaacNPCStateChange(eSpecialNPCStatusNew newState)
    {
        eSpecialNPCStatusNew oldState = mv_isaacNPCStatus;
        ReportNPCStateChange(newState, ref mv_isaacNPCStatus);
        // Only the transition into Dead has a side effect, the matching chapter title; caging or
        // knocking out a preacher shows no title.
        if (mv_isaacNPCStatus != oldState)
        {
            if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead)
            {
                DoChapterTitle(eChapterTitles.KilledIsaac);
            }
        }
    }

    public void ReportRebeccaNPCStateChange(eSpecialNPCStatusNew newState)
    {
        eSpecialNPCStatusNew oldState = mv_rebeccaNPCStatus;
        ReportNPCStateChange(newState, ref mv_rebeccaNPCStatus);
        if (mv_rebeccaNPCStatus != oldState)
        {
            if (mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
            {
                DoChapterTitle(eChapterTitles.KilledRebecca);
            }
        }
    }

    /// <summary>
    /// The debug helpers set the counters far above any threshold, so the next
    /// CalcualtePlayerMorality picks the intended state.
    /// </summary>
    public void MakeDetectedALot()
    {
        Debug.Log("You have now been detected a lot!");
        mv_alarmSetOffsThisGame = 10000;
    }

    public void MakeBigTimeMurderer()
    {
        // Setting dead bodies as well satisfies the in-play BigtimeMurderer condition, which also
        // needs mv_alarmDeadBodies > 0.
        Debug.Log("You are now a bigtime murdererererererer!");
        mv_playerMurders = 10000; // Actual murders
        mv_alarmDeadBodies = 10000; //Bodies found by alarm
    }

    public void MakeAFewMurderers()
    {
        Debug.Log("You are now a MINOR murderer!");
        // With the default thresholds this gives 2 murders and 2 bodies, which ranks as
        // AFewMurders, below the BigtimeMurderer threshold of 5.
        mv_playerMurders = (int)m_playerAFewMurdersThreshold;
        mv_alarmDeadBodies = (int)m_playerAFewMurdersThreshold;
    }

    void CalcualtePlayerMorality()
    {
        // Checks in priority order and takes the first match. For example, 3 murders with 0 bodies
        // and 4 alarms gives DetectedALot, because the murder checks need bodies; 5 murders with 1
        // body gives BigtimeMurderer.
        ePlayerMoralityState prevState = mv_playerMoralityState;
        
        if (mv_playerMurders >= m_playerBigtimeMurdererThreshold && mv_alarmDeadBodies > 0)
        {
            mv_playerMoralityState = ePlayerMoralityState.BigtimeMurderer;
        }
        else if (mv_playerMurders >= m_playerAFewMurdersThreshold && mv_alarmDeadBodies > 0)
        {
            mv_playerMoralityState = ePlayerMoralityState.AFewMurders;
        }
        else if (mv_alarmSetOffsThisGame >= m_playerAlarmSetOffsThreshold)
        {
            mv_playerMoralityState = ePlayerMoralityState.DetectedALot;
        }
        else
        {
            mv_playerMoralityState = ePlayerMoralityState.MostlyNotDected;
        }

        // Titles are shown only on a transition into a state. DetectedALot is skipped while
        // another chapter title is on screen and is not retried unless the state changes again;
        // AFewMurders and MostlyNotDected show no title.
        if (prevState != mv_playerMoralityState )
        {
            switch (mv_playerMoralityState)
            {
                case ePlayerMoralityState.DetectedALot:
                    {
                        if (!m_hudManager.CurrentlyShowingChapterTitle())
                        {
                            DoChapterTitle(eChapterTitles.DetectedALot);
                        }
                        break;
                    }
                case ePlayerMoralityState.BigtimeMurderer:
                    {
                        DoChapterTitle(eChapterTitles.BigTimeMurderer);
                        break;
                    }
            }
        }

        //Set the ability of the player to join the cult
        if (mv_playerMoralityState != ePlayerMoralityState.BigtimeMurderer && mv_isaacNPCStatus != eSpecialNPCStatusNew.Dead && mv_rebeccaNPCStatus != eSpecialNPCStatusNew.Dead
            && mv_alexNPCStatus != eSpecialNPCStatusNew.Dead && mv_moralityIsaac == ePreacherMorality.Light && mv_moralityRebecca == ePreacherMorality.Light)
        {
            // Joining the cult requires: not BigtimeMurderer, none of the three special NPCs Dead,
            // and both preachers Light. Caged or unconscious NPCs do not block it.
            m_playerCanJoinCult = true;
        }
        else
        {
            m_playerCanJoinCult = false;
        }
    }

    //Do an accurate count
    void CalculatePlayerMoralityEnding()
    {
        // Runs the normal pass first, which can still show transition titles, then re-ranks on
        // murders alone, ignoring the dead-body requirement. For example, 3 murders with 0 bodies
        // plays as DetectedALot or MostlyNotDected but ends as AFewMurders.
        CalcualtePlayerMorality();

        if (mv_playerMurders >= m_playerBigtimeMurdererThreshold )
        {
            mv_playerMoralityState = ePlayerMoralityState.BigtimeMurderer;
        }
        else if (mv_playerMurders >= m_playerAFewMurdersThreshold)
        {
            mv_playerMoralityState = ePlayerMoralityState.AFewMurders;
        }
   }

    /// <summary>
    /// All three results start false and stay false when the matching NPC reference is null. Alex
    /// counts as extracted if carried or near; Isaac and Rebecca only if carried.
    /// </summary>
    void CalculateNPCRescueStatus(out bool alexExtracted, out bool isaacExtracted, out bool rebeccaExtracted)
    {
        //Set to default values
        alexExtracted = false;
        isaacExtracted = false;
        rebeccaExtracted = false;

        //Grab needed stuff for the logic
        PlayerMovement playerMovementComponent = m_playerObject.GetComponent<PlayerMovement>();

        //Check Alex
        if (m_levelSpawnController.m_NPCAlex != null)
        {
            GameObject alex = m_levelSpawnController.m_NPCAlex.gameObject;
            BTVoiceManager alexVM = alex.GetComponent<BTVoiceManager>();
            if (!alex || !alexVM)
            {
                Debug.LogError("npcRescue missingcomponents!");
            }

            bool isCarrying = false;
            bool isNear = false;

            if (playerMovementComponent.CarryingThisNPC(alex))
            {
                isCarrying = true;
            }

            Vector3 dist = alex.transform.position - m_playerObject.transform.position;
            // Height is ignored, so an Alex 6 units away horizontally and 20 units above the
            // player is still within the default distance of 10.
            dist.y = 0f;
            if (dist.magnitude < m_distanceForNPCRescue)
            {
                isNear = true;
            }

            if (isCarrying || isNear)
            {
                alexExtracted = true;
            }
        }

        if (m_levelSpawnController.m_NPCIsaac != null)
        {
            if (playerMovementComponent.CarryingThisNPC(m_levelSpawnController.m_NPCIsaac.gameObject))
            {
                isaacExtracted = true;
            }
        }

        if (m_levelSpawnController.m_NPCRebecca != null)
        {
            if (playerMovementComponent.CarryingThisNPC(m_levelSpawnController.m_NPCRebecca.gameObject))
            {
                rebeccaExtracted = true;
            }
        }
    }

    public bool PlayerMostlyNotDetected()
    {
        return mv_playerMoralityState == ePlayerMoralityState.MostlyNotDected;
    }

    public bool HasPlayerBeenDetectedALot()
    {
        return mv_playerMoralityState == ePlayerMoralityState.DetectedALot;
    }

    public bool IsPlayerAFewMurders()
    {
        return mv_playerMoralityState == ePlayerMoralityState.AFewMurders;
    }

    /// <summary>
    /// Only Dead counts here, unlike IsaacDeadOrIncapacitated, which also counts caged and
    /// unconscious preachers.
    /// </summary>
    public bool IsEitherPreacherDead()
    {
        return mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead || mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead;
    }

    public bool IsPlayerBigtimeMurderer()
    {
        return mv_playerMoralityState == ePlayerMoralityState.BigtimeMurderer;
    }

    public bool AlexReached()
    {
        // True as soon as Alex's status leaves Start, whether he was talked to, knocked out, caged
        // or killed.
        return mv_alexNPCStatus != eSpecialNPCStatusNew.Start;
    }

    public bool CanPlayerJoinCult()
    {
        return m_playerCanJoinCult;
    }

    public void TriggerPossibleEnding()
    {
        bool alexExtracted, isaacExtracted, rebeccaExtracted = false;
        CalculateNPCRescueStatus(out alexExtracted, out isaacExtracted, out rebeccaExtracted);

        // If you've talked to Alex at least once you can do this
        if (mv_alexNPCStatus != eSpecialNPCStatusNew.Start)
        {
            // Any status past Start allows the ending; otherwise the player gets the
            // DONTLEAVEEARLY text for 10 seconds and the run continues.
            SetupAndLaunchEndingScreen();
        }
        else
        {
            m_hudManager.DisplayScriptText(m_strings.DONTLEAVEEARLY, 10f, false);
        }
    }

    public void TriggerJoinCultEnding()
    {
        // Passes the join-cult flag, which is the only path allowed to launch the ending while
        // Alex is still at Start.
        SetupAndLaunchEndingScreen(true);
    }

    public void SuppressCapture(bool state)
    {
        mv_suppressCapture = state;
    }

    public bool ApocalypseTriggered()
    {
        // FightUntilDeath is excluded here but counted by InGameEndStateTriggered, so code keyed
        // on apocalypse text skips it while capture logic still treats it as an end state.
        return mv_triggeredApocalypseState != eApocalypseState.none && mv_triggeredApocalypseState != eApocalypseState.FightUntilDeath;
    }

    public bool InGameEndStateTriggered()
    {
        return mv_triggeredApocalypseState != eApocalypseState.none;
    }

    public bool ShouldDoCapture()
    {
        // Capture is off while suppressed or before the tutorial is done. With an Alex present, it
        // is also off once any end state is picked, either preacher leaves Start, or Alex is
        // unconscious, dead or following the player. With a null Alex reference it stays on.
        bool shouldAlarmTake = true;

        // Don't start capture until the tutorial has been went through.
        if (mv_suppressCapture || !m_savedSettings.m_completedTutorialSection )
        {
            shouldAlarmTake = false;
        }
        else
        {
            //First Get Alex's Logic
            if (m_levelSpawnController.m_NPCAlex != null)
            {
                GameObject alex = m_levelSpawnController.m_NPCAlex.gameObject;
                BTEnemyCore BTEC = alex.GetComponent<BTEnemyCore>();
                BTVoiceManager BTVM = alex.GetComponent<BTVoiceManager>();
                //
                //If any of these are true, capture logic should not occur
                //
                if (InGameEndStateTriggered() ||
                    mv_isaacNPCStatus != eSpecialNPCStatusNew.Start || mv_rebeccaNPCStatus != eSpecialNPCStatusNew.Start ||
                    BTEC.IsUnconsciousOrDead() || BTVM.mv_followPlayer )
                { 
                    shouldAlarmTake = false;
                }
            }
        }

        return shouldAlarmTake;
    }

    public int CalculateEndingTime()
    {

        // Unscaled seconds since SetStartTime, rounded to whole minutes; for example, 754 seconds
        // is 12.57 minutes, which rounds to 13.
        int gameplayTime = Mathf.RoundToInt((m_clock.unscaledTime - mv_startTimeUnscaled) / 60f);
        Debug.Log("Game ended! Gameplay time minutes: " + gameplayTime);

        return gameplayTime;
    }

    public void SetupAndLaunchDeathScreen()
    {
        // Figure out which death string to use.
        int gameplayTime = CalculateEndingTime();

        // Calc the npc state first
        bool alexExtracted, isaacExtracted, rebeccaExtracted = false;
        CalculateNPCRescueStatus(out alexExtracted, out isaacExtracted, out rebeccaExtracted);

        // First match wins: Alex Dead, then Alex close by or carried, then Alex past Start, then
        // the pre-Alex line.
        if (mv_alexNPCStatus == eSpecialNPCStatusNew.Dead)
        {
            m_myUIController.DoPlayerDeathTitles(m_strings.GetString("youDiedString2AlexDied"), gameplayTime );
        }
        else if (alexExtracted)
        {
            m_myUIController.DoPlayerDeathTitles(m_strings.GetString("youDiedString3AlexFound"), gameplayTime );
        }
        else if (mv_alexNPCStatus != eSpecialNPCStatusNew.Start)
        {
            m_myUIController.DoPlayerDeathTitles(m_strings.GetString("youDiedString4AlexTalkedTo"), gameplayTime );
        }
        else
        {
            m_myUIController.DoPlayerDeathTitles(m_strings.GetString("youDiedString1PreAlex"), gameplayTime );
        }


    }


    // Do Chapter Titles
    public bool HasDoneChapterTitle(eChapterTitles titleToCheck)
    {
        // A title counts as done once it is in the list, whether it was shown in this session or
        // restored from a save.
        return mv_chapterTitlesDone.Contains(titleToCheck);
    }

    public void DoChapterTitle(eChapterTitles theTitle)
    {
        // In alpha builds the four Alex milestone titles reset to the main menu instead, and
        // return before the title is recorded.
        if (m_debugCheats.m_isAlphaBuild)   //In Alpha Build these titles trigger a reset.
        {
            if (theTitle == eChapterTitles.AlexCarried || theTitle == eChapterTitles.AlexKilled ||
                theTitle == eChapterTitles.AlexFollows || theTitle == eChapterTitles.AlexTalkedToAndLeft)
            {
                PlayerHealth resetHealth = GameObject.FindGameObjectWithTag("Player").gameObject.GetComponent<PlayerHealth>();  // to get to m_myUIController for reset.
                resetHealth.ResetLevelNowToMainMenu(true);
                return;
            }
        }

        if (!HasDoneChapterTitle(theTitle))
        {
            mv_chapterTitlesDone.Add(theTitle);
            // The numeral follows the new list length, so the third distinct title reads "III. "
            // followed by its text; repeated titles are neither added nor shown.
            string titleString = romanNumerals[mv_chapterTitlesDone.Count-1] + ". " + m_strings.GetChapterTitleString(theTitle);
            m_hudManager.DisplayChapterTitle(titleString);
        }
    }

    //
    // Do the transition and then pick the ending to display.
    // Most of them are determined in this step.
    //
    public void SetupAndLaunchEndingScreen(bool joinCultEnding = false)
    {
        //Make sure the player's morality is calculated properly at the end
        CalculatePlayerMoralityEnding();

        //Calc the npc state first
        bool alexExtracted, isaacExtracted, rebeccaExtracted = false;
        // Set by line-3 branches where the preachers leave or lose power. Later it selects the
        // Pacifist or killed title and affects the voice line.
        bool preachersOut = false;
        CalculateNPCRescueStatus(out alexExtracted, out isaacExtracted, out rebeccaExtracted);

        //Only join cult is allowed to not have talked to alex.
        if (mv_alexNPCStatus == eSpecialNPCStatusNew.Start && !joinCultEnding)
        {
            // Reports an error only; the method carries on and builds an ending anyway.
            Debug.LogError("Should not call SetupAndLaunchEndingScreen when the NPC hasn't been talked to.");
        }

        //Make default strings
        string string1 = string.Empty, string2 = string.Empty, string3 = string.Empty;
        // The images default to null, and each branch below either fills them or leaves them null
        // on purpose.
        Sprite alexImagePolaroid = null, FTImagePolaroid = null, FTImageNote = null;

        //Alex Stuff
        if (!joinCultEnding)
        {
            //NOTE IT Is possible to get alex extracted with him dead b/c he is carried between two of the places his status is KILLED
            //                                                     however you'll have gotten a bigtimeMurdered title when the second killing happened
            if (alexExtracted)
            {
                // AtBoat is the default for an extracted Alex and is replaced by the passed-out
                // image only when he is also Dead.
                alexImagePolaroid = m_endingAlex_AtBoat;

                if (mv_alexNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    string1 = m_strings.GetString("ending_L1G_AlexKilledCarriedOut");
                    alexImagePolaroid = m_endingAlex_PassedOutInBoat;
                }
                else if (mv_moralityIsaac == ePreacherMorality.Dark || mv_moralityRebecca == ePreacherMorality.Dark)
                {
                    string1 = m_strings.GetString("ending_L1A_AlexRescued_AnyDark");
                }
                else
                {
                    string1 = m_strings.GetString("ending_L1B_AlexRescued_BothGood");
                }
            }
            else
            {
                if (mv_alexNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    string1 = m_strings.GetString("ending_L1E_AlexKilled");
                    alexImagePolaroid = m_endingAlex_Dead;
                }
                else if (mv_alexNPCStatus == eSpecialNPCStatusNew.TalkedTo)
                {
                    // Both Light: Alex stays to worship, and a dead preacher switches to the
                    // darker line. An aborted apocalypse is not checked here because none can be
                    // triggered with two Light preachers.
                    if (mv_moralityIsaac == ePreacherMorality.Light && mv_moralityRebecca == ePreacherMorality.Light)
                    {
                        alexImagePolaroid = m_endingAlex_Worship;
                        if ( mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead || mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead )
                        {
                            string1 = m_strings.GetString("ending_L1H_AlexStayed_VicActionsDark");
                        }
                        else
                        {
                            string1 = m_strings.GetString("ending_L1C_AlexStayed_BothGood");
                        }
                    }
                    else if ( mv_moralityIsaac == ePreacherMorality.Light || mv_moralityRebecca == ePreacherMorality.Light )
                    {
                        // Exactly one preacher is Light here; a dead preacher or an aborted
                        // apocalypse both switch to the unsure line.
                        alexImagePolaroid = m_endingAlex_Worship;
                        if ( mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead || mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead || mv_apocalypseAborted )
                        {
                            string1 = m_strings.GetString("ending_L1I_AlexStayed_VicActionsUnsure");
                        }
                        else
                        {
                            string1 = m_strings.GetString("ending_L1D_AlexStayed_Mixed");
                        }
                    }
                    else
                    {
                        // Neither preacher is Light, so Alex is shown in the cabin instead of at
                        // worship.
                        alexImagePolaroid = m_endingAlex_InCabin;
                        if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead || mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead || mv_apocalypseAborted )
                        {
                            string1 = m_strings.GetString("ending_L1I_AlexStayed_VicActionsUnsure");
                        }
                        else
                        {
                            string1 = m_strings.GetString("ending_L1D_AlexStayed_BothDark");
                        }
                    }
                }
                else
                {
                    alexImagePolaroid = null;
                    Debug.LogError("Unsupported eSpecialNPCStatus!");
                    string1 = string.Empty;
                }
            }

            //What the player is doing.
            bool detectedALot = false;
            bool npcOut = false;
            if (mv_playerMoralityState == ePlayerMoralityState.BigtimeMurderer)
            {
                string2 = m_strings.GetString("ending_L2A_Murderer");
                detectedALot = true;
            }
            else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead && mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
            {
                string2 = m_strings.GetString("ending_L2A4_IsaacAndRebeccaDead");
            }
            else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead)
            {
                string2 = m_strings.GetString("ending_L2A2_IsaacDead");
            }
            else if (mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
            {
                string2 = m_strings.GetString("ending_L2A3_RebeccaDead");
            }
            else if (isaacExtracted)
            {
                string2 = m_strings.GetString("ending_L2G_IsaacKidnapped");
            }
            else if (rebeccaExtracted)
            {
                string2 = m_strings.GetString("ending_L2H_RebeccaKidnapped");
            }
            else if (mv_alexNPCStatus == eSpecialNPCStatusNew.Dead || alexExtracted)
            {
                if (mv_alexNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    string2 = m_strings.GetString("ending_L2B_AlexDead");
                    detectedALot = true;
                }
                else
                {
                    string2 = m_strings.GetString("ending_L2C_AlexRescued");
                    npcOut = true;
                }
            }
            else if (mv_playerMoralityState == ePlayerMoralityState.AFewMurders)
            {
                string2 = m_strings.GetString("ending_L2A_Murderer");
                detectedALot = true;
            }
            else if (mv_playerMoralityState == ePlayerMoralityState.DetectedALot)
            {
                string2 = m_strings.GetString("ending_L2D_PlayerDetected");
                npcOut = true;
            }
            else
            {
                string2 = m_strings.GetString("ending_L2E_PlayerUndetected");
            }

            //Apocalypse State String
            if (ApocalypseTriggered())
            {
                // An apocalypse picked in Update takes priority over the morality branches. It
                // counts as aborted, with the preachers out, when it was aborted or when a
                // preacher it involves is Dead; otherwise the in-game variant is used.
                if (mv_triggeredApocalypseState == eApocalypseState.IsaacAndRebecca)
                {
                    if (mv_apocalypseAborted || mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead || mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead )
                    {
                        string3 = m_strings.GetString("ending_L3R_ApocalypseAborted_IsaacAndRebecca");
                        preachersOut = true;
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                    }
                    else
                    {
                        string3 = m_strings.GetString("ending_L3U_ApocalypseInGame_IsaacAndRebecca");
                        FTImagePolaroid = m_endingFinal_SuicideIsaacRebeccaDead; FTImageNote = m_endingFinalNote_IsaacWeJustWanted;
                    }
                }
                else if (mv_triggeredApocalypseState == eApocalypseState.IsaacOnly)
                {
                    if (mv_apocalypseAborted || mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead)
                    {
                        string3 = m_strings.GetString("ending_L3S_ApocalypseAborted_Isaac");
                        preachersOut = true;
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                    }
                    else
                    {
                        if (mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
                        {
                            string3 = m_strings.GetString("ending_L3X_ApocalypseInGamePKRebecca_Isaac");
                        }
                        else
                        {
                            string3 = m_strings.GetString("ending_L3V_ApocalypseInGame_Isaac");
                        }
                        FTImagePolaroid = m_endingFinal_SuicideIsaacOnlyDead; FTImageNote = m_endingFinalNote_IsaacWeJustWanted;
                    }
                }
                else if (mv_triggeredApocalypseState == eApocalypseState.RebeccaOnly)
                {
                    if (mv_apocalypseAborted || mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
                    {
                        string3 = m_strings.GetString("ending_L3T_ApocalypseAborted_Rebecca");
                        preachersOut = true;
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                    }
                    else
                    {
                        if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead)
                        {
                            string3 = m_strings.GetString("ending_L3Y_ApocalypseInGamePKIsaac_Rebecca");
                        }
                        else
                        {
                            string3 = m_strings.GetString("ending_L3W_ApocalypseInGame_Rebecca");
                        }
                        FTImagePolaroid = m_endingFinal_ChurchFire; FTImageNote =  m_endingFinalNote_RebeccaFire; 
                    }
                }
                else
                {
                    // Reached for any triggered state other than the three handled, since none and
                    // FightUntilDeath are already excluded by ApocalypseTriggered.
                    Debug.LogError("Unsupported apocalypse state!");
                    string3 = "Unsupported apoc stated!";
                    FTImagePolaroid = null;
                    FTImageNote = null;
                }
            }
            else if (mv_moralityIsaac == ePreacherMorality.Dark && mv_moralityRebecca == ePreacherMorality.Dark)
            {
                // Both Dark with no apocalypse. Branches in order: both Dead, Isaac Dead, Rebecca
                // Dead, any pressure or capture case, the KeeAnne flag, and otherwise the
                // unprompted line.
                if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead && mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    string3 = m_strings.GetString("ending_L3A5_DisperseIssacAndRebeccaDead_BothDark");
                    FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                }
                else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    // With Isaac Dead, Rebecca carried or caged disperses the town. The KeeAnne
                    // flag is checked between those two, so it wins over a caged but not carried
                    // Rebecca.
                    if (rebeccaExtracted)
                    {
                        string3 = m_strings.GetString("ending_L3Q_Disperse_LeadersOutOfComission");
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                    }
                    else if (mv_keeAnneSpecialEnding)
                    {
                        string3 = m_strings.GetString("ending_L3M_KeeAnneTakesOverKillsRebecca");
                        FTImagePolaroid = m_endingFinal_KeeAnnePreaches; FTImageNote = m_endingFinalNote_KeeAnneFightOn;
                    }
                    else if (mv_rebeccaNPCStatus == eSpecialNPCStatusNew.InCage)
                    {
                        string3 = m_strings.GetString("ending_L3Q_Disperse_LeadersOutOfComission");
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                    }
                    else
                    {
                        string3 = m_strings.GetString("ending_L3A2_NowhereSafeRebecca_IsaacDead");
                        FTImagePolaroid = m_endingFinal_ChurchFire; FTImageNote = m_endingFinalNote_RebeccaFire;
                    }
                }
                else if (mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    if (isaacExtracted)
                    {
                        string3 = m_strings.GetString("ending_L3Q_Disperse_LeadersOutOfComission");
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                    }
                    else if (mv_keeAnneSpecialEnding)
                    {
                        string3 = m_strings.GetString("ending_L3L_KeeAnneTakesOverKillsIsaac");
                        FTImagePolaroid = m_endingFinal_KeeAnnePreaches; FTImageNote = m_endingFinalNote_KeeAnneFightOn;
                    }
                    else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.InCage)
                    {
                        string3 = m_strings.GetString("ending_L3Q_Disperse_LeadersOutOfComission");
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                    }
                    else
                    {
                        string3 = m_strings.GetString("ending_L3A1_NowhereSafeIsaac_RebeccaDead");
                        FTImagePolaroid = m_endingFinal_SuicideIsaacOnlyDead; FTImageNote = m_endingFinalNote_IsaacWeJustWanted;
                    }
                }
                else if (detectedALot || npcOut || isaacExtracted || rebeccaExtracted || mv_isaacNPCStatus == eSpecialNPCStatusNew.InCage)
                {
                    // Pressure case with both preachers alive. Within it: Isaac carried, then the
                    // KeeAnne flag, then Rebecca carried, then Isaac caged, and otherwise both
                    // preachers act.
                    if ( isaacExtracted )
                    {
                        string3 = m_strings.GetString("ending_L3A2b_RebeccaLosesPower_IsaacKidnapped");
                        preachersOut = true;
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned;
                        FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                    }
                    else if (mv_keeAnneSpecialEnding)
                    {
                        string3 = m_strings.GetString("ending_L3L_KeeAnneTakesOverKillsIsaac");
                        FTImagePolaroid = m_endingFinal_KeeAnnePreaches; FTImageNote = m_endingFinalNote_KeeAnneFightOn;
                    }
                    else if ( rebeccaExtracted )
                    {
                        string3 = m_strings.GetString("ending_L3A1b_NowhereSafeIsaac_RebeccaKidnapped"); 
                        FTImagePolaroid = m_endingFinal_SuicideIsaacOnlyDead;
                        FTImageNote = m_endingFinalNote_IsaacWeJustWanted;
                    }
                    else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.InCage) 
                    {
                        string3 = m_strings.GetString("ending_L3O_RebeccaFlees_IsaacImprisoned");
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                        preachersOut = true;
                    }
                    else
                    {
                        string3 = m_strings.GetString("ending_L3A6_NowhereSafeBoth");
                        FTImagePolaroid = m_endingFinal_SuicideIsaacRebeccaDead; FTImageNote = m_endingFinalNote_IsaacWeJustWanted;
                    }
                }
                else if (mv_keeAnneSpecialEnding)
                {
                    string3 = m_strings.GetString("ending_L3L_KeeAnneTakesOverKillsIsaac");
                    FTImagePolaroid = m_endingFinal_KeeAnnePreaches; FTImageNote = m_endingFinalNote_KeeAnneFightOn;
                }
                else
                {
                    string3 = m_strings.GetString("ending_L3F_NowhereSafeUnprompted");
                    FTImagePolaroid = m_endingFinal_SuicideIsaacRebeccaDead;
                    FTImageNote = m_endingFinalNote_IsaacWeJustWanted;
                }
            }
            else if (mv_moralityIsaac == ePreacherMorality.Dark)
            {
                // Isaac Dark and Rebecca not Dark. A Dead Rebecca follows the same order as in the
                // both-Dark case, while a Dead Isaac has no KeeAnne or caged checks.
                if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead && mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    string3 = m_strings.GetString("ending_L3A4_DisperseIssacAndRebeccaDead_Mixed");
                    FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                }
                else if (mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    if (isaacExtracted)
                    {
                        string3 = m_strings.GetString("ending_L3Q_Disperse_LeadersOutOfComission");
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                    }
                    else if (mv_keeAnneSpecialEnding)
                    {
                        string3 = m_strings.GetString("ending_L3L_KeeAnneTakesOverKillsIsaac");
                        FTImagePolaroid = m_endingFinal_KeeAnnePreaches; FTImageNote = m_endingFinalNote_KeeAnneFightOn;
                    }
                    else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.InCage)
                    {
                        string3 = m_strings.GetString("ending_L3Q_Disperse_LeadersOutOfComission");
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                    }
                    else
                    {
                        string3 = m_strings.GetString("ending_L3A1_NowhereSafeIsaac_RebeccaDead");
                        FTImagePolaroid = m_endingFinal_SuicideIsaacOnlyDead; FTImageNote = m_endingFinalNote_IsaacWeJustWanted;
                    }
                }
                else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    if (rebeccaExtracted)
                    {
                        string3 = m_strings.GetString("ending_L3Q_Disperse_LeadersOutOfComission");
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                    }
                    else
                    {

                        string3 = m_strings.GetString("ending_L3E2_FightOnIsaacKilled");
                        FTImagePolaroid = m_endingFinal_FightOnRebecca; FTImageNote = m_endingFinalNote_RebeccaFightOnAlove;
                    }
                }
                else if (detectedALot || npcOut || isaacExtracted || rebeccaExtracted || mv_isaacNPCStatus == eSpecialNPCStatusNew.InCage)
                {
                    // Same sub-order as the both-Dark pressure case, but a carried or caged Isaac
                    // leaves Rebecca fighting on rather than the town being abandoned.
                    if ( isaacExtracted )
                    {
                        string3 = m_strings.GetString("ending_L3A2c_RebeccaFightOn_IsaacKidnapped");
                        preachersOut = true;
                        FTImagePolaroid = m_endingFinal_FightOnRebecca;
                        FTImageNote = m_endingFinalNote_RebeccaFightOnAlove;
                    }
                    else if (mv_keeAnneSpecialEnding)
                    {
                        string3 = m_strings.GetString("ending_L3L_KeeAnneTakesOverKillsIsaac");
                        FTImagePolaroid = m_endingFinal_KeeAnnePreaches; FTImageNote = m_endingFinalNote_KeeAnneFightOn;
                    }
                    else if ( rebeccaExtracted )
                    {
                        string3 = m_strings.GetString("ending_L3A1b_NowhereSafeIsaac_RebeccaKidnapped"); 
                        FTImagePolaroid = m_endingFinal_SuicideIsaacOnlyDead;
                        FTImageNote = m_endingFinalNote_IsaacWeJustWanted;
                    }
                    else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.InCage) 
                    {
                        string3 = m_strings.GetString("ending_L3N_RebeccaTakesOver_IsaacImprisoned");
                        FTImagePolaroid = m_endingFinal_FightOnRebecca; FTImageNote = m_endingFinalNote_RebeccaFightOnAlove;
                        preachersOut = true;
                    }
                    else
                    {
                        string3 = m_strings.GetString("ending_L3B_NowhereSafeIsaac"); 
                        FTImagePolaroid = m_endingFinal_SuicideIsaacOnlyDead;
                        FTImageNote = m_endingFinalNote_IsaacWeJustWanted;
                    }
                }
                else if (mv_keeAnneSpecialEnding)
                {
                    string3 = m_strings.GetString("ending_L3L_KeeAnneTakesOverKillsIsaac");
                    FTImagePolaroid = m_endingFinal_KeeAnnePreaches; FTImageNote = m_endingFinalNote_KeeAnneFightOn;
                }
                else
                {
                    string3 = m_strings.GetString("ending_L3G_NowhereSafeUnpromptedIsaac");
                    FTImagePolaroid = m_endingFinal_SuicideIsaacOnlyDead; FTImageNote = m_endingFinalNote_IsaacWeJustWanted;
                }
            }
            else if (mv_moralityRebecca == ePreacherMorality.Dark)
            {
                // Rebecca Dark and Isaac not Dark. Rebecca being carried or caged is combined into
                // one check when Isaac is Dead, and checked separately when Isaac is alive.
                if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead && mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    string3 = m_strings.GetString("ending_L3A4_DisperseIssacAndRebeccaDead_Mixed");
                    FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                }
                else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    if (rebeccaExtracted || mv_rebeccaNPCStatus == eSpecialNPCStatusNew.InCage)
                    {
                        string3 = m_strings.GetString("ending_L3Q_Disperse_LeadersOutOfComission");
                        FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                    }
                    else if (mv_keeAnneSpecialEnding)
                    {
                        string3 = m_strings.GetString("ending_L3M_KeeAnneTakesOverKillsRebecca");
                        FTImagePolaroid = m_endingFinal_KeeAnnePreaches; FTImageNote = m_endingFinalNote_KeeAnneFightOn;
                    }
                    else 
                    {
                        string3 = m_strings.GetString("ending_L3A2_NowhereSafeRebecca_IsaacDead");
                        FTImagePolaroid = m_endingFinal_ChurchFire; FTImageNote = m_endingFinalNote_RebeccaFire;
                    }
                }
                else if (mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    // A Dead Rebecca leaves Isaac to fight on alone; this also sets preachersOut,
                    // which selects the Pacifist or RebeccaKilled title below.
                    string3 = m_strings.GetString("ending_L3E3_FightOnRebeccaKilled");
                    preachersOut = true;
                    FTImagePolaroid = m_endingFinal_FightOnIsaac; FTImageNote = m_endingFinalNote_IsaacFightOnAlone;
                }
                else if (rebeccaExtracted)
                {
                    string3 = m_strings.GetString("ending_L3A1c_IsaacFightOn_RebeccaKidnapped");
                    preachersOut = true;
                    FTImagePolaroid = m_endingFinal_FightOnIsaac;
                    FTImageNote = m_endingFinalNote_IsaacFightOnAlone;
                }
                else if (mv_rebeccaNPCStatus == eSpecialNPCStatusNew.InCage)
                {
                    string3 = m_strings.GetString("ending_L3P_IsaacTakesOver_RebeccaImprisoned");
                    preachersOut = true ;
                    FTImagePolaroid = m_endingFinal_FightOnIsaac;
                    FTImageNote = m_endingFinalNote_IsaacFightOnAlone; 
                }
                else if (mv_keeAnneSpecialEnding)
                {
                    string3 = m_strings.GetString("ending_L3M_KeeAnneTakesOverKillsRebecca");
                    FTImagePolaroid = m_endingFinal_KeeAnnePreaches; FTImageNote = m_endingFinalNote_KeeAnneFightOn;
                }
                else if (detectedALot || npcOut) 
                {
                    string3 = m_strings.GetString("ending_L3C_NowhereSafeRebecca");
                    FTImagePolaroid = m_endingFinal_ChurchFire; FTImageNote = m_endingFinalNote_RebeccaFire;
                }
                else
                {
                    string3 = m_strings.GetString("ending_L3H_NowhereSafeUnpromptedRebecca");
                    FTImagePolaroid = m_endingFinal_ChurchFire;
                    FTImageNote = m_endingFinalNote_RebeccaFire;
                }
            }
            else
            {
                // Neither preacher is Dark, normally both Light. Order: both Dead, one Dead, one
                // carried, then the pressure flags, and otherwise the calm LiveOn line.
                if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead && mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    string3 = m_strings.GetString("ending_L3A3_DisperseIssacAndRebeccaDead_BothLight");
                    FTImagePolaroid = m_endingFinal_FreedomTownAbandoned; FTImageNote = m_endingFinalNote_FreedomTownAbandoned;
                }
                else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    string3 = m_strings.GetString("ending_L3K_FightOnIsaacKilledUnjustly");
                    FTImagePolaroid = m_endingFinal_FightOnRebecca; FTImageNote = m_endingFinalNote_RebeccaFightOnAlove;
                }
                else if (mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    string3 = m_strings.GetString("ending_L3J_FightOnRebeccaKilledUnjustly");
                    FTImagePolaroid = m_endingFinal_FightOnIsaac; FTImageNote = m_endingFinalNote_IsaacFightOnAlone;
                }
                else if (isaacExtracted)
                {
                    string3 = m_strings.GetString("ending_L3A2c_RebeccaFightOn_IsaacKidnapped");
                    FTImagePolaroid = m_endingFinal_FightOnRebecca;
                    FTImageNote = m_endingFinalNote_RebeccaFightOnAlove;
                }
                else if (rebeccaExtracted)
                {
                    string3 = m_strings.GetString("ending_L3A1c_IsaacFightOn_RebeccaKidnapped");
                    FTImagePolaroid = m_endingFinal_FightOnIsaac;
                    FTImageNote = m_endingFinalNote_IsaacFightOnAlone;
                }
                else if (detectedALot)
                {
                    // Activity With Fire
                    string3 = m_strings.GetString("ending_L3D_FightOnAfterDeaths");
                    FTImagePolaroid = m_endingFinal_FightOnBoth;
                    FTImageNote = m_endingFinalNote_IsaacFightOnTogether;
                }
                else if (npcOut)
                {
                    // npcOut is reached through Alex being rescued or the player being detected a
                    // lot without killings.
                    string3 = m_strings.GetString("ending_L3E_FightOnNoDeaths");
                    FTImagePolaroid = m_endingFinal_FightOnBoth;
                    FTImageNote = m_endingFinalNote_IsaacFightOnTogether;
                }
                else
                {
                    //No Activity
                    string3 = m_strings.GetString("ending_L3I_LiveOn");
                    // The only non-cult branch whose note is null, so the second panel shows the
                    // polaroid with no note.
                    FTImagePolaroid = m_endingFinal_FightOnBoth;
                    FTImageNote = null;
                }
            }
        }
        else
        {
            string1 = m_strings.GetString("ending_L1F_JoinedCult");
            string2 = m_strings.GetString("ending_L2F_JoinedCultSentLetter");
            string3 = m_strings.GetString("ending_L3I_LiveOn");
            alexImagePolaroid = m_endingAlex_WorshipNoAlex;
            FTImagePolaroid = m_endingFinal_JoinCult;
            FTImageNote = m_endingFinalNote_IsaacJoinCult;
        }


        if (string2.Contains("XDEAD"))
        {
            string2 = string2.Replace("XDEAD", mv_playerMurders.ToString());
        }

        //string4
        string string4String = "  ";

        // Figure out which Chapter Title to use and the images for the heads.
        eEndingChapterTitleEnum endingToUse;

        Sprite leftPlayerFTImage, rightPlayerFTImage;
        bool leftPlayerFTBG = false, rightPlayerLoseLeft = false, oneKilled = false, bothKilled = false;
        // Both Dark: preachersOut comes first, then both Dead, the KeeAnne flag without an
        // apocalypse, one Dead, Alex extracted, and otherwise Alex left.
        if (mv_moralityIsaac == ePreacherMorality.Dark && mv_moralityRebecca == ePreacherMorality.Dark)
        {
            leftPlayerFTImage = m_titleImageIsaacDark; rightPlayerFTImage = m_titleImageRebeccaDark;
            if (preachersOut)
            {
                if ( mv_playerMoralityState != ePlayerMoralityState.BigtimeMurderer && mv_playerMoralityState != ePlayerMoralityState.AFewMurders )
                {
                    // Uses the end-of-game recount, so any murder count at or above the lower
                    // threshold turns the Pacifist title into the killed one. Below the threshold
                    // the title is still Pacifist, although FinishedWithNoMurders needs zero
                    // murders.
                    endingToUse = eEndingChapterTitleEnum.IARA_Pacifist;
                }
                else
                {
                    endingToUse = eEndingChapterTitleEnum.IARA_BothKilled;
                }

                bothKilled = true;
                leftPlayerFTBG = true;
                rightPlayerLoseLeft = true;
            }
            else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead && mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
            {
                endingToUse = eEndingChapterTitleEnum.IARA_BothKilled;
                bothKilled = true;
                leftPlayerFTBG = true;
                rightPlayerLoseLeft = true;
            }
            else if (mv_keeAnneSpecialEnding && !ApocalypseTriggered() )
            {
                endingToUse = eEndingChapterTitleEnum.IARA_BothKilled;
                leftPlayerFTBG = true;
                rightPlayerLoseLeft = true;
            }
            else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead || mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
            {
                // The left player matches whoever is ALIVE
                endingToUse = eEndingChapterTitleEnum.IARA_OneKilled;
                if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    leftPlayerFTImage = m_titleImageRebeccaDark; rightPlayerFTImage = m_titleImageIsaacDark;
                    string4String = m_strings.GetString("ending_L4C_IfOnlyStoppedRebecca");
                }
                else
                {
                    string4String = m_strings.GetString("ending_L4B_IfOnlyStoppedIsaac");
                }

                rightPlayerLoseLeft = true;
            }
            else if (alexExtracted)
            {
                endingToUse = eEndingChapterTitleEnum.IARA_AlexRescued;
                string4String = m_strings.GetString("ending_L4A_IfOnlyStoppedIsaacAndRebecca");
            }
            else
            {
                endingToUse = eEndingChapterTitleEnum.IARA_AlexLeft;
                string4String = m_strings.GetString("ending_L4A_IfOnlyStoppedIsaacAndRebecca");
            }
        }
        else if (mv_moralityIsaac == ePreacherMorality.Dark && mv_moralityRebecca == ePreacherMorality.Light)
        {
            leftPlayerFTImage = m_titleImageIsaacDark; rightPlayerFTImage = m_titleImageRebeccaLight;
            if (preachersOut)
            {
                if (mv_playerMoralityState != ePlayerMoralityState.BigtimeMurderer && mv_playerMoralityState != ePlayerMoralityState.AFewMurders)
                {
                    endingToUse = eEndingChapterTitleEnum.IARN_Pacifist;
                }
                else
                {
                    endingToUse = eEndingChapterTitleEnum.IARN_IsaacKilled;
                }

                bothKilled = true;
                // When the Light preacher survives and no apocalypse fired, she moves to the left
                // head; otherwise the background flag is set for the left head.
                if (mv_rebeccaNPCStatus != eSpecialNPCStatusNew.Dead && !ApocalypseTriggered() )
                {
                    leftPlayerFTImage = m_titleImageRebeccaLight; rightPlayerFTImage = m_titleImageIsaacDark;
                    rightPlayerLoseLeft = true;
                }
                else
                {
                    leftPlayerFTBG = true;
                    rightPlayerLoseLeft = true;
                }
            }
            else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead)
            {
                endingToUse = eEndingChapterTitleEnum.IARN_IsaacKilled;
                if (mv_rebeccaNPCStatus != eSpecialNPCStatusNew.Dead)
                {
                    leftPlayerFTImage = m_titleImageRebeccaLight; rightPlayerFTImage = m_titleImageIsaacDark;
                    rightPlayerLoseLeft = true;
                    oneKilled = true;
                }
                else
                {
                    bothKilled = true;
                    leftPlayerFTBG = true;
                    rightPlayerLoseLeft = true;
                }
            }
            else if (mv_keeAnneSpecialEnding && !ApocalypseTriggered())
            {
                endingToUse = eEndingChapterTitleEnum.IARN_IsaacKilled;
                if (mv_rebeccaNPCStatus != eSpecialNPCStatusNew.Dead)
                {
                    leftPlayerFTImage = m_titleImageRebeccaLight; rightPlayerFTImage = m_titleImageIsaacDark;
                }
                leftPlayerFTBG = true;
                rightPlayerLoseLeft = true;
            }
            else if (mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
            {
                endingToUse = eEndingChapterTitleEnum.IARN_RebeccaKilled;
                string4String = m_strings.GetString("ending_L4B_IfOnlyStoppedIsaac");
                rightPlayerLoseLeft = true;
            }
            else if (alexExtracted)
            {
                endingToUse = eEndingChapterTitleEnum.IARN_AlexRescued;
                string4String = m_strings.GetString("ending_L4B_IfOnlyStoppedIsaac");
                rightPlayerLoseLeft = true;
            }
            else
            {
                endingToUse = eEndingChapterTitleEnum.IARN_AlexLeft;
                string4String = m_strings.GetString("ending_L4B_IfOnlyStoppedIsaac");
                rightPlayerLoseLeft = true;
            }
        }
        else if (mv_moralityIsaac == ePreacherMorality.Light && mv_moralityRebecca == ePreacherMorality.Dark)
        {
            // Mirror of the Dark/Light case with the roles swapped; the Dark Rebecca takes the
            // left head by default.
            leftPlayerFTImage = m_titleImageRebeccaDark; rightPlayerFTImage = m_titleImageIsaacLight;
            if (preachersOut)
            {
                if (mv_playerMoralityState != ePlayerMoralityState.BigtimeMurderer && mv_playerMoralityState != ePlayerMoralityState.AFewMurders)
                {
                    endingToUse = eEndingChapterTitleEnum.INRA_Pacifist;
                }
                else
                {
                    endingToUse = eEndingChapterTitleEnum.INRA_RebeccaKilled;
                }

                bothKilled = true;
                if (mv_isaacNPCStatus != eSpecialNPCStatusNew.Dead && !ApocalypseTriggered() )
                {
                    leftPlayerFTImage = m_titleImageIsaacLight; rightPlayerFTImage = m_titleImageRebeccaDark;
                    rightPlayerLoseLeft = true;
                }
                else
                {
                    leftPlayerFTBG = true;
                    rightPlayerLoseLeft = true;
                }
            }
            else if (mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
            {
                endingToUse = eEndingChapterTitleEnum.INRA_RebeccaKilled;

                if (mv_isaacNPCStatus != eSpecialNPCStatusNew.Dead)
                {
                    leftPlayerFTImage = m_titleImageIsaacLight; rightPlayerFTImage = m_titleImageRebeccaDark;
                    rightPlayerLoseLeft = true;
                    oneKilled = true;
                }
                else
                {
                    bothKilled = true;
                    leftPlayerFTBG = true;
                    rightPlayerLoseLeft = true;
                }
            }
            else if (mv_keeAnneSpecialEnding && !ApocalypseTriggered() )
            {
                endingToUse = eEndingChapterTitleEnum.INRA_RebeccaKilled;
                if (mv_isaacNPCStatus != eSpecialNPCStatusNew.Dead)
                {
                    leftPlayerFTImage = m_titleImageIsaacLight; rightPlayerFTImage = m_titleImageRebeccaDark;
                }
                leftPlayerFTBG = true;
                rightPlayerLoseLeft = true;
            }
            else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead)
            {
                endingToUse = eEndingChapterTitleEnum.INRA_IsaacKilled;
                string4String = m_strings.GetString("ending_L4C_IfOnlyStoppedRebecca");
                rightPlayerLoseLeft = true;
            }
            else if (alexExtracted)
            {
                endingToUse = eEndingChapterTitleEnum.INRA_AlexRescued;
                string4String = m_strings.GetString("ending_L4C_IfOnlyStoppedRebecca");
                rightPlayerLoseLeft = true;
            }
            else
            {
                endingToUse = eEndingChapterTitleEnum.INRA_AlexLeft;
                string4String = m_strings.GetString("ending_L4C_IfOnlyStoppedRebecca");
                rightPlayerLoseLeft = true;
            }
        }
        else //( m_moralityIsaac == ePreacherMorality.Light && m_moralityRebecca == ePreacherMorality.Light )
        {
            leftPlayerFTImage = m_titleImageIsaacLight; rightPlayerFTImage = m_titleImageRebeccaLight;
            if (joinCultEnding)
            {
                endingToUse = eEndingChapterTitleEnum.INRN_Joined;
            }
            else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead || mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead || mv_alexNPCStatus == eSpecialNPCStatusNew.Dead)  // Added Alex dead check on this one
            {
                endingToUse = eEndingChapterTitleEnum.INRN_EitherKilled;
                if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead && mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    leftPlayerFTBG = true;
                    rightPlayerLoseLeft = true;
                }
                else if (mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead)
                {
                    leftPlayerFTImage = m_titleImageRebeccaLight; rightPlayerFTImage = m_titleImageIsaacLight;
                    rightPlayerLoseLeft = true;
                }
                else
                {
                    rightPlayerLoseLeft = true;
                }
            }
            else if (alexExtracted)
            {
                endingToUse = eEndingChapterTitleEnum.INRN_AlexExtracted;
            }
            else
            {
                endingToUse = eEndingChapterTitleEnum.INRN_AlexLeft;
            }

            if (!joinCultEnding)
            {
                if (alexExtracted || mv_isaacNPCStatus == eSpecialNPCStatusNew.Dead || mv_rebeccaNPCStatus == eSpecialNPCStatusNew.Dead || mv_playerMoralityState == ePlayerMoralityState.BigtimeMurderer || mv_playerMoralityState == ePlayerMoralityState.AFewMurders )
                {
                    string4String = m_strings.GetString("ending_L4D_IfOnlyLeftAlone");
                }
            }
        }


        //********Set the voice line for the ending scene ************
        // Choose the correct scenario about joining the cult
        if (joinCultEnding)
        {
            // Make sure to play the correct dialog for the player's gender.
            PlayerCharSetup male = m_playerObject.GetComponent<PlayerCharSetup>();
            // The join-cult voice line depends on the player character's gender: Male picks one
            // clip, and any other value picks the female clip.
            if (male.mv_gender == ePlayerGender.Male)
            {
                m_achievedEndingVoiceLine = m_audioStellaEndVicStayedMale;
            }
            else
            {
                m_achievedEndingVoiceLine = m_audioStellaEndVicStayedFemale;
            }
        }
        else if (mv_keeAnneSpecialEnding && !ApocalypseTriggered())
        {
            // Voice priority after join-cult: KeeAnne without apocalypse, then Alex Dead, then
            // Alex extracted (split by morality and preacher loss), then both Light, then
            // bothKilled, then preachersOut or oneKilled, and otherwise the bad left-Alex clip.
            m_achievedEndingVoiceLine = m_audioKeeanneEnd;
        }
        else if (mv_alexNPCStatus == eSpecialNPCStatusNew.Dead )
        {
            m_achievedEndingVoiceLine = m_audioStellaEndVicKiller;
        }
        else if (alexExtracted)
        {
            if (mv_moralityIsaac == ePreacherMorality.Light && mv_moralityRebecca == ePreacherMorality.Light)
            {
                m_achievedEndingVoiceLine = m_audioStellaEndRescueAlexAgainst;
            }
            else if (preachersOut || oneKilled || bothKilled)
            {
                m_achievedEndingVoiceLine = m_audioStellaEndRescueAlexSavedFT;
            }
            else
            {
                m_achievedEndingVoiceLine = m_audioStellaEndRescueAlexLostFT;
            }
        }
        else if (mv_moralityIsaac == ePreacherMorality.Light && mv_moralityRebecca == ePreacherMorality.Light)
        {
            m_achievedEndingVoiceLine = m_audioStellaEndLeftAlex;
        }
        else if (bothKilled)
        {
            m_achievedEndingVoiceLine = m_audioStellaEndRescueAlexSavedFT;
        }
        else if (preachersOut || oneKilled)
        {
            m_achievedEndingVoiceLine = m_audioStellaEndLeftAlex;
        }
        else
        {
            m_achievedEndingVoiceLine = m_audioStellaEndLeftAlexBad;
        }

        // This already is based upon the string that gets displayed.
        eEndingSongEnum endingSong = GetEndingSongEnum(endingToUse);

        // Set the variables that need to be passed to the animation sequence controller.
        m_achievedEndingStringIndex = (int)endingToUse;
        // The song is derived from the chapter title, so both indices always agree.
        m_achievedEndingSongIndex = (int)endingSong;

        // The choices are kept in fields because the UI shows them later through
        // DoEndingTextTitlesPart1 and Part2, not during this call.
        m_achievedEndingString1 = string1;
        m_achievedEndingString2 = string2;
        m_achievedEndingString3 = string3;
        m_achievedEndingString4 = string4String;
        m_achievedEndingAlexPolaroid = alexImagePolaroid;
        m_achievedEndingFreedomTownPolaroid = FTImagePolaroid;
        m_achievedEndingFreedomTownNote = FTImageNote;
        m_achievedEndingLeftHead = leftPlayerFTImage;
        m_achievedEndingLeftHeadSide = leftPlayerFTBG;
        m_achievedEndingRightHead = rightPlayerFTImage;
        m_achievedEndingRightHeadSide = rightPlayerLoseLeft;

        // Record that the scenario they just played is beaten.
        RecordCurrentScenarioAsFinished( endingToUse );

        // Set only after RecordCurrentScenarioAsFinished has saved, then the voice timer starts
        // from the current unscaled time, and UpdateEndingTitles picks it up on the next frames.
        m_inEndingTitles = true;
        // Kick off the Voice Line & music Timers.
        m_endingTimeForVoiceLine = m_delayUntilEndingVoiceLine + m_clock.unscaledTime;

        //Stop the music and any other logic needed.
        m_musicManager.StopMusic();
        //Stop any PA things that are going to go off
        m_PAVoiceManager.DisablePAVoice();
        //And the fire alarm
        m_alarmSystem.ResetAlarmNow();

        // The music, PA voice and alarm are all stopped just before the UI moves to the post-game
        // name screen.
        m_myUIController.GoToPostGameEndingNameScreen();
    }

    public void DoEndingTextTitlesPart1()
    {
        // The play time is recomputed on each call, so it reflects the clock when the panel is
        // shown. The first panel uses the fixed Alex head with no right head.
        int gameplayTime = CalculateEndingTime();

        m_myUIController.DoEndingTitles(false, m_achievedEndingString1, m_achievedEndingString2, m_titleImageAlex, 1,
            false, null, 1, false, m_achievedEndingAlexPolaroid, 1, null, 1, gameplayTime);
    }

    public void DoEndingTextTitlesPart2()
    {
        int gameplayTime = CalculateEndingTime();

        m_myUIController.DoEndingTitles(true, m_achievedEndingString3, m_achievedEndingString4, m_achievedEndingLeftHead, 1,
            m_achievedEndingLeftHeadSide, m_achievedEndingRightHead, 1, m_achievedEndingRightHeadSide, m_achievedEndingFreedomTownPolaroid, 1,
            m_achievedEndingFreedomTownNote, 1, gameplayTime);
    }

    // Ending -> Music to Play
    public eEndingSongEnum GetEndingSongEnum(eEndingChapterTitleEnum endingIndex)
    {
        // Any value not listed logs an error and returns this default.
        eEndingSongEnum theSong = eEndingSongEnum.BothLightPositive;  // Default

        switch (endingIndex)
        {
            // Both-Dark mapping: Alex left or rescued, or only one preacher killed, give the
            // negative song; both killed or pacifist give the positive one.
            case (eEndingChapterTitleEnum.IARA_AlexLeft):
            case (eEndingChapterTitleEnum.IARA_AlexRescued):
            case (eEndingChapterTitleEnum.IARA_OneKilled):
                {
                    theSong = eEndingSongEnum.BothDarkNegative;
                    break;
                }
            case (eEndingChapterTitleEnum.IARA_BothKilled):
            case (eEndingChapterTitleEnum.IARA_Pacifist):
                {
                    theSong = eEndingSongEnum.BothDarkPositive;
                    break;
                }
            // For mixed pairs, the endings where the Dark preacher is removed or the player stayed
            // pacifist get the positive song. Alex outcomes and the Light preacher's death get the
            // negative one.
            case (eEndingChapterTitleEnum.IARN_AlexLeft):
            case (eEndingChapterTitleEnum.IARN_AlexRescued):
            case (eEndingChapterTitleEnum.IARN_RebeccaKilled):
                {
                    theSong = eEndingSongEnum.IsaacDarkRebeccaLightNegative;
                    break;
                }
            case (eEndingChapterTitleEnum.IARN_IsaacKilled):
            case (eEndingChapterTitleEnum.IARN_Pacifist):
                {
                    theSong = eEndingSongEnum.IsaacDarkRebeccaLightPositive;
                    break;
                }
            case (eEndingChapterTitleEnum.INRA_AlexLeft):
            case (eEndingChapterTitleEnum.INRA_AlexRescued):
            case (eEndingChapterTitleEnum.INRA_IsaacKilled):
                {
                    theSong = eEndingSongEnum.IsaacLightRebeccaDarkNegative;
                    break;
                }
            case (eEndingChapterTitleEnum.INRA_RebeccaKilled):
            case (eEndingChapterTitleEnum.INRA_Pacifist):
                {
                    theSong = eEndingSongEnum.IsaacLightRebeccaDarkPositive;
                    break;
                }
            // Both Light: a death gives the negative song, and Alex extracted, Alex left or
            // joining the cult give the positive one.
            case (eEndingChapterTitleEnum.INRN_EitherKilled):
                {
                    theSong = eEndingSongEnum.BothLightNegative;
                    break;
                }
            case (eEndingChapterTitleEnum.INRN_AlexExtracted):
            case (eEndingChapterTitleEnum.INRN_AlexLeft):
            case (eEndingChapterTitleEnum.INRN_Joined):
                {
                    theSong = eEndingSongEnum.BothLightPositive;
                    break;
                }
            default:
                {
                    Debug.LogError("Unimplemented ending type " + endingIndex);
                    break;
                }
        }
        return theSong;
    }

    public string GetEndingString(int endingStringIndex)
    {
        return m_strings.GetEndingTitleString((eEndingChapterTitleEnum)endingStringIndex);
    }

    public string GetEndingDescription(int endingIndex)
    {
        string description = string.Empty;
        // Indices of 19 or more return an empty description without calling the string table.
        if( endingIndex < 19)
        {
            description = m_strings.GetEndingDescriptionString((eEndingChapterTitleEnum)endingIndex);
        }
        return description;
    }

    public string GetEndingSongTitle(int endingIndex)
    {
        string songTitleString = string.Empty;

        if (endingIndex < 19)
        {
            // Builds the label text, two spaces, then the song name for this ending's song.
            songTitleString = m_strings.GetString("ui_SongPlayed") + "  ";
            eEndingSongEnum endingSongEnum = GetEndingSongEnum((eEndingChapterTitleEnum)endingIndex);
            songTitleString += m_musicManager.GetEndingSongName(endingSongEnum);
        }
        return songTitleString;
    }

    public string GetEndingStringLong(int endingStringIndex, bool blankLines)
    {
        string titleString = string.Empty;
        
        // Lists each recorded chapter title with its numeral, then adds the ending on the next
        // numeral. With two titles the result is "I. ...", "II. ...", then "III. <ending>".
        // blankLines keeps the line count but leaves the chapter lines empty.
        for (int i = 0; i < mv_chapterTitlesDone.Count; i++)
        {
            if (blankLines)
            {
                titleString += System.Environment.NewLine;
            }
            else
            {
                titleString += (romanNumerals[i] + ". " + m_strings.GetChapterTitleString(mv_chapterTitlesDone[i]) + System.Environment.NewLine);
            }
        }

        titleString += ( romanNumerals[mv_chapterTitlesDone.Count] + ". " + m_strings.GetEndingTitleString((eEndingChapterTitleEnum)endingStringIndex) );

        return titleString;

    }

    [HideInInspector]
    public static int staticEndingChapterTitleCount = 25;

    /// ****************************************
    // Save and Restore Logic
    //*****************************************

    public T GetSaveData<T>()
    {
        // Takes a fresh snapshot through CreateSaveData and hands it to the serializer, so each
        // call reflects the current state.
        return Serializer.singleton.GetSerializedData<T>(CreateSaveData());
    }

    protected MoralitySystemSaveData CreateSaveData()
    {
        // The arguments are positional and must stay in the order the save-data constructor
        // expects. Non-runtime fields such as the ending-title data are not part of the snapshot.
        return new MoralitySystemSaveData(mv_moralityIsaac, mv_moralityRebecca, mv_preacherAffair, mv_alarmSetOffsThisGame,
            mv_alarmDeadBodies, mv_playerMurders, mv_playerMoralityState, mv_collectedNoteCount, mv_totalNoteCount,
            mv_alexNPCStatus, mv_isaacNPCStatus, mv_rebeccaNPCStatus, mv_suppressCapture, mv_startTime, mv_startTimeUnscaled,
            mv_chapterTitlesDone, mv_keeAnneSpecialEnding,
            mv_triggeredApocalypseState, mv_triggerFinalApocalypse, mv_apocalypseAborted, mv_didIsaacRebeccaPositions,
            mv_triggerCampSecondState, mv_PAdialogMiddleState, mv_finalStateTriggered, mv_postAlexDetectedTimer, mv_apocalypseCountdownState, mv_friendlyNPCInLevel);
    }

    public void RestoreFromSave<T>(T data)
    {
        // A null result logs and returns before any field is touched.
        MoralitySystemSaveData savedData = Serializer.singleton.GetDeserializedData<MoralitySystemSaveData, T>(data);
        if (savedData == null)
        {
            Debug.Log("MoralitySystem.RestoreFromSave: Error, save data passed in cannot cast to MoralitySystemSaveData.  Cannot restore. ");
            return;
        }
        // Only NullReferenceException is caught; fields assigned before the exception keep their
        // restored values and the rest keep their current ones.
        try
        {
            //Literals
            //
            mv_moralityIsaac = (ePreacherMorality)savedData.m_moralityIsaacEnum;
            // Enums are stored as integers and cast back here.
            mv_moralityRebecca =(ePreacherMorality)savedData.m_moralityRebeccaEnum;
            mv_preacherAffair = (ePreacherAffair)savedData.m_preacherAffair;
            mv_alarmSetOffsThisGame = savedData.m_alarmSetOffs;
            mv_alarmDeadBodies = savedData.m_alarmDeadBodies;
            mv_playerMurders = savedData.m_playerMurders;
            mv_playerMoralityState = (ePlayerMoralityState)savedData.m_playerMoralityStateEnum;
            mv_collectedNoteCount = savedData.m_collectedNoteCount;
            mv_totalNoteCount = savedData.m_totalNoteCount;
            mv_alexNPCStatus = (eSpecialNPCStatusNew)savedData.m_alexNPCStatusEnum;
            mv_isaacNPCStatus = (eSpecialNPCStatusNew)savedData.m_isaacNPCStatusEnum;
            mv_rebeccaNPCStatus = (eSpecialNPCStatusNew)savedData.m_rebeccaNPCStatusEnum;
            mv_suppressCapture = savedData.m_suppressCapture;
            mv_startTime = savedData.m_startTime;
            mv_startTimeUnscaled = savedData.m_startTimeUnscaled;
            // Titles are appended to whatever the list already holds, so this relies on the list
            // being empty, as it is right after Awake.
            foreach (eChapterTitles title in savedData.m_chapterTitlesDone)
            {
                mv_chapterTitlesDone.Add(title);
            }

            // Each saved ID is resolved to a scene object; IDs with no object are logged and
            // skipped, so the restored list can be shorter than the saved one.
            foreach (int index in savedData.m_friendlyNPCInLevelID)
            {
                GameObject currFriendlyObject = UniqueSaveIDManager.GetGameObjectByID(index);
                if (currFriendlyObject != null )
                {
                    mv_friendlyNPCInLevel.Add(currFriendlyObject.GetComponent<BTEnemyCore>());
                }
                else
                {
                    Debug.LogError("Restoring friendly NPC list could not find an id!");
                }
            }

            mv_keeAnneSpecialEnding = savedData.m_keeAnneSpecialEnding;

            mv_triggeredApocalypseState = (eApocalypseState)savedData.m_triggeredApocalypseStateEnum;
            mv_triggerFinalApocalypse = (eLogicState)savedData.m_triggerFinalApocalypseEnum;
            mv_apocalypseAborted = savedData.m_apocalypseAborted;
            mv_didIsaacRebeccaPositions = savedData.m_didIsaacRebeccaPositions;
            mv_triggerCampSecondState = (eLogicState)savedData.m_triggerCampSecondStateEnum;
            mv_PAdialogMiddleState = (eLogicState)savedData.m_PAdialogMiddleStateEnum;
            // Restoring the once-only flag, the deadline and the countdown state keeps Update from
            // rescheduling the countdown or picking the apocalypse state again after a load.
            mv_finalStateTriggered = savedData.m_finalStateTriggered;
            mv_postAlexDetectedTimer = savedData.m_postAlexDetectedTimer;
            mv_apocalypseCountdownState = (eApocalypseCountdown)savedData.m_apocalypseCountdownStateEnum;
        }
        catch (NullReferenceException ex)
        {
            Debug.Log("MoralitySystem.RestoreFromSave: Error, tried to restore but some data was null. " + ex.Message);
        }
    }

} // End of MoralitySystem Class
