/*
 * Runs the player's per-frame interaction logic. Each Update reads input and acts on the
 * interaction slots chosen by the previous frame's scan; UpdateNearbyUsable then rescans nearby
 * usable objects and enemies to fill the slots for the next frame. Actions that hold the player in
 * place go through AnimateAndOrient or DoBusyAnimation, which fill the public mv_busy fields and a
 * start time that PlayerIsBusy compares against the game clock. Hiding runs StartHide,
 * CompleteHide, StartUnhide and CompleteUnhide in that order, tracked by mv_hidingState. The class
 * also plays footsteps and one-shot clips, attaches costume props, picks shot targets and saves
 * the costume material index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A Core component of the player character.
/// Handles animations, and sounds, and determining what the player is able to do with what he is nearby.
/// </summary>
public class PlayerCore : MonoBehaviour, ISaveDataContainer
{
    // Distraction object and offset.
    [Header("Distraction Object")]
    public Rigidbody m_thrownDistractionObj;
    /// <summary>
    /// Spawn offset for a thrown object in the player's own axes: x is right, y is up and z is
    /// forward.
    /// </summary>
    public Vector3 m_thrownDistractionObjOffset;
    public float m_thrownDistractionVelocity = 15.0f;
    /// <summary>
    /// Degrees the throw direction is tilted up from the player's forward. Update rotates forward
    /// by the negative of this angle about transform.right.
    /// </summary>
    public float m_thrownDistractionAngle = 5.0f;
    /// <summary>
    /// Seconds between throws. With the default 4, a throw at clock time 10 blocks the next one
    /// until after 14.
    /// </summary>
    public float m_thrownDistractionRateOfFire = 4.0f;
    /// <summary>
    /// Game clock time after which the next throw is allowed. It starts at 0, so the first throw is
    /// available at once.
    /// </summary>
    float mv_thrownDistractionTimer;

    // Stealth Takedown Variables
    
    [Header("Interactions with NPCs")]
    public float m_stealthTakedownAngle = 110.0f;
    /// <summary>
    /// Half of m_stealthTakedownAngle, filled in Awake. With the default 110 it is 55, so a target
    /// up to 55 degrees either side of the player's forward counts as in front.
    /// </summary>
    float m_stealthTakedownAngleHalf;
    public float m_stealthTakedownRange = 1.0f;
    /// <summary>
    /// The squared ranges are computed once in Awake, so distance tests can compare sqrMagnitude
    /// without a square root. Changing the public ranges after Awake does not update them.
    /// </summary>
    float m_stealthTakedownRangeSqr;
    public float m_frontalAttackRange = 1.0f;
    float m_frontalAttackRangeSqr;

    public float m_talkToNPCRange = 1.0f;
    float m_talkToNPCRangeSqr;
    public float m_searchBodyRange = 2.0f;
    float m_searchBodyRangeSqr;
    public float m_useNPCRange = 2.0f;
    float m_useNPCRangeSqr;
    public float m_veryCloseToNPCRange = 0.5f;
    /// <summary>
    /// Within this squared distance (0.25 with the default 0.5), a downed body is usable even when
    /// it is outside the frontal cone.
    /// </summary>
    float m_veryCloseToNPCRangeSqr;

    public float m_defaultSubdueMultiplier = 1f;

    // Costume Variables
    [Header("Costume")]
    public GameObject m_costumePrefab;
    public HumanBodyBones m_costumeJoint;
    public float m_costumePropUpOffset;
    public float m_costumePropForwardOffset;
    public float m_costumePropRightOffset;
    /// <summary>
    /// Index into the player renderer's materials that a costume tints. -1 turns tinting off in
    /// both PutOnCostume and TakeOffCostume. It is also the only value that CreateSaveData stores.
    /// </summary>
    public int m_costumeMaterialID = -1;
    public AudioClip m_costumeOffSound;
    public float m_costumeOffSoundVolume = 1f;
    GameObject mv_costumeProp;


    // Controller Variables
    [Header("Gun")]
    public float m_controllerAutoAimAngle = 20f;    // 40 degree cone.
    public float m_tobiiAimMaxDistance = 0.15f;
    /// <summary>
    /// Squared limit, in viewport units, for matching an enemy to the gaze point. The default 0.15
    /// gives 0.0225.
    /// </summary>
    float m_tobiiAimMaxDistanceSqr;
    public float m_reticleOrbitRadius = 8f;
    public HumanBodyBones m_weaponAttachJoint;
    public Vector3 m_weaponAttachRotation;
    public Vector3 m_weaponAttachPositionOffset;
    public AudioClip m_gunEmptyClip;

    [Header("Audio")]
    // Shouting
    public AudioClip m_shoutingClip;

    // Footsteps
    public AudioClip m_footstepsWalkingClip;
    public AudioClip m_footstepsRunningClip;

    public AudioSource m_myGeneralAudioSource;
    public AudioSource m_footStepsSource;
    // //////////////////////////////////////////////////////////////
    // Private Member Variables
    // //////////////////////////////////////////////////////////////

    // Component References
    HUDManager m_hudManager;
    PlayerMovement m_playerMovement;
    PlayerCharSetup m_playerCharSetup;
    PlayerInventory m_playerInventory;
    PlayerHealth m_playerHealth;
    Animator m_animator;
    HashIDs m_hash;
    PPAchievementsManager m_achievementsManager;
    CentralManager m_centralManager;
    GameInput m_gameInput;
    TutorialTextRemindersManager m_tutorialTextReminders;
    AlarmSystem m_alarmSystem;
    PPClock m_clock;
    MoralitySystem m_morality;
    LevelSpawnController m_levelSpawnController;
    TobiiManager m_tobiiManager;
    Camera m_cameraMain;

    /// <summary>
    /// Volume read from the footstep source in Awake. AudioManagement scales this base level
    /// through the central manager's SFX setting each time footsteps start.
    /// </summary>
    float m_footStepsSoundVolume;
    /// <summary>
    /// Material colour saved by PutOnCostume before tinting, and written back by TakeOffCostume.
    /// </summary>
    Color mv_myStoredOriginalCostumeColor;

    /// <summary>
    /// Clock time at which the general audio source should start its queued clip. 0 means nothing
    /// is queued.
    /// </summary>
    float mv_mainAudioTimeToPlay;

    // Busy Player Variables
    [HideInInspector]
    public float
        mv_busyTimerDuration;
    /// <summary>
    /// Together with mv_busyTimerDuration above, the start time defines the busy window that
    /// PlayerIsBusy tests. 0 means idle, and Update writes 0 back on every frame where the window
    /// has passed.
    /// </summary>
    [HideInInspector]
    public float
        mv_busyStartTime;
    /// <summary>
    /// Set by DoBusyAnimation from its alarmingActivity argument and cleared by AnimateAndOrient.
    /// It is read through PlayerIsBusyDoingBadThing.
    /// </summary>
    [HideInInspector]
    public bool
        mv_busyActivityIsBadThing;

    [HideInInspector]
    public bool
        mv_busyDoTargetRotation;

    /// <summary>
    /// Offset from mv_busyTargetObject where the player stands, read by
    /// GetBusyTargetPositionToStand. Positive z means behind the target object.
    /// </summary>
    [HideInInspector]
    public Vector3
        mv_busyPositionOffset;

    /// <summary>
    /// This class only writes the animator bool, delay, rotation and stand-at fields of this block.
    /// They are public so that other code can read the current busy action.
    /// </summary>
    [HideInInspector]
    public int
        mv_busyPlayerAnimationBool;
    [HideInInspector]
    public float
        mv_busyAnimDelay;

    [HideInInspector]
    public Vector3
        mv_busyTargetRotation;

    [HideInInspector]
    public bool
        mv_busyDoTargetPositionUpdating;

    [HideInInspector]
    public bool
        mv_busyDoTargetPositionFixed;
    [HideInInspector]
    public Vector3
        mv_busyTargetPositionToStand;

    [HideInInspector]
    public GameObject
        mv_busyTargetObject;

    [HideInInspector]
    public Vector3
        mv_busyTargetObjectOffset;

    // Private Usable Variables
    List<UsableObject>
        mv_usableObjects;

    // Private enemies Variables

    List<BTEnemyCore>
        mv_nearbyEnemies;

    /// <summary>
    /// Prompt text copied from the enemy's CanReceiveObject when a give, show or join option is
    /// offered.
    /// </summary>
    [HideInInspector]
    public string
        mv_playerUseStringCurrent;

    /// <summary>
    /// UpdateNearbyUsable clears and refills these four interaction slots at the end of every
    /// Update. Input handling in a frame therefore acts on the slots chosen the frame before.
    /// </summary>
    [HideInInspector]
    public ePlayerInteractTypeUse
        mv_currentPlayerInteractUse;

    [HideInInspector]
    public ePlayerInteractTypeNonLethal
        mv_currentPlayerInteractNonLethal;

    [HideInInspector]
    public ePlayerInteractTypeThird
        mv_currentPlayerInteractThird;

    [HideInInspector]
    public ePlayerInteractTypeLethal
        mv_currentPlayerInteractLethal;

    /// <summary>
    /// Set when the NPC being talked to cannot be attacked while conversation input mode is on and
    /// a line is playing. Update then treats the non-lethal key as a skip-dialog press.
    /// </summary>
    [HideInInspector]
    public bool
        mv_currentPlayerInteractDontDisplay;

    /// <summary>
    /// Closest qualifying enemy and object from the last scan. Either one may be null.
    /// </summary>
    BTEnemyCore mv_usableBestEnemy;
    UsableObject mv_usableBestObject;

    // Trunk Variables
    [HideInInspector]
    public SearchTrunk
        m_currentTrunk;

    [HideInInspector]
    public int
        m_currentTrunkInventoryIndex;

    /// <summary>
    /// Hiding moves through not, StartHide, Hidden, StartUnhide and back to not, by way of the hide
    /// methods below.
    /// </summary>
    [HideInInspector]
    public eHidingState
        mv_hidingState;

    [HideInInspector]
    public SearchTrunk
        mv_hideObject;

    // Animation Helper Values.
    public int
        mv_currentAimingBool;

    // Conversation Variables
    bool m_inConversationInputMode;
    /// <summary>
    /// Four slots match the four conversationChoice inputs read in Update. Update only ever sets
    /// entries of m_convPlayerChoice to true.
    /// </summary>
    [HideInInspector]
    public eConvChoice[] m_currentConvChoiceType;
    [HideInInspector]
    public bool[] m_convPlayerChoice;
    /// <summary>
    /// Raised by the non-lethal key or the SkipDialog option, and cleared by
    /// ClearSkipDialogButtonPresses.
    /// </summary>
    [HideInInspector]
    public bool m_skipDialogPressed;

	// Special Conversations
	bool m_inSpecialConversation;
    
    /// <summary>
    /// Caches components from the object tagged CentralSystems, the object tagged
    /// LevelSpawnController and this object, and precomputes the squared ranges. Both tagged
    /// objects must exist when this runs, because their lookups are used without null checks.
    /// </summary>
    void Awake()
    {
        GameObject centralSystemObj = GameObject.FindGameObjectWithTag("CentralSystems");

        m_hash = centralSystemObj.GetComponent<HashIDs>();
        m_alarmSystem = centralSystemObj.GetComponent<AlarmSystem>();
        m_clock = centralSystemObj.GetComponent<PPClock>();
        m_morality = centralSystemObj.GetComponent<MoralitySystem>();
        m_tutorialTextReminders = centralSystemObj.GetComponent<TutorialTextRemindersManager>();
        m_tobiiManager = centralSystemObj.GetComponent<TobiiManager>();
        m_achievementsManager = centralSystemObj.GetComponent<PPAchievementsManager>();
        m_centralManager = centralSystemObj.GetComponent<CentralManager>();
        m_cameraMain = Camera.main;
        m_levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<LevelSpawnController>();

        m_playerMovement = GetComponent<PlayerMovement>();
        m_playerInventory = GetComponent<PlayerInventory>();
        m_playerCharSetup = GetComponent<PlayerCharSetup>();
        m_playerHealth = GetComponent<PlayerHealth>();

        mv_usableObjects = new List<UsableObject>();
        mv_nearbyEnemies = new List<BTEnemyCore>();
        m_hudManager = HUDManager.GetHudManager();

        mv_busyDoTargetPositionUpdating = false;
        mv_busyDoTargetPositionFixed = false;

        // Example: with m_stealthTakedownAngle 110 and m_useNPCRange 2, the half angle becomes 55
        // and the squared use range 4.
        m_stealthTakedownAngleHalf = m_stealthTakedownAngle * 0.5f;
        m_stealthTakedownRangeSqr = m_stealthTakedownRange * m_stealthTakedownRange;
        m_frontalAttackRangeSqr = m_frontalAttackRange * m_frontalAttackRange;
        m_talkToNPCRangeSqr = m_talkToNPCRange * m_talkToNPCRange;
        m_searchBodyRangeSqr = m_searchBodyRange * m_searchBodyRange;
        m_useNPCRangeSqr = m_useNPCRange * m_useNPCRange;
        m_veryCloseToNPCRangeSqr = m_veryCloseToNPCRange * m_veryCloseToNPCRange;

        // Controller Gun Variables
        m_tobiiAimMaxDistanceSqr = m_tobiiAimMaxDistance * m_tobiiAimMaxDistance;

        m_gameInput = GameInput.GetGameInput();

        // Loads the empty-gun clip's audio data ahead of its first use.
        m_gunEmptyClip.LoadAudioData();

        mv_hidingState = eHidingState.not;

        // Both choice arrays are sized 4 to match conversationChoice0 to conversationChoice3 in
        // Update.
        m_currentConvChoiceType = new eConvChoice[4];
        m_convPlayerChoice = new bool[4];

        for (int i = 0; i < m_convPlayerChoice.Length; ++i)
        {
            m_convPlayerChoice[i] = false;
        }

        m_skipDialogPressed = false;

        m_footStepsSoundVolume = m_footStepsSource.volume;
    }

    /// <summary>
    /// The animator fetched here is used every Update without a check, so this must run before the
    /// first frame. The aiming bool defaults to the pistol hash.
    /// </summary>
    void Start()
    {
        // Link this script up to player objects that it needs to edit / reference.
        m_animator = PlayerCharSetup.GetAnimator(this.gameObject);
        // Also stores the renderer on PlayerCharSetup. StopRenderingPlayer, ResumeRenderingPlayer
        // and TakeOffCostume read it from there.
        m_playerCharSetup.m_playerRenderer = PlayerCharSetup.GetRenderer(this.gameObject);

        mv_currentAimingBool = m_hash.playerAimingPistolBool;
    }

    public void SetConversationInputMode(bool setting)
    {
        m_inConversationInputMode = setting;
    }

    /// <summary>
    /// True only while conversation input mode is on and the last scan found the player already
    /// talking to the chosen NPC.
    /// </summary>
    public bool CurrentlyDoingConversationInput()
    {
        return m_inConversationInputMode && mv_currentPlayerInteractUse == ePlayerInteractTypeUse.CurrentlyTalking;
    }

    /// <summary>
    /// Order matters here. Audio and animator flags are reset first. Input is then acted on using
    /// the slots from the previous frame. UpdateNearbyUsable runs last to choose the slots for the
    /// next frame. While the player is busy, only the general action is read, and only in take-only
    /// mode.
    /// </summary>
    void Update()
    {
        UpdateMainAudioSourceTimeToPlay();
        m_playerMovement.ClearUsedAnimatorFlags();

        AudioManagement(false);

        if (!PlayerIsBusy())
        {
            // Clearing the start time marks the busy window as finished, and movement control is
            // handed back.
            mv_busyStartTime = 0.0f;

            m_playerMovement.enabled = true;

            m_animator.SetBool(m_hash.tossBool, false);
            m_animator.SetBool(m_hash.useObjectMobileBool, false);

            // All key handling in this block is skipped while the inventory screen is open.
            if (!m_hudManager.InventoryIsActive())
            {
                bool nonLethalKeyPressed = m_gameInput.m_actionSet.nonLethalActionController.WasPressed;
                bool nonLethalKeyPressedKeyboard = m_gameInput.m_actionSet.nonLethalActionKeyboard.WasPressed;
                bool throwRockKeyPressedKeyboard = m_gameInput.m_actionSet.throwRockKeyboard.WasPressed;

                // Conform to Dialog choices.
                if (CurrentlyDoingConversationInput())
                {
                    // Only the first pressed choice, checked in order 0 to 3, is recorded per
                    // frame.
                    if (m_gameInput.m_actionSet.conversationChoice0.WasPressed)
                    {
                        m_convPlayerChoice[0] = true;
                    }
                    else if (m_gameInput.m_actionSet.conversationChoice1.WasPressed)
                    {
                        m_convPlayerChoice[1] = true;
                    }
                    else if (m_gameInput.m_actionSet.conversationChoice2.WasPressed)
                    {
                        m_convPlayerChoice[2] = true;
                    }
                    else if (m_gameInput.m_actionSet.conversationChoice3.WasPressed)
                    {
                        m_convPlayerChoice[3] = true;
                    }
                }

                // Choose Trunk objects.
                if (m_hudManager.IsTrunkTextVisible())
                {
                    // Choice keys go to m_currentTrunk, which this code expects to be set whenever
                    // the HUD shows the trunk text.
                    if (m_gameInput.m_actionSet.searchChoice0.WasPressed)
                    {
                        m_currentTrunk.HandlePlayerSlotChoice(0);
                    }
                    else if (m_gameInput.m_actionSet.searchChoice1.WasPressed)
                    {
                        m_currentTrunk.HandlePlayerSlotChoice(1);
                    }
                    else if (m_gameInput.m_actionSet.searchChoice2.WasPressed)
                    {
                        m_currentTrunk.HandlePlayerSlotChoice(2);
                    }
                }

                // Non-lethal key priority: leave a hiding spot, then skip dialog, then drop a
                // carried body (unless the slot is StashBody), else run the scanned non-lethal
                // option. A press during StartHide or StartUnhide is consumed without effect.
                bool nonLethalActionUsed = false;
                if (nonLethalKeyPressed || nonLethalKeyPressedKeyboard)
                {
                    if (mv_hidingState != eHidingState.not)
                    {
                        if (mv_hidingState == eHidingState.Hidden)
                        {
                            StartUnhide();
                        }
                        nonLethalActionUsed = true;
                    }
                    else if (CurrentlyDoingConversationInput() || mv_currentPlayerInteractDontDisplay)
                    {
                        m_skipDialogPressed = true;
                        nonLethalActionUsed = true;
                    }
                    else if (m_playerMovement.CarryingBody() && mv_currentPlayerInteractNonLethal != ePlayerInteractTypeNonLethal.StashBody)
                    {
                        m_playerMovement.DropBody();
                        nonLethalActionUsed = true;
                    }
                    else
                    {
                        nonLethalActionUsed = NonLethalUse();
                    }
                }

                // Take rock / distraction action.
                if (throwRockKeyPressedKeyboard || (nonLethalKeyPressed && !nonLethalActionUsed))
                {
                    // Throw object at Heading.
                    if (m_thrownDistractionObj != null && mv_thrownDistractionTimer < m_clock.time && m_playerHealth.mv_playerDoDeathAnimation && !m_playerHealth.mv_playerCaptured
                        && !IsHiding())
                    {
                        // The throw needs a prefab, an expired cooldown,
                        // m_playerHealth.mv_playerDoDeathAnimation true, no capture and no hiding.
                        // The controller key only throws when its non-lethal press did nothing.
                        mv_thrownDistractionTimer = m_clock.time + m_thrownDistractionRateOfFire;
                        m_animator.SetBool(m_hash.tossBool, true);

                        // Calculate position for the new object.
                        Vector3 thrownObjPos = transform.position + (transform.up * m_thrownDistractionObjOffset.y) + (transform.right * m_thrownDistractionObjOffset.x) + (transform.forward * m_thrownDistractionObjOffset.z);
                        // The spawn point applies the offset in player space. For example, an
                        // offset of (0.3, 1.2, 0.5) spawns 0.3 to the right, 1.2 up and 0.5 ahead.
                        // Collision with the player's own collider is then turned off for the new
                        // object.
                        Rigidbody newObj = Instantiate(m_thrownDistractionObj, thrownObjPos, transform.rotation) as Rigidbody;

                        // Make sure player doesn't collide with his own objects.
                        Physics.IgnoreCollision(newObj.GetComponent<Collider>(), this.GetComponent<Collider>());

                        // Apply Force in the direction the player is facing, offset by an almost violent angle towards the player.
                        Vector3 offsetPlayerForward = Quaternion.AngleAxis(-m_thrownDistractionAngle, transform.right) * transform.forward;
                        // Rotating forward by the negative angle about the right axis tilts it
                        // upward. With the defaults, the object leaves 5 degrees above the facing
                        // direction at 15 units per second.
                        newObj.velocity = offsetPlayerForward * m_thrownDistractionVelocity;

                        m_tutorialTextReminders.PlayerHasThrownARock();
                    }
                }

                // Check for third action input
                bool lethalActionKeyPressedController = m_gameInput.m_actionSet.visionMode.WasPressed;
                
                // The visionMode input triggers the third action, except during conversation input
                // or while the trunk text is shown.
                if (lethalActionKeyPressedController)
                {
                    // Check for specific actions/states
                    if (CurrentlyDoingConversationInput())
                    {
                        // Do nothing.
                    }
                    else if (m_hudManager.IsTrunkTextVisible())
                    {
                        // Do nothing.
                    }
                    else if (mv_currentPlayerInteractThird != ePlayerInteractTypeThird.none)
                    {
                        DoThirdAction();
                    }
                }

                // Sprint button
                bool sprintButtonPressed = m_gameInput.m_actionSet.sprint.WasPressed;
                if (sprintButtonPressed)
                {
                    // Check for specific actions/states
                    if (CurrentlyDoingConversationInput())
                    {
                        // Do nothing.
                    }
                    else if (m_hudManager.IsTrunkTextVisible())
                    {
                        // Do nothing.
                    }
                }

                // check for drop body button
                bool lethalActionKeyPressed = m_gameInput.m_actionSet.controllerShoot.WasPressed;

                // The controllerShoot press drops a carried body first; otherwise it runs the
                // scanned lethal option if there is one.
                if (lethalActionKeyPressed)
                {
                    // Check for specific actions/states
                    if (m_playerMovement.CarryingBody())
                    {
                        m_playerMovement.DropBody();
                    }
                    else if (mv_currentPlayerInteractLethal != ePlayerInteractTypeLethal.none)
                    {
                        DoLethalAction();
                    }
                }
            }

            if (!m_hudManager.InventoryIsActive())
            {
                // The general action is read only when the scan found a use option, a body is
                // being carried, or the player is hiding.
                if (mv_currentPlayerInteractUse != ePlayerInteractTypeUse.none || m_playerMovement.CarryingBody() || IsHiding())
                {
                    if (m_gameInput.m_actionSet.actionGeneral.WasPressed)
                    {
                        if (mv_hidingState != eHidingState.not)
                        {
                            if (mv_hidingState == eHidingState.Hidden)
                            {
                                StartUnhide();
                            }
                        }
                        else if (m_playerMovement.CarryingBody())
                        {
                            m_playerMovement.DropBody();
                        }
                        else if (!CurrentlyDoingConversationInput())
                        {
                            // Player can use nearby object.
                            bool usedObject = UseBestNearbyObject(false);
                            // When no scanned use option acted, a mobile use animation plays
                            // without starting a busy window.
                            if (!usedObject)
                            {
                                UseObjectAnimateNotBusy();
                            }
                        }
                    }
                }
            }

            // Shooting gun?
            m_animator.SetBool(m_hash.animateWeaponBool, false);
            // animateWeaponBool is cleared on every non-busy frame. Shooting needs an equipped
            // gun, aim mode, and a controller or mouse shoot press.
            if (m_playerInventory.HasGunEquipped())
            {
                if (m_gameInput.m_aimMode)
                {
                    if (m_gameInput.m_actionSet.controllerShoot.WasPressed || m_gameInput.m_actionSet.mouseShoot.WasPressed)
                    {
                        m_playerInventory.Shoot();
                    }
                }
            }
        }
        else if (!m_hudManager.InventoryIsActive())
        {
            // While busy, the general action runs in take-only mode. Takes, talk and follow
            // commands still work, but new searches and object uses are skipped.
            if (m_gameInput.m_actionSet.actionGeneral.WasPressed)
            {
                UseBestNearbyObject(true);
            }
        }

        // Runs every frame, busy or not, and after all input handling, so the slots reflect the
        // state at the end of this frame.
        UpdateNearbyUsable();
    }


    /// <summary>
    /// A carried body, an equipped gun in aim mode, or a busy action flagged as alarming each make
    /// this true; otherwise it is false.
    /// </summary>
    public bool IsDoingBadThing()
    {
        if(m_playerMovement.CarryingBody())
        {
            return true;
        }
        if( m_playerInventory.HasGunEquipped() && m_gameInput.InAimMode() )
        {
            return true;
        }
        if( PlayerIsBusyDoingBadThing() )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts the general source once the clock passes the time queued by PlayAudioClipOnMeDelayed.
    /// The time is cleared before playing, so each queued clip starts once.
    /// </summary>
    public void UpdateMainAudioSourceTimeToPlay()
    {
        if(mv_mainAudioTimeToPlay != 0f)
        {
            if(mv_mainAudioTimeToPlay < m_clock.time)
            {
                mv_mainAudioTimeToPlay = 0.0f;
                m_myGeneralAudioSource.Play();
            }
        }
    }

    /// <summary>
    /// Drops any queued start but does not stop a clip that is already playing.
    /// </summary>
    public void ResetAudio()
    {
        mv_mainAudioTimeToPlay = 0.0f;
    }

    /// <summary>
    /// Takes over the source when it is idle with nothing queued, or when the new priority number
    /// is not above the current one; in an AudioSource, lower numbers mean higher priority.
    /// Example: a clip at 64 replaces one at 128 even mid-play, while one at 200 is ignored unless
    /// the source is idle. A positive delay queues the start.
    /// </summary>
    public void PlayAudioClipOnMeDelayed( AudioClip clipToPlay, float timeDelay, float volumeToPlay = 1f, int priority = 128)
    {
        if( m_myGeneralAudioSource.isPlaying == false && mv_mainAudioTimeToPlay == 0f || priority <= m_myGeneralAudioSource.priority)
        {
            m_myGeneralAudioSource.priority = priority;
            m_myGeneralAudioSource.clip = clipToPlay;
            // The requested volume is passed through the central manager's SFX setting rather than
            // used directly.
            m_myGeneralAudioSource.volume = m_centralManager.GetAudioVolume(volumeToPlay,eAudioType.SFX);

            if (timeDelay > 0.0f)
            {
                mv_mainAudioTimeToPlay = m_clock.time + timeDelay;
            }
            else
            {
                mv_mainAudioTimeToPlay = 0.0f;
                m_myGeneralAudioSource.Play();
            }
        }
    }

    public void PlayAudioClipOnMe( AudioClip clipToPlay, float volumeToPlay = 1f, int priority = 128)
    {
        PlayAudioClipOnMeDelayed(clipToPlay, 0f, volumeToPlay, priority);
    }

    /// <summary>
    /// Spawns the prop at the m_costumeJoint bone with bone-space offsets, turns it 90 degrees
    /// about its own forward axis, and parents it to the bone so it follows animation. A null
    /// prefab does nothing. When m_costumeMaterialID is not -1, the first child renderer's material
    /// at that index has its colour saved and then tinted.
    /// </summary>
    public void PutOnCostume( GameObject costumePrefab, Color costumeColor )
    {
        if (costumePrefab != null)
        {
            m_tutorialTextReminders.ShowTutorialTextBlock(eTutorialTextBlocks.Costumes, 0.0f);
            Transform costumeAttachBone = m_animator.GetBoneTransform(m_costumeJoint);

            mv_costumeProp = Instantiate(costumePrefab, (costumeAttachBone.transform.position + (costumeAttachBone.transform.forward * m_costumePropForwardOffset) + 
                (costumeAttachBone.transform.right * m_costumePropRightOffset) + (costumeAttachBone.transform.up * m_costumePropUpOffset)), costumeAttachBone.transform.rotation) as GameObject;
            mv_costumeProp.transform.RotateAround(mv_costumeProp.transform.position, mv_costumeProp.transform.forward, 90);
            mv_costumeProp.transform.parent = costumeAttachBone;

            if( m_costumeMaterialID != -1 )
            {
                Renderer myRenderer = this.GetComponentInChildren<Renderer>();
                mv_myStoredOriginalCostumeColor = myRenderer.materials[m_costumeMaterialID].color;
                myRenderer.materials[ m_costumeMaterialID ].color = costumeColor;
            }
        }
    }


    /// <summary>
    /// Destroys the prop if there is one and restores the saved colour when tinting is enabled. It
    /// plays the removal clip at priority 128 unless bSilent is set or no clip is assigned.
    /// </summary>
    public void TakeOffCostume( bool bSilent = false )
    {
        if (mv_costumeProp != null)
        {
            Destroy(mv_costumeProp);
            mv_costumeProp = null;
        }
        if (m_costumeMaterialID != -1)
        {
            m_playerCharSetup.m_playerRenderer.materials[m_costumeMaterialID].color = mv_myStoredOriginalCostumeColor;
        }

        if (m_costumeOffSound && !bSilent)
        {
            PlayAudioClipOnMe(m_costumeOffSound, m_costumeOffSoundVolume, 128);
        }
    }

    /// <summary>
    /// Only toggles the prop's active state and leaves the tint alone. StopRenderingPlayer and
    /// ResumeRenderingPlayer use this pair.
    /// </summary>
    public void HideCostume()
    {
        if (mv_costumeProp != null)
        {
            mv_costumeProp.SetActive(false);
        }
    }

    public void UnhideCostume()
    {
        if(mv_costumeProp != null)
        {
            mv_costumeProp.SetActive(true);
        }
    }

    /// <summary>
    /// Null is ignored. Duplicates are not checked, and RemoveNearbyUsableObject takes out one copy
    /// per call.
    /// </summary>
    public void AddNearbyUsableObject( UsableObject objectToAdd )
    {
        if(objectToAdd != null)
        {
            mv_usableObjects.Add(objectToAdd);
        }
    }

    public void RemoveNearbyUsableObject( UsableObject objectToRemove )
    {
        mv_usableObjects.Remove(objectToRemove);
    }


    public void ResetNearbyEnemies()
    {
        mv_nearbyEnemies.Clear();
    }

    /// <summary>
    /// Duplicates are not checked here; OnTriggerEnter filters them out before calling.
    /// </summary>
    public void AddNearbyEnemy( BTEnemyCore objectToAdd )
    {
        if(objectToAdd != null)
        {
            mv_nearbyEnemies.Add( objectToAdd );
        }
    }

    /// <summary>
    /// List.Remove deletes only the first matching entry.
    /// </summary>
    public void RemoveNearbyEnemy( BTEnemyCore objectToRemove )
    {
        mv_nearbyEnemies.Remove( objectToRemove );
    }

    /// <summary>
    /// Walks backwards so that RemoveAt does not shift entries still to be visited, which removes
    /// every copy.
    /// </summary>
    public void RemoveAllNearbyEnemy( BTEnemyCore objectToRemove )
    {
        for(int i = mv_nearbyEnemies.Count - 1; i >= 0; i--)
        {
            if(mv_nearbyEnemies[i] == objectToRemove)
            {
                mv_nearbyEnemies.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Compares horizontal squared distance only, ignoring height; the limit of 120 is about 11
    /// units. Example: an enemy 8 units east and 8 north gives 128, so it counts as far.
    /// </summary>
    private bool IsEnemyFar( Vector3 otherPos )
    {
        Vector2 posDelta = new Vector2(otherPos.x - transform.position.x, otherPos.z - transform.position.z);
        return (posDelta.sqrMagnitude > 120);
    }

    /// <summary>
    /// Only trigger colliders tagged Enemy are tracked. The BTEnemyCore comes from the collider's
    /// object; if it is missing, AddNearbyEnemy ignores the resulting null.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy" && other.isTrigger)
        {
            BTEnemyCore enemyObj = other.GetComponent<BTEnemyCore>();
            if (!mv_nearbyEnemies.Contains(enemyObj))
            {
                AddNearbyEnemy(enemyObj);
            }
        }
    }

    /// <summary>
    /// Leaving the trigger removes the enemy only when IsEnemyFar also holds. An enemy that exits
    /// while still within that distance stays in the list until a later exit or an explicit
    /// removal.
    /// </summary>
    void OnTriggerExit( Collider other )
    {
        if (other.tag == "Enemy" && other.isTrigger && IsEnemyFar(other.transform.position))
        {
            BTEnemyCore enemyObj = other.GetComponent<BTEnemyCore>();
            RemoveNearbyEnemy(enemyObj);
        }
    }

    /// <summary>
    /// Does nothing when the renderer is already off, so a repeated call does not hide the gun or
    /// costume again.
    /// </summary>
    public void StopRenderingPlayer()
    {
        // If something is using the player renderer, that happens now.
        if (m_playerCharSetup.m_playerRenderer.enabled)
        {
            m_playerCharSetup.m_playerRenderer.enabled = false;

            if (m_playerInventory.mv_myGun != null)
            {
                m_playerInventory.mv_myGun.gameObject.SetActive(false);
            }

            HideCostume();
        }
    }

    /// <summary>
    /// Unlike StopRenderingPlayer, this applies unconditionally: renderer, gun (if any) and costume
    /// are all shown.
    /// </summary>
    public void ResumeRenderingPlayer()
    {
        m_playerCharSetup.m_playerRenderer.enabled = true;

        if (m_playerInventory.mv_myGun != null)
        {
            m_playerInventory.mv_myGun.gameObject.SetActive(true);
        }

        UnhideCostume();
    }

    /// <summary>
    /// Records the hiding object, turns off collision between its BoxCollider and the player, and
    /// enters StartHide. Always returns true. CompleteHide must follow to finish hiding.
    /// </summary>
    public bool StartHide( SearchTrunk theObject)
    {
        mv_hideObject = theObject;

        Physics.IgnoreCollision(theObject.GetComponent<BoxCollider>(), this.GetComponent<Collider>());

        mv_hidingState = eHidingState.StartHide;

        return true;
    }

    /// <summary>
    /// Acts only in StartHide. It hides the player, moves it to the object's m_unhideStartOffset in
    /// the object's axes, copies the object's rotation and closes the lid. It then turns the player
    /// by m_unhideStartAngle about its up axis and enters Hidden.
    /// </summary>
    public void CompleteHide()
    {
        if (mv_hidingState == eHidingState.StartHide)
        {
            StopRenderingPlayer();
            
            transform.position = mv_hideObject.transform.position + (mv_hideObject.transform.right * mv_hideObject.m_unhideStartOffset.x) + (mv_hideObject.transform.forward * mv_hideObject.m_unhideStartOffset.z) + (mv_hideObject.transform.up * mv_hideObject.m_unhideStartOffset.y);
            transform.rotation = mv_hideObject.transform.rotation;
            mv_hideObject.CloseLid();

            transform.RotateAround(transform.position, transform.up, mv_hideObject.m_unhideStartAngle);
            mv_hidingState = eHidingState.Hidden;
        }
    }

    /// <summary>
    /// Shows the player, starts the object's unhide animation through DoObjectAnimation with a zero
    /// offset, opens the lid and enters StartUnhide. It reads mv_hideObject directly, so StartHide
    /// must have run first. CompleteUnhide finishes the sequence.
    /// </summary>
    public bool StartUnhide()
    {
        ResumeRenderingPlayer();

        eUsageAnimation myTypeOfAnim = mv_hideObject.GetUnhideanimation();
        Vector3 emptyUsageOffset = new Vector3(0, 0, 0);

        DoObjectAnimation(myTypeOfAnim, mv_hideObject.gameObject, false, emptyUsageOffset);

        mv_hideObject.OpenLid();
        mv_hidingState = eHidingState.StartUnhide;
        return true;
    }


    /// <summary>
    /// Closes the lid, re-enables collision with the object's BoxCollider, clears the object
    /// reference and returns the state to not hiding.
    /// </summary>
    public void CompleteUnhide()
    {
        mv_hideObject.CloseLid();
        Physics.IgnoreCollision(mv_hideObject.GetComponent<BoxCollider>(), this.GetComponent<Collider>(), false);
        mv_hideObject = null;
        mv_hidingState = eHidingState.not;
    }

    public bool IsHiding()
    {
        return (mv_hidingState != eHidingState.not);
    }

    /// <summary>
    /// Hiding is allowed only when the alarm system counts no enemies that can see the player.
    /// </summary>
    public bool CanHide()
    {
        return (m_alarmSystem.mv_canSeePlayerEnemyCount <= 0);
    }


    /// <summary>
    /// A hiding player, or one whose health is at or below zero, cannot be seen.
    /// </summary>
    public bool PlayerCanBeSeen()
    {
        if (IsHiding()) return false;
        if (m_playerHealth.GetHealth() <= 0) return false;
     
        return true;
    }

    /// <summary>
    /// Clears the current aiming animator bool before running the scanned non-lethal option. A
    /// false result lets a controller press fall through to throwing in Update.
    /// </summary>
    private bool NonLethalUse()
    {
        bool nonLethalActionUsed = false;
        if (mv_currentPlayerInteractNonLethal != ePlayerInteractTypeNonLethal.none)
        {
            m_animator.SetBool(mv_currentAimingBool, false);
            nonLethalActionUsed = UseNonLethalBestNearbyObject();
        }
        return nonLethalActionUsed;
    }

    /// <summary>
    /// Give, Show and JoinCult share one path: GiveToEnemy and then TalkToEnemy on the same enemy.
    /// Other values log a warning and return false.
    /// </summary>
    private bool DoThirdAction()
    {
        bool thirdActionUsed = false;

        switch (mv_currentPlayerInteractThird)
        {
            case (ePlayerInteractTypeThird.Follow):
                HaveEnemyFollow(mv_usableBestEnemy);
                thirdActionUsed = true;
                break;
            case (ePlayerInteractTypeThird.Give):
            case (ePlayerInteractTypeThird.Show):
            case (ePlayerInteractTypeThird.JoinCult):
                GiveToEnemy(mv_usableBestEnemy);
                TalkToEnemy(mv_usableBestEnemy);
                thirdActionUsed = true;
                break;
            default:
                Debug.LogWarning("Unsupported PlayerUseType THIRD in Switch statement!");
                break;
        }
        return thirdActionUsed;
    }

    /// <summary>
    /// Only Kill is handled, as a lethal SubdueEnemy on the chosen enemy; other values log a
    /// warning.
    /// </summary>
    private bool DoLethalAction()
    {
        bool lethalActionUsed = false;
        switch (mv_currentPlayerInteractLethal)
        {
            case (ePlayerInteractTypeLethal.Kill):
                SubdueEnemy(mv_usableBestEnemy, true);
                lethalActionUsed = true;
                break;
            default:
                Debug.LogWarning("Unsupported PlayerUseType LETHAL in Switch statement!");
                break;
        }
        return lethalActionUsed;
    }

    /// <summary>
    /// Busy while a start time is set and start plus duration is still ahead of the clock. Example:
    /// start 12.0 with duration 10 stays busy until clock 22.0; at 22.0 the check is already false.
    /// </summary>
    public bool PlayerIsBusy()
    {
        return (mv_busyStartTime != 0.0f && (mv_busyStartTime + mv_busyTimerDuration) > m_clock.time);
    }

    /// <summary>
    /// Clearing the start time ends the busy window at once, whatever its duration.
    /// </summary>
    public void ResetPlayerBusy()
    {
        mv_busyStartTime = 0.0f;
    }

    public void SetInSpecialConversation(bool setting)
    {
        m_inSpecialConversation = setting;
    }

    public bool PlayerInASpecialConversation()
    {
        return m_inSpecialConversation;
    }

    public bool PlayerIsBusyDoingBadThing()
    {
        return (PlayerIsBusy() && mv_busyActivityIsBadThing);
    }

    /// <summary>
    /// This comes from the HUD's conversation head and is separate from m_inConversationInputMode.
    /// </summary>
    public bool PlayerInConversation()
    {
        return m_hudManager.ConversationHeadActive();
    }

    /// <summary>
    /// Builds the stand-at point in the target's axes, with z negated. Example: an offset z of -0.7
    /// puts the point 0.7 in front of the target along its forward, while 0.4 puts it 0.4 behind.
    /// </summary>
    public Vector3 GetBusyTargetPositionToStand()
    {
        return ( mv_busyTargetObject.transform.position + 
                (mv_busyTargetObject.transform.forward * -mv_busyPositionOffset.z) + 
                (mv_busyTargetObject.transform.right * mv_busyPositionOffset.x) + 
                (mv_busyTargetObject.transform.up * mv_busyPositionOffset.y) );
    }

    private void UseObjectAnimateNotBusy()
    {
        m_animator.SetBool(m_hash.useObjectMobileBool, true);
    }

    /// <summary>
    /// This wrapper and the ones below pick an animator bool and always pass a 10 second busy
    /// duration.
    /// </summary>
    void UseObjectAnimateAndOrient( bool doRotation, GameObject objectToFace, 
        bool doOffsetPosition, Vector3 offsetPosition)
    {
        AnimateAndOrient(doRotation, objectToFace, doOffsetPosition, offsetPosition, m_hash.useObjectBool, 10.0f);
    }

    void UseObjectSlowAnimateAndOrient(bool doRotation, GameObject objectToFace,
        bool doOffsetPosition, Vector3 offsetPosition)
    {
        AnimateAndOrient(doRotation, objectToFace, doOffsetPosition, offsetPosition, m_hash.useObjectSlowBool, 10.0f);
    }

    void UseObjectSimpleAnimateAndOrient(bool doRotation, GameObject objectToFace,
        bool doOffsetPosition, Vector3 offsetPosition)
    {
        AnimateAndOrient(doRotation, objectToFace, doOffsetPosition, offsetPosition, m_hash.useObjectSimpleBool, 10.0f);
    }
    void SearchBodyAnimateAndOrient(bool doRotation, GameObject objectToFace,
        Vector3 objectToFaceOffset,
        bool doOffsetPosition, Vector3 offsetPosition)
    {
        AnimateAndOrient(doRotation, objectToFace, objectToFaceOffset, doOffsetPosition, offsetPosition, m_hash.searchBodyBool, 10.0f);
    }

    void SearchDeskAnimateAndOrient(bool doRotation, GameObject objectToFace,
        bool doOffsetPosition, Vector3 offsetPosition)
    {
        AnimateAndOrient(doRotation, objectToFace, doOffsetPosition, offsetPosition, m_hash.searchDeskBool, 10.0f);
    }



    /// <summary>
    /// Overload that fills the face offset with DEF.ZERO_POSITION.
    /// </summary>
    void AnimateAndOrient(bool doRotation, GameObject objectToFace,
        bool doStandAtOffsetPosition, Vector3 standAtOffsetPosition, int useAnimationBool, float busyDuration)
    {
        AnimateAndOrient(doRotation, objectToFace, DEF.ZERO_POSITION, 
            doStandAtOffsetPosition, standAtOffsetPosition, useAnimationBool, 
            busyDuration);
    }

    /// <summary>
    /// Starts a non-alarming busy action. It zeroes speed and records the animator bool, duration,
    /// start time and the object to face. The facing vector is flattened to the horizontal plane
    /// and normalised. With a fixed stand-at point it runs from that point to the target plus
    /// offset; otherwise it runs from the player's current position.
    /// </summary>
    void AnimateAndOrient(bool doRotation, GameObject objectToFace, Vector3 objectToFaceOffset,
        bool doStandAtOffsetPosition, Vector3 standAtOffsetPosition, int useAnimationBool, float busyDuration)
    {
        m_animator.SetFloat(m_hash.speedFloat, 0.0f);

        mv_busyTimerDuration = busyDuration;
        mv_busyActivityIsBadThing = false;
        mv_busyPlayerAnimationBool = useAnimationBool;
        mv_busyAnimDelay = 0.1f;
        mv_busyStartTime = m_clock.time;
        mv_busyTargetObject = objectToFace;
        mv_busyTargetObjectOffset = objectToFaceOffset;
        mv_busyDoTargetPositionFixed = doStandAtOffsetPosition;
        mv_busyPositionOffset = standAtOffsetPosition;
        // Position updating is forced off here, so only doStandAtOffsetPosition decides whether a
        // stand-at point is computed below.
        mv_busyDoTargetPositionUpdating = false;

        if (doRotation)
        {
            mv_busyDoTargetRotation = true;

            if (mv_busyDoTargetPositionUpdating || mv_busyDoTargetPositionFixed)
            {
                mv_busyTargetPositionToStand = GetBusyTargetPositionToStand();
                mv_busyTargetRotation = (mv_busyTargetObject.transform.position + objectToFaceOffset) - mv_busyTargetPositionToStand;
            }
            else
            {
                mv_busyTargetRotation = (mv_busyTargetObject.transform.position + objectToFaceOffset) - this.transform.position;
            }
            // Example: a target 3 ahead and 1 above gives (0, 1, 3), which becomes (0, 0, 1) after
            // flattening and normalising.
            mv_busyTargetRotation.y = 0.0f;
            mv_busyTargetRotation.Normalize();
        }
        else
        {
            mv_busyDoTargetRotation = false;
        }
    }

    /// <summary>
    /// Runs the object's use or secondary use, and plays an animation only if that call returns
    /// true. The object's offset is used when its offset lookup reports one; otherwise the offset
    /// is zero and the player is not repositioned. On the secondary path, nonLethalInteractType is
    /// passed to both the offset and the animation lookups.
    /// </summary>
    void UseBestObject(bool secondary = false, 
        ePlayerInteractTypeNonLethal nonLethalInteractType = ePlayerInteractTypeNonLethal.none )
    {
        bool animateUsage = false;
        if (secondary)
        {
            animateUsage = mv_usableBestObject.UseObjectSecondary();
        }
        else
        {
            animateUsage = mv_usableBestObject.UseObject();
        }
        
        if (animateUsage)
        {
            // Get the usage offset from the object.
            Vector3 usageOffset;
            bool doOffsetPosition = false;

            if (secondary)
            {
                doOffsetPosition = mv_usableBestObject.GetUsageOffsetSecondary(out usageOffset, nonLethalInteractType);
            }
            else
            {
                doOffsetPosition = mv_usableBestObject.GetUsageOffset(out usageOffset);
            }
           
            if (!doOffsetPosition)
            {
                usageOffset = new Vector3(0.0f, 0.0f, 0.0f);
            }

            if( secondary )
            {
                DoObjectAnimation(mv_usableBestObject.GetSecondaryUsageAnimation(nonLethalInteractType), mv_usableBestObject.gameObject, doOffsetPosition, usageOffset);
            }
            else
            {
                DoObjectAnimation(mv_usableBestObject.GetUsageAnimation(), mv_usableBestObject.gameObject, doOffsetPosition, usageOffset);
            }
            
        }
    }

    /// <summary>
    /// Maps each usage animation to an animator bool, a facing choice and a busy duration. Hide
    /// animations last 2 seconds and turn toward the object. Unhide animations last 10 seconds and
    /// neither turn nor reposition. StandingNoOrient and GenericArmFlip do not turn. Values not
    /// listed do nothing.
    /// </summary>
    void DoObjectAnimation(eUsageAnimation usageAnimation, GameObject theObject, bool doPosition, Vector3 usageOffset)
    {
        switch (usageAnimation)
        {
            case (eUsageAnimation.StandingBox):
                UseObjectAnimateAndOrient(true, theObject, doPosition, usageOffset);
                break;
            case (eUsageAnimation.StandingCage):
                UseObjectSlowAnimateAndOrient(true, theObject, doPosition, usageOffset);
                break;
            case (eUsageAnimation.StandingNoOrient):
                UseObjectSlowAnimateAndOrient(false, theObject, doPosition, usageOffset);
                break;
            case (eUsageAnimation.GenericArmFlip):
                UseObjectSimpleAnimateAndOrient(false, theObject, doPosition, usageOffset);
                break;
            case (eUsageAnimation.HideCloset):
                AnimateAndOrient(true, theObject, doPosition, usageOffset, m_hash.hideClosetBool, 2.0f);
                break;
            case (eUsageAnimation.UnhideCloset):
                AnimateAndOrient(false, theObject, false, usageOffset, m_hash.unhideClosetBool, 10.0f);
                break;
            case (eUsageAnimation.HideTrunk):
                AnimateAndOrient(true, theObject, doPosition, usageOffset, m_hash.hideTrunkBool, 2.0f);
                break;
            case (eUsageAnimation.UnhideTrunk):
                AnimateAndOrient(false, theObject, false, usageOffset, m_hash.unhideTrunkBool, 10.0f);
                break;
            case (eUsageAnimation.BodySearch):
                SearchBodyAnimateAndOrient(true, theObject, DEF.ZERO_POSITION, doPosition, usageOffset);
                break;
            case (eUsageAnimation.DeskSearch):
                SearchDeskAnimateAndOrient(true, theObject, doPosition, usageOffset);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Records the stick-up search achievement and searches the standing enemy without starting any
    /// busy animation.
    /// </summary>
    private void SearchStandingEnemy(BTEnemyCore enemyToSearch)
    {
        m_achievementsManager.RecordSearchEnemyInStickUp();
        enemyToSearch.SearchBody();
    }

    /// <summary>
    /// Faces the enemy's interaction point, passed as an offset from its transform, and plays the
    /// search animation in place. Stand-at is disabled, so DEF.RESET_POSITION is not read.
    /// </summary>
    private void SearchDeadBody(BTEnemyCore enemyToSearch)
    {
        enemyToSearch.SearchBody();
        Vector3 NODOUBLETARGET = DEF.RESET_POSITION;

        Vector3 standAtOffset = enemyToSearch.GetCurrentPositionForPlayerItneraction() - enemyToSearch.transform.position;
        SearchBodyAnimateAndOrient(true, enemyToSearch.gameObject, standAtOffset, false, NODOUBLETARGET);
    }

    /// <summary>
    /// True only when the enemy has a BTVoiceManager that reports it can be talked to right now.
    /// </summary>
    public bool TalkToEnemy( BTEnemyCore theEnemyCore )
    {
        bool successfullyTalk = false;

        BTVoiceManager voiceManager = theEnemyCore.GetComponent<BTVoiceManager>();
        if (voiceManager)
        {
            if (voiceManager.CanBeTalkedToRightNow() )
            {
                voiceManager.PlayerTalkTo();
                successfullyTalk = true;
            }
        }
        return successfullyTalk;
    }

    /// <summary>
    /// Succeeds only when the voice manager allows being asked to follow. If m_speicalNPCType
    /// differs from the one type this code checks, it logs an error but continues. It then triggers
    /// a chapter title and a spawn-controller call, sets the follow flags, plays the start-follow
    /// line and removes friendlies not talked to.
    /// </summary>
    public bool HaveEnemyFollow( BTEnemyCore theEnemyCore )
    {
        bool actionSuccessful = false;

        BTVoiceManager voiceManager = theEnemyCore.GetComponent<BTVoiceManager>();
        if (voiceManager)
        {
            if (voiceManager.mv_canBeAskedToFollowPlayer )
            {
                voiceManager.StopTalkingNotDead();
                
                if(theEnemyCore.m_speicalNPCType != eSpecialNPCType.Alex)
                {
                    Debug.LogError("An NPC who is not Alex is being told to follow we don't support that!");
                }

                m_morality.DoChapterTitle(eChapterTitles.AlexFollows);
                m_levelSpawnController.DoIsaacRebeccaOurList();

                voiceManager.mv_followPlayer = true;
                voiceManager.mv_canBeAskedToFollowPlayer = false;
                voiceManager.mv_pauseFollowingPlayer = false;

                actionSuccessful = true;

                voiceManager.PlayFollowDialog(eFollowDialogType.StartFollow);

                m_levelSpawnController.RemoveAllFriendliesNotTalkedTo();
            }
        }
        return actionSuccessful;
    }

    /// <summary>
    /// Only a paused follower resumes. The flags are set the same way as in HaveEnemyFollow, and
    /// the start-follow line plays.
    /// </summary>
    bool HaveEnemyResumeFollowing( BTEnemyCore theEnemyCore )
    {
        bool actionSuccessful = false;
        BTVoiceManager voiceManager = theEnemyCore.GetComponent<BTVoiceManager>();
        if (voiceManager)
        {
            if (voiceManager.mv_pauseFollowingPlayer)
            {
                voiceManager.mv_followPlayer = true;
                voiceManager.mv_canBeAskedToFollowPlayer = false;
                voiceManager.mv_pauseFollowingPlayer = false;

                actionSuccessful = true;
                voiceManager.PlayFollowDialog(eFollowDialogType.StartFollow);
            }
        }
        return actionSuccessful;
    }

    /// <summary>
    /// Acts only on an enemy that is currently following: it sets the pause flag and plays the
    /// pause line.
    /// </summary>
    bool HaveEnemyPauseFollowing( BTEnemyCore theEnemyCore )
    {
        bool actionSuccessful = false;
        BTVoiceManager voiceManager = theEnemyCore.GetComponent<BTVoiceManager>();
        if(voiceManager)
        {
            if( voiceManager.mv_followPlayer )
            {
                voiceManager.mv_followPlayer = true;
                voiceManager.mv_pauseFollowingPlayer = true;

                actionSuccessful = true;
                voiceManager.PlayFollowDialog(eFollowDialogType.PauseFollow);
            }
        }
        return actionSuccessful;
    }

    /// <summary>
    /// Returns ReceiveObject's result when the voice manager accepts an object. If the NPC was not
    /// already talking, it is made talkable and a conversation starts.
    /// </summary>
    bool GiveToEnemy( BTEnemyCore theEnemyCore )
    {
        bool actionSuccessful = false;

        BTVoiceManager voiceManager = theEnemyCore.GetComponent<BTVoiceManager>();

        string somePlayerUseString;
        bool sameFaction;
        bool mustTalkTo;
        if (voiceManager && voiceManager.CanReceiveObject(out somePlayerUseString, out sameFaction, out mustTalkTo ))
        {
            actionSuccessful = voiceManager.ReceiveObject();

            // We want to auto-talk to a recognized faction that can accept artifacts if they weren't talking before.
            if (!voiceManager.mv_currentlyTalkingToPlayer)
            {
                voiceManager.SetCanBeTalkedToNow(true);
                TalkToEnemy(theEnemyCore);
            }
        }
        return actionSuccessful;
    }

    /// <summary>
    /// Called from the scan in UpdateNearbyUsable, so an eligible enemy in frontal range can shove
    /// the player on any frame its CanShovePlayerRightNow allows. The shove holds the player busy
    /// for 10 seconds, 0.7 in front of the enemy, flagged as alarming and without position
    /// updating.
    /// </summary>
    private void EnemyShoveMe( BTEnemyCore theEnemyCore )
    {
        if (theEnemyCore.CanShovePlayerRightNow())
        {
            theEnemyCore.ShovePlayer();
            DoBusyAnimation(m_hash.shovedBool, 10.0f, -0.7f, theEnemyCore, true, false);
            m_playerHealth.PlayShovedSound();
        }
    }

    /// <summary>
    /// Non-lethal takedowns take their duration multiplier from UseChloroform; lethal ones keep
    /// 1.0. The takedown is recorded and the player made busy only when the enemy's Subdue returns
    /// true. Both kinds stand the player 0.4 behind the enemy for 10 seconds.
    /// </summary>
    bool SubdueEnemy( BTEnemyCore theEnemyCore, bool lethalTakedown )
    {
        bool actionSuccessful = false;
        float durationMultiplier = 1.0f;

        // Interact with Tutorial Manager
        m_tutorialTextReminders.ShowTutorialTextBlock(eTutorialTextBlocks.GuysWakeUp, 0.0f);

        // If lethal action, duration is reduced to zero.
        // Otherwise, it lasts as long as we can put on the chloroform.
        if (!lethalTakedown)
        {
            durationMultiplier = m_playerInventory.UseChloroform(false);
        }

        ESubdueType subdueType = ESubdueType.Close;
        if (lethalTakedown)
        {
            subdueType = ESubdueType.CloseLethal;
        }
        if (theEnemyCore.Subdue(subdueType, durationMultiplier) == true)
        {
            // Record Achievement
            m_achievementsManager.RecordTakedown();
            if (lethalTakedown)
            {
                DoBusyAnimation(m_hash.subduingBool, 10.0f, 0.4f, theEnemyCore, true, false);
            }
            else
            {
                DoBusyAnimation(m_hash.subduingSlowBool, 10.0f, 0.4f, theEnemyCore, true, false);
            }
            actionSuccessful = true;
        }

        return actionSuccessful;
    }

    /// <summary>
    /// Starts an enemy-targeted busy action. It leaves aim mode and records the animator bool,
    /// duration and alarming flag. The stand-at point is always fixed and offset only along z. The
    /// player faces from that point to the enemy, flattened and normalised.
    /// </summary>
    private void DoBusyAnimation( int busyBool, float busyTimerDuration, float busyOffsetZ, BTEnemyCore theEnemyCore, bool alarmingActivity, bool updatePosition = true )
    {
        m_playerMovement.ExitAimMode();
        m_animator.SetFloat(m_hash.speedFloat, 0.0f);

        mv_busyTimerDuration = busyTimerDuration;
        mv_busyActivityIsBadThing = alarmingActivity;
        mv_busyPositionOffset = new Vector3(0.0f, 0.0f, busyOffsetZ);
        mv_busyPlayerAnimationBool = busyBool;
        mv_busyAnimDelay = 0.1f;
        mv_busyStartTime = m_clock.time;
        mv_busyTargetObject = theEnemyCore.gameObject;
        mv_busyTargetObjectOffset = new Vector3(0.0f, 0.0f, 0.0f);
        mv_busyDoTargetPositionFixed = true;
        mv_busyDoTargetPositionUpdating = updatePosition;
        mv_busyTargetPositionToStand = GetBusyTargetPositionToStand();
        mv_busyTargetRotation = theEnemyCore.transform.position - mv_busyTargetPositionToStand;

        mv_busyTargetRotation.y = 0;
        mv_busyTargetRotation.Normalize();
        mv_busyDoTargetRotation = true;
    }

    /// <summary>
    /// Rebuilds the interaction slots each frame. It picks the closest usable object that passes
    /// the sight test and the best qualifying enemy within use range, decides which one to keep,
    /// then fills the slots from the enemy's state or, failing that, from the object.
    /// </summary>
    void UpdateNearbyUsable()
    {
        mv_usableBestEnemy = null;
        mv_usableBestObject = null;
        mv_currentPlayerInteractUse = ePlayerInteractTypeUse.none;
        mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.none;
        mv_currentPlayerInteractThird = ePlayerInteractTypeThird.none;
        mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.none;
        mv_currentPlayerInteractDontDisplay = false;

        // -1 means unset. The forced cases below use 0, so a downed enemy never wins over the
        // forced object.
        float minObjectDistance = -1.0f;
        RaycastHit sightHit = new RaycastHit();

        // Sight rays start one unit above the player's position.
        Vector3 rayVectorOrigin = this.transform.position + this.transform.up;
        Vector3 rayVector;
        // While busy with a current trunk, that trunk stays the best object so its take options
        // remain.
        if (PlayerIsBusy() && m_currentTrunk != null)
        {
            mv_usableBestObject = m_currentTrunk;
            minObjectDistance = 0.0f;
        }
        else if (IsHiding())
        {
            // While hiding, no object is chosen, though enemies are still scanned below.
            mv_usableBestObject = null;
            minObjectDistance = 0.0f;
        }
        else
        {
            for (int i = 0; i < mv_usableObjects.Count; i++)
            {
                Vector3 diff = mv_usableObjects[i].transform.position - this.transform.position;
                float pDistanceSqr = diff.sqrMagnitude;

                // Objects are aimed at half a unit above their position.
                Vector3 objPositionInQuestion = mv_usableObjects[i].transform.position + (mv_usableObjects[i].transform.up * 0.5f);

                // The first object is always tested; later ones are tested only if closer than the
                // current best.
                if (mv_usableBestObject == null || pDistanceSqr < minObjectDistance)
                {
                    rayVector = objPositionInQuestion - rayVectorOrigin;
                    float roundtripAngle = Vector3.Angle(rayVector, this.transform.forward);
                    bool hitSomething = false;
                    if (mv_usableObjects[i].m_requireLineOfSight)
                    {
                        hitSomething = Physics.Raycast(rayVectorOrigin, rayVector.normalized, out sightHit, rayVector.magnitude);
                    }
                    // Objects that need line of sight are rejected when at or beyond the half
                    // takedown angle from forward, or when the ray first hits another object.
                    // Example: an object 60 degrees to the side fails against the default half
                    // angle of 55.
                    if (mv_usableObjects[i].m_requireLineOfSight == true && (roundtripAngle >= m_stealthTakedownAngleHalf || (hitSomething && sightHit.collider.gameObject != mv_usableObjects[i].gameObject)))
                    {
                        // DO NOTHING, I don't like messin' in control statements.
                    }
                    else
                    {
                        minObjectDistance = (float)pDistanceSqr;
                        mv_usableBestObject = mv_usableObjects[i];
                    }
                }
            }
        }

        // Starts at the squared use range, 4 by default, so only enemies closer than that are
        // considered.
        float minEnemyDistance = m_useNPCRangeSqr;
        bool canKillEnemyNear = false;

        for (int i = 0; i < mv_nearbyEnemies.Count; i++)
        {
            if (mv_nearbyEnemies[i] != null)
            {
                Vector3 diffToEnemy = mv_nearbyEnemies[i].GetCurrentPositionForPlayerItneraction() - this.transform.position;
                float sqrDistanceToEnemy = diffToEnemy.sqrMagnitude;

                if (sqrDistanceToEnemy < m_useNPCRangeSqr)
                {
                    // While no in-front enemy is held, any enemy in range is tested even if
                    // farther away. Once an in-front enemy is chosen, only closer ones can replace
                    // it.
                    if (sqrDistanceToEnemy < minEnemyDistance || canKillEnemyNear == false)
                    {
                        float roundtripAngle = Vector3.Angle(diffToEnemy, this.transform.forward);

                        bool canKillEnemyNearNow = (roundtripAngle < m_stealthTakedownAngleHalf);

                        Vector3 rayEnemyVectorOrigin = mv_nearbyEnemies[i].GetCurrentPositionForPlayerItneraction() + mv_nearbyEnemies[i].transform.up;
                        Vector3 rayEnemyVector = rayEnemyVectorOrigin - rayVectorOrigin;

                        bool hitSomethingTerrible = false;

                        // Conscious enemies need a raycast; downed ones skip it.
                        if (!mv_nearbyEnemies[i].IsUnconsciousOrDead())
                        {
                            hitSomethingTerrible = Physics.Raycast(rayVectorOrigin, rayEnemyVector.normalized, out sightHit, rayEnemyVector.magnitude);
                        }

                        // Downed enemies must be in the frontal cone or within the very-close
                        // range. Captured enemies are never chosen.
                        if (!mv_nearbyEnemies[i].IsUnconsciousOrDead() || canKillEnemyNearNow || sqrDistanceToEnemy < m_veryCloseToNPCRangeSqr)
                        {
                            if (!mv_nearbyEnemies[i].IsCaptured())
                            {
                                if (mv_nearbyEnemies[i].IsUnconsciousOrDead() || hitSomethingTerrible)
                                {
                                    // A conscious enemy qualifies only when the ray's first hit is
                                    // its own game object.
                                    if (mv_nearbyEnemies[i].IsUnconsciousOrDead() || sightHit.collider.gameObject == mv_nearbyEnemies[i].gameObject)
                                    {
                                        minEnemyDistance = sqrDistanceToEnemy;
                                        mv_usableBestEnemy = mv_nearbyEnemies[i];
                                        canKillEnemyNear = canKillEnemyNearNow;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else Debug.Log("Null entries in Enemies list!");
        }


        // When both an enemy and an object were found, the enemy is dropped if it is downed and
        // the object is closer, or if it is not in front.
        if (mv_usableBestEnemy != null && mv_usableBestObject != null)
        {
            if (mv_usableBestEnemy.IsUnconsciousOrDead() && minObjectDistance < minEnemyDistance)
            {
                mv_usableBestEnemy = null;
            }
            else if (!canKillEnemyNear)
            {
                mv_usableBestEnemy = null;
            }
        }

        bool foundEnemyOption = false;
        if (mv_usableBestEnemy != null)
        {
            foundEnemyOption = true;


            // Handle Dead Body Stuff.
            if (mv_usableBestEnemy.IsUnconsciousOrDead())
            {
                // A downed body must be within the squared search range (4 by default) and either
                // in front or very close. Its use types come from the enemy, and when none of them
                // is a take type the non-lethal slot becomes CarryBody.
                if (minEnemyDistance < m_searchBodyRangeSqr)
                {
                    if (canKillEnemyNear || minEnemyDistance < m_veryCloseToNPCRangeSqr)
                    {
                        // Don't check for specific carrying types, if we have the option to carry the body we'll check for when we do the use action.
                        mv_usableBestEnemy.GetUseType(out mv_currentPlayerInteractUse, out mv_currentPlayerInteractNonLethal, out mv_currentPlayerInteractThird, out mv_currentPlayerInteractLethal);

                        if(CurrentlyHasTakeType() == false)
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.CarryBody;
                        }

                        // NOTE: Carrying the body will likely still be options.
                        // This is check when that button is used.
                    }
                    else
                    {
                        foundEnemyOption = false;
                    }
                }
                else
                {
                    foundEnemyOption = false;
                } 
            }
            else if (minEnemyDistance < m_talkToNPCRangeSqr)
            {
                // Enemy within "Action" Range (roughly closer than a meter away).
                float roundtripAngle = Vector3.Angle(mv_usableBestEnemy.transform.forward, this.transform.forward);

                BTEnemySight enemySight = mv_usableBestEnemy.GetComponent<BTEnemySight>();
                // A conscious enemy in talk range is interactive only when in front or held in a
                // stick-up. The branches below are tried in order, and the first match sets the
                // slots.
                if (canKillEnemyNear || enemySight.InStickUp())
                {
                    BTVoiceManager voiceManager = mv_usableBestEnemy.GetComponent<BTVoiceManager>();

                    bool canEnemyBeTalkedTo = false;
                    bool alreadyTalkingToEnemy = false;
                    bool canEnemyFollowPlayer = false;
                    bool enemyIsFollowingPlayer = false;
                    bool enemyCanReceiveObject = false;

                    string enemyPlayerUseString = string.Empty;
                    bool enemyCanBeShownArtifact = false;
                    bool enemyCanBeJoinCult = false;

                    if (voiceManager != null)
                    {
                        canEnemyBeTalkedTo = voiceManager.CanBeTalkedToRightNow();
                        alreadyTalkingToEnemy = voiceManager.mv_currentlyTalkingToPlayer;
                        canEnemyFollowPlayer = voiceManager.mv_canBeAskedToFollowPlayer;
                        enemyIsFollowingPlayer = voiceManager.mv_followPlayer;

                        enemyCanReceiveObject = voiceManager.CanReceiveObject(out enemyPlayerUseString, out enemyCanBeShownArtifact, out enemyCanBeJoinCult);
                    }
                    // uberCloseForAnAttack adds subdue and kill slots in several branches. With
                    // the default range of 1, it needs a squared distance under 1.
                    bool uberCloseForAnAttack = (minEnemyDistance < m_stealthTakedownRangeSqr);

                    // A follow-able NPC takes priority unless conversation input mode is on.
                    if (canEnemyFollowPlayer && !m_inConversationInputMode)
                    {
                        mv_currentPlayerInteractUse = ePlayerInteractTypeUse.Talk;
                        mv_currentPlayerInteractThird = ePlayerInteractTypeThird.Follow;

                        if (uberCloseForAnAttack)
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Subdue;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.Kill;
                        }
                        else
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.none;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.none;
                        }
                    }
                    else if (enemyCanBeJoinCult)
                    {
                        mv_currentPlayerInteractUse = ePlayerInteractTypeUse.none;
                        mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Subdue;
                        mv_currentPlayerInteractThird = ePlayerInteractTypeThird.JoinCult;

                        if (uberCloseForAnAttack)
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Subdue;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.Kill;
                        }
                        else
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.none;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.none;
                        }
                    }
                    else if (enemyIsFollowingPlayer)
                    {
                        // A paused follower offers resume and can be attacked when close. An
                        // active follower offers stop and cannot be attacked.
                        bool enemyHasOptionToFollowAgain = true;

                        if (voiceManager.mv_pauseFollowingPlayer)
                        {
                            mv_currentPlayerInteractUse = ePlayerInteractTypeUse.ResumeFollowing;
                        }
                        else
                        {
                            enemyHasOptionToFollowAgain = false;
                            mv_currentPlayerInteractUse = ePlayerInteractTypeUse.StopFollowing;
                        }

                        if (uberCloseForAnAttack && enemyHasOptionToFollowAgain)
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Subdue;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.Kill;
                        }
                        else
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.none;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.none;
                        }

                        mv_currentPlayerInteractThird = ePlayerInteractTypeThird.none;
                    }
                    else if (!alreadyTalkingToEnemy && voiceManager != null && enemyCanReceiveObject)
                    {
                        // The give option copies the enemy's prompt text. The third slot becomes
                        // JoinCult, Show or Give, checked in that order.
                        mv_playerUseStringCurrent = enemyPlayerUseString;
                        mv_currentPlayerInteractUse = ePlayerInteractTypeUse.Talk;

                        if (enemyCanBeJoinCult)
                        {
                            mv_currentPlayerInteractThird = ePlayerInteractTypeThird.JoinCult;
                        }
                        else if (enemyCanBeShownArtifact)
                        {
                            mv_currentPlayerInteractThird = ePlayerInteractTypeThird.Show;
                        }
                        else
                        {
                            mv_currentPlayerInteractThird = ePlayerInteractTypeThird.Give;
                        }

                        if (uberCloseForAnAttack)
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Subdue;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.Kill;
                        }
                        else
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.none;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.none;
                        }
                    }
                    else if (canEnemyBeTalkedTo)
                    {
                        mv_currentPlayerInteractUse = ePlayerInteractTypeUse.Talk;
                        mv_currentPlayerInteractThird = ePlayerInteractTypeThird.none;

                        if (uberCloseForAnAttack)
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Subdue;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.Kill;
                        }
                        else
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.none;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.none;
                        }
                    }
                    else if (enemySight.InStickUp() && minEnemyDistance < m_stealthTakedownRangeSqr)
                    {
                        // If already searching body, can take from body now.
                        // Otherwise, standing search on the body.
                        if (m_hudManager.IsTrunkTextVisible())
                        {
                            // With the trunk text visible, the stick-up becomes a take; otherwise
                            // it becomes a standing search with subdue and kill.
                            mv_currentPlayerInteractUse = ePlayerInteractTypeUse.TakeFromBody;
                        }
                        else
                        {
                            mv_currentPlayerInteractUse = ePlayerInteractTypeUse.SearchStanding;
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Subdue;
                            mv_currentPlayerInteractThird = ePlayerInteractTypeThird.none;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.Kill;
                        }
                    }
                    else if ( alreadyTalkingToEnemy )
                    {
                        mv_currentPlayerInteractUse = ePlayerInteractTypeUse.CurrentlyTalking;
                        mv_currentPlayerInteractThird = ePlayerInteractTypeThird.none;

                        // Whether a talking NPC can be attacked depends on its voice manager. When
                        // it cannot, the non-lethal slot skips dialog instead.
                        if (uberCloseForAnAttack && voiceManager.CanBeAttackedWhileTalking())
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Subdue;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.Kill;
                        }
                        else
                        {
                            mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.SkipDialog;
                            mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.none;
                        }

                        // If you are not allowed to kill the enemy when the conversation starts, never display the text!
                        // if conversation input mode is active, dialog is running, and you can't attack, then don't display the text.
                        if (voiceManager.CanBeAttackedWhileTalking() == false && m_inConversationInputMode && voiceManager.LinePlaying())
                        {
                            mv_currentPlayerInteractDontDisplay = true;
                        }
                    }
                    else if (roundtripAngle < m_stealthTakedownAngleHalf && !enemySight.mv_playerInSight && minEnemyDistance < m_stealthTakedownRangeSqr )
                    {
                        
                        // Stealth takedown: the enemy is in front and within takedown range, faces
                        // away from the player and does not have the player in sight.
                        mv_currentPlayerInteractUse = ePlayerInteractTypeUse.none;
                        mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Subdue;
                        mv_currentPlayerInteractThird = ePlayerInteractTypeThird.none;
                        mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.Kill;
                    }
                    else if (!mv_usableBestEnemy.m_shovePlayerIfClose && minEnemyDistance < m_stealthTakedownRangeSqr)
                    {
                        // Enemies not flagged to shove also allow a takedown within range,
                        // whichever way they face.
                        mv_currentPlayerInteractUse = ePlayerInteractTypeUse.none;
                        mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Subdue;
                        mv_currentPlayerInteractThird = ePlayerInteractTypeThird.none;
                        mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.Kill;
                    }
                      
                    else if (minEnemyDistance < m_frontalAttackRangeSqr)
                    {
                        // Within frontal range, an enemy not talking to the player and not
                        // startled shoves a player who is neither hiding nor dead. Otherwise no
                        // enemy option is offered.
                        if (voiceManager && voiceManager.mv_currentlyTalkingToPlayer)
                        {
                            foundEnemyOption = false;
                        }
                        else
                        {
                            if (!mv_usableBestEnemy.IsStartled() && !IsHiding() && !m_playerHealth.IsPlayerDead())
                            {
                                EnemyShoveMe(mv_usableBestEnemy);
                            }
                            else
                            {
                                foundEnemyOption = false;
                            }
                        }
                    }
                    else
                    {
                        foundEnemyOption = false;
                        // DO nothing, because there's nothing to do.
                    }
                }
                else
                {
                    foundEnemyOption = false;
                }
            }
            else
            {
                foundEnemyOption = false;
            }
        }
        else {
            foundEnemyOption = false;
        }


        // With no enemy option, the object's use types fill the slots, and the object glows if it
        // offers any.
        if (!foundEnemyOption)
        {
            if (mv_usableBestObject != null)
            {

                mv_usableBestObject.GetUseType(out mv_currentPlayerInteractUse, 
                    out mv_currentPlayerInteractNonLethal, 
                    out mv_currentPlayerInteractThird, 
                    out mv_currentPlayerInteractLethal);

                if (CurrentlyHasUsable())
                {
                    mv_usableBestObject.MakeCurrentUseableGlow();
                }
            }
            else
            {
                mv_currentPlayerInteractUse = ePlayerInteractTypeUse.none;
                mv_currentPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.none;
                mv_currentPlayerInteractThird = ePlayerInteractTypeThird.none;
                mv_currentPlayerInteractLethal = ePlayerInteractTypeLethal.none;
            }
        }

        // Without a take option, the trunk text is hidden on every frame.
        if (!CurrentlyHasTakeType())
        {
            m_hudManager.HideTrunkText(true);
        }
    }

    /// <summary>
    /// Take types are trunk and body takes, their empty variants, and waiting or blocked searches.
    /// </summary>
    public bool CurrentlyHasTakeType()
    {
        return (mv_currentPlayerInteractUse == ePlayerInteractTypeUse.TakeFromTrunk ||
            mv_currentPlayerInteractUse == ePlayerInteractTypeUse.TakeFromTrunkEmpty ||
            mv_currentPlayerInteractUse == ePlayerInteractTypeUse.TakeFromBody ||
            mv_currentPlayerInteractUse == ePlayerInteractTypeUse.TakeFromBodyEmpty ||
            mv_currentPlayerInteractUse == ePlayerInteractTypeUse.SearchWait ||
            mv_currentPlayerInteractUse == ePlayerInteractTypeUse.SearchTakeBlocked);
    }

    public bool CurrentlySearchStanding()
    {
        return (mv_currentPlayerInteractUse == ePlayerInteractTypeUse.SearchStanding);
    }

    public bool CurrentlyHasUsable()
    {
        return (mv_currentPlayerInteractUse != ePlayerInteractTypeUse.none ||
            mv_currentPlayerInteractNonLethal != ePlayerInteractTypeNonLethal.none ||
            mv_currentPlayerInteractThird != ePlayerInteractTypeThird.none ||
            mv_currentPlayerInteractLethal != ePlayerInteractTypeLethal.none);
    }

    /// <summary>
    /// Dispatches the use slot. With onlyTake true (the busy case), search and object-use cases are
    /// skipped, but takes, follow commands and talk still act. Returns whether something happened;
    /// on false, Update plays the mobile use animation.
    /// </summary>
    private bool UseBestNearbyObject( bool onlyTake )
    {
        bool actionTaken = false;

        switch (mv_currentPlayerInteractUse)
        {
            case (ePlayerInteractTypeUse.SearchStanding):
                if (!onlyTake)
                {
                    SearchStandingEnemy(mv_usableBestEnemy);
                    actionTaken = true;
                }
                break;
            case (ePlayerInteractTypeUse.SearchBody):
            case (ePlayerInteractTypeUse.SearchBodyAgain):
                if (!onlyTake)
                {
                    SearchDeadBody(mv_usableBestEnemy);
                    actionTaken = true;
                }
                break;
            case (ePlayerInteractTypeUse.ResumeFollowing):
                HaveEnemyResumeFollowing(mv_usableBestEnemy);
                actionTaken = true;
                break;
            case (ePlayerInteractTypeUse.StopFollowing):
                HaveEnemyPauseFollowing(mv_usableBestEnemy);
                actionTaken = true;
                break;
            case (ePlayerInteractTypeUse.Talk):
                TalkToEnemy(mv_usableBestEnemy);
                actionTaken = true;
                break;
                
            case (ePlayerInteractTypeUse.SearchTrunk):
            case (ePlayerInteractTypeUse.SearchTrunkAgain):
            case (ePlayerInteractTypeUse.Disable):
            case (ePlayerInteractTypeUse.TurnOn):
                if (!onlyTake)
                {
                    UseBestObject();
                    actionTaken = true;
                }
                break;
            case (ePlayerInteractTypeUse.SearchWait):
            case (ePlayerInteractTypeUse.SearchTakeBlocked):
                actionTaken = false;
                break;
            case (ePlayerInteractTypeUse.DisableNeedObj):
                break;
            case (ePlayerInteractTypeUse.TakeFromTrunk):
            case (ePlayerInteractTypeUse.TakeFromTrunkEmpty):
            case (ePlayerInteractTypeUse.CageBreakOut):
            case (ePlayerInteractTypeUse.CageClose):
                UseBestObject();
                actionTaken = true;
                break;
            case (ePlayerInteractTypeUse.TakeFromBody):
            case (ePlayerInteractTypeUse.TakeFromBodyEmpty):
                // Body takes prefer the chosen enemy, then the current trunk, and otherwise just
                // hide the trunk text. Every one of these counts as an action taken.
                if (mv_usableBestEnemy != null)
                {
                    mv_usableBestEnemy.SearchBody();
                }
                else if (m_currentTrunk != null)
                {
                    m_currentTrunk.UseObject();
                }
                else
                {
                    m_hudManager.HideTrunkText(true);
                }
                actionTaken = true;
                break;
            case (ePlayerInteractTypeUse.none):
                actionTaken = false;
                break;
            default:
                Debug.LogWarning("Unsupported PlayerUseType ACTION in Switch statement!" + mv_currentPlayerInteractUse);
                break;
        }

        return actionTaken;
    }

    /// <summary>
    /// Dispatches the non-lethal slot. Hide, alarm reset, stash, retrieve and Talk all go through
    /// the object's secondary use. TakeFromSlot1 reports used without acting. Unhide,
    /// ResetAlarmNeedObj and TrunkHasBodyAlready return false, so a controller press still throws.
    /// </summary>
    private bool UseNonLethalBestNearbyObject()
    {
        bool nonLethalActionUsed = false;
        switch (mv_currentPlayerInteractNonLethal)
        {
            case (ePlayerInteractTypeNonLethal.CarryBody):
                m_playerMovement.PickupBody(mv_usableBestEnemy);
                nonLethalActionUsed = true;
                break;
            case (ePlayerInteractTypeNonLethal.Subdue):
                SubdueEnemy(mv_usableBestEnemy, false);
                nonLethalActionUsed = true;
                break;
            case (ePlayerInteractTypeNonLethal.Hide):
            case (ePlayerInteractTypeNonLethal.ResetAlarm):
            case (ePlayerInteractTypeNonLethal.StashBody):
            case (ePlayerInteractTypeNonLethal.RetrieveBody):
            case (ePlayerInteractTypeNonLethal.Talk):
                // Hide stuff also does unhide stuff.
                UseBestObject(true, mv_currentPlayerInteractNonLethal);
                nonLethalActionUsed = true;
                break;
            case (ePlayerInteractTypeNonLethal.TakeFromSlot1):
                nonLethalActionUsed = true;
                break;
            case (ePlayerInteractTypeNonLethal.Unhide):
                break;
            case (ePlayerInteractTypeNonLethal.ResetAlarmNeedObj):
            case (ePlayerInteractTypeNonLethal.TrunkHasBodyAlready):
                break;
            case (ePlayerInteractTypeNonLethal.SkipDialog):
                if (!CurrentlyDoingConversationInput())
                {
                    m_skipDialogPressed = true;
                }
                nonLethalActionUsed = true;
                break;
            default:
                Debug.LogWarning("Unsupported PlayerUseType NONLETHAL in Switch statement!" + mv_currentPlayerInteractNonLethal);
                break;
        }
        return nonLethalActionUsed;
    }

    /// <summary>
    /// Footsteps play only when the clock is not paused, the player is not busy, the base layer is
    /// in the locomotion state and the player is not sneaking. The clip follows running versus
    /// walking, and volume is recomputed only when playback starts. Any other case stops the
    /// source.
    /// </summary>
    private void AudioManagement(bool shout)
    {
        if (!m_clock.GameIsPaused() && !PlayerIsBusy())
        {
            if (m_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == m_hash.locomotionState 
                && !m_playerMovement.IsSneaking())
            {
                if (m_playerMovement.IsRunning())
                {
                    m_footStepsSource.clip = m_footstepsRunningClip;
                }
                else
                {
                    m_footStepsSource.clip = m_footstepsWalkingClip;
                }

                if (!m_footStepsSource.isPlaying)
                {
                    m_footStepsSource.volume = m_centralManager.GetAudioVolume(m_footStepsSoundVolume, eAudioType.SFX);
                    
                    m_footStepsSource.Play();
                }
            }
            else
            {
                m_footStepsSource.Stop();
            }
        }
        else
        {
            m_footStepsSource.Stop();
        }
    }    
    
    public void StopFootstepsSound()
    {
        m_footStepsSource.Stop();
    }

    /// <summary>
    /// Resets the skip flag and clears the input state of the general, vision, both non-lethal,
    /// sprint and four conversation-choice actions. The shoot, throw and search-choice actions are
    /// left untouched.
    /// </summary>
    public void ClearSkipDialogButtonPresses()
    {
        m_skipDialogPressed = false;

        m_gameInput.m_actionSet.actionGeneral.ClearInputState();
        m_gameInput.m_actionSet.visionMode.ClearInputState();
        m_gameInput.m_actionSet.nonLethalActionKeyboard.ClearInputState();
        m_gameInput.m_actionSet.nonLethalActionController.ClearInputState();
        m_gameInput.m_actionSet.sprint.ClearInputState();

        m_gameInput.m_actionSet.conversationChoice0.ClearInputState();
        m_gameInput.m_actionSet.conversationChoice1.ClearInputState();
        m_gameInput.m_actionSet.conversationChoice2.ClearInputState();
        m_gameInput.m_actionSet.conversationChoice3.ClearInputState();
    }

    /// <summary>
    /// With the controller aiming button down, the aim is simply forward. Otherwise it runs from
    /// the gun's shoot origin to the analog aim point (the shooting variant when shooting). It
    /// falls back to forward when its horizontal angle from forward exceeds 20 degrees; an aim
    /// point 30 degrees to the side, for example, yields forward. This branch needs mv_myGun set.
    /// </summary>
    public Vector3 GetTowardAimPosition(bool shooting = false)
    {
        Vector3 realAimPos;

        if (m_gameInput.ControllerAimingButtonDown())
        {
            realAimPos = transform.forward;
        }
        else
        {
            Vector3 myShootOrigin = m_playerInventory.mv_myGun.GetShootOrigin();

            if( shooting )
            {
                realAimPos = m_gameInput.m_analogAimPosShooting - myShootOrigin;
            }
            else
            {
                realAimPos = m_gameInput.m_analogAimPos - myShootOrigin;
            }

            Vector3 flattenedToPlayerGround = realAimPos;
            flattenedToPlayerGround.y = 0.0f;
            float gunAimAngle = Vector3.Angle(transform.forward, flattenedToPlayerGround);

            if (gunAimAngle > 20.0f)
            {
                realAimPos = transform.forward;
            }
        }

        return realAimPos;
    }

    /// <summary>
    /// Returns the conscious, on-screen enemy with the smallest angle from forward below
    /// m_controllerAutoAimAngle, or null if none qualifies. The angle uses the full 3D offset, so
    /// height differences change it.
    /// </summary>
    private GameObject FindNearbyEnemyInAimCone()
    {
        GameObject bestEnemy = null;

        float currentMinAngle = m_controllerAutoAimAngle;

        for(int i = 0; i < mv_nearbyEnemies.Count; i++)
        {
            if (mv_nearbyEnemies[i] != null)
            {
                Vector3 diffToEnemy = mv_nearbyEnemies[i].transform.position - transform.position;
                float gunAimAngle = Vector3.Angle(diffToEnemy, transform.forward);

                if (mv_nearbyEnemies[i].IsUnconsciousOrDead() == false && gunAimAngle < currentMinAngle &&
                    BTEnemySight.IsOnScreen(m_cameraMain, mv_nearbyEnemies[i].transform.position))
                {
                    bestEnemy = mv_nearbyEnemies[i].gameObject;
                    currentMinAngle = gunAimAngle;
                }
            }
        }

        return bestEnemy;
    }

    /// <summary>
    /// Only when the gaze manager reports enabled and recent, returns the conscious, on-screen
    /// enemy whose viewport point is nearest the gaze point within the squared limit. Example: a
    /// gaze point at (0.5, 0.5) and an enemy at (0.6, 0.55) give 0.0125, which is under 0.0225.
    /// </summary>
    private GameObject FindNearbyEnemyNearTobiiGaze()
    {
        GameObject bestEnemy = null;

        if (m_tobiiManager.IsEnabled() && m_tobiiManager.IsRecent())
        {
            float currentMinDistance = m_tobiiAimMaxDistanceSqr;
            Vector2 enemyViewport;
            float distSqr;
            Vector2 gazeViewport = m_tobiiManager.GetGazePointViewport();

            for (int i = 0; i < mv_nearbyEnemies.Count; i++)
            {
                if (mv_nearbyEnemies[i] != null && mv_nearbyEnemies[i].IsUnconsciousOrDead() == false)
                {
                    // Find world to viewport, which Tobii can compare to.
                    enemyViewport = Camera.main.WorldToViewportPoint(mv_nearbyEnemies[i].transform.position);

                    distSqr = (enemyViewport - gazeViewport).SqrMagnitude();

                    if (distSqr < currentMinDistance &&
                        BTEnemySight.IsOnScreen(m_cameraMain, mv_nearbyEnemies[i].transform.position))
                    {
                        bestEnemy = mv_nearbyEnemies[i].gameObject;
                        currentMinDistance = distSqr;
                    }
                }
            }
        }

        return bestEnemy;
    }

    /// <summary>
    /// Auto-targets only while the controller aiming button is down, using gaze or the aim cone.
    /// With hitAutoAimTarget, the target itself is returned with the impact one unit above its
    /// origin and no raycast. Otherwise the aim points 1.5 units above the target, or follows
    /// GetTowardAimPosition, and gets a random yaw before the raycast.
    /// </summary>
    public GameObject ShotImpactObject( out Vector3 impactPosition, float shootRange,
        float shotRandomAngle = 0f, bool hitAutoAimTarget = true )
    {
        GameObject impactObject = null;

        GameObject nearbyEnemy = null;

        if (m_gameInput.ControllerAimingButtonDown())
        {
            if (m_tobiiManager.DoTobiiAiming())
            {
                nearbyEnemy = FindNearbyEnemyNearTobiiGaze();
            }
            else
            {
                nearbyEnemy = FindNearbyEnemyInAimCone();
            }
        }

        Vector3 myShootOrigin = m_playerInventory.mv_myGun.GetShootOrigin();

        Vector3 toAimPos = transform.forward;

        impactPosition = transform.position;


        if (nearbyEnemy != null)
        {
            if( hitAutoAimTarget )
            {
                impactObject = nearbyEnemy;
                impactPosition = nearbyEnemy.transform.position + nearbyEnemy.transform.up;
            }
            else
            {
                // We now shoot around him instead of on him.  Changed per BUG #59
                toAimPos = (nearbyEnemy.transform.position + (nearbyEnemy.transform.up * 1.5f)) - myShootOrigin;
            }
        }
        else
        {
            toAimPos = GetTowardAimPosition(true);
        }

        if (impactObject == null)
        {
            // Raycast towards that point
            float randomAngle = RandomPP.Range(-shotRandomAngle, shotRandomAngle);
            // Example: a shotRandomAngle of 3 passes -3 and 3 to RandomPP.Range, and the result
            // turns the aim about the player's up axis.
            toAimPos = Quaternion.AngleAxis(randomAngle, transform.up) * toAimPos;
            RaycastHit rayHit;

            Physics.Raycast(myShootOrigin, toAimPos, out rayHit, shootRange);

            // On a miss, the impact is the point at full range along the normalised aim, and the
            // method returns null.
            if (rayHit.collider == null)
            {
                toAimPos.Normalize();

                impactPosition = myShootOrigin + (toAimPos * shootRange);
                impactObject = null;
            }
            else
            {
                impactObject = rayHit.transform.gameObject;
                impactPosition = rayHit.point;
            }
        }

        return impactObject;
    }
    /// <summary>
    /// Serializes the PlayerCoreSaveData from CreateSaveData into the caller's type through
    /// Serializer.singleton.
    /// </summary>
    public T GetSaveData<T>()
    {
        return Serializer.singleton.GetSerializedData<T>( CreateSaveData(), false );
    }

    protected PlayerCoreSaveData CreateSaveData()
    {
        // Only the costume material index is stored.
        PlayerCoreSaveData data = new PlayerCoreSaveData( m_costumeMaterialID );

        return data;
    }

    public void RestoreFromSave<T>( T data )
    {
        PlayerCoreSaveData saveData = Serializer.singleton.GetDeserializedData<PlayerCoreSaveData,T>( data );

        // Data that does not deserialize to PlayerCoreSaveData is logged and ignored.
        if ( saveData == null )
        {
            Debug.Log( "PlayerCore.RestoreFromSave: Error, save data passed in cannot cast to PlayerCoreSaveData.  Cannot restore. " );

            return;
        }
    }
}
