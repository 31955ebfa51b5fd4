/*
 * Runs one NPC's own state alongside its behavior tree: health and damage, knockout and death,
 * startle timing, waypoint and idle-activity choice, leash checks, the hand-held weapon, delayed
 * sounds, optional self-replacement by difficulty, and save and restore. Awake caches scene-wide
 * components found by tag and records the start pose, then Start picks the first or default
 * waypoint, builds the animator, attaches the weapon and applies zero damage. Update wakes a
 * knocked-out NPC once its recover time passes, runs the one-time replacement check after level
 * scripts start, ends startles and fires pending delayed audio. TakeDamage, Subdue and PlayerDrop
 * all end in SetSubduedState or SetDeathState, and both call DisableEnemy to stop the tree and
 * drop the collider; SubdueRecover undoes this. Every timer is compared with PPClock time, and -1
 * marks a recover or startle timer that is not running.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BehaviorDesigner.Runtime;
using UnityEngine.AI;

/// <summary>
/// Save and restore come through GetSaveData and RestoreFromSave, which use the private fields
/// below.
/// </summary>
public class BTEnemyCore : MonoBehaviour, ISaveDataContainer
{
	/// <summary>
	/// Not is the only value IsUnconsciousOrDead treats as active; Unconscious can return to Not
	/// through SubdueRecover, while Dead sets the recover time to -1 so Update never wakes it.
	/// </summary>
	public enum eEnemySubdued
	{
		Not,
		Unconscious,
		Dead
	}

	//SCRIPTED ACTIVITY
	public eAIActivity m_idleActivity;

	//SCRIPTED WAYPOINTS
	public Transform[] m_waypoint;

	//FIRST WAYPOINT SET
	public eAIActivity m_firstIdleActivity;
	/// <summary>
	/// Start uses this, with m_firstIdleActivity, in place of a random pick from m_waypoint when
	/// either is set; ResetWaypoint later moves the NPC off it.
	/// </summary>
	public Transform m_firstWaypoint;

	//PLAYERSEEN WAYPOINT SET
	[Tooltip("Use for beckoning the player over")]
	public WaypointSet m_playerSeenWaypoint;

	/// <summary>
	/// HandleSpawnedPlayerSeenWaypoint instantiates this under the NPC only while
	/// m_playerSeenWaypoint is empty, and then fills that field with the copy.
	/// </summary>
	[Tooltip("Same as previous, but instantiated")]
	public WaypointSet m_spawnedPlayerSeenWaypoint;

	//FLEE POINT SET
	public FleePointSet m_fleePointSet;

	//FLEE FOREVER
	[Tooltip("If this is set once the AI starts fleeing it will keep fleeing forever - for special cases")]
	public bool m_fleeForever;

	//LEASH TO SPAWN
	public bool m_doStartLeash;
	[HideInInspector]
	public bool mv_usePlayerSeenWaypoint = true;

	//LEASH TO MOVING OBJECTS
	public Transform m_leashObject;
	/// <summary>
	/// Squared once in Awake, so a change made after Awake does not reach
	/// OutOfLeashDistanceHeadingAway; a distance of 10 is cached as 100.
	/// </summary>
	public float m_leashDistance;
	//cache leash distance sqr
	private float m_leashDistanceSqr;

	//LEVEL SCRIPTS TO CALL ON DEATH/SUBDUE
	public LevelScript m_levelScriptOnDeath;
	public LevelScript m_levelScriptOnSubdue;

	/// <summary>
	/// RemoveObjectives marks both of these Completed on the player's inventory when the NPC is
	/// killed or destroyed; the value none skips each one.
	/// </summary>
	public eSubObjectives m_myMeetObjective;
	public eSubObjectives m_mySubObjective;

	/// <summary>
	/// HandleReplacingSelf reads the chance and prefab that match the current difficulty; chances
	/// are percentages rolled against RandomPP.Range(0, 100).
	/// </summary>
	[Header("Replacement NPC")]
	public Boolean m_doReplacementNPC;
	/// <summary>
	/// A negative chance removes the NPC without spawning anything, with probability equal to its
	/// absolute value; -25 removes it when the roll is at most 25.
	/// </summary>
	public float m_chanceEasyReplacement;
	public float m_chanceMediumReplacement;
	public float m_chanceHardReplacement;
	public float m_chanceImpossibleReplacement;
	public BTEnemyCore m_replacementNPCEasy;
	public BTEnemyCore m_replacementNPCMedium;
	public BTEnemyCore m_replacementNPCHard;
	public BTEnemyCore m_replacementNPCImpossible;

	//Subdue and Death and Sounds
	[Header("Subdue and Death and Sounds")]
	public float m_subdueDuration = 20.0f;
	[Tooltip("How long can they not be woken up by a friendly NPC?")]
	public float m_subdueMinDuration = 8.0f;
	/// <summary>
	/// Delay passed to the death sound on a non-scripted KillByDefault only.
	/// </summary>
	public float m_deathSoundDelay = 0.0f;
	public AudioSource m_mainAudioSource;
	public AudioSource m_dialogAudioSource;

	//Sounds and particles
	public AudioClip[] m_tookDamageSounds;
	/// <summary>
	/// Delay passed to the took-damage sound when a hit leaves health above zero.
	/// </summary>
	public float m_tookDamageSoundDelay;

	//Health and Damage
	[Header("Health and Damage")]
	public float m_health = 20.0f;
	public float m_tookDamageSoundVolume = 1.0f;
	public ParticleSystem m_damageFrontParticleSystem;
	public ParticleSystem m_damageBackParticleSystem;

	//Take Down Location
	public HumanBodyBones m_deadInteractJoint;

	//Special NPC
	[Header("Special NPC")]
	public eSpecialNPCType m_speicalNPCType = eSpecialNPCType.None;

	//Shoving
	[Header("Shoving")]
	public bool m_shovePlayerIfClose = true;
	/// <summary>
	/// Half of the shove cone around the NPC's forward; 70 gives a 140 degree wedge in
	/// CanShovePlayerRightNow.
	/// </summary>
	public float m_shoveAcceptableAngleHalf = 70.0f;

	//Weapon
	[Header("Weapon")]
	public GameObject m_weaponPrefab;
	/// <summary>
	/// SetupWeapon reads the offset along the bone's own axes (x right, y up, z forward) and
	/// applies the rotation in degrees around the gun's axes in the order y, x, z.
	/// </summary>
	public HumanBodyBones m_weaponAttachJoint;
	public Vector3 m_weaponAttachRotation;
	public Vector3 m_weaponAttachPositionOffset;

	//private components
	private BTEnemySight m_enemySight;
	private BTEnemyEmotes m_enemyEmotes;
	private BTEnemyAnimation m_enemyAnimation;
	private BTVoiceManager m_voiceManager;
	private NavMeshAgent m_navMeshAgent;
	private Animator m_animator;
	private Collider m_capsuleCollider;
	private Transform m_playerTransform;
    /// <summary>
    /// Animator parameter and state hashes used for every SetBool and state check in this class.
    /// </summary>
    HashIDs m_hashIDs;
	PPClock m_clock;
	LevelSpawnController m_levelSpawnController;
	CentralManager m_centralManager;
	MoralitySystem m_moralitySystem;
	PPObjectManager m_objectManager;
	DifficultyLevelManager m_difficultyManager;
	DebugCheats m_debugCheats;

	//My Gun
	[HideInInspector]
	public GunInHand mv_myGun;

	//Alarm Boxes
	List<UsableObject> mv_npcUsableObjects;
	/// <summary>
	/// Counts alarm boxes in mv_npcUsableObjects; AddNearbyUsableObject and
	/// RemoveNearbyUsableObject keep it in step with the list.
	/// </summary>
	[HideInInspector]
	public int mv_availableAlarmBoxCount;

	//Sound time delay
	float mv_mainAudioTimeToPlay = 0.0f;

	//The time AI is at each point
	[HideInInspector]
	public eAIActivity mv_currentIdleActivity = eAIActivity.Stand;

	//SCRIPTED ACTIVITY
	[HideInInspector]
	public eAIActivity mv_doAIActivity = eAIActivity.None;
	[HideInInspector]
	public float mv_doAIActivityDuration = -1.0f;
	[HideInInspector]
	public bool mv_doAIActivityFacePlayer = false;

	//For returning to posiiton when PPAI.Off
	[HideInInspector]
	public Vector3 mv_startPosition;
	/// <summary>
	/// A point one unit in front of the start transform; DoDefaultAIActivity makes the NPC look at
	/// it.
	/// </summary>
	[HideInInspector]
	public Vector3 mv_startLookAt;

	//the waypoint set we are currently doing.
	[HideInInspector]
	public WaypointSet mv_savedCurrentWaypoint;

	//the waypoint set if we are using the general waypoint
	Transform mv_setWaypoint = null;

	//capture
	bool mv_isCaptured = false;

	//destroy if out of range
	bool mv_deleteThisNPCWhenOutOfRange = false;

	//Keep off optimzation for a time
	float mv_optimizationOffTime;

	//To say someone watches my dead body
	[HideInInspector]
	public BTEnemyCore mv_whoWatchesMyDeadBody = null;

	//Subdue
	eEnemySubdued mv_subduedState = eEnemySubdued.Not;
	/// <summary>
	/// Set by KillAndRecord; IsKilledByPlayer also requires the Dead state, so a value left after
	/// recovery is ignored.
	/// </summary>
	bool mv_killedByPlayer = false;
	/// <summary>
	/// Clock time at which Update calls SubdueRecover; -1 means never, as set for special NPCs, a
	/// multiplier of -1, and death.
	/// </summary>
	float mv_subdueRecoverTime = 0.0f;
	/// <summary>
	/// Until this clock time IsUnconsciousNoWakeup reports true; SetDeathState sets it to -1.
	/// </summary>
	float mv_subdueNoWakeupTime = 0.0f;

	//Kill
	float mv_currentHealth = 0.0f;

	//Replacement NPC
	bool mv_didReplacementCheck = false;

	/// <summary>
	/// Set when ResetBehaviorTree is called while the tree is disabled, and read through
	/// ResetBehaviorTreeWhenInRange.
	/// </summary>
	bool m_resetBehiaviorTreeWhenInRange = false;

	//reset startle if needed
	[HideInInspector]
	public float m_startleTime = -1.0f;

	/// <summary>
	/// Hash of an animator bool held true for the current startle, or -1; Update clears the bool
	/// once the animator reaches a startled or shoving state.
	/// </summary>
	[HideInInspector]
	public int m_startleBoolToUse = -1;

	/// <summary>
	/// Only MakeAlwaysReactToAlarm writes this, and nothing in this class sets it back to false.
	/// </summary>
	bool m_alwaysReactToAlarm = false;

	/// <summary>
	/// Scans every object tagged Enemy and expects each one to carry a BTEnemyCore.
	/// </summary>
	public static void DeleteAllDeadEnemies()
	{
		GameObject[] enemyArray = GameObject.FindGameObjectsWithTag("Enemy");
		foreach(GameObject theEnemy in enemyArray)
		{
			BTEnemyCore theType = theEnemy.GetComponent<BTEnemyCore>();
			if(theType.IsDead())
			{
				theType.DestroyNPC();
			}
		}
	}

	// Use this for initialization
	void Awake()
    {
		// Awake finds the CentralSystems, Player, LevelSpawnController and GameController objects
		// by tag, so each must exist in the scene before any NPC wakes.
		GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
		m_clock = centralSystems.GetComponent<PPClock>();
		m_centralManager = centralSystems.GetComponent<CentralManager>();
		m_moralitySystem = centralSystems.GetComponent<MoralitySystem>();
		m_objectManager = centralSystems.GetComponent<PPObjectManager>();
		m_difficultyManager = centralSystems.GetComponent<DifficultyLevelManager>();
		m_hashIDs = centralSystems.GetComponent<HashIDs>();
        m_enemySight = GetComponent<BTEnemySight>();
        m_navMeshAgent = GetComponent<NavMeshAgent>();
        m_playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        m_levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<LevelSpawnController>();
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		m_debugCheats = gameController.GetComponent<DebugCheats>();

        mv_subduedState = eEnemySubdued.Not;

		//alarm boxes
		mv_npcUsableObjects = new List<UsableObject>();
		mv_availableAlarmBoxCount = 0;

		//for NPC Off mode
		SetStartPositionAndLookAt(transform);

		//cleanup to ensure no future dependency
		mv_whoWatchesMyDeadBody = null;

		mv_subdueRecoverTime = 0.0f;
		mv_subdueNoWakeupTime = 0.0f;

		// Health starts at the configured value; only TakeDamage and RestoreFromSave change it
		// afterwards.
		mv_currentHealth = m_health;

		//cache components
		m_enemyAnimation = GetComponent<BTEnemyAnimation>();
		m_enemyEmotes = GetComponent<BTEnemyEmotes>();
		m_voiceManager = GetComponent<BTVoiceManager>();

		//cache leash distance sqr
		m_leashDistanceSqr = m_leashDistance * m_leashDistance;
	}

	//waypoint and activity are either set to first default, or random default
	public void SetToDefaultWaypointAndActivity()
	{
		//set waypoint type aat random
		mv_setWaypoint = null;
		// With an empty m_waypoint the set waypoint stays null and HasWaypoint returns false.
		if (m_waypoint.Length > 0)
		{
			mv_setWaypoint = m_waypoint[RandomPP.Range(0, m_waypoint.Length)];
		}

		//default idle activity
		mv_currentIdleActivity = m_idleActivity;
	}

	/// <summary>
	/// True only for a Survivor-type NPC after the morality system reports the apocalypse
	/// triggered.
	/// </summary>
	public bool IAmApocalypseStateSurvivor()
	{
		if (m_speicalNPCType != eSpecialNPCType.Survivor)
			return false;

		if (!m_moralitySystem.ApocalypseTriggered())
			return false;

		return true;
	}

	/// <summary>
	/// Warp moves the agent straight to the new spot without a path, then the start pose is rebuilt
	/// and BTEnemyAnimation's cached last destination is cleared.
	/// </summary>
	public void MoveToNewStartPosition(Transform newLocation)
	{
		NavMeshAgent theNavMesh = GetComponent<NavMeshAgent>();
		theNavMesh.Warp(newLocation.position);

		SetStartPositionAndLookAt(newLocation);

		m_enemyAnimation.ResetLastNavMeshDestination();
	}

	public void SetStartPositionAndLookAt(Transform startTransform)
	{
		mv_startPosition = startTransform.position;
		// Start at (0,0,0) facing +z gives a look-at point of (0,0,1).
		mv_startLookAt = startTransform.position + startTransform.forward;
	}

	// Use this for initialization
	void Start()
    {
		//set waypoint and activity
		mv_setWaypoint = null;
		// Either field alone is enough; setting only m_firstIdleActivity leaves the set waypoint
		// null, because m_firstWaypoint is copied as it is.
		if ((m_firstWaypoint != null) || (m_firstIdleActivity != eAIActivity.None))
		{
			mv_setWaypoint = m_firstWaypoint;
			mv_currentIdleActivity = m_firstIdleActivity;
		}
		else
		{
			SetToDefaultWaypointAndActivity();
		}

		// The animator must exist before SetupWeapon, which looks up the attach bone through it.
		m_animator = CharacterModelSwapper.SetupCharacter(gameObject);
		SetupWeapon();

		m_capsuleCollider = GetComponent<CapsuleCollider>();

		// Zero damage with notScripted false plays no sound or particles, but an NPC configured
		// with health 0 or below falls through to KillByDefault here and starts dead.
		TakeDamage(0.0f, false, transform.position, false);
    }

	/// <summary>
	/// Clears both shooting-range bools so the shove can play, raises the shoving bool and starts a
	/// 10-second startle; Update clears the bool and ends the startle once the shove animation is
	/// over.
	/// </summary>
	public void ShovePlayer()
	{
		m_animator.SetBool(m_hashIDs.targetInShootingRangeRifleBool, false);
		m_animator.SetBool(m_hashIDs.targetInShootingRangePistolBool, false);
		
		m_startleBoolToUse = m_hashIDs.shovingBool;
		m_animator.SetBool (m_startleBoolToUse, true);

		m_enemyEmotes.PlayDamageSound(eDamageSoundType.Shoving, 0.0f);

		m_startleTime = m_clock.time + 10.0f;
	}

	public bool IsLeashed()
	{
		return m_doStartLeash || (m_leashObject != null);
	}

	/// <summary>
	/// True only when the horizontal distance to the leash point exceeds the leash and the NPC
	/// faces away from that point; with a leash of 10 and the NPC 12 away facing the point (angle
	/// 0) this returns false, but facing away (angle 180) it returns true.
	/// </summary>
	public bool OutOfLeashDistanceHeadingAway()
	{
		bool leashOut = false;

		if (IsLeashed())
		{
			Vector3 leashPosition;
			// A leash object overrides the start position as the anchor.
			if (m_leashObject != null)
			{
				leashPosition = m_leashObject.position;
			}
			else
			{
				leashPosition = mv_startPosition;
			}

			Vector3 diff = leashPosition - transform.position;
			// Height is ignored, so a leash point above or below does not add distance.
			diff.y = 0.0f;

			//out
			leashOut = (diff.sqrMagnitude > m_leashDistanceSqr);

			//also in the direction we are going
			if (leashOut)
			{
				float angle = Vector3.Angle(diff, transform.forward);
				// The direction points from the NPC to the leash point, so an angle under 85 means
				// the NPC is already heading back.
				if (angle < 85.0f)
				{
					leashOut = false;
				}
			}
		}

		return leashOut;
	}

	public void SetupWeapon()
	{
		// Attaches only once; RemoveGun must clear mv_myGun before RespawnGun can make a new one.
		if ((m_weaponPrefab != null) && (mv_myGun == null))
		{
			// Builds the world position from the bone's current axes before parenting, so the gun
			// keeps that offset as the bone moves.
			Transform attachParent = m_animator.GetBoneTransform(m_weaponAttachJoint);

			//calculate local positions
			Vector3 weaponPosition = attachParent.transform.position +
									 m_weaponAttachPositionOffset.z * attachParent.forward +
									 m_weaponAttachPositionOffset.y * attachParent.up +
									 m_weaponAttachPositionOffset.x * attachParent.right;

			GameObject myGun = GameObject.Instantiate(m_weaponPrefab, weaponPosition, attachParent.rotation);
			myGun.transform.parent = attachParent;

			//rotate
			myGun.transform.RotateAround(myGun.transform.position, myGun.transform.up, m_weaponAttachRotation.y);
			myGun.transform.RotateAround(myGun.transform.position, myGun.transform.right, m_weaponAttachRotation.x);
			myGun.transform.RotateAround(myGun.transform.position, myGun.transform.forward, m_weaponAttachRotation.z);

			mv_myGun = myGun.GetComponent<GunInHand>();
		}
	}

	public void RemoveGun()
	{
		if (mv_myGun != null)
		{
			// Unparented before Destroy, and the field cleared so RespawnGunWhenOutOfRange and
			// SetupWeapon see no gun.
			mv_myGun.gameObject.transform.parent = null;
			GameObject.Destroy(mv_myGun.gameObject);
			mv_myGun = null;
		}
	}

	public void RespawnGun()
	{
		SetupWeapon();
	}

	/// <summary>
	/// True when a weapon prefab is set but the gun has been removed.
	/// </summary>
	public bool RespawnGunWhenOutOfRange()
	{
		return ((mv_myGun == null) &&
				(m_weaponPrefab != null));
	}

	public bool HasRifle()
	{
		return (mv_myGun != null) &&
               mv_myGun.IsRifle();
	}

	public void AddNearbyUsableObject(UsableObject objectToAdd)
	{
		// Null and duplicate entries are ignored, so an alarm box is counted at most once.
		if ((objectToAdd != null) &&
			(!mv_npcUsableObjects.Contains(objectToAdd)))
		{
			mv_npcUsableObjects.Add(objectToAdd);
			if (objectToAdd.IsAlarmBox())
				mv_availableAlarmBoxCount++;
		}
	}

	public void RemoveNearbyUsableObject(UsableObject objectToRemove)
	{
        bool removed = mv_npcUsableObjects.Remove(objectToRemove);
		// Decrements only when the object was in the list, which keeps the count from going below
		// the number of boxes held.
		if (removed  && objectToRemove.IsAlarmBox())
			mv_availableAlarmBoxCount--;
	}

	/// <summary>
	/// Drops the saved waypoint set, moves off the first waypoint to a random base waypoint and off
	/// the first idle activity to the default one, then clears any one-off activity.
	/// </summary>
	public void ResetWaypoint()
	{
		mv_savedCurrentWaypoint = null;

		// The comparison matches when both are null, so an NPC with no first waypoint and no set
		// waypoint also gets a fresh random pick here.
		if (mv_setWaypoint == m_firstWaypoint)
		{
			//set waypoint type onto array elements
			mv_setWaypoint = null;
			if (m_waypoint.Length > 0)
			{
				mv_setWaypoint = m_waypoint[RandomPP.Range(0, m_waypoint.Length)];
			}
		}

		if (mv_currentIdleActivity == m_firstIdleActivity)
		{
			//default idle activity
			mv_currentIdleActivity = m_idleActivity;
		}

		ResetAIActivity(/*don't use new waypoint*/);
	}

	/// <summary>
	/// Always clears the one-off activity; the saved waypoint set changes only when one already
	/// exists, so newWaypoint is ignored while mv_savedCurrentWaypoint is null.
	/// </summary>
	public void ResetAIActivity(WaypointSet newWaypoint = null)
	{
		//clear out any one off activity we are doing
		mv_doAIActivity = eAIActivity.None;
		mv_doAIActivityFacePlayer = false;

		//increment for next Waypoint Set, if the passed in one is null... sometimes this fixes bugs
		if (mv_savedCurrentWaypoint != null)
		{
			if (newWaypoint != null)
				mv_savedCurrentWaypoint = newWaypoint;
			else
				mv_savedCurrentWaypoint = mv_savedCurrentWaypoint.GetNextWaypointSet();
		}
	}

	public void ChangeBaseWaypoint(WaypointSet newWaypoint)
	{
		//set base waypoint
		if (m_waypoint.Length != 1)
			m_waypoint = new Transform[1];
		m_waypoint[0] = newWaypoint.transform;

		//change as normal
		ChangeToWaypoint(newWaypoint);
	}

	//pass in a new waypoint for scripting to change
	public void ChangeToWaypoint(WaypointSet newWaypoint)
	{
		// The tree restarts so it reads the new waypoint straight away.
		mv_setWaypoint = newWaypoint.transform;
		ResetAIActivity(newWaypoint);
		ResetBehaviorTree();
	}

	public bool HasWaypoint()
	{
		return (mv_setWaypoint != null);
	}

	public Transform GetBaseWaypoint()
	{
		return mv_setWaypoint;
	}

	public bool ResetBehaviorTreeWhenInRange()
	{
		return m_resetBehiaviorTreeWhenInRange;
	}

	//restart the tree since the NPC may not be in range for a while
	public void ResetBehaviorTree()
	{
		// A disabled tree is not restarted; the flag records that a reset is still owed.
		BehaviorTree theTree = GetComponent<BehaviorTree>();
		if (!theTree.enabled)
		{
			m_resetBehiaviorTreeWhenInRange = true;
		}
		else
		{
			m_resetBehiaviorTreeWhenInRange = false;
			// Disabling then enabling restarts the tree from its root.
			theTree.DisableBehavior();
			theTree.EnableBehavior();
		}
	}

	/// <summary>
	/// Returns the nearest alarm box by squared distance, or null when none is listed or the
	/// nearest lacks an AlarmBox component.
	/// </summary>
	public AlarmBox FindAlarmBox()
	{
		UsableObject foundAlarmBox = null;
		float minSqr = -1;

		for (int i = 0; i < mv_npcUsableObjects.Count; i++)
		{
			// Null entries, such as objects destroyed while listed, are removed in place, and the
			// index steps back so the element that moved into this slot is checked.
			if (mv_npcUsableObjects[i] == null)
			{
				Debug.Log("Null object removed from nearby useable list!  For NPC " + gameObject.name);
				mv_npcUsableObjects.RemoveAt(i);
				i--;
				continue;
			}
			
			//is alarm box?
			if (mv_npcUsableObjects[i].IsAlarmBox())
			{
				//measure distance
				Vector3 diff = mv_npcUsableObjects[i].transform.position - transform.position;
				float dist = diff.sqrMagnitude;
				// minSqr starts at -1, so the first alarm box is taken whatever its distance and
				// later ones replace it only when closer.
				if ((foundAlarmBox == null) ||
					(dist < minSqr))
				{
					minSqr = dist;
					foundAlarmBox = mv_npcUsableObjects[i];
				}
			}
		}

		//convert
		AlarmBox returnAlarmBox = null;
		if (foundAlarmBox != null)
		{
			returnAlarmBox = foundAlarmBox.GetComponent<AlarmBox>();
		}

		return returnAlarmBox;
	}

	public bool IsAlertAndMobile()
	{
		// False while knocked out, dead or startled.
		return (!IsUnconsciousOrDead()) &&
		       (!IsStartled());
	}

	public bool IsUnconsciousOrDead()
	{
		return mv_subduedState != eEnemySubdued.Not;
	}

	public bool IsUnconscious()
	{
		return mv_subduedState == eEnemySubdued.Unconscious;
	}

	public bool IsUnconsciousNoWakeup()
	{
		// Only an unconscious NPC still inside its minimum knockout window counts.
		return IsUnconscious() &&
			   (mv_subdueNoWakeupTime > m_clock.time);
	}

	public bool IsDead()
	{
		return mv_subduedState == eEnemySubdued.Dead;
	}

	public bool IsKilledByPlayer()
	{
		return IsDead() &&
              mv_killedByPlayer;
	}

	/// <summary>
	/// Enough damage to kill, marked scripted: no death sound, no particles and no Dead report to
	/// the morality system.
	/// </summary>
	public void KillScripted()
	{
		TakeDamage(1000.0f, false, transform.position, false);
	}

	/// <summary>
	/// Subtracts first, then kills at zero or below; this runs for every hit while health is at or
	/// below zero, not only the first.
	/// </summary>
	public void TakeDamage(float damage, bool byPlayer, Vector3 hitPosition, bool notScripted = true)
	{
		mv_currentHealth -= damage;

		if (mv_currentHealth <= 0.0f)
		{
			KillByDefault(byPlayer, notScripted);
		}
		else
		{
			// Scripted damage is silent.
			if (notScripted)
				m_enemyEmotes.PlayDamageSound(eDamageSoundType.TookDamage, m_tookDamageSoundDelay);

			if(byPlayer)
			{
				//spot the player
				m_enemySight.SetPlayerSpottedNow();
			}
		}

		//Particles
		if (notScripted &&
			(m_damageFrontParticleSystem != null) &&
			(m_damageBackParticleSystem != null))
		{
			// Measures the hit's distance to the front and back emitters on the ground plane only
			// and plays the closer one; a hit 0.3 from the front emitter and 0.5 from the back
			// plays the front.
			Vector2 hitMe;
			hitMe.x = hitPosition.x - m_damageFrontParticleSystem.transform.position.x;
			hitMe.y = hitPosition.z - m_damageFrontParticleSystem.transform.position.z;

			Vector2 hitMeBack;
			hitMeBack.x = hitPosition.x - m_damageBackParticleSystem.transform.position.x;
			hitMeBack.y = hitPosition.z - m_damageBackParticleSystem.transform.position.z;

			if (hitMe.sqrMagnitude < hitMeBack.sqrMagnitude)
			{
				m_damageFrontParticleSystem.Play();
			}
			else
			{
				m_damageBackParticleSystem.Play();
			}
		}
	}

	public void UpdateMainAudioSourceTimeToPlay()
	{
		// A time of 0 means nothing is pending; a set time fires on the first call after the clock
		// passes it.
		if ((mv_mainAudioTimeToPlay != 0.0f) &&
			(mv_mainAudioTimeToPlay < m_clock.time))
		{
			mv_mainAudioTimeToPlay = 0.0f;
			m_mainAudioSource.Play();
		}
	}

	public void PlayAudioClipOnMeDelayed(AudioClip clipToPlay, float timeDelay, float volumeToPlay = 1.0f, int priority = 128)
	{
		// A new clip is taken when the source is idle with nothing pending, or when its priority
		// number is at or below the current one; Unity treats lower numbers as more important, so
		// 64 replaces a 128 clip but 200 waits for silence.
		if (((!m_mainAudioSource.isPlaying) && 
			 (mv_mainAudioTimeToPlay == 0.0f)) ||
			(priority <= m_mainAudioSource.priority))
		{
			m_mainAudioSource.priority = priority;
			m_mainAudioSource.clip = clipToPlay;
			m_mainAudioSource.volume = m_centralManager.GetAudioVolume(volumeToPlay, eAudioType.SFX);
			// A positive delay only stores the start time, and Update starts the clip through
			// UpdateMainAudioSourceTimeToPlay.
			if (timeDelay > 0.0f)
			{
				mv_mainAudioTimeToPlay = m_clock.time + timeDelay;
			}
			else
			{
				// Playing now cancels any earlier pending start.
				mv_mainAudioTimeToPlay = 0.0f;
				m_mainAudioSource.Play();
			}
		}
	}

	public void PlayAudioClipOnMe(AudioClip clipToPlay, float volumeToPlay = 1.0f, int priority = 128)
	{
		PlayAudioClipOnMeDelayed(clipToPlay, 0.0f, volumeToPlay, priority);
	}

	public void PlayDialogOnMe(AudioClip clipToPlay, float volumeToPlay = 1.0f)
	{
		if (m_dialogAudioSource != null)
		{
			// Shows the clip's subtitle and plays it through the central manager at conversation
			// volume; without a dialog source only a log line is written.
			HUDManager hudManager = HUDManager.GetHudManager();
			hudManager.DisplaySubtitle(clipToPlay, 2);
			m_dialogAudioSource.clip = clipToPlay;
			m_centralManager.PlayAudioOnSource(m_dialogAudioSource, volumeToPlay, eAudioType.Conversation);
		}
		else
			Debug.Log("No Dialog Audio Source set up on NPC");
	}

	public void StopDialog()
	{
		m_dialogAudioSource.Stop();
	}

	/// <summary>
	/// Records a one-off activity; ResetAIActivity clears it again.
	/// </summary>
	public void DoAIActivity(eAIActivity theActivity, float duration, bool facePlayer = false)
	{
		mv_doAIActivity = theActivity;
		mv_doAIActivityDuration = duration;
		mv_doAIActivityFacePlayer = facePlayer;
	}

	public void DoAIActivity(eAIActivity theActivity, float duration, Vector3 facePosition)
	{
		// Turns off face-player and instead hands the fixed point to the animation component as
		// its look-at target.
		DoAIActivity(theActivity, duration, false);
		m_enemyAnimation.SetLookAt(facePosition);
	}

	public void DoDefaultAIActivity()
	{
		// Stand is used when no idle activity is set; the duration is -1 and the NPC faces its
		// start look-at point.
		eAIActivity theActiviy = eAIActivity.Stand;
		if (mv_currentIdleActivity != eAIActivity.None)
		{
			theActiviy = mv_currentIdleActivity;
		}

		DoAIActivity(theActiviy, -1.0f, mv_startLookAt);
	}

	public bool Subdue(ESubdueType theSubdueType, float subdueDurationMultiplier)
	{
		//play sound
		if (mv_subduedState == eEnemySubdued.Not)
		{
			eDamageSoundType subSound;
			if (theSubdueType == ESubdueType.CloseLethal)
				subSound = eDamageSoundType.LethalTakedown;
			else
				subSound = eDamageSoundType.NonLethalTakedown;

			m_enemyEmotes.PlayDamageSound(subSound, 0.0f);
		}

		if (theSubdueType == ESubdueType.CloseLethal)
		{
			// A lethal takedown kills at once and counts as a player kill.
			KillByChoking(true);
		}
		else if (theSubdueType == ESubdueType.Close)
		{
			SetSubduedState(subdueDurationMultiplier, m_hashIDs.subduedBool);
		}
		else
		{
			SetSubduedState(subdueDurationMultiplier, m_hashIDs.takeDownDartBool);
		}

		// Each branch above leaves the state at Unconscious or Dead, so this returns true.
		return (mv_subduedState != eEnemySubdued.Not);
	}

	void SetSubduedState(float subdueDurationMultiplier, int subdueBoolToUse)
	{
		// The NPC is marked unconscious and reported before any timers are set.
		mv_subduedState = eEnemySubdued.Unconscious;
		ReportSpecialNPCStateChange(eSpecialNPCStatusNew.Unoconscious);

		//Subdue Recover Time
		mv_subdueRecoverTime = m_clock.time + m_subdueDuration * subdueDurationMultiplier;
		// A multiplier of -1 or a special NPC keeps the NPC down until something else calls
		// SubdueRecover.
		if ((subdueDurationMultiplier == -1.0f) || (IsSpecialNPC()))
		{
			mv_subdueRecoverTime = -1.0f;
		}

		// At clock 100 with a minimum of 8, IsUnconsciousNoWakeup reports true until 108.
		mv_subdueNoWakeupTime = m_clock.time + m_subdueMinDuration;

		//Set Animator Bool
		m_animator.SetBool(subdueBoolToUse, true);

		//clear out any one off activity we are doing
		ResetAIActivity(/*don't use new waypoint*/);

		if (m_voiceManager != null)
		{
			m_voiceManager.StopTalking();
		}

		//set off trigger on subdue
		if (m_levelScriptOnSubdue != null)
		{
			// Level scripts are triggered before the AI is disabled.
			m_levelScriptOnSubdue.RequestSetOffTrigger();
		}

		//Disable AI
		DisableEnemy();
	}

	/// <summary>
	/// Re-applies the downed state after the player drops a body or after a save is restored; a
	/// living NPC gets a new recover time from the current clock and the given multiplier.
	/// </summary>
	public void PlayerDrop(float subdueMultiplier)
	{
		//un hide
		m_objectManager.ShowObject(gameObject);
		m_enemyAnimation.ResetLastNavMeshDestination();

		//if dead
		if (mv_subduedState == eEnemySubdued.Dead)
		{
			//set up animator
			if (m_animator == null)
				m_animator = CharacterModelSwapper.SetupCharacter(gameObject);

			//animations
			if (IsCaptured())
			{
				m_animator.SetBool(m_hashIDs.killInCageBool, true);
			}
			else
			{
				m_animator.SetBool(m_hashIDs.killBool, true);
			}

			//death state
			SetDeathState();
		}
		else
		{
			//unconscious state
			int subdueBoolToUse = m_hashIDs.takeDownDartBool;
			if (IsCaptured())
			{
				subdueBoolToUse = m_hashIDs.killInCageBool;
			}

			SetSubduedState(subdueMultiplier, subdueBoolToUse);
		}
	}

	public bool CanShovePlayerRightNow()
	{
		bool shovePlayer = false;
		// Checks only the angle to the player against the cone, not the distance; a player 60
		// degrees off forward with a half-angle of 70 can be shoved.
		if (m_shovePlayerIfClose)
		{
			Vector3 diff = m_playerTransform.position - transform.position;
			float angle = Vector3.Angle(transform.forward, diff);
			if (angle < m_shoveAcceptableAngleHalf)
			{
				shovePlayer = true;
			}
		}

		return shovePlayer;
	}

	/// <summary>
	/// The choke animation is set before death is recorded; notScripted is true, so a Dead report
	/// reaches the morality system.
	/// </summary>
	public void KillByChoking(bool byPlayer)
	{
		//Choke
		m_animator.SetBool(m_hashIDs.chokeBool, true);

		//Kill Addon
		KillAndRecord(byPlayer, true);

		//Disable Ai
		SetDeathState();
	}

	public void KillByDefault(bool byPlayer, bool notScripted = true)
	{
		int deathAnimBool = m_hashIDs.killBool;
		// Captured NPCs always use the cage death; other NPCs choose between two death animations
		// at even odds.
		if (IsCaptured())
		{
			deathAnimBool = m_hashIDs.killInCageBool;
		}
		else
		{
			//50% chance to go toward player
			if (RandomPP.Range(0.0f, 1.0f) <= 0.5f)
			{
				deathAnimBool = m_hashIDs.killForwardBool;
			}
		}
		//Death animation
		m_animator.SetBool(deathAnimBool, true);

		if (notScripted)
			m_enemyEmotes.PlayDamageSound(eDamageSoundType.Death, m_deathSoundDelay);

		//Kill Addon
		KillAndRecord(byPlayer, notScripted);

		//Disable Ai
		SetDeathState();
	}

	void SetDeathState()
	{
		// Recover and no-wakeup times of -1 stop Update from calling SubdueRecover on a dead NPC.
		mv_subduedState = eEnemySubdued.Dead;
		mv_subdueRecoverTime = -1.0f;
		mv_subdueNoWakeupTime = -1.0f;

		//cut off voice
		if (m_voiceManager != null)
		{
			m_voiceManager.StopTalking();
		}

		DisableEnemy();
	}

	void RemoveObjectives()
	{
		// Called from KillAndRecord and from DestroyNPC, so destroying a killed NPC marks the same
		// objectives Completed a second time.
		if (m_myMeetObjective != eSubObjectives.none)
		{
			PlayerInventory myPlayerInventory = m_playerTransform.GetComponent<PlayerInventory>();
			myPlayerInventory.SetSecondaryObjective(m_myMeetObjective, eSetObjectiveState.Completed, null, true);
		}
		if (m_mySubObjective != eSubObjectives.none)
		{
			PlayerInventory myPlayerInventory = m_playerTransform.GetComponent<PlayerInventory>();
			myPlayerInventory.SetSecondaryObjective(m_mySubObjective, eSetObjectiveState.Completed, null, true);
		}
	}
	void KillAndRecord(bool byPlayer, bool notScripted = true)
	{
		// Records who killed the NPC, fires the death script, completes objectives, then reports
		// to the morality system; a murder is recorded for any player kill, scripted or not.
		mv_killedByPlayer = byPlayer;

		//set off trigger on death
		if (m_levelScriptOnDeath != null)
		{
			m_levelScriptOnDeath.RequestSetOffTrigger();
		}

		//remove objectives
		RemoveObjectives();

		//Morality
		if (notScripted)
		{
			ReportSpecialNPCStateChange(eSpecialNPCStatusNew.Dead);
		}
		if (byPlayer)
		{
			m_moralitySystem.RecordPlayerMurder();
		}
	}

	public void ReportSpecialNPCStateChange(eSpecialNPCStatusNew theStatus)
	{
		// Special NPC types forward each status to their own morality-system call; other types do
		// nothing here.
		if (m_speicalNPCType == eSpecialNPCType.Alex)
		{
			m_moralitySystem.ReportAlexNPCStateChange(theStatus);
		}
		if (m_speicalNPCType == eSpecialNPCType.Isaac)
		{
			m_moralitySystem.ReportIsaacNPCStateChange(theStatus);
		}
		if (m_speicalNPCType == eSpecialNPCType.Rebecca)
		{
			m_moralitySystem.ReportRebeccaNPCStateChange(theStatus);
		}
		// For one named voice, death or capture clears a morality-system flag, and nothing here
		// sets it back.
		if ((m_voiceManager != null) &&
			(m_voiceManager.m_npcNameEnum == NPCName.KeeAnne))
		{
			if((theStatus == eSpecialNPCStatusNew.Dead) ||
			   (theStatus == eSpecialNPCStatusNew.InCage))
			{
				m_moralitySystem.mv_keeAnneSpecialEnding = false;
			}
		}
	}

	public void ReportTalkedTo()
	{
		ReportSpecialNPCStateChange(eSpecialNPCStatusNew.TalkedTo);
	}

	void DisableEnemy()
	{
		//You can't see me
		BehaviorTree theTree = GetComponent<BehaviorTree>();
		// Stops the tree and resets sight first, so a downed NPC neither acts nor sees.
		theTree.DisableBehavior();
		m_enemySight.ResetSightOnKnockOutOrDeath();

		//Phyics
		if (!m_capsuleCollider.enabled)
		{
			m_capsuleCollider.enabled = true;
		}
		Physics.IgnoreCollision(m_playerTransform.GetComponent<Collider>(), m_capsuleCollider);
		m_capsuleCollider.enabled = false;

		//Avoidance
		m_navMeshAgent.avoidancePriority = 75;
	}

	/// <summary>
	/// Reverses DisableEnemy for a knocked-out NPC; it clears only the two knockout bools, not the
	/// cage or death bools.
	/// </summary>
	public void SubdueRecover()
	{
		//Animation
		m_animator.SetBool(m_hashIDs.subduedBool, false);
		m_animator.SetBool(m_hashIDs.takeDownDartBool, false);
		
		//Subdue
		mv_subduedState = eEnemySubdued.Not;
		mv_whoWatchesMyDeadBody = null;

		//Behavior Tree
		BehaviorTree theTree = GetComponent<BehaviorTree>();
		theTree.EnableBehavior();

		//Physics
		m_capsuleCollider.enabled = true;
		// The collider is enabled before collisions with the player are turned back on.
		Physics.IgnoreCollision(m_playerTransform.GetComponent<Collider>(), m_capsuleCollider, false);

		//Avoidance
		m_navMeshAgent.avoidancePriority = 50;

		//EMOTE
		m_enemyEmotes.PlayEmote(eEmoteType.SubdueRecover);
	}

	/// <summary>
	/// Hides the body and removes this NPC from every nearby-enemy entry the player holds.
	/// </summary>
	public void HideMyBody()
	{
		//You can't see me
		m_objectManager.HideObject(gameObject);

		//Nearby Need
		PlayerCore theCore = m_playerTransform.GetComponent<PlayerCore>();
		theCore.RemoveAllNearbyEnemy(this);
	}

	public void PlayerPickup()
	{
		//If Knocked Out
		if (IsUnconsciousOrDead())
		{
			HideMyBody();

			//For Special Alex mission start
			if (m_speicalNPCType == eSpecialNPCType.Alex)
			{
				m_moralitySystem.DoChapterTitle(eChapterTitles.AlexCarried);
				m_levelSpawnController.DoIsaacRebeccaOurList();
			}
		}
	}

	public void SearchBody()
	{
		SearchBody theBody = GetComponent<SearchBody>();
		theBody.UseObject();
	}

	public virtual void GetUseType(out ePlayerInteractTypeUse curPlayerInteractUse, 
								   out ePlayerInteractTypeNonLethal curPlayerInteractNonLethal,
                                   out ePlayerInteractTypeThird curPlayerInteractThird,
								   out ePlayerInteractTypeLethal curPlayerInteractLethal)
	{
		SearchBody theBody = GetComponent<SearchBody>();
		theBody.GetUseType(out curPlayerInteractUse, out 
						   curPlayerInteractNonLethal, out 
						   curPlayerInteractThird, out curPlayerInteractLethal);
	}

	public bool IsStartled()
	{
		// -1 means no startle is running; ShovePlayer and other callers set a future clock time.
		return m_startleTime != -1.0f;
	}

	public bool EnemyAnimatorStateBusy()
	{
		// Checks layer 0 only.
		int theFullPathHash = m_animator.GetCurrentAnimatorStateInfo (0).fullPathHash;
		return (theFullPathHash == m_hashIDs.enemyStartledState) ||
			   (theFullPathHash == m_hashIDs.enemyShovingState);
	}

	public Vector3 GetCurrentPositionForPlayerItneraction()
	{
		Vector3 thePosition;
		// Downed NPCs are reached at the configured bone, so the player interacts with the body
		// where it lies.
		if (IsUnconsciousOrDead())
		{
			thePosition = m_animator.GetBoneTransform(m_deadInteractJoint).position;
		}
		else
		{
			thePosition = transform.position;
		}
		return thePosition;
	}

	void HandleSpawnedPlayerSeenWaypoint()
	{
		// Runs each frame once level scripts start, but instantiates only once, because it fills
		// m_playerSeenWaypoint.
		if ((m_playerSeenWaypoint == null) && (m_spawnedPlayerSeenWaypoint != null))
		{
			GameObject spawnedWaypoint = GameObject.Instantiate(m_spawnedPlayerSeenWaypoint.gameObject, transform.position, transform.rotation) as GameObject;
			spawnedWaypoint.transform.parent = transform;
			m_playerSeenWaypoint = spawnedWaypoint.GetComponent<WaypointSet>();
		}
	}

	/// <summary>
	/// Runs at most once: picks the chance and prefab for the current difficulty, then may spawn
	/// the replacement and destroy this NPC, or with a negative chance just destroy it; returns
	/// true when this NPC was destroyed.
	/// </summary>
	bool HandleReplacingSelf()
	{
		bool spawned = false;
		if ((m_doReplacementNPC) &&
			(!mv_didReplacementCheck))
		{
			float changePercent = 0.0f;
			BTEnemyCore theReplacement = null;

			switch(m_difficultyManager.mv_currentDifficultyLevel)
			{
				case eDifficultyLevels.Easy:
					changePercent = m_chanceEasyReplacement;
					theReplacement = m_replacementNPCEasy;
					break;
				case eDifficultyLevels.Medium:
					changePercent = m_chanceMediumReplacement;
					theReplacement = m_replacementNPCMedium;
					break;
				case eDifficultyLevels.Hard:
					changePercent = m_chanceHardReplacement;
					theReplacement = m_replacementNPCHard;
					break;
				case eDifficultyLevels.Impossible:
					changePercent = m_chanceImpossibleReplacement;
					theReplacement = m_replacementNPCImpossible;
					break;
			}

			// With no prefab for the difficulty nothing happens, even for a negative chance; a
			// chance of exactly 0 also does nothing.
			if (theReplacement != null)
			{
				if (changePercent > 0.0f)
				{
					// A chance of 30 replaces the NPC when the roll is at most 30.
					if (RandomPP.Range(0.0f, 100.0f) <= changePercent)
					{
						//spawn
						GameObject newNPC = m_objectManager.SpawnGameObject(theReplacement.gameObject, transform.position, transform.rotation);
						BTEnemyCore theCore = newNPC.GetComponent<BTEnemyCore>();

						//give replacement wapyoints
						theCore.m_waypoint = new Transform[m_waypoint.Length];
						for (int i = 0; i < m_waypoint.Length; ++i)
						{
							theCore.m_waypoint[i] = m_waypoint[i];
						}
						theCore.m_firstWaypoint = m_firstWaypoint;

						theCore.m_doStartLeash = m_doStartLeash;

						//destroy self
						DestroyNPC();
						spawned = true;
					}
				}
				else if (changePercent < 0.0f)
				{
					if (RandomPP.Range(0.0f, 100.0f) <= Mathf.Abs(changePercent))
					{
						//destroy self
						DestroyNPC();
						spawned = true;
					}
				}
			}

			// Marked done even after this NPC is destroyed, and saved, so a restored NPC does not
			// roll again.
			mv_didReplacementCheck = true;
		}

		return spawned;
	}

	// Update is called once per frame
	public void Update()
	{

		//Wake up if in subdue state
		if((IsUnconsciousOrDead()) &&
		   (mv_subdueRecoverTime != -1.0f) &&
		   (mv_subdueRecoverTime < m_clock.time))
		{
			SubdueRecover();
		}

		//Update some info, but not during init
		if (m_centralManager.mv_levelScriptsGo)
		{
			//Spawned PlayerSeenWaypoint
			HandleSpawnedPlayerSeenWaypoint();

			//Replacement NPC
			if ((!mv_didReplacementCheck) &&
				(!m_debugCheats.LoadingFromASave()))
			{
				// This NPC was destroyed, so the rest of Update is skipped.
				if (HandleReplacingSelf())
					return;
			}
		}

		//Reset Startle
		if ((IsStartled()))
		{
			//HACKS - to catch times when animator transitions slowly
			if ((m_startleBoolToUse == -1) &&
				(!EnemyAnimatorStateBusy()))
			{
				m_startleTime = m_clock.time - 0.1f;
			}
			else if ((m_startleBoolToUse != -1) &&
					 (EnemyAnimatorStateBusy()))
			{
				// Once the animator has entered the busy state, the trigger bool is dropped so the
				// animation does not play again.
				m_animator.SetBool(m_startleBoolToUse, false);
				m_startleBoolToUse = -1;
			}

			// On expiry the startled bool is cleared and the tree restarts, and both startle
			// fields go back to -1.
			if(m_startleTime < m_clock.time)
			{
				//behavior resets
				m_animator.SetBool(m_hashIDs.startledBool, false);
				ResetBehaviorTree();
				
				//set to -1
				m_startleBoolToUse = -1;
				m_startleTime = -1.0f;
			}
		}

		//do timers
		UpdateMainAudioSourceTimeToPlay();

		//Special NPC Update
		UpdateSpecialNPC();

		// Debug cheat: destroys this NPC unless the keep-special variant is on and this NPC is
		// special.
		if ((DebugCheats.m_destroyAllAIExceptSelected) ||
			(DebugCheats.m_destroyAllAIExceptSelectedAndSpecial))
		{
			if ((!IsSpecialNPC()) || (DebugCheats.m_destroyAllAIExceptSelected))
				DestroyNPC();
		}
	}

	public void UpdateSpecialNPC()
	{
		// Once the final apocalypse flag is True, two special types are killed by script; IsDead
		// stops this from repeating on later frames.
		if (!IsDead() && (m_moralitySystem.mv_triggerFinalApocalypse == eLogicState.True))
			if ((m_speicalNPCType == eSpecialNPCType.Isaac) || (m_speicalNPCType == eSpecialNPCType.Rebecca))
				KillScripted();
	}

	public bool IsSpecialNPC()
	{
		return (m_speicalNPCType == eSpecialNPCType.Alex) ||
			   (m_speicalNPCType == eSpecialNPCType.Isaac) ||
			   (m_speicalNPCType == eSpecialNPCType.Rebecca);
	}

	public bool IsCaptured()
	{
		return mv_isCaptured;
	}

	public bool AmTalkerAndHaveTalked()
	{
		return (m_voiceManager != null) &&
				m_voiceManager.HasTalkedToPlayer();
	}

	/// <summary>
	/// Resets the voice conversation on release and reports InCage whenever the NPC is alive, both
	/// on capture and on release.
	/// </summary>
	public void SetCaptured(bool captured)
	{
		mv_isCaptured = captured;
		if ((captured == false) && (m_voiceManager != null))
		{
			//Cap Salute
			m_voiceManager.ResetConversationState();
		}
		
		if (!IsDead())
		{
			ReportSpecialNPCStateChange(eSpecialNPCStatusNew.InCage);
		}
	}

	public void DestroyNPC()
	{
		//free up references and continue
		PlayerCore theCore = m_playerTransform.GetComponent<PlayerCore>();
		theCore.RemoveNearbyEnemy(this);

		//free up locks
		m_enemySight.SetPlayerInSight(false);
		
		m_objectManager.DestroyObject(gameObject);

		//objectives
		RemoveObjectives();
	}

	public bool DeleteNPCWhenOutOfRange()
	{
		// True when flagged for this NPC, or when it is not a special NPC and the central manager
		// deletes NPCs off screen.
		return (mv_deleteThisNPCWhenOutOfRange ||
			    ((m_speicalNPCType == eSpecialNPCType.None) &&
			     (m_centralManager.mv_destoryNPCsOffScreen)));
	}

	public void MakeNPCDeleteWhenOutOfRange()
	{
		mv_deleteThisNPCWhenOutOfRange = true;
	}

	public bool DontOptimizeOffNPC()
	{
		// After TurnOffOptimizations(5) at clock 100, this returns true until 105.
		return (mv_optimizationOffTime > m_clock.time);
	}

	public void TurnOffOptimizations(float timeOff)
	{
		mv_optimizationOffTime = m_clock.time + timeOff;
	}

	public void MakeAlwaysReactToAlarm()
	{
		m_alwaysReactToAlarm = true;
	}

	public bool AlwaysReactToAlarm()
	{
		return m_alwaysReactToAlarm;
	}

	void OnDrawGizmosSelected()
	{
		DrawGizmoArrows();

		// Also marks the interaction point with a small sphere.
		Vector3 thePosition = GetCurrentPositionForPlayerItneraction();
		Gizmos.DrawWireSphere(thePosition, 0.2f);
	}

	/// <summary>
	/// Editor gizmos: red arrows to waypoints and their paths and to level scripts, yellow to the
	/// flee set, magenta for the agent's destination and from spawners; changers and spawners are
	/// found by scene-wide tag searches on each draw.
	/// </summary>
	public void DrawGizmoArrows()
	{
		//waypoints
		Gizmos.color = Color.red;
		WaypointSet nextWaypoint = null;
		for (int i = 0; i < m_waypoint.Length; i++)
		{
			// Null entries are logged and skipped; non-null entries are expected to carry a
			// WaypointSet.
			if (m_waypoint[i] == null)
			{
				Debug.Log("Waypoint is null on " + gameObject.name);
			}
			else
			{
				nextWaypoint = m_waypoint[i].GetComponent<WaypointSet>();

				//see entire path
				nextWaypoint.DrawFullPathGizmoArrows();

				//initial direction arrow
				MyGizmoHelper.DrawLineArrow(transform.position, m_waypoint[i].transform.position);
			}
		}

		//first waypoint
		if (m_firstWaypoint != null)
		{
			MyGizmoHelper.DrawLineArrow(transform.position, m_firstWaypoint.position);
		}

		//PlayerSeen Waypoints
		if (m_playerSeenWaypoint != null)
		{
			MyGizmoHelper.DrawLineArrow(transform.position, m_playerSeenWaypoint.transform.position);
		}

		//flee point
		if (m_fleePointSet != null)
		{
			Gizmos.color = Color.yellow;
			//waypoint to flee point
			MyGizmoHelper.DrawLineArrow(transform.position, m_fleePointSet.transform.position);
		}

		//destination point from navmesh
		if (m_navMeshAgent != null)
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireSphere(m_navMeshAgent.destination, 0.5f);
		}

		//waypoint changers
		GameObject[] waypointChangers = GameObject.FindGameObjectsWithTag("WayPoint");
		WaypointChanger waypointChanger;
		foreach (GameObject wayPointObject in waypointChangers)
		{
			waypointChanger = wayPointObject.GetComponent<WaypointChanger>();
			if (waypointChanger != null)
			{
				// An arrow is drawn from each waypoint changer that lists this NPC.
				for (int i = 0; i < waypointChanger.m_myEnemyCore.Length; ++i)
				{
					if (waypointChanger.m_myEnemyCore[i] == this)
					{
						MyGizmoHelper.DrawLineArrow(waypointChanger.transform.position, transform.position);
					}
				}
			}
		}

		//spawn point
		Gizmos.color = Color.magenta;
		GameObject[] spawners = GameObject.FindGameObjectsWithTag("Spawner");
		EnemySpawnController spawner;
		foreach (GameObject aSpawner in spawners)
		{
			spawner = aSpawner.GetComponent<EnemySpawnController>();
			if (spawner != null)
			{
				// Spawners list enemies by transform, so they are compared with this transform.
				for (int i = 0; i < spawner.m_enemyList.Length; ++i)
				{
					if (spawner.m_enemyList[i] == transform)
					{
						MyGizmoHelper.DrawLineArrow(spawner.transform.position, transform.position);
					}
				}
			}
		}

		//level scripts to call
		Gizmos.color = Color.red;
		if (m_levelScriptOnDeath != null)
		{
			MyGizmoHelper.DrawLineArrow(transform.position, m_levelScriptOnDeath.transform.position);
		}
		if (m_levelScriptOnSubdue != null)
		{
			MyGizmoHelper.DrawLineArrow(transform.position, m_levelScriptOnSubdue.transform.position);
		}
	}

	public T GetSaveData<T>()
	{
		// Builds a snapshot and hands it to the serializer singleton in the format the caller asks
		// for.
		return Serializer.singleton.GetSerializedData<T>(CreateSaveData(), false);
	}

	protected EnemyCoreSaveData CreateSaveData()
	{
		// RestoreFromSave reads these values back by field name, so a field added here needs a
		// matching line there.
		return new EnemyCoreSaveData(mv_currentIdleActivity, mv_doAIActivity,
		                             mv_doAIActivityDuration, mv_doAIActivityFacePlayer,
		                             mv_startPosition, mv_startLookAt,
		                             mv_savedCurrentWaypoint, mv_setWaypoint,
		                             mv_isCaptured, mv_deleteThisNPCWhenOutOfRange,
		                             mv_optimizationOffTime, mv_whoWatchesMyDeadBody,
		                             mv_subduedState, mv_killedByPlayer,
		                             mv_subdueRecoverTime, mv_subdueNoWakeupTime,
		                             mv_currentHealth, m_waypoint,
		                             m_firstWaypoint, mv_didReplacementCheck,
		                             m_doStartLeash
		                            );
	}

	/// <summary>
	/// References are saved as IDs, with -1 for null, and resolved through UniqueSaveIDManager; a
	/// NullReferenceException at any step is caught at the end, which leaves fields set before it
	/// restored and later ones unchanged.
	/// </summary>
	public void RestoreFromSave<T>(T data)
	{
		//deserialize
		EnemyCoreSaveData saveData = Serializer.singleton.GetDeserializedData<
			EnemyCoreSaveData, T>(data);
		
		//check for null
		if (saveData == null)
		{
			Debug.Log("EnemyCore.RestoreFromSave: Error, save data passed in cannot cast to EnemyCoreSaveData.  Cannot restore. ");
			return;
		}

		try
		{
			mv_currentIdleActivity = saveData.m_currentIdleActivity;
			mv_doAIActivity = saveData.m_doAIActivity;
			mv_doAIActivityDuration = saveData.m_doAIActivityDuration;
			mv_doAIActivityFacePlayer = saveData.m_doAIActivityFacePlayer;
			mv_startPosition = saveData.m_startPosition.CreateVector3();
			mv_startLookAt = saveData.m_startLookAt.CreateVector3();

			//mv_savedCurrentWaypoint
			if (saveData.m_savedCurrentWaypointUniqueID != -1)
			{
				// A null object from the lookup throws here, and the catch at the end of this
				// method handles it.
				GameObject tempGO = UniqueSaveIDManager.GetGameObjectByID(saveData.m_savedCurrentWaypointUniqueID);
				mv_savedCurrentWaypoint = tempGO.GetComponent<WaypointSet>();
			}
			else
			{
				mv_savedCurrentWaypoint = null;
			}

			//mv_setWaypoint
			if (saveData.m_setWaypointUniqueID != -1)
			{
				GameObject tempGO =
					UniqueSaveIDManager.GetGameObjectByID(saveData.m_setWaypointUniqueID);
				mv_setWaypoint = tempGO.transform;
			}
			else
			{
				mv_setWaypoint = null;
			}

			mv_isCaptured = saveData.m_isCaptured;
			mv_deleteThisNPCWhenOutOfRange = saveData.m_deleteThisNPCWhenOutOfRange;
			mv_optimizationOffTime = saveData.m_optimizationOffTime;

			if (saveData.m_whoWatchesMyDeadBodyID == -1)
			{
				mv_whoWatchesMyDeadBody = null;
			}
			else
			{
				GameObject tempGO = 
					UniqueSaveIDManager.GetGameObjectByID(saveData.m_whoWatchesMyDeadBodyID);
				// Unlike the waypoint lookups, a missing watcher is only logged and the field
				// keeps its old value.
				if (tempGO != null)
				{
					mv_whoWatchesMyDeadBody = tempGO.GetComponent<BTEnemyCore>();
				}
				else
				{
					Debug.Log("EnemyCore.RestoreFromSave: Error, could not find stored ID: "
					          + saveData.m_whoWatchesMyDeadBodyID);
				}
			}

			mv_subduedState = saveData.m_subduedState;
			mv_killedByPlayer = saveData.m_killedByPlayer;
			mv_subdueRecoverTime = saveData.m_subdueRecoverTime;
			mv_subdueNoWakeupTime = saveData.m_subdueNoWakeupTime;
			mv_currentHealth = saveData.m_currentHealth;

			// The waypoint list is rebuilt at the saved length, with -1 entries left null.
			m_waypoint = new Transform[saveData.m_waypointIDs.Count];
			for (int loop = 0; loop < saveData.m_waypointIDs.Count; loop++)
			{
				//waypoint
				if (saveData.m_waypointIDs[loop] == -1)
				{
					m_waypoint[loop] = null;
				}
				else
				{
					m_waypoint[loop] =
						UniqueSaveIDManager.GetGameObjectByID(
						saveData.m_waypointIDs[loop]
						).transform;
					if (m_waypoint[loop] == null)
					{
						Debug.Log("EnemyCore.RestoreFromSave: Error, could not find stored ID: "
						          + saveData.m_waypointIDs[loop]);
					}
				}
			}
			//first waypoint
			if (saveData.m_firstWaypointID == -1)
			{
				m_firstWaypoint = null;
			}
			else
			{
				m_firstWaypoint =
					UniqueSaveIDManager.GetGameObjectByID(saveData.m_firstWaypointID).transform;
				if (m_firstWaypoint == null)
				{
					Debug.Log("EnemyCore.RestoreFromSave: Error, could not find stored ID: "
					          + saveData.m_firstWaypointID);
				}
			}

			m_doStartLeash = saveData.m_doStartLeash;
			mv_didReplacementCheck = saveData.m_didReplacementCheck;

			//setup subdue if needed
			if ((mv_subduedState == eEnemySubdued.Dead) ||
				(mv_subduedState == eEnemySubdued.Unconscious))
			{
				PlayerDrop(1.0f);
			}
			else
			{
				//reset tree so it starts at the right waypoint and near leash
				ResetBehaviorTree();
			}
		}
		catch (NullReferenceException nulle)
		{
			Debug.Log("EnemyCore.RestoreFromSave: Error, tried to restore but some data was null. " + nulle.Message);
		}
	}
}
