using UnityEngine;
using System;

// Units which inspect dead bodies are this type units.
public class BTEnemySight : MonoBehaviour, ISaveDataContainer
{
    public GameObject m_enemySeenSoundObject;
    public bool m_alwaysShootPlayer = false;
    public float m_fieldOfViewAngle = 110f;
    public bool m_reactToSoundEvents = true;
    [Header("Smelling")]
    public bool m_doSmellRadius = false;
    public bool m_smellRadiusRequiresVision = false;
    [Header("React to Chaos")]
    public bool m_doReactToChaos = false;
    public bool m_becomeHostileIfAimedAt = false; // Special setting for neutral mode
    [Header("PA Interaction")]
    public bool m_turnOffPAWhenNear = false;

    [HideInInspector]
    public float mv_timeLastAimed = 0;

    /////////////////
    // PRIVATES
    private HashIDs m_hashIDs;
    private BTEnemyCore m_enemyCore;
    private Animator m_animator;
    private UnityEngine.AI.NavMeshAgent m_navMeshAgent;
    private SphereCollider m_colliderDetector;		// Collider sight sensor (Trigger)
    private PPClock m_clock;
    private AlarmSystem m_alarmSystem;
    private GameObject m_player;
    private PlayerCore m_playerCore;
    private PlayerInventory m_playerInventory;
    private GameInput m_gameInput = null;
    private DebugCheats m_debugCheats;
    private BTVoiceManager m_voiceManager;
    private PPAchievementsManager m_achievementsManager;
    private BTVoiceManager m_PAVoiceManager;
    private DifficultyLevelManager m_difficultyManager;
    private MoralitySystem m_moralitySystem;
    private Camera m_cameraMain;
  

    // Serialized parts
    //----------------
    [Header("Ranges")]
    public float m_enemyDetectNewTargetRange = 7f; // This is the maximum range the player can be seen at.
    public float m_enemyDetectCostumeRange = 2f;
    public float m_enemyDetectBetterCostumeRange = 2f;
    public float m_enemyDetectBetter2CostumeRange = 2f;
    public float m_playerShootingRange = 7f;
    public float m_playerShootingRangeLeashed = 9f;
    [Tooltip("What distance from the alarm sighting point must we be to react to the alarm?")]
    public float m_rangeToReactToAlarm = 8f;
    private float m_playerShootingRangeSqr;
    private float m_enemyDetectNewTargetRangeSqr;
    private float m_enemyDetectCostumeRangeSqr;
    private float m_enemyDetectBetterCostumeRangeSqr;
    private float m_enemyDetectBetter2CostumeRangeSqr;
    private float m_rangeToReactToAlarmSqr;
    private float m_enemyCostumeRangeScale;
    private float m_enemyBetterCostumeRangeScale;
    private float m_enemyBetter2CostumeRangeScale;
    private float m_lineOfSightRangeSqr;
    
    [Header("Player Aiming at Me")]
    public float m_aimingAtMeAngle = 120f; // The angle the player must be aiming within to set off the 'player aiming at me' detect event.
    public float m_aimingAtMeRange = 4f;
    public float m_aimingRecentlyDuration = 8f;
    public float m_smellRadius = 1.5f;
    public float m_smellRadiusDurationToTrigger = 0.5f;
    public float m_smellRadiusDurationToInvestigate = 0.5f;
    public float m_chaosDelaySinceGunshot = 5f;
    public bool m_seePlayerAsEnemy = true;
    
    public bool m_doInvestigation = true;
    private float m_smellRadiusSqr;
    private float m_aimingAtMeRangeSqr;
    private float mv_targetFacingAimMultiplier = 0;
    [HideInInspector]
    public bool mv_playerAimingAtMe; //control var
    bool mv_inStickUp = false;
    [HideInInspector]
    public GameObject mv_aimTarget;
    [HideInInspector]
    public bool mv_seePlayerAsEnemyCurrent;
    [HideInInspector]
    public bool mv_doInvestigationCurrent;
    

    // Sight detection - local time (separate for each enemy)
    [Header("Timing on Detection")]
    [Tooltip("How long detected before declaring player hostile (shooting)?")]
    public float m_playerSpottedDurationToTrigger = 1f; //NOTE: If duration = 0, it can cause a spin because decay has divide by zero.   Should not be a problem, though, because duration will never be 0, unless we play with this in the code!
    public float m_playerSprintSpottedDurToTrigger = 1f;
    public float m_playerBadActSpottedDurToTrigger = 1f;
    [Tooltip("What Number to use for when Alarm is On")]
    public float m_playerSpottedDurationToTriggerALARM = 1f;
    [Tooltip("How long after last being seen to go back to totally undetected?")]
    public float m_playerSpottedDecay = 0.5f;
    [Tooltip("How long does it wait before starting to decay?")]
    public float m_playerSpottedDecayDelay = 3f;

    [Tooltip("How long until we start INVESTIGATING?")]
    public float m_playerInvestigationDurationToTrigger = 0.5f; // how long do we investigate with?
    public float m_playerSprintInvestigationDurToTrigger = 0.5f;
    [Tooltip("What Number to use for when Alarm is On")]
    public float m_playerInvestigationDurToTriggerALARM = 0.5f;
    public float m_playerInvestigateDecay = 1;
    public float m_playerInvestigateDecayDelay = 3f;
        
    [Tooltip("How long we keep 'seeing' the player after they break LOS?")]
    public float m_timeToKeepSeeingPlayer = 2f;
    
    [HideInInspector]	// Control vars
    public float mv_personalLastSightingTimeLastSet = -1;
    private float mv_playerSpottedCounter;
    private float mv_playerLastSpottedTime = 0;		// Used for decay
    private float mv_playerInvestigateCounter;
    [HideInInspector]
    public bool mv_playerInSight = false;               // Whether player is able to be seen by enemy.  Note that player must be visible too.  
    [HideInInspector]
    public bool mv_inFleeState = false;    // Special state where we are chasing FROM the player NOT towards them
    [HideInInspector]
    public float mv_threatSightTime = 0;
    [HideInInspector]
    public Vector3 mv_personalLastSighting = DEF.RESET_POSITION;
    [HideInInspector]
    public bool mv_playerInShootingRange = false;
    [HideInInspector]
    public bool mv_reactingToChaosNow = false;
    private float mv_lastAlarmReactedToTime = 0;
    private float mv_optimizeShutoffTime = 0;
    [HideInInspector]
    public Vector3 mv_deadBodySightingPosition = DEF.RESET_POSITION;
    [HideInInspector]
    public BTEnemyCore mv_deadBodyEnemyCore = null;
	bool mv_playerStuckMeUp = false;

    void OnAnimatorIK(int layerIndex)
    {
        // A rifle drives its own aiming, so hand IK is only applied for other weapons.
        if (mv_aimTarget != null && m_enemyCore.HasRifle() == false) //rifle handles it all.    
        {
            float aimIKWeight = m_animator.GetFloat(m_hashIDs.aimWeightFloat);
            aimIKWeight *= mv_targetFacingAimMultiplier;
            // The aim point is 1.5 units above the target's origin.
            m_animator.SetIKPosition(AvatarIKGoal.LeftHand, mv_aimTarget.transform.position + Vector3.up * 1.5f);
            m_animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, aimIKWeight);
        }
    }

    /////////////////////////////////////////
    //
    //	INIT and POLLED METHODS
    //
    void Awake() 
	{
		m_navMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		m_colliderDetector = GetComponent<SphereCollider>();
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        m_alarmSystem = centralSystems.GetComponent<AlarmSystem>();
        m_PAVoiceManager = centralSystems.GetComponent<BTVoiceManager>();

        m_difficultyManager = centralSystems.GetComponent<DifficultyLevelManager>();
        m_moralitySystem = centralSystems.GetComponent<MoralitySystem>();
        m_achievementsManager = centralSystems.GetComponent<PPAchievementsManager>();

        m_clock = centralSystems.GetComponent<PPClock>();
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        m_debugCheats = gameController.GetComponent<DebugCheats>();
		
		m_player = GameObject.FindGameObjectWithTag("Player");
		m_playerCore = m_player.GetComponent<PlayerCore>();
		m_playerInventory = m_player.GetComponent<PlayerInventory>();
		m_cameraMain = Camera.main;
		m_gameInput = GameInput.GetGameInput();
        // LOS
		m_lineOfSightRangeSqr = (m_colliderDetector.radius * m_colliderDetector.radius);

        // Set these modules up:
        m_enemyCore = GetComponent<BTEnemyCore>();
		m_voiceManager = GetComponent<BTVoiceManager>();
        m_hashIDs = GameObject.FindWithTag("CentralSystems").GetComponent<HashIDs>();
        ResetPersonalLastSighting();
        mv_threatSightTime = 0;
        m_smellRadiusSqr = (m_smellRadius * m_smellRadius);
        m_aimingAtMeRangeSqr = (m_aimingAtMeRange * m_aimingAtMeRange);

        m_enemyDetectNewTargetRangeSqr = (m_enemyDetectNewTargetRange * m_enemyDetectNewTargetRange);
        m_enemyDetectCostumeRangeSqr = (m_enemyDetectCostumeRange * m_enemyDetectCostumeRange);
        m_enemyDetectBetterCostumeRangeSqr = (m_enemyDetectBetterCostumeRange * m_enemyDetectBetterCostumeRange);
        m_enemyDetectBetter2CostumeRangeSqr = (m_enemyDetectBetter2CostumeRange * m_enemyDetectBetter2CostumeRange);
        // Each costume's range is expressed as a fraction of the full sight range. With 2 and 7, a
        // disguised player is seen at about 0.29 of the range.
        m_enemyCostumeRangeScale = m_enemyDetectCostumeRange / m_enemyDetectNewTargetRange;
        m_enemyBetterCostumeRangeScale = m_enemyDetectBetterCostumeRange / m_enemyDetectNewTargetRange;
        m_enemyBetter2CostumeRangeScale = m_enemyDetectBetter2CostumeRange / m_enemyDetectNewTargetRange;
        

        // A leashed guard always uses the longer leashed shooting range.
        if (m_enemyCore.IsLeashed()) //easy out: if you're leashed you don't need to check which stage of the level we're in.
        {
            m_playerShootingRangeSqr = (m_playerShootingRangeLeashed * m_playerShootingRangeLeashed);
        }
        else {
            m_playerShootingRangeSqr = (m_playerShootingRange * m_playerShootingRange);

        }
        m_rangeToReactToAlarmSqr = (m_rangeToReactToAlarm * m_rangeToReactToAlarm);
        mv_deadBodySightingPosition = DEF.RESET_POSITION;
        mv_deadBodyEnemyCore = null;

        // These start from the inspector values. MakeHostile and save restore can change them
        // later.
        mv_seePlayerAsEnemyCurrent = m_seePlayerAsEnemy; // easy out so this only gets checked at wakeup instead of every frame
        mv_doInvestigationCurrent = m_doInvestigation; // easy out so this only gets checked at wakeup instead of every frame
        mv_reactingToChaosNow = false;
        
    }

    void Start()
    {
        // Animation bits
        m_animator = CharacterModelSwapper.SetupCharacter(gameObject);
    }

    void Update()
    {
        // Standard Alarm reaction:
        Vector3 alarmSightingPosition = m_alarmSystem.GetPlayerSightedPosition();
        // Each alarm sighting is reacted to only once: it must be newer than the last one this
        // guard took. Guards outside m_rangeToReactToAlarm ignore it unless they always react to
        // alarms.
        if (alarmSightingPosition != DEF.RESET_POSITION && mv_lastAlarmReactedToTime < m_alarmSystem.GetCurrentPlayerSightedTime())
        {
            float alarmSightingDistSq = (alarmSightingPosition - transform.position).sqrMagnitude;
            if (alarmSightingDistSq < m_rangeToReactToAlarmSqr || m_enemyCore.AlwaysReactToAlarm())
            {
                // Special addition: Set player event due to alarm 
                SetPersonalLastSighting(alarmSightingPosition);
                mv_lastAlarmReactedToTime = m_alarmSystem.GetCurrentPlayerSightedTime();
            }
        }

        // Update, regardless of prox to player
        HandleDecayOnPlayerDetection();

        //this is here because it doesn't require the player in view but is pretty cheap, so can run it uncondtionally
        if (m_difficultyManager.DoExtraEnemySight()
            && mv_playerInSight == false
            && mv_playerLastSpottedTime > 0
            && (m_clock.time - mv_playerLastSpottedTime) < m_timeToKeepSeeingPlayer
            && mv_playerLastSpottedTime > m_alarmSystem.AlarmLastResetTime())
        {
            SetPersonalLastSighting(m_player.transform.position);


        }

        if (m_doReactToChaos)
        {

            // Talking with the player always forces chaos off, even during an alarm.
            bool playerTalkingToGuard = m_voiceManager && m_voiceManager.mv_currentlyTalkingToPlayer;
            if (!playerTalkingToGuard)
            {
                // Chaos lasts while the alarm is on, or for m_chaosDelaySinceGunshot seconds after
                // player-related gunfire. With the default that is 5 s.
                if (m_alarmSystem.AlarmOn() || 
                    ((m_alarmSystem.mv_playerRelatedGunfireTime + m_chaosDelaySinceGunshot) > m_clock.time) )
                {
                    mv_reactingToChaosNow = true;
                }
                else
                {
                    mv_reactingToChaosNow = false;
                }
            }
            else
            {
                mv_reactingToChaosNow = false;
            }
        }

        if(m_turnOffPAWhenNear)
        {
            HandleNearbyPAVoice();
        }

		
		// Ensure that we've made the achievement counter correct if we've actually spotted the player.	
		if ( ( PlayerIsSpotted() || PlayerInvestigating() ) == true )
		{
            // The achievement counter is only updated for guards that treat the player as an
            // enemy.
            if(mv_seePlayerAsEnemyCurrent)
			  m_achievementsManager.UpdatePlayerDetected();
		}
	}

    public static bool IsOnScreen(Camera theCamera, Vector3 positionToCheck)
    {
        bool onScreen = false;
        Vector3 screenPoint = theCamera.WorldToViewportPoint(positionToCheck);
        // A 5% margin on each edge means points near the border count as off screen. z > 0 rules
        // out points behind the camera.
        if (screenPoint.z > 0 && screenPoint.x > 0.05f && screenPoint.x < 0.95f
            && screenPoint.y > 0.05f && screenPoint.y < 0.95f)
        {
            onScreen = true;
        }

        return onScreen;
    }

    void HandleNearbyPAVoice()
    {
        if (m_turnOffPAWhenNear && IsOnScreen(m_cameraMain, transform.position))
        {
            m_PAVoiceManager.TurnOffPAObjectNearby();
        }
    }

	public bool InStickUp(){
		return mv_inStickUp;
	}

	public bool PlayerStuckMeUp(){
		return mv_playerStuckMeUp;
	}

	public void SetInStickUp(bool setting)
	{
		mv_inStickUp = setting;

		// Units without a voice manager skip the talk step.
		if ( setting == true && m_voiceManager != null )	// Could be null for maids etc
		{
			if (m_voiceManager.CanBeTalkedToRightNow())
			 m_voiceManager.PlayerTalkTo();
		}

		// This stays true once set. Only restoring a save changes it back.
		if( mv_inStickUp == true )
			mv_playerStuckMeUp = true;
	}

    ////////////////////
    //
    // Spotted Decay is when the Spot counter decays back down to zero (the player is no longer being detected).  This
    // value is provided by the clock.  A delay can also be provided to s-l-o-w the decay down.
    // NOTE: If m_spottedDecay or m_investigateDecay <= 0, it can cause a spin because decay has divide by zero.
    public void HandleDecayOnPlayerDetection()
    {
        if (mv_playerSpottedCounter > 0)
        {
            if (m_clock.time - mv_playerLastSpottedTime > m_playerSpottedDecayDelay)
            {
                // The spotted counter falls at 1 / m_playerSpottedDecay per second, but only after
                // m_playerSpottedDecayDelay seconds with no detection. With the defaults (delay 3,
                // decay 0.5), a full counter of 1 starts dropping 3 s after the last detection and
                // reaches 0 half a second later. Both counters time their delay from
                // mv_playerLastSpottedTime, so any detection holds off both decays.
                mv_playerSpottedCounter -= (m_clock.deltaTime * (1f / m_playerSpottedDecay));
                mv_playerSpottedCounter = Mathf.Max(0, mv_playerSpottedCounter);
            }
        }
        if (mv_playerInvestigateCounter > 0)
        {
            if (m_clock.time - mv_playerLastSpottedTime > m_playerInvestigateDecayDelay)
            {
                mv_playerInvestigateCounter -= (m_clock.deltaTime * (1f / m_playerInvestigateDecay));
                mv_playerInvestigateCounter = Mathf.Max(0, mv_playerInvestigateCounter);
            }
        }
    }
        
    public bool ShouldShootAtPlayer()
    {
        return (  
            m_alwaysShootPlayer || ( mv_playerInSight && m_playerCore.PlayerCanBeSeen()
            && mv_playerInShootingRange
            ));
    }

    public bool AimedRecently()
    {
        return ((m_clock.time - mv_timeLastAimed) < m_aimingRecentlyDuration);
    }

    /// <summary>
    /// Leaving the trigger sphere always drops sight, even for a guard that already had it.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        // Reset, we're not spotted OR being investigated.
        if ( other.gameObject == m_player)
		{			
            if(m_voiceManager)
                m_voiceManager.PlayerWentFarAway();
            SetPlayerInSight(false);
        }
    }

    bool HasLineOfSight(Collider other, bool overrideLineOfSightAngle)
    {
        bool onSee = false;

        Vector3 sightingDirection = (other.transform.position - transform.position);	        // Direction to target

        // Angle from forward
        float angleFromForward = Vector3.Angle(sightingDirection, transform.forward);
        // The sight range is the trigger sphere radius, squared in Awake, so no square root is
        // needed here.
        if ( sightingDirection.sqrMagnitude < m_lineOfSightRangeSqr) // Within sphere/cone
        {
            // The field of view is split around forward. At 110 degrees, up to 55 degrees either
            // side passes.
            if (overrideLineOfSightAngle || angleFromForward < m_fieldOfViewAngle * 0.5f)
            {

                RaycastHit hit;
                // The ray starts 2 units above the guard's origin, but the range test above
                // measures from the origin. Limiting the ray to the target distance ignores
                // anything beyond the player.
                Vector3 eyes = transform.position + 2f * transform.up;
                bool raycast  = Physics.Raycast(eyes, sightingDirection.normalized, out hit,  sightingDirection.magnitude);        

                // A ray that hits nothing, or hits the player's own collider, counts as seen.
                if (!raycast || other.gameObject == hit.collider.gameObject)	// hit player or nothing
                {
                    onSee = true;
                }
            }
        }
        return onSee;
    }

    public void SetPlayerInSight(bool playerInSightNewSetting)
    {
        // Did we change anything?
        if (mv_playerInSight != playerInSightNewSetting)
        {
			// The shared count only tracks guards without a voice manager. Because it changes only
			// when the state actually flips, each increment is matched by one decrement.
			if(m_voiceManager== null){
				if (playerInSightNewSetting)
					m_alarmSystem.mv_canSeePlayerEnemyCount ++;
				else
					m_alarmSystem.mv_canSeePlayerEnemyCount --;
			}
        	mv_playerInSight = playerInSightNewSetting;


            // On losing sight, a guard whose player-seen waypoint is its base waypoint returns to
            // its default waypoint, activity and behavior tree.
            if (!playerInSightNewSetting
            && m_enemyCore.m_playerSeenWaypoint != null
            && m_enemyCore.m_playerSeenWaypoint.transform == m_enemyCore.GetBaseWaypoint())
            {
                m_enemyCore.SetToDefaultWaypointAndActivity();
                m_enemyCore.ResetAIActivity(null);
                m_enemyCore.ResetBehaviorTree();
            }
        }
    }

    public void ResetSightOnKnockOutOrDeath()
    {
        ResetSightDetection();
        ResetDeadBodyWatchedInfo();
    }

    public void SetOptimizeShutoffTime()
    {
        mv_optimizeShutoffTime = m_clock.time;

    }

    public void ResetSightOnOptimize(bool activate)
    {
        if (activate == false)
        {
            SetOptimizeShutoffTime();
        }
        // else conditions: if optimize turned off less than 3 seconds ago, dont reset yet
        else if(m_clock.time - mv_optimizeShutoffTime > 3.0f && !AssignedToDeadBody())
        {
            // If optimize turned off more then 3 seconds ago, reset sight variables
            ResetSightDetection();
            ResetDeadBodyWatchedInfo();
        }
        // Otherwise, do nothing
    }

    // Sets a new sighting to investigate.
    public void SetPersonalLastSighting(Vector3 positionToUse)
    {		
		mv_personalLastSighting = positionToUse;
        // The timestamp lets older sightings be told apart from fresh ones.
        mv_personalLastSightingTimeLastSet = m_clock.time; // timestamp it - so we can investigate a 'jam' if too old!
    }

    public void SetPlayerSpottedNow()
    {
        SetPersonalLastSighting(m_player.transform.position);
        // Set for decay
        mv_playerSpottedCounter = 1;
        mv_playerLastSpottedTime = m_clock.time;
    }

    public void ResetPersonalLastSighting()
    {
        mv_personalLastSighting = DEF.RESET_POSITION;
        // -1 marks that no sighting time is set.
        mv_personalLastSightingTimeLastSet = -1;
    }

    // Spotted and investigation counters
    private void ResetSightDetection()
    {
        SetPlayerInSight(false);
        ResetPersonalLastSighting();
        mv_playerSpottedCounter = 0;
        mv_playerLastSpottedTime = 0;
        mv_playerInvestigateCounter = 0;
    }

    private void ResetDeadBodyWatchedInfo()
    {
        mv_deadBodySightingPosition = DEF.RESET_POSITION;
        if (mv_deadBodyEnemyCore != null) // In this state where we noticed a body and we see the player
        {
            // Ownership of the body is only cleared if this guard holds it, so another guard's
            // claim is left alone.
            if (mv_deadBodyEnemyCore.mv_whoWatchesMyDeadBody == m_enemyCore)
                mv_deadBodyEnemyCore.mv_whoWatchesMyDeadBody = null;
            mv_deadBodyEnemyCore = null;
        }
    }

    public bool AssignedToDeadBody()
    {
        bool returnValue = false;
        if(mv_deadBodyEnemyCore != null && mv_deadBodyEnemyCore.mv_whoWatchesMyDeadBody == m_enemyCore)
        {
            returnValue = true;
        }

        return returnValue;
    }

    public bool PlayerIsSpotted()
    {
        // Both counters are clamped at 1, so reaching 1 means full detection.
        return (mv_playerSpottedCounter >= 1);
    }

    public bool PlayerInvestigating()
    {
        return (mv_playerInvestigateCounter >= 1);
    }

    // Investigate if last known is set
    public bool Investigating()
    {
        // Any set sighting, whether from the player, a sound or the alarm, counts as
        // investigating.
        return ( mv_personalLastSighting != DEF.RESET_POSITION );
    }

	float CalculateFacingPlayerMultiplier(){
		
		float returnMultiplier = 1.0f;

		Transform rightHand = m_animator.GetBoneTransform(m_enemyCore.m_weaponAttachJoint);
		Vector3 vectorToPlayer = m_playerCore.transform.position - rightHand.position;
		float angleToPlayer = Vector3.Angle( vectorToPlayer, transform.forward );

		float playerWithinAngleFullFalloff = 80;
		float playerToAngleMinFalloff = 30;
		float middle = playerWithinAngleFullFalloff * 0.5f;
		float faloffPlayerToAngleMin = middle + playerToAngleMinFalloff * 0.5f;

		if(angleToPlayer <= middle){
			returnMultiplier = 1.0f;
		}
		else {
			// This is a linear falloff between the two angles. With the fixed values, middle is 40
			// and faloffPlayerToAngleMin is 55. An angle of 47.5 gives 0.5, and 55 or more gives
			// 0.
			returnMultiplier = 1 - (angleToPlayer - middle)/(faloffPlayerToAngleMin-middle);
			returnMultiplier = Mathf.Max(0, returnMultiplier);
		}

		// The aim multiplier moves toward its target by at most 0.03 per call. This stops the arm
		// IK from snapping: going from 0 to 1 takes about 34 calls.
		float clampSpeed = mv_targetFacingAimMultiplier + Mathf.Clamp(returnMultiplier-mv_targetFacingAimMultiplier, -0.03f, 0.03f);
		return clampSpeed;
	}

    bool IsPlayerAimingAtMe(float distanceToPlayerSquared)
    {
        bool playerAimingAtMe = false;
        // The player counts as aiming only with a gun out, within 2 s of last being in aim mode,
        // and inside m_aimingAtMeRange.
        if (m_playerInventory.HasGunEquipped() &&
            (m_clock.time - m_gameInput.m_lastTimeInAimMode < 2.0f) &&
            (distanceToPlayerSquared) < m_aimingAtMeRangeSqr)
        {

            // We can only be aimed at if: the player has a gun out, was in aim mode and was facing the right way
            Vector3 towardAimPosition = m_playerCore.GetTowardAimPosition(false);
            Vector3 vectorToMyPosition = (transform.position - m_playerCore.transform.position);
            float angle = Vector3.Angle(towardAimPosition, vectorToMyPosition);
            // The aim angle is also split in half. At 120 degrees, the guard is aimed at if it
            // stands within 60 degrees of the player's aim direction.
            if (angle < m_aimingAtMeAngle * 0.5f)
            {
                playerAimingAtMe = true;
            }
            else
            {
                playerAimingAtMe = false;
            }
        }
        else
        {
            playerAimingAtMe = false;
        }

        return playerAimingAtMe;
    }

    public float SightConeDetectionScale()
    {
        float detectionScale = 1.0f;
        if (m_playerInventory.PlayerInRegularCostume())
            detectionScale = m_enemyCostumeRangeScale;
        else if (m_playerInventory.PlayerInBetterCostume())
            detectionScale = m_enemyBetterCostumeRangeScale;
        else if (m_playerInventory.PlayerInBetter2Costume())
            detectionScale = m_enemyBetter2CostumeRangeScale;

        return detectionScale;
    }

    void OnTriggerStay(Collider other)
    {
        // Dead or unconscious guards detect nothing.
        if (m_enemyCore.IsUnconsciousOrDead()) // This shouldn't ever happen!
        {
            return;
        }

		if (m_debugCheats.m_debugEnemiesDontDoDetection)
        {
            return;
        }

        if (other.tag == "Player")
        {
            // A guard that already sees the player, or is fleeing, keeps sight past the detection
            // range. It also skips the field-of-view angle in HasLineOfSight, so only an unblocked
            // ray and the trigger sphere radius matter.
            bool testStaySight = mv_playerInSight || mv_inFleeState;
            float distanceToTargetSquared =  (m_player.transform.position - transform.position).sqrMagnitude;
            float detectionRangeSquared = m_enemyDetectNewTargetRangeSqr;
            float smellRangeSquared = m_smellRadiusSqr;

            // Distance is adjusted depending on player's costume state.
            if (m_playerInventory.PlayerInRegularCostume())
                detectionRangeSquared = m_enemyDetectCostumeRangeSqr;
            else if (m_playerInventory.PlayerInBetterCostume())
                detectionRangeSquared = m_enemyDetectBetterCostumeRangeSqr;
            else if (m_playerInventory.PlayerInBetter2Costume())
                detectionRangeSquared = m_enemyDetectBetter2CostumeRangeSqr;
            // The smell radius never reaches further than the costume-adjusted detection range, so
            // a disguise shrinks smelling too.
            if (smellRangeSquared > detectionRangeSquared)
                smellRangeSquared = detectionRangeSquared;

            bool triggeredViaSmell = false;
            bool smellCausedInvestigateOnly = false;
            // When smell needs no vision, the player only has to be inside the smell radius. This
            // skips the hiding-free line-of-sight and range tests below and always uses the smell
            // durations.
            if (m_doSmellRadius && distanceToTargetSquared < smellRangeSquared)
            {
                triggeredViaSmell = true;
                if (m_smellRadiusRequiresVision == false)
                    smellCausedInvestigateOnly = true;

            }
            // Potential player sight exceptions during a special conversation.
            bool inSpecialPlayerConversationException = false;
            bool doingBadThing = m_playerCore.IsDoingBadThing();
            // During a special conversation with no bad act, the range test is dropped. New
            // detection then fails, but a guard who already had sight can keep it.
            if (m_playerCore.PlayerInASpecialConversation() && doingBadThing == false)
            {
                inSpecialPlayerConversationException = true;
            }

            if (!m_playerCore.IsHiding())
            {
                if (smellCausedInvestigateOnly || 
                       (((!inSpecialPlayerConversationException && distanceToTargetSquared < detectionRangeSquared) //ignore 'far?' for special speech
                       || (testStaySight)
                     )
                        && HasLineOfSight(other, testStaySight))) //stay sight means you pass if it's already visible!
                {
                    // Smell that needs vision still had to pass the line-of-sight test. Once it
                    // has, it is treated like the no-vision case and uses the smell durations.
                    if (triggeredViaSmell && !smellCausedInvestigateOnly)
                    {
                        smellCausedInvestigateOnly = true;
                    }


                    // --- Where does the player investigation duration come from? ---

                    // Start/Increment sight attribute   
                    // Spot = from sprinting detection
                    // Investigate = from sound detection
                    float smellRadiusDurationToUse;
                    if (smellCausedInvestigateOnly)
                    {
                        smellRadiusDurationToUse = m_smellRadiusDurationToInvestigate;
                    }
                    else if (m_alarmSystem.AlarmOn())
                    {
                        smellRadiusDurationToUse = m_playerInvestigationDurToTriggerALARM;

                    } else if (m_gameInput.m_actionSet.sprint.IsPressed)
                    {
                        smellRadiusDurationToUse = m_playerSprintInvestigationDurToTrigger;
                    }
                    else
                    {
                        smellRadiusDurationToUse = m_playerInvestigationDurationToTrigger;
                    }
                    // The investigate counter rises by 1 / duration per second of continuous
                    // detection. With the 0.5 s default it fills after half a second. Clamping it
                    // at 1 means decay from full always takes the same time, however long the
                    // player stayed in view.
                    mv_playerInvestigateCounter += ((1f / smellRadiusDurationToUse) * m_clock.deltaTime);
                    mv_playerInvestigateCounter = Mathf.Min(mv_playerInvestigateCounter, 1);

                    // If we have investigated enough (been detecting the player for long enough), then set
                    // a new sighting - this means from now on the guard actually looks for the player.
                    if (mv_playerInvestigateCounter >= 1)
                    {
                        SetPersonalLastSighting(m_player.transform.position);
                    }

                    // Handle decay
                    mv_playerLastSpottedTime = m_clock.time;

                    // Where does the amount of time needed to spot the player come from?
                    //  Alarm on = 'shooting-level' response

                    float smellRadiusDurationToUse2;
                    if (smellCausedInvestigateOnly)
                    {
                        smellRadiusDurationToUse2 = m_smellRadiusDurationToTrigger;
                    }
                    else if (doingBadThing)
                    {
                        smellRadiusDurationToUse2 = m_playerBadActSpottedDurToTrigger;            
                    } 
                    else if (m_alarmSystem.AlarmOn() || m_enemyCore.IAmApocalypseStateSurvivor())
                    {
                        smellRadiusDurationToUse2 = m_playerSpottedDurationToTriggerALARM * m_difficultyManager.DetectionTimeModifier();

                    }
                    else if (m_gameInput.m_actionSet.sprint.IsPressed)
                    {
                        smellRadiusDurationToUse2 = m_playerSprintSpottedDurToTrigger * m_difficultyManager.DetectionTimeModifier();
                    }
                    else
                    {
                        smellRadiusDurationToUse2 = m_playerSpottedDurationToTrigger * m_difficultyManager.DetectionTimeModifier();
                    }
                    // The spotted counter fills the same way. Except for smell and bad acts, the
                    // duration is scaled by the difficulty modifier: a 1 s duration with a
                    // modifier of 1.5 needs 1.5 s of continuous detection to reach 1.
                    mv_playerSpottedCounter += ((1f / smellRadiusDurationToUse2) * m_clock.deltaTime);
                    mv_playerSpottedCounter = Mathf.Min(mv_playerSpottedCounter, 1);

                    // Hostile case
                    if (mv_playerSpottedCounter >= 1)  // Constant is to return counter to a 0-1 range, since it is constantly decaying
                    {
                        // Standard case - player spotted by enemy
                        if (mv_seePlayerAsEnemyCurrent)
                        {
                            m_playerInventory.PlayerSeenCheckCostume();

                            // Spawn sound event
                            if (!testStaySight && m_enemySeenSoundObject != null)
                            {
                                GameObject soundEvent = Instantiate(m_enemySeenSoundObject, transform.position, transform.rotation);
                                SoundEvent soundEventInfo = soundEvent.GetComponent<SoundEvent>();
                                if (soundEventInfo != null)
                                {
                                    soundEventInfo.m_creator = this.gameObject;
                                    soundEventInfo.m_target = m_player.transform.position;
                                }
                            }
                        }
                        // Enemy that sees the player as any other undetectable NPC
                        else if (!testStaySight && m_enemyCore.m_playerSeenWaypoint != null && m_enemyCore.mv_usePlayerSeenWaypoint)
                        {
                            m_enemyCore.ChangeToWaypoint(m_enemyCore.m_playerSeenWaypoint);
                        }

                        SetPlayerInSight(true);

                        // Aim logic
                        mv_playerAimingAtMe = IsPlayerAimingAtMe(distanceToTargetSquared);

                        if (mv_playerAimingAtMe && m_becomeHostileIfAimedAt)
                        {
                            MakeHostile();
                        }

                        // Aim-At Logic
                        mv_targetFacingAimMultiplier = CalculateFacingPlayerMultiplier();

                        // Set player in shooting range
                        if (distanceToTargetSquared < m_playerShootingRangeSqr)
                            mv_playerInShootingRange = true;
                        else
                            mv_playerInShootingRange = false;

                        mv_threatSightTime = m_clock.time;

                        // Update alarm lastseen position if the alarm is on
                        if (mv_seePlayerAsEnemyCurrent)
                        {
                            if (m_alarmSystem.AlarmOn())
                            {
                                m_alarmSystem.UpdateAlarmPosition(m_player.transform.position);
                            }
                            else if (m_enemyCore.IAmApocalypseStateSurvivor())
                            {
                                // Apocalypse state, we just alert the entire guard negative force of the player.  
                                m_moralitySystem.AbortApocalypse();
                                m_alarmSystem.SetOffAlarm(m_player.transform.position);
                            }
                        }
                    }
                    else
                    {
                        // Sight is only kept while the spotted counter is full. Any frame below 1
                        // clears it.
                        SetPlayerInSight(false);
                    }
                }
                else
                {
                    SetPlayerInSight(false);
                }
            }
            else
            {
                SetPlayerInSight(false);
            }
        }

		// Not else, check regardless
        // We turn off searching for dead bodies and other non-player related noises if the player is
        // in their line of sight already.  Giving investigation priority to player position only handles this.
        
        if (!mv_playerInSight)
        {
            // While the player is in sight, sound events and bodies are ignored, so the player's
            // position stays the only thing investigated.
            if (other.tag == "SoundEvent" && m_reactToSoundEvents)
            {
                SoundEvent soundEventInfo = other.GetComponent<SoundEvent>();
                if (soundEventInfo != null )
                {
                    if (m_alarmSystem.AlarmOn() == false || soundEventInfo.m_heardDuringAlarms == true)
                    {
                        if (soundEventInfo.m_creator != gameObject)
                        {
                            Vector3 soundEventTarget = other.transform.position;

                            // Target is optional - we can hear a sound and not know exactly where it came from
                            if (soundEventInfo.m_target != DEF.RESET_POSITION)
                            {
                                soundEventTarget = soundEventInfo.m_target;

                            }
                            // A rock counts toward the achievement once per sound event, and only
                            // when heard by a guard carrying a gun.
                            if (soundEventInfo.m_isPlayerRock )
                            {
                                if (soundEventInfo.m_achievementCounted == false)
                                {
                                    if (m_enemyCore.mv_myGun != null)
                                    {
                                        soundEventInfo.m_achievementCounted = true;
                                        m_achievementsManager.RecordGuardDistractedByRock();
                                    }
                                }
                            }
                            // Also small distance test - this was causing errors in detective mode
                            // because you could walk slowly positioned on top of a target and hear your own footsteps
                            // causing instant investigation which then went back to your own position
                            // and looped through seeing yourself constantly.
                            if (other.transform.position != transform.position)
                            {
                                SetPersonalLastSighting(soundEventTarget);
                            }
                        }
                    }
                }
            }
            else if (!m_alarmSystem.AlarmOn() && other.tag == "Enemy")
            {
                BTEnemyCore enemyCore = other.GetComponent<BTEnemyCore>(); //getting this means they had a script. Question is - are they a dead body?
                // NOTE: Right now, LAST ENEMY to die gets spotted, not the one which died closest, such as could occur with simultaneous takedowns
                if ( enemyCore != null )
				{
				
					// Only bodies that no guard watches yet, and that are in view, are taken. This
					// runs whenever the trigger stays, so the last qualifying body seen replaces
					// earlier ones.
					if(enemyCore.IsUnconsciousOrDead() && enemyCore.mv_whoWatchesMyDeadBody == null && HasLineOfSight(other, false))
					{
						mv_deadBodyEnemyCore = enemyCore;

						// 4 is 2 units squared. For a body closer than 2 units, the guard's own
						// position becomes the sighting point.
						if((transform.position-other.transform.position).sqrMagnitude > 4f){
							mv_deadBodySightingPosition = other.transform.position;	
						}
						else{
							mv_deadBodySightingPosition = transform.position;
						}
						mv_threatSightTime = m_clock.time;
					}

				}

            }
        }
    }

    public void MakeHostile()
    {
        mv_doInvestigationCurrent = true;
        mv_seePlayerAsEnemyCurrent = true;
    }

    float CalculatePathLength(Vector3 targetPosition)
    {
        UnityEngine.AI.NavMeshPath path = new UnityEngine.AI.NavMeshPath();
        if (m_navMeshAgent.enabled)
        {
            m_navMeshAgent.CalculatePath(targetPosition, path);
        }

        // The corner list leaves out the start and end points, so two slots are added. If the
        // agent is disabled, the path has no corners and the length is the straight-line distance.
        var allWayPoints = new Vector3[path.corners.Length + 2];
        //need this step because the resulting array does not include your current position or the target position
        // either could overshoot the navigated path slightly because the same rule about removing corners
        // that are close together applies to the target or the end position
        allWayPoints[0] = transform.position;
		allWayPoints[allWayPoints.Length - 1] = targetPosition;

        for (int i = 0; i < path.corners.Length; i++)
        {
            allWayPoints[i + 1] = path.corners[i];
        }

        float pathLength = 0f;

        for (int j = 0; j < allWayPoints.Length - 1; j++)
        {
            pathLength += Vector3.Distance(allWayPoints[j], allWayPoints[j + 1]);
        }
        return pathLength;
    }

    void OnDrawGizmos()
    {
        // Draw guard's last sighting position for debugging.
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(mv_personalLastSighting, 0.5f);
    }


    /////////////////////////////////////////////
    /// 
    /// Save data
    /// 
    /// 

    public T GetSaveData<T>()
    {
        EnemySightSaveData saveData = CreateSaveData();
        return Serializer.singleton.GetSerializedData<T>(saveData, false);
    }

    protected EnemySightSaveData CreateSaveData()
    {

        return new EnemySightSaveData(
        mv_seePlayerAsEnemyCurrent,
        mv_doInvestigationCurrent,
        mv_playerSpottedCounter,
        mv_playerLastSpottedTime,
        mv_playerInvestigateCounter,
        mv_playerInSight,
        mv_inFleeState,
        mv_threatSightTime,
        mv_personalLastSighting,
        mv_personalLastSightingTimeLastSet,
        mv_playerInShootingRange,
        mv_reactingToChaosNow,
        mv_lastAlarmReactedToTime,
        mv_optimizeShutoffTime,
        mv_deadBodySightingPosition,
        mv_deadBodyEnemyCore,
        mv_playerStuckMeUp
            );
    }

    public void RestoreFromSave<T>(T data)
    {
        EnemySightSaveData saveData = Serializer.singleton.GetDeserializedData<EnemySightSaveData, T>(data);

        // catch nulls
        if (saveData == null)
        {
            Debug.LogError("EnemyCore.RestoreFromSave: Error, save data passed in cannot cast to EnemyCoreSaveData.  Cannot restore. ");
            return;
        }

        // If a field is null partway through, the fields already assigned keep their restored
        // values and the rest keep their current ones.
        try
        {
            mv_seePlayerAsEnemyCurrent = saveData.m_seePlayerAsEnemyCurrent;
            mv_doInvestigationCurrent = saveData.m_doInvestigationCurrent;
            mv_playerSpottedCounter = saveData.m_playerSpottedCounter;
            mv_playerLastSpottedTime = saveData.m_playerLastSpottedTime;
            mv_playerInvestigateCounter = saveData.m_playerInvestigateCounter;
            mv_playerInSight = saveData.m_playerInSight;
            mv_inFleeState = saveData.m_inFleeState;
            mv_threatSightTime = saveData.m_threatSightTime;
            mv_personalLastSighting = saveData.m_personalLastSighting.CreateVector3();
            mv_personalLastSightingTimeLastSet = saveData.m_personalLastSightingTimeLastSet;
            mv_playerInShootingRange = saveData.m_playerInShootingRange;
            mv_reactingToChaosNow = saveData.m_reactingToChaosNow;
            mv_lastAlarmReactedToTime = saveData.m_lastAlarmReactedToTime;
            mv_optimizeShutoffTime = saveData.m_optimizeShutoffTime;
            mv_deadBodySightingPosition = saveData.m_deadBodySightingPosition.CreateVector3();

            // -1 means no dead body was being watched when saved.
            if (saveData.m_deadBodyEnemyCoreUniqueID != -1)
            {
                GameObject deadBodyEnemyGo = UniqueSaveIDManager.GetGameObjectByID(saveData.m_deadBodyEnemyCoreUniqueID);
                mv_deadBodyEnemyCore = deadBodyEnemyGo.GetComponent<BTEnemyCore>();
            }
            else
            {
                mv_deadBodyEnemyCore = null;
            }
            mv_playerStuckMeUp = saveData.m_playerStuckMeUp;
        }
        catch(System.NullReferenceException ex)
        {
            Debug.Log("EnemyCore.RestoreFromSave: Error, tried to restore but some data was null. " + ex.Message);
        }
    }
}
