/*
 * Drives the player character on each physics tick. FixedUpdate reads the stick, movement keys and
 * mouse buttons and turns them into a world-space horizontal/vertical pair. Keyboard axes ramp
 * over several ticks when two keys are held. The pair goes to MovementManagement unless the player
 * is busy with a scripted action or is hiding; in those cases the code slides and rotates toward
 * targets or finishes a hide step instead. MovementManagement decides aim mode, rotates the
 * rigidbody toward the aim point or the move direction, sets the animator's speed and sneaking
 * values, and switches between root motion and direct MovePosition. Body carrying keeps the
 * carried enemy and one reusable prop on a bone, and only the three tutorial timers are saved.
 */
using UnityEngine;
using UnityEngine.AI;
using System;

public class PlayerMovement : MonoBehaviour, ISaveDataContainer
{
    /// <summary>
    /// When true, holding vision mode keeps the movement input and only scales it by 0.4 in
    /// MovementManagement; when false, FixedUpdate zeroes the input while looking, so the player
    /// stands still.
    /// </summary>
    static bool lookingMoveTest = true;

    /// <summary>
    /// Shared dead zone. DeadZoneVector tests it against the stick's magnitude, so a stick at
    /// (0.03, 0.02), magnitude about 0.036, reads as zero. DeadZoneIt tests each axis separately.
    /// </summary>
    static float m_myDeadZone = 0.04f;

    public float m_turnSmoothing = 15f;
    /// <summary>
    /// Controller aiming starts at this turn smoothing and ramps linearly to
    /// m_turnSmoothingControllerAimingMax over m_turnSmoothingControllerTimeToMax seconds of active
    /// aiming. With the defaults, 0.15 s in gives 4 + (10 - 4) * 0.5 = 7, and from 0.3 s on it
    /// stays at 10 because Mathf.Lerp clamps t.
    /// </summary>
    public float m_turnSmoothingControllerAiming = 4f;
    public float m_turnSmoothingControllerAimingMax = 10f;
    public float m_turnSmoothingControllerTimeToMax = 0.3f;
    public float m_speedAccelerateDampTime = 0.1f;
    /// <summary>
    /// Damp time used only when the speed float decays toward zero while the player stands still.
    /// </summary>
    public float m_speedDecelerateDampTime = 0.1f;
    /// <summary>
    /// Walking speed, multiplied by the movement magnitude (at most 1) into the animator speed
    /// float. IsRunning compares that float against this value, so it can only report running when
    /// m_runSpeed is larger than this.
    /// </summary>
    public float m_movementSpeed = 5.5f;
    public float m_runSpeed = 5.5f;
    public float m_slideToPositionDuration = 0.1f;		// duration player slides from where he is to target position
    /// <summary>
    /// Ramp rate for a keyboard axis while a perpendicular key is also held. At a 0.02 s fixed step
    /// that is 0.1 per tick, so an axis reaches 1 after ten ticks.
    /// </summary>
    public float m_keyInputVelocity = 5f;
    /// <summary>
    /// Decay rate toward zero for a keyboard axis whose key was released while a perpendicular key
    /// is still held. At 0.02 s per tick it falls by 0.12 per tick.
    /// </summary>
    public float m_keyInputDeVelocity = 6f;

    /// <summary>
    /// Prop shown on the carrying bone. It is instantiated on the first pickup, then only hidden
    /// and shown again until a restore destroys it.
    /// </summary>
    public GameObject m_carriedBodyPropPrefab;
    public HumanBodyBones m_carriedBodyJoint;
    /// <summary>
    /// The three carried-body offsets, along the player's up, forward and right axes, apply only
    /// when the prop is first instantiated.
    /// </summary>
    public float m_carriedBodyUpOffset;
    public float m_carriedBodyForwardOffset = 0.4f;
    public float m_carriedBodyRightOffset = 0.2f;

    public AudioClip m_pickupBodySound;
    public AudioClip m_dropBodySound;
    /// <summary>
    /// Delay passed to the delayed audio call when dropping a body; the drop sound only plays if
    /// the body is dead.
    /// </summary>
    public float m_dropBodySoundDelay;
    
    private Rigidbody m_rigidBody;
    private Animator m_animator;
    private HashIDs m_hash;
    private PPClock m_clock;
    private PlayerCore m_playerCore;
    private PlayerInventory m_playerInventory;
    private PlayerHealth m_playerHealth;
    private CameraMovement m_theCamera;
    private GameInput m_gameInput;
    private HUDManager m_hudManager;
    private TutorialTextRemindersManager m_tutorialTextReminders;
    private TobiiManager m_tobiiManager;
    private DebugCheats m_debugCheats;
    private SavedSettings m_savedSettings;

    private Camera m_cameraMain;

    /// <summary>
    /// Keyboard axis values kept across physics ticks so they can ramp and decay. They are clamped
    /// to [-1, 1] after each update.
    /// </summary>
    float m_horizontalKeyboardLastTick = 0f;
    float m_verticalKeyboardLastTick = 0f;

    /// <summary>
    /// Non-null exactly while a body is carried. CarryingBody and CarryingThisNPC read it, and
    /// sprinting is refused while it is set.
    /// </summary>
    private BTEnemyCore mv_carryingEnemyAI = null;
    private GameObject mv_carriedBodyProp = null;

    [HideInInspector]
    public bool mv_showSightCones = false;

    /// <summary>
    /// Tutorial timers. A value of 0 means idle, a clock time means the action has been held since
    /// then, and -1 means the reminder already fired and stops counting. Only these three fields
    /// are saved.
    /// </summary>
    float mv_aimModeTime = 0;
    float mv_sprintTime = 0;
    float mv_sightConesTime = 0;

    /// <summary>
    /// Layers the mouse shooting aim raycast may hit when it looks for the floor under the cursor.
    /// </summary>
    private int m_groundObjectsMask;

    /// <summary>
    /// True when the last tick's movement came from the stick, false when keys or the
    /// move-toward-mouse button gave it; unchanged when nothing moved. MovementManagement receives
    /// it as movingController, which stops mouse-facing rotation and backward tank movement for
    /// stick players.
    /// </summary>
    private bool m_lastMoveInputController;

    [HideInInspector]
    public bool m_movedLastTick = false;

    /// <summary>
    /// -1 when not actively aiming with a controller. Otherwise it holds the clock time at which
    /// the aim point first moved away from the player, and that time drives the turn smoothing
    /// ramp.
    /// </summary>
    private float m_timeActivelyAiming = -1f;

    void Awake( )
    {
        // Awake expects an object tagged "CentralSystems" carrying PPClock, HashIDs and the
        // manager read below. The clock and hash IDs are used by nearly every other method.
        GameObject central = GameObject.FindGameObjectWithTag( "CentralSystems" );
        m_clock = central.GetComponent<PPClock>( );
        m_hash = central.GetComponent<HashIDs>( );
        m_tutorialTextReminders = TutorialTextRemindersManager.GetTutorialTextReminderManager( );

        m_rigidBody = GetComponent<Rigidbody>( );
		m_playerCore = GetComponent<PlayerCore>( );
        m_playerInventory = GetComponent<PlayerInventory>( );
        m_playerHealth = GetComponent<PlayerHealth>( );
        mv_carryingEnemyAI = null;
        // Camera.main must exist and carry CameraMovement; its distance field feeds the mouse aim
        // projection.
        m_cameraMain = Camera.main;
        m_theCamera = m_cameraMain.gameObject.GetComponent<CameraMovement>( );
        m_gameInput = GameInput.GetGameInput( );
        m_hudManager = HUDManager.GetHudManager( );
        // Only these three layers count as ground for the shooting aim raycast in
        // SetMouseAimPosition.
        m_groundObjectsMask = LayerMask.GetMask
                              (    "Building",
                                   "Terrain",
                                   "Water"
                              );

        m_tobiiManager = central.GetComponent<TobiiManager>( );
    }


    void Start( )
    {
        // Lookups on the "GameController" object happen in Start rather than Awake.
        // MovementManagement reads the debug cheats and saved settings every tick, so they must be
        // set before the first FixedUpdate.
        GameObject gameCtrl = GameObject.FindGameObjectWithTag( "GameController" );
        m_debugCheats = gameCtrl.GetComponent<DebugCheats>( );
        // The animator comes from PlayerCharSetup rather than GetComponent, so it may sit on a
        // different object than this component.
        m_animator = PlayerCharSetup.GetAnimator(this.gameObject);
        m_savedSettings = gameCtrl.GetComponent<SavedSettings>( );

        // set gun aiming and shooting animator layer weights to one
        m_animator.SetLayerWeight( 1, 1f );
        // Layer 1 is also the layer AnimatorStateBusy and ClearUsedAnimatorFlags read for the
        // simple use-object state.
        m_animator.SetLayerWeight( 2, 1f );
    }

    void SetMouseAimPosition( )
    {
        // set aim cross to mouse position
        Vector3 tempVec3 = Input.mousePosition;
        // ScreenToWorldPoint needs a depth. Using the camera's relative distance makes the
        // projected point land roughly on the floor plane under the cursor.
        tempVec3.z = m_theCamera.m_relCameraPosMag;     // a particular distance from camera plane to where the floor is, think vertical
        tempVec3 = m_cameraMain.ScreenToWorldPoint( tempVec3 );
        m_gameInput.m_analogAimPos.x = tempVec3.x;
        m_gameInput.m_analogAimPos.z = tempVec3.z;
        // The plain aim point sits 1.5 units above the player's feet, whatever the floor height
        // under the cursor.
        m_gameInput.m_analogAimPos.y = ( transform.position + ( Vector3.up * 1.5f ) ).y;
        // have to raycast down on that spot to see if there's anything in the way, set Y accordingly.  

        // set mouse aim position for shooting
        m_gameInput.m_analogAimPosShooting = m_gameInput.m_analogAimPos;

        RaycastHit rchInfo;
        // The shooting aim point starts at height 2 and is raycast down up to 10 units against
        // ground layers. A hit at floor 0 gives min(2, 1.5) = 1.5, a hit at 0.8 gives min(2, 2.3)
        // = 2, and no hit leaves it at 2.
        m_gameInput.m_analogAimPosShooting.y = 2f;
        if( Physics.Raycast( m_gameInput.m_analogAimPosShooting, -Vector3.up, out rchInfo, 10f, m_groundObjectsMask ) )
        {
            m_gameInput.m_analogAimPosShooting.y = Mathf.Min( 2f, rchInfo.point.y + 1.5f );
        }
    }

    void SetControllerAimPosition()
    {
        // smooth out the change
        // check how far aim has moved since last tick
        // if it's over the threshold, move it part of the way toward the new position

        float horizontalINPUT = m_gameInput.m_actionSet.moveCamera.Vector.x;
        // The stick's y is negated, as for the movement stick, so that pushing up maps to +z in
        // world space after the later use.
        float verticalINPUT = -m_gameInput.m_actionSet.moveCamera.Vector.y;

        float scaleFactor = 2f;

        Vector2 nextPostion;
        // The target point is the player's XZ position plus the stick times 2, so full deflection
        // aims 2 units away and a released stick aims at the player.
        nextPostion.x = transform.position.x + horizontalINPUT * scaleFactor;
        nextPostion.y = transform.position.z + verticalINPUT * scaleFactor;

        Vector2 post;
        post.x = m_gameInput.m_analogAimPos.x;
        post.y = m_gameInput.m_analogAimPos.z;

        Vector2 posDiff = nextPostion - post;
        float posDiffMag = posDiff.magnitude;

        float deltaThreshhold = 0.1f;
        float speedToSmooth = 4f;

        // Beyond 0.1 units the aim point moves a fraction t = min(1, 4 / distance * dt) of the
        // gap, which is about 4 units per second. For a 2-unit gap at dt 0.02, t = 0.04 and it
        // moves 0.08. Within 0.1 units it snaps to the target.
        if ( posDiffMag > deltaThreshhold )
        {
            float t = Mathf.Min( 1f, ( speedToSmooth / posDiffMag ) * m_clock.deltaTime );
            nextPostion = new Vector2( Mathf.Lerp( post.x, nextPostion.x, t ), Mathf.Lerp( post.y, nextPostion.y, t ) );
        }

        m_gameInput.m_analogAimPos.x = nextPostion.x;
        // The height matches SetMouseAimPosition: 1.5 units above the player's feet.
        m_gameInput.m_analogAimPos.y = ( transform.position + ( Vector3.up * 1.5f ) ).y;
        m_gameInput.m_analogAimPos.z = nextPostion.y;
    }


    /// <summary>
    /// Clears the aim mode flag, the current aiming animator bool and the gun's shot effects.
    /// Unlike ExitAimMode, it leaves m_aimingController and root motion alone.
    /// </summary>
    public void CleanUpGunUse( )
    {
        m_gameInput.m_aimMode = false;
        m_animator.SetBool( m_playerCore.mv_currentAimingBool, false );
        if ( m_playerInventory.mv_myGun != null )
        {
            m_playerInventory.mv_myGun.DeactiviateShotEffects( );
        }
    }


    /// <summary>
    /// Unity calls this for each animator layer with IK pass enabled. It does nothing unless aim
    /// mode is on and a gun is held.
    /// </summary>
    void OnAnimatorIK( int layerIndex )
    {
        if ( m_gameInput.m_aimMode && m_playerInventory.mv_myGun != null )
        {
            Vector3 aimVec = m_playerCore.GetTowardAimPosition( false );
            // Pistol and dart place the right hand at 1.5 units up along the aim vector, weighted
            // by the animator's aim weight float. Other guns instead turn the body and head toward
            // a point 3 aim-vectors ahead of the gun's shoot origin and 0.5 units lower.
            if ( m_playerInventory.HasPistol( ) || m_playerInventory.HasPoisonDart( ) )
            {
                float aimingWeight = m_animator.GetFloat( m_hash.aimWeightFloat );
                Vector3 armAimTarget = transform.position + aimVec + ( transform.up * 1.5f );
                m_animator.SetIKPosition( AvatarIKGoal.RightHand, armAimTarget );
                m_animator.SetIKPositionWeight( AvatarIKGoal.RightHand, aimingWeight );
            }
            else
            {
                Vector3 gunGripPoint = m_playerInventory.mv_myGun.GetShootOrigin( ) + ( aimVec * 3f ) + ( transform.up * -0.5f );
                // Arguments are overall weight 1, body 1, head 0.9, eyes 0 and clamp 1.
                m_animator.SetLookAtWeight( 1.0f, 1.0f, 0.9f, 0f, 1f );
                m_animator.SetLookAtPosition( gunGripPoint );
            }
        }
    }

    private bool CurrentlyMoveTowardMouse( )
    {
        return m_gameInput.m_actionSet.movePlayerTowardMouse.IsPressed;
    }

    /// <summary>
    /// Values beyond the dead zone are returned unscaled, so 0.05 stays 0.05 and does not become a
    /// small value near zero. Anything within ±0.04 becomes 0.
    /// </summary>
    private float DeadZoneIt( float rawInput )
    {
        if ( rawInput > m_myDeadZone )      // the most positive input and it's beyond the deadzone, return it
            return rawInput;
        else if ( rawInput < -m_myDeadZone )     // the most negative input and it's beyond the deadzone, return it
            return rawInput;

        return 0f;
    }

    /// <summary>
    /// Input exactly at the dead-zone magnitude passes, because the test is strictly less than.
    /// </summary>
    private Vector2 DeadZoneVector( Vector2 rawInput )
    {
        if ( rawInput.magnitude < m_myDeadZone )
            return new Vector2( 0, 0 );

        return rawInput;
    }


    /// <summary>
    /// Runs once per physics step. Every step it rebuilds horizontal/vertical from scratch, except
    /// the keyboard axes, which carry over through their LastTick fields.
    /// </summary>
    void FixedUpdate()
    {
    	// Cache the inputs.
        if ( m_theCamera.mv_detachedCamera )
            return;     // ignore input if in cutscene

    	// The stick wins. Keys and the mouse are consulted only when the stick, after the dead
    	// zone, is exactly zero on both axes.
    	Vector2 movePlayerStickVal = DeadZoneVector( m_gameInput.m_actionSet.movePlayerStick.Vector );
        float horizontal = movePlayerStickVal.x;
        float vertical = -movePlayerStickVal.y;
        // Set only in tank mode when the down key alone gives backward movement.
        // MovementManagement then moves the body kinematically instead of by root motion.
        bool caseMouseOnU = false;
        
        if ( horizontal == 0f && vertical == 0f )
        {
            // Tank mode: up/down or the move-toward-mouse button drive along the current facing.
            // Left/right strafe along transform.right, but only in aim mode.
            if ( m_savedSettings.m_orientToMouseMovementTankOn )
            {
                float forwardAxis = 0f;
                if ( CurrentlyMoveTowardMouse( ) )
                {
                    // The move-toward-mouse button takes priority over the up/down keys and always
                    // means forward.
                    forwardAxis = 1f;
                    m_lastMoveInputController = false;
                }
                else if ( m_gameInput.m_actionSet.movePlayerUpKey.IsPressed &&
                    m_gameInput.m_actionSet.movePlayerDownKey.IsPressed )
                {
                    forwardAxis = 0f;
                    m_lastMoveInputController = false;                    
                }
                else if ( m_gameInput.m_actionSet.movePlayerUpKey.IsPressed )
                {
                    forwardAxis = 1f;
                    m_lastMoveInputController = false;
                }
                else if ( m_gameInput.m_actionSet.movePlayerDownKey.IsPressed )
                {
                    forwardAxis = -1f;
                    caseMouseOnU = true;
                    m_lastMoveInputController = false;
                }

                float rightAxis = 0f;
                if ( m_gameInput.m_aimMode )
                {
                    // The strafe axis is taken from the right and left keys only in aim mode. It
                    // stays 0 when up and down are both held.
                    if ( m_gameInput.m_actionSet.movePlayerUpKey.IsPressed &&
                        m_gameInput.m_actionSet.movePlayerDownKey.IsPressed )
                    {
                        rightAxis = 0f;
                        m_lastMoveInputController = false;
                    }
                    else if ( m_gameInput.m_actionSet.movePlayerRightKey.IsPressed )
                    {
                        rightAxis = 1f;
                        m_lastMoveInputController = false;
                    }
                    else if ( m_gameInput.m_actionSet.movePlayerLeftKey.IsPressed )
                    {
                        rightAxis = -1f;
                        m_lastMoveInputController = false;
                    }
                }

                // Axis values are projected onto the player's XZ facing. When facing +X, forward 1
                // gives horizontal 1 and vertical 0; adding right strafe adds transform.right's
                // XZ.
                Vector2 forwardVec = new Vector2( transform.forward.x, transform.forward.z );
                forwardVec *= forwardAxis;
                Vector2 rightVec = new Vector2( transform.right.x, transform.right.z );
                rightVec *= rightAxis;

                horizontal = forwardVec.x + rightVec.x;
                vertical = forwardVec.y + rightVec.y;
            }
            else if ( m_savedSettings.m_orientToMouseMovementOn && CurrentlyMoveTowardMouse( ) )
            {
                Vector2 forwardVec = new Vector2( transform.forward.x, transform.forward.z );
                forwardVec *= 1f;
                Vector2 rightVec = new Vector2( transform.right.x, transform.right.z );
                rightVec *= 0f;

                horizontal = forwardVec.x + rightVec.x;
                vertical = forwardVec.y + rightVec.y;

                m_lastMoveInputController = false;
            }
            else 
            {
                // Plain keyboard mode. Opposite keys cancel. One axis alone snaps to ±1, and with
                // a perpendicular key it ramps by m_keyInputVelocity. Example: holding up alone
                // gives vertical 1. Adding right ramps horizontal 0.1 per tick at a 0.02 s step.
                // Releasing right while up is held decays horizontal by 0.12 per tick.
                if ( m_gameInput.m_actionSet.movePlayerLeftKey.IsPressed &&
                    m_gameInput.m_actionSet.movePlayerRightKey.IsPressed )
                {
                    m_horizontalKeyboardLastTick = 0f;
                }
                else if ( m_gameInput.m_actionSet.movePlayerLeftKey.IsPressed )
                {
                    if ( m_gameInput.m_actionSet.movePlayerUpKey.IsPressed ||
                        m_gameInput.m_actionSet.movePlayerDownKey.IsPressed )
                    {
                        m_horizontalKeyboardLastTick -= m_clock.fixedDeltaTime * m_keyInputVelocity;
                    }
                    else
                    {
                        m_horizontalKeyboardLastTick = -1f;
                    }
                }
                else if ( m_gameInput.m_actionSet.movePlayerRightKey.IsPressed )
                {
                    if ( m_gameInput.m_actionSet.movePlayerUpKey.IsPressed ||
                        m_gameInput.m_actionSet.movePlayerDownKey.IsPressed )
                    {
                        m_horizontalKeyboardLastTick += m_clock.fixedDeltaTime * m_keyInputVelocity;
                    }
                    else
                    {
                        m_horizontalKeyboardLastTick = 1f;
                    }
                }
                else if ( m_gameInput.m_actionSet.movePlayerUpKey.IsPressed ||
                    m_gameInput.m_actionSet.movePlayerDownKey.IsPressed )
                {
                    // Decay only happens while a perpendicular key is still held. With no keys at
                    // all the axis is reset to 0 in the final else.
                    if ( m_horizontalKeyboardLastTick > 0 )
                    {
                        m_horizontalKeyboardLastTick = Mathf.Max( 0f, m_horizontalKeyboardLastTick - m_clock.fixedDeltaTime * m_keyInputDeVelocity );
                    }
                    else if ( m_horizontalKeyboardLastTick < 0 )
                    {
                        m_horizontalKeyboardLastTick = Mathf.Min( 0f, m_horizontalKeyboardLastTick + m_clock.fixedDeltaTime * m_keyInputDeVelocity );
                    }
                }
                else
                {
                    m_horizontalKeyboardLastTick = 0f;
                }

                if ( m_gameInput.m_actionSet.movePlayerUpKey.IsPressed &&
                    m_gameInput.m_actionSet.movePlayerDownKey.IsPressed )
                {
                    m_verticalKeyboardLastTick = 0f;
                }
                else if ( m_gameInput.m_actionSet.movePlayerUpKey.IsPressed )
                {
                    if ( m_gameInput.m_actionSet.movePlayerLeftKey.IsPressed ||
                        m_gameInput.m_actionSet.movePlayerRightKey.IsPressed )
                    {
                        m_verticalKeyboardLastTick += m_clock.fixedDeltaTime * m_keyInputVelocity;
                    }
                    else
                    {
                        m_verticalKeyboardLastTick = 1f;
                    }
                }
                else if ( m_gameInput.m_actionSet.movePlayerDownKey.IsPressed )
                {
                    if ( m_gameInput.m_actionSet.movePlayerLeftKey.IsPressed ||
                        m_gameInput.m_actionSet.movePlayerRightKey.IsPressed )
                    {
                        m_verticalKeyboardLastTick -= m_clock.fixedDeltaTime * m_keyInputVelocity;
                    }
                    else
                    {
                        m_verticalKeyboardLastTick = -1f;
                    }
                }
                else if ( m_gameInput.m_actionSet.movePlayerLeftKey.IsPressed ||
                    m_gameInput.m_actionSet.movePlayerRightKey.IsPressed )
                {
                    if ( m_verticalKeyboardLastTick > 0 )
                    {
                        m_verticalKeyboardLastTick = Mathf.Max( 0f, m_verticalKeyboardLastTick - m_clock.fixedDeltaTime * m_keyInputDeVelocity );
                    }
                    else if ( m_verticalKeyboardLastTick < 0 )
                    {
                        m_verticalKeyboardLastTick = Mathf.Min( 0f, m_verticalKeyboardLastTick + m_clock.fixedDeltaTime * m_keyInputDeVelocity );
                    }
                }
                else
                {
                    m_verticalKeyboardLastTick = 0f;
                }

                // The clamp is needed because the ramping branches add without bound.
                m_horizontalKeyboardLastTick = Mathf.Clamp( m_horizontalKeyboardLastTick, -1f, 1f );
                m_verticalKeyboardLastTick = Mathf.Clamp( m_verticalKeyboardLastTick, -1f, 1f );
            
                horizontal = m_horizontalKeyboardLastTick;
                vertical = m_verticalKeyboardLastTick;
            }
        }
        else
            m_lastMoveInputController = true;
	
        // used to zoom out camera when moving
        if ( horizontal != 0 || vertical != 0 )
        {
            m_movedLastTick = true;
        }
        else
            m_movedLastTick = false;

        // Determine if player wants to be in "looking" mode
        bool looking = false;
        // Vision mode requires that the inventory was last active more than 0.3 s ago, no
        // conversation input and no visible trunk text; all of these are in addition to the
        // button.
        if ( ( m_clock.time - m_hudManager.mv_inventoryLastActive > 0.3f ) && 
             !m_playerCore.CurrentlyDoingConversationInput( ) &&
             !m_hudManager.IsTrunkTextVisible( ) &&
             m_gameInput.m_actionSet.visionMode.IsPressed )
        {
            mv_showSightCones = true;
            if ( lookingMoveTest == false )
            {
                horizontal = 0;
                vertical = 0;
            }
            looking = true;

            // tutorial text: player has used sight cones
            if ( mv_sightConesTime != -1 )
            {
                if ( mv_sightConesTime == 0 )
                {
                    mv_sightConesTime = m_clock.time;
                }
                else if ( ( m_clock.time - mv_sightConesTime ) > m_tutorialTextReminders.m_tutorialSightConeTime )
                {
                    m_tutorialTextReminders.PlayerHasUsedSightCones();
                    mv_sightConesTime = -1;
                }
            }
        }
        else
        {
            if ( mv_sightConesTime != -1 )
            {
                // Releasing vision mode before the reminder fires restarts the count from zero, so
                // only continuous use counts.
                mv_sightConesTime = 0;
            }
            mv_showSightCones = false;
        }

        bool aimingMouse = ( m_gameInput.m_actionSet.mouseAim.IsPressed && !m_theCamera.mv_detachedCamera );
        bool aimingController = ( m_gameInput.ControllerAimingButtonDown( ) );

        bool sprinting = false;
        // Sprint input is ignored while carrying a body.
        if ( !CarryingBody( ) )
        {
            sprinting = m_gameInput.m_actionSet.sprint.IsPressed;
        }

    	// Animator stuff
        if ( m_playerCore.PlayerIsBusy( ) && !m_playerHealth.IsPlayerDead( ) )          // busy and alive, doing stuff
        {
            // Busy branch. MovementManagement is skipped entirely, so no speed or aim updates
            // happen while a scripted action runs.
            if ( m_playerCore.mv_busyDoTargetRotation )
            {
                RotateToTargetDirection( m_playerCore.mv_busyTargetRotation );
            }

            if ( m_playerCore.mv_busyDoTargetPositionUpdating ) // always update the target position!
            {
                m_playerCore.mv_busyTargetPositionToStand = m_playerCore.GetBusyTargetPositionToStand( );
            }

            // The player slides toward the stand point while it keeps updating, or for a fixed
            // point until slide duration plus 0.2 s after the busy start. Each tick covers dt /
            // 0.1 of the remaining gap: 20% at dt 0.02, and all of it once dt reaches the slide
            // duration, since Vector3.Lerp clamps t.
            if ( m_playerCore.mv_busyDoTargetPositionUpdating ||
                    (   m_playerCore.mv_busyDoTargetPositionFixed && 
                        ( m_clock.time - m_playerCore.mv_busyStartTime <= ( m_slideToPositionDuration + 0.2f ) ) ) )
            {
                float iSlideToPositionDuration = 1f / m_slideToPositionDuration;
                transform.position = Vector3.Lerp( transform.position, m_playerCore.mv_busyTargetPositionToStand, m_clock.deltaTime * iSlideToPositionDuration );     
            }

            // When no animation is pending and the animator is out of every busy state, the start
            // time is reset to 0. This also closes the fixed-position slide window above.
            if ( !AnimatorStateBusy( ) && m_playerCore.mv_busyPlayerAnimationBool == -1 )
            {
                m_playerCore.mv_busyStartTime = 0;
            }

            // player animation
            if ( ( ( m_clock.time - m_playerCore.mv_busyStartTime ) > m_playerCore.mv_busyAnimDelay ) && 
                   ( m_playerCore.mv_busyPlayerAnimationBool != -1 ) )
            {
                m_animator.SetBool( m_playerCore.mv_busyPlayerAnimationBool, true );
                if ( AnimatorStateBusy( ) ) // only stop trying to set it when we've set the animation bool and playing the animation
                    m_playerCore.mv_busyPlayerAnimationBool = -1;
            }
        }
        else if ( m_playerCore.mv_hideObject != null )       // currently hiding...
        {
            // While hiding, only the start steps of hiding and unhiding get completed. The player
            // neither moves nor turns from input.
            if ( m_playerCore.mv_hidingState == eHidingState.StartUnhide )
            {
                m_playerCore.CompleteUnhide( ); // call only on the beginning (the player model needs to be rotated a bit here to keep aligned with static cover)
            }
            else if ( m_playerCore.mv_hidingState == eHidingState.StartHide )
            {
                m_playerCore.CompleteHide( ); // call only on the beginning (the player model needs to be rotated a bit here to keep aligned with static cover)
            }
        }
        else
        {
            // FixedUpdate always passes sneaking as false, so sneaking here comes only from aim,
            // looking or the debug cheat.
            MovementManagement( horizontal, vertical, false, sprinting, looking, aimingMouse, aimingController, m_lastMoveInputController, caseMouseOnU );
        }
    }

    /// <summary>
    /// Checks only the current state of layers 0 and 1 by full path hash, against a fixed list of
    /// busy states. The simple use-object state is the only one read from layer 1.
    /// </summary>
    private bool AnimatorStateBusy( )
    {
        // ok the problem with this is that it doesn't track if it's busy to the very end IE when the animation should transition to the next one it doesn't 
        // says the player is not busy
        int playerSpecificStateHash = m_animator.GetCurrentAnimatorStateInfo( 0 ).fullPathHash;
        int playerObjectStateHash = m_animator.GetCurrentAnimatorStateInfo( 1 ).fullPathHash;
        return playerSpecificStateHash == m_hash.playerSubdueEnemyState ||
               playerSpecificStateHash == m_hash.playerSubdueEnemySlowState ||
               playerSpecificStateHash == m_hash.playerShoveEnemyState ||
               playerSpecificStateHash == m_hash.playerShovedByEnemyState ||
               playerSpecificStateHash == m_hash.useObjectState ||
               playerSpecificStateHash == m_hash.useObjectSlowState ||
               playerObjectStateHash == m_hash.useObjectSimpleState ||
               playerSpecificStateHash == m_hash.searchBodyState ||
               playerSpecificStateHash == m_hash.searchDeskState ||
               playerSpecificStateHash == m_hash.hideClosetState ||
               playerSpecificStateHash == m_hash.unhideClosetState ||
               playerSpecificStateHash == m_hash.hideTrunkState ||
               playerSpecificStateHash == m_hash.unhideTrunkState;
    }

    /// <summary>
    /// For whichever busy state is current on layer 0 (or layer 1 for the simple use), clears the
    /// bool that triggered it. Bools for other states are left as they are.
    /// </summary>
    public void ClearUsedAnimatorFlags( )
    {
        int playerSpecificStateHash = m_animator.GetCurrentAnimatorStateInfo( 0 ).fullPathHash;
        int playerObjectStateHash = m_animator.GetCurrentAnimatorStateInfo( 1 ).fullPathHash;

        if ( playerSpecificStateHash == m_hash.playerSubdueEnemyState )
        {
            m_animator.SetBool( m_hash.subduingBool, false );
        }

        if ( playerSpecificStateHash == m_hash.playerSubdueEnemySlowState )
        {
            m_animator.SetBool( m_hash.subduingSlowBool, false );
        }

        if ( playerSpecificStateHash == m_hash.playerShoveEnemyState )
        {
            m_animator.SetBool( m_hash.shovingBool, false );
        }

        if ( playerSpecificStateHash == m_hash.playerShovedByEnemyState )
        {
            m_animator.SetBool( m_hash.shovedBool, false );
        }

        if ( playerSpecificStateHash == m_hash.useObjectState )
        {
            m_animator.SetBool( m_hash.useObjectBool, false );
        }

        if ( playerSpecificStateHash == m_hash.useObjectSlowState )
        {
            m_animator.SetBool( m_hash.useObjectSlowBool, false );
        }

        if ( playerObjectStateHash == m_hash.useObjectSimpleState )
        {
            m_animator.SetBool( m_hash.useObjectSimpleBool, false );
        }

        if ( playerSpecificStateHash == m_hash.searchBodyState )
        {
            m_animator.SetBool( m_hash.searchBodyBool, false );
        }

        if ( playerSpecificStateHash == m_hash.searchDeskState )
        {
            m_animator.SetBool( m_hash.searchDeskBool, false );
        }
        
        if ( playerSpecificStateHash == m_hash.hideClosetState )
        {
            m_animator.SetBool( m_hash.hideClosetBool, false );
        }
        if ( playerSpecificStateHash == m_hash.unhideClosetState )
        {
            m_animator.SetBool( m_hash.unhideClosetBool, false );
        }

        if ( playerSpecificStateHash == m_hash.hideTrunkState )
        {
            m_animator.SetBool( m_hash.hideTrunkBool, false );
        }
        if ( playerSpecificStateHash == m_hash.unhideTrunkState )
        {
            m_animator.SetBool( m_hash.unhideTrunkBool, false );
        }
    }

    /// <summary>
    /// Resets the aim point to one unit ahead of the player, so the first aim tick does not swing
    /// toward a stale aim point. Without a gun the aiming bool is not set, but aim mode still
    /// proceeds.
    /// </summary>
    public void EnterAimMode()
    {
        if ( m_playerInventory.mv_myGun != null )
        {
            m_animator.SetBool( m_playerCore.mv_currentAimingBool, true );
        }
        m_gameInput.m_analogAimPos = transform.position + transform.forward;
    }

    /// <summary>
    /// Root motion is turned back on here because aim-mode and backward kinematic movement switch
    /// it off. MovementManagement calls this on every tick that is not aiming.
    /// </summary>
    public void ExitAimMode()
    {
        m_gameInput.m_aimMode = false;
        m_gameInput.m_aimingController = false;
        m_animator.SetBool( m_playerCore.mv_currentAimingBool, false );
        m_animator.applyRootMotion = true;
    }

    public void MovementManagement( float horizontal, float vertical, bool sneaking, bool running, bool looking, bool aimingMouse, bool aimingController, bool movingController,
                                    bool mouseControlMoveBackward )
    {
        // Determine if player wants to be in aim mode
        bool aim = aimingMouse || aimingController || m_debugCheats.m_debugForceSneak;
        m_animator.SetBool( m_hash.sneakingBool, sneaking || aim );

        bool turnInPlace = false;
        if ( aim || turnInPlace )     // in aim mode or about to exit aim mode, turn to aim
        {
            // EnterAimMode runs only on the tick aim mode begins, because m_aimMode is still false
            // then.
            if ( !m_gameInput.m_aimMode )
            {
                EnterAimMode( );
            }
            m_gameInput.m_aimMode = true;   // doing this after so that if anything reads aim mode after this function, 
                                            // it's true while in aim mode, only becomes false after we return
                                            // actually maybe do that earlier if it causes bugs later
            m_gameInput.m_lastTimeInAimMode = m_clock.time;
            m_gameInput.m_aimingController = aimingController; // is only used in aim mode!

            m_theCamera.UnzoomCamera( );

            // tutorial text: player has initially aimed
            if ( mv_aimModeTime != -1 )
            {
                if ( mv_aimModeTime == 0 )
                {
                    mv_aimModeTime = m_clock.time;
                }
                else if ( ( m_clock.time - mv_aimModeTime ) > m_tutorialTextReminders.m_tutorialAimTime )
                {
                    m_tutorialTextReminders.PlayerHasAimed();
                    mv_aimModeTime = -1;
                }
            }

            // Horizontal velocity is zeroed while aiming and the vertical part kept, so gravity
            // still acts but leftover physics drift stops.
            m_rigidBody.velocity = new Vector3( 0f, m_rigidBody.velocity.y, 0f );

            // Rotate towards the mouse or aim direction
            float mySmoosh = m_turnSmoothing;
            // Mouse aiming turns at m_turnSmoothing. Controller aiming starts at the lower
            // controller value and ramps while m_timeActivelyAiming is set.
            if ( aimingController )
            {
                mySmoosh = m_turnSmoothingControllerAiming;
                if ( m_timeActivelyAiming != -1 )
                {
                    mySmoosh = Mathf.Lerp( m_turnSmoothingControllerAiming, m_turnSmoothingControllerAimingMax,
                                            ( m_clock.time - m_timeActivelyAiming ) / m_turnSmoothingControllerTimeToMax );
                }
                SetControllerAimPosition( );

                // TOBII: the shot needs the gun's origin, so an unarmed player aims with the stick alone.
                if ( m_tobiiManager.DoTobiiAiming( ) && m_playerInventory.mv_myGun != null )
                {
                    Vector3 shotVec;
                    // When a shot would hit an object, its impact point, returned through shotVec,
                    // replaces the stick-derived aim point.
                    GameObject shotObject = m_playerCore.ShotImpactObject( out shotVec, m_playerCore.m_reticleOrbitRadius, 0f, true );
                    if ( shotObject != null )        // shooting something
                    {
                        m_gameInput.m_analogAimPos = shotVec;
                    }
                }
            }
            else if ( aimingMouse )
            {
                SetMouseAimPosition( );
            }

            Vector3 playerToAim = m_gameInput.m_analogAimPos - transform.position;
            playerToAim.y = 0f;

            // The player turns only when the aim point is more than 0.1 from the player on x or z.
            // This keeps LookRotation away from a near-zero vector and resets the controller ramp
            // when the stick is centred.
            if ( ( Mathf.Abs( playerToAim.x ) > 0.1f ) || ( Mathf.Abs( playerToAim.z ) > 0.1f ) )      // no aim, don't move
            {
                if ( aimingController )
                {
                    if ( m_timeActivelyAiming == -1 )
                        m_timeActivelyAiming = m_clock.time;
                }
                RotateToTargetDirection( playerToAim, mySmoosh );
            }
            else
            {
                m_timeActivelyAiming = -1f;
            }
        }
        else
        {
            m_timeActivelyAiming = -1f;

            // Outside aim mode, keyboard/mouse players still get a fresh aim point each tick,
            // because tank and orient-to-mouse rotation below steer toward it.
            if ( !m_gameInput.IsUsingAController( ) )
                SetMouseAimPosition( );

            // tutorial text: player has initially aimed
            if ( mv_aimModeTime != -1 )
            {
                // Leaving aim mode before the reminder fires resets the aim count, so only
                // continuous aiming counts.
                mv_aimModeTime = 0;
            }

            ExitAimMode( );

            // if we're doing the tank controls, we're aligning RIGHT now
            if ( !movingController )
            {
                if ( m_savedSettings.m_orientToMouseMovementTankOn ||
                    ( m_savedSettings.m_orientToMouseMovementOn && CurrentlyMoveTowardMouse( ) ) )
                {
                    // Rotate towards the mouse or aim direction
                    Vector3 playerToAim = m_gameInput.m_analogAimPos - transform.position;
                    playerToAim.y = 0f;

                    if ( ( Mathf.Abs( playerToAim.x ) > 0.1f ) || ( Mathf.Abs( playerToAim.z ) > 0.1f ) )      // no aim, don't move
                    {
                        RotateToTargetDirection( playerToAim );
                    }
                }
            }
        }


        // Move player model using animation movement OR kinematic physics movement, depending on 
        // the combination of (gun aiming? OR turning in place) and moving 
        bool noSprint = true;                 // used to reset the sprint tutorial timer
        if ( horizontal != 0f || vertical != 0f )       // moving player in some direction, set animator move state
        {
            m_animator.SetBool( m_hash.lookingBool, false );
            // we know that speed is NOT 0, a value will be set
            // Create the direction vector and calculate its length.
            float scaledVertical = horizontal;
            float scaledHorizontal = vertical;

            // Both axes are scaled by length / largest axis. (0.5, 0.5) gives length 0.707 and
            // factor 1.414, so (0.707, 0.707) with magnitude 1. (1, 0) is unchanged. (1, 1)
            // becomes magnitude 2 and is then normalized.
            float preNormMag = Mathf.Sqrt( scaledVertical * scaledVertical + scaledHorizontal * scaledHorizontal );

            // Normalise the dominant axis and scale to minimum input
            float largestValue = Mathf.Max( Mathf.Abs( scaledVertical ), Mathf.Abs( scaledHorizontal ) );
            if ( largestValue > 0.0f )                
            {
                scaledVertical *= ( preNormMag ) / largestValue;
                scaledHorizontal *= ( preNormMag ) / largestValue;
            }
            Vector3 movement = new Vector3( scaledVertical, 0f, scaledHorizontal );

            // The magnitude of the vector values is higher when holding a direction on both axes on a D-pad, for example.
            // This means that when the player is standing next to a wall and moving away from it, the speed is higher, 
            // making it look like they don't stay aligned with the walls. So the magnitude is clamped to 1.
            if ( movement.magnitude > 1 )
                movement.Normalize( );
            
            // Applies only when lookingMoveTest is on; otherwise the input was already zeroed in
            // FixedUpdate.
            if ( looking && lookingMoveTest )
                movement *= 0.4f;     // Reduced speed when looking

            // Speed
            float speed = m_movementSpeed;
            if ( running )
            {
                speed = m_runSpeed;
                // tutorial text: player has sprinted
                if ( mv_sprintTime != -1 )
                {
                    if ( mv_sprintTime == 0 )
                    {
                        mv_sprintTime = m_clock.time;
                    }
                    else if ( ( m_clock.time - mv_sprintTime ) > m_tutorialTextReminders.m_tutorialSprintTime )
                    {
                        m_tutorialTextReminders.PlayerHasSprinted();
                        mv_sprintTime = -1;
                    }
                }
                noSprint = false;
            }

            // Speed of animator transforms:  animation straight at 0.7-0.8f, looking straight @ 0.4
            float adjustedSpeed;
            // While looking, the animator speed is 0.7 * magnitude / 0.8. Full input scaled by 0.4
            // gives 0.7 * 0.5 = 0.35, so the sneaking animation plays slowly.
            float lookingSpeedMax = 0.8f;
            float lookingAnimSpeed = 0.7f;
            if ( looking )
            {
                adjustedSpeed = lookingAnimSpeed * ( movement.magnitude * ( 1f / lookingSpeedMax ) );
                m_animator.SetBool( m_hash.sneakingBool, true );        // if going slowly, play sneaking animation
            }
            else
            {
                // Normal speed is m_movementSpeed or m_runSpeed times magnitude, for example 5.5 *
                // 1 = 5.5.
                adjustedSpeed = speed * movement.magnitude;
                m_animator.SetBool( m_hash.sneakingBool, false );
            }
            
            // Outside aim mode, an extra downward force proportional to mass and input magnitude
            // is added: 1x gravity when looking and 5x otherwise.
            if ( !aim )
            {
                if ( looking )
                    m_rigidBody.AddForce( Physics.gravity * movement.magnitude * m_rigidBody.mass );
                else
                    m_rigidBody.AddForce( Physics.gravity * 5f * movement.magnitude * m_rigidBody.mass );
            }
            
            // Aiming or turn in place, kinematic update
            if ( aim || turnInPlace || mouseControlMoveBackward )	
            {
                float moveBackward = 1f;
                // For backward movement without the stick, horizontal velocity is zeroed and the
                // step is 1.5x longer.
                if ( !movingController && mouseControlMoveBackward )
                {
                    m_rigidBody.velocity = new Vector3( 0f, m_rigidBody.velocity.y, 0f );
                    moveBackward = 1.5f;
                }
                Vector3 newPos = movement * ( moveBackward * m_clock.deltaTime );
                
                m_animator.applyRootMotion = false;     // drive the player in code for this instead of having model root drive it

                Vector3 newPos1 = transform.position + newPos;
                m_rigidBody.MovePosition( newPos1 );

                float walkBackwardsAnimSpeed = 0.4f;
                m_animator.SetFloat( m_hash.speedFloat, walkBackwardsAnimSpeed );           // walking backwards towards mouse 
            }
            else
            {
                // Tank and orient-to-mouse modes let root motion carry the player along the facing
                // already set toward the mouse. Rotating is not called here, so the input
                // direction does not steer.
                if ( !movingController &&
                    ( m_savedSettings.m_orientToMouseMovementTankOn || 
                    ( m_savedSettings.m_orientToMouseMovementOn && CurrentlyMoveTowardMouse( ) ) ) )
                {
                    m_animator.applyRootMotion = true;
                    m_animator.SetFloat( m_hash.speedFloat, adjustedSpeed );          // forward only this frame
                }
                else
                {
                    // rotate the model towards mouse / aim direction kinematic
                    Rotating( horizontal, vertical );

                    // default normal move and rotate old school
                    m_animator.applyRootMotion = true;
                    // Default mode turns toward the input direction and lets root motion move the
                    // body forward at the animator speed.
                    m_animator.SetFloat( m_hash.speedFloat, adjustedSpeed );          // forward only this frame
                }
            }

        }
        else   // not moving right now this frame, no fancy animation transitions here, that's in the layers/animation mask states/transitions
        {
            // The looking bool is set true only while standing still; the moving branch always
            // clears it.
            m_animator.SetBool( m_hash.lookingBool, looking );
            if ( m_debugCheats.m_debugForceSneak )
            {
                m_animator.SetFloat( m_hash.speedFloat, 0.4f );       // going slowly if debug sneak mode so dont do idle
            }
            else
            {
                // Uses the damped SetFloat overload, so the speed float eases toward 0 over
                // m_speedDecelerateDampTime rather than dropping at once.
                m_animator.SetFloat( m_hash.speedFloat, 0f, m_speedDecelerateDampTime, m_clock.deltaTime );
            }
               
            if ( sneaking || m_debugCheats.m_debugForceSneak )
            {
                m_animator.SetBool( m_hash.sneakingBool, true );
            }
            else
            {
                m_animator.SetBool( m_hash.sneakingBool, false );
            }
        }

        // tutorial text
        if ( mv_sprintTime != -1 && noSprint )
        {
            // Any tick without sprinting resets the sprint count, so the reminder needs continuous
            // sprinting.
            mv_sprintTime = 0;
        }
    }

    /// <summary>
    /// Reads the animator's speed float, not rigidbody velocity, so it reflects the last value
    /// MovementManagement wrote.
    /// </summary>
    public bool IsRunning( )
    {
        bool running = false;
        if ( m_animator.GetFloat( m_hash.speedFloat ) > m_movementSpeed )
        {
            running = true;
        }

        return running;
    }

    public bool IsSneaking( )
    {
        // The sneaking bool is rewritten on every MovementManagement call, from aim, looking or
        // the debug cheat.
        return m_animator.GetBool( m_hash.sneakingBool );
    }

    /// <summary>
    /// Turns the input axes into a flat world direction. It is only called when at least one axis
    /// is non-zero.
    /// </summary>
    bool Rotating(float horizontal, float vertical)
    {
        // Rotate player towards requested direction
        Vector3 targetDirection = new Vector3( horizontal, 0, vertical);

        return RotateToTargetDirection( targetDirection );
    }

    public bool RotateToTargetDirection( Vector3 targetDirection, float smoothingOverride = 0f )
    {
        // A smoothing of 0 means "use m_turnSmoothing". Each call closes smoothing * dt of the
        // gap: 15 * 0.02 = 0.3 of the remaining rotation.
        float rotSmoothing = ( smoothingOverride == 0f ) ? m_turnSmoothing : smoothingOverride;
        Quaternion targetRotation = Quaternion.LookRotation( targetDirection, Vector3.up );
        Quaternion newRotation = Quaternion.Lerp( m_rigidBody.rotation, targetRotation, rotSmoothing * m_clock.deltaTime );
        m_rigidBody.MoveRotation( newRotation );

        // Returns true only when the lerped rotation equals the target within Unity's Quaternion
        // equality tolerance; callers in this class ignore the result.
        if ( newRotation == targetRotation )
            return true;

        return false;
    }

    public bool CarryingBody( )
    {
        return mv_carryingEnemyAI != null;
    }

    public bool CarryingThisNPC( GameObject thisNPCGameObject )
    {
        // False when nothing is carried. Otherwise it compares the carried enemy's GameObject by
        // reference.
        return ( mv_carryingEnemyAI != null && mv_carryingEnemyAI.gameObject == thisNPCGameObject );
    }

    private void CarryBody( BTEnemyCore theBody )
    {
        mv_carryingEnemyAI = theBody;
        // A prop that already exists is just reactivated, keeping its first placement. Offsets and
        // the -20 degree tilt about its right axis apply only when it is first instantiated on the
        // bone.
        if ( mv_carriedBodyProp != null )
        {
            mv_carriedBodyProp.SetActive( true );
        }
        else if ( m_carriedBodyPropPrefab != null )
        {
            Transform c = m_animator.GetBoneTransform( m_carriedBodyJoint );
            mv_carriedBodyProp = Instantiate( m_carriedBodyPropPrefab, 
                                    c.transform.position + transform.forward * m_carriedBodyForwardOffset 
                                        + transform.right * m_carriedBodyRightOffset 
                                        + transform.up * m_carriedBodyUpOffset, 
                                    transform.rotation );

            mv_carriedBodyProp.transform.parent = c;
            mv_carriedBodyProp.transform.RotateAround( mv_carriedBodyProp.transform.position, 
                                                       mv_carriedBodyProp.transform.right, -20f );
        }

        // Colours are copied from the NPC's BTEnemyColor on every pickup, searching inactive
        // children too. A missing component only logs an error and the pickup still completes.
        CarriedBody carriedBodyProp = ( mv_carriedBodyProp != null ) ? mv_carriedBodyProp.GetComponent<CarriedBody>( ) : null;
        if ( carriedBodyProp != null )
        {
            BTEnemyColor enemyColorObj = mv_carryingEnemyAI.GetComponentInChildren<BTEnemyColor>( true );
            if ( enemyColorObj != null )
            {
                carriedBodyProp.SetColors( enemyColorObj.m_shirtColorStored,
                                           enemyColorObj.m_skinColorStored,
                                           enemyColorObj.m_hatColorStored );
            }
            else
            {
                Debug.LogError( "No EnemyColor object on the NPC you are carrying!  carried body will look wrong" );
            }
        }

        m_playerCore.PlayAudioClipOnMe( m_pickupBodySound, 1f, 128 );
    }

    /// <summary>
    /// Calls the enemy's pickup handler before carrying. RetrieveStashedBody below carries without
    /// that call.
    /// </summary>
    public void PickupBody( BTEnemyCore theBody )
    {
        theBody.PlayerPickup( ); // disables the AI thinking and puts him asleep for a long delay

        CarryBody( theBody );
    }

    /// <summary>
    /// Carries this body without testing to see if they can be carried
    /// </summary>
    /// <param name="theBody">The body.</param>
    public void RetrieveStashedBody( BTEnemyCore theBody )
    {
        CarryBody( theBody );
    }

    /// <summary>
    /// Does nothing when no body is carried. Otherwise it places the enemy at the player's
    /// position, hands it the inventory's subdue multiplier and then clears the carry state.
    /// </summary>
    public void DropBody( )
    {
        if ( mv_carryingEnemyAI != null )
        {
            if ( mv_carryingEnemyAI.IsDead( ) )
            {
                m_playerCore.PlayAudioClipOnMeDelayed( m_dropBodySound, m_dropBodySoundDelay, 1f, 128 );
            }
            mv_carryingEnemyAI.transform.position = this.transform.position;
            mv_carryingEnemyAI.PlayerDrop( m_playerInventory.GetSubdueMultiplier() );
            RemoveCarriedBody( );
        }
    }

    /// <summary>
    /// Returns the carried enemy, or null if none, and hides the prop without destroying it, so a
    /// later CarryBody can show it again.
    /// </summary>
    public BTEnemyCore RemoveCarriedBody( ) // same as drop, but don't do AI stuff to body!
    {
        BTEnemyCore toBeStored = mv_carryingEnemyAI;
        if ( mv_carryingEnemyAI != null )
        {
            mv_carryingEnemyAI = null;
            if ( mv_carriedBodyProp != null )
            {
                mv_carriedBodyProp.SetActive( false );
            }
        }

        return toBeStored;
    }


    // save data *****************************************************************
    public T GetSaveData<T>( )
    {
        Serializer serializr = Serializer.singleton;
        return serializr.GetSerializedData<T>( CreateSaveData(), false );
    }

    /// <summary>
    /// Only the three tutorial timers go into save data; the carried body and keyboard ramp state
    /// are not saved.
    /// </summary>
    protected PlayerMovementSaveData CreateSaveData( )
    {
        PlayerMovementSaveData retData = new PlayerMovementSaveData( mv_aimModeTime, mv_sprintTime, mv_sightConesTime );

        return retData;
    }

    public void RestoreFromSave<T>( T data )
    {
        Serializer serializr = Serializer.singleton;
        PlayerMovementSaveData deserializedData = serializr.GetDeserializedData<PlayerMovementSaveData, T>( data );
        // A null result means the data could not be deserialized as PlayerMovementSaveData; the
        // method logs and leaves all state unchanged.
        if ( deserializedData == null )
        {
            Debug.Log( "PlayerCore.RestoreFromSave: Error, save data passed in cannot cast to PlayerMovementSaveData.  Cannot restore. " );
            return;
        }

        try
        {
            mv_aimModeTime = deserializedData.m_aimModeTime;
            mv_sprintTime = deserializedData.m_sprintTime;
            mv_sightConesTime = deserializedData.m_sightConesTime;
            
            // The prop is destroyed rather than hidden, so the next CarryBody instantiates a fresh
            // one. mv_carryingEnemyAI is not cleared here.
            if ( mv_carriedBodyProp != null )
            {
                Destroy( mv_carriedBodyProp );
                mv_carriedBodyProp = null;
            }
        }
        catch ( System.NullReferenceException e )
        {
            Debug.Log( "PlayerMovement.RestoreFromSave: Error, tried to restore but some data was null. " + e.Message );
        }
    }
}
