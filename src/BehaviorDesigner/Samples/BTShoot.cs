/*
 * Keeps an enemy still and firing at the player or at a target taken from its saved waypoint.
 * OnStart sets the gun's shooting bool on the animator, works out the spread and picks the target
 * and an optional deadline. OnUpdate stops the agent and checks visibility, range, deadline and
 * target death. It calls Shoot once each time the animator's shot curve rises above 0.5. Shoot
 * casts one ray per shot of the gun, and OnEnd clears the aim target, the effects and the bool.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
    [TaskDescription("Stay still and shoot at the player or other target.")]
    
	public class BTShoot : Action
	{
		public float m_shotAngleModifier = 1.0f; 
		public bool m_useWaypointTarget = false; // for shooting someone else other than player only
		public bool m_checkAngleBeforeShoot = false;  // use for vents - disables fire if not looking at the target

        public float m_shootTooCloseDist;
        private float m_shootTooCloseDistSqr;

		/// <summary>
		/// -1 means no deadline; otherwise it holds the absolute clock time after which shooting
		/// stops.
		/// </summary>
		private float m_shootTimer = -1.0f; // default is negative 1

		float m_myShotAngle;
		NavMeshAgent m_navMeshAgent;
		BTEnemySight m_enemySight;
		BTEnemyAnimation m_enemyAnimation;
		BehaviorTree m_myBehaviorTree;
		BTEnemyCore m_enemyCore;
		Animator m_animator;
		// Private variables
		private HashIDs m_hash; // for speedy animator setBool
		AlarmSystem m_alarmSystem; 
		PPClock m_clock;
		PlayerCore m_playerCore;
		/// <summary>
		/// Latch so that each rise of the shot curve fires only one volley.
		/// </summary>
		bool m_shooting;
		GameObject mv_targetGameObject;
		bool mv_alwaysDamageTarget;
		bool mv_shootUntilTargetDead;
		bool m_targetIsPlayer;
		
		int gunTypeHashBool;
		CameraMovement m_cameraMovement;

	    public override void OnAwake()
	    {
			m_enemySight = GetComponent<BTEnemySight> ();
			m_navMeshAgent = GetComponent<NavMeshAgent> ();
			m_enemyAnimation = GetComponent<BTEnemyAnimation> ();
			m_enemyCore = GetComponent<BTEnemyCore> ();
			m_myBehaviorTree = GetComponent<BehaviorTree> ();
            // Squared once so Shoot can compare against sqrMagnitude without a square root; for
            // example, 3 becomes 9.
            m_shootTooCloseDistSqr = m_shootTooCloseDist * m_shootTooCloseDist;

            GameObject theGO = GameObject.FindGameObjectWithTag ("Player");
			m_playerCore = theGO.GetComponent<PlayerCore>();
			
			GameObject theGC = GameObject.FindGameObjectWithTag("CentralSystems");
			m_hash = theGC.GetComponent<HashIDs>(); 
			m_alarmSystem = theGC.GetComponent<AlarmSystem>(); 
			m_clock = theGC.GetComponent<PPClock> ();
			m_cameraMovement = Camera.main.gameObject.GetComponent<CameraMovement>();

			// rest of it is in the OnStart
	    }

	    public override void OnStart()
	    {
			m_animator = CharacterModelSwapper.SetupCharacter (gameObject);
			gunTypeHashBool = m_enemyCore.mv_myGun.GetAIGunShootingBool();
			m_animator.SetBool (gunTypeHashBool, true);
			
			// The spread is the gun's random angle scaled by the modifier; for example, 4 degrees
			// times 1.5 allows up to 6 degrees either side.
			m_myShotAngle = m_enemyCore.mv_myGun.m_shotRandomAngle * m_shotAngleModifier;
		
			if (m_useWaypointTarget) {
					if (m_enemyCore.mv_savedCurrentWaypoint && m_enemyCore.mv_savedCurrentWaypoint.m_activityTarget) {
						this.mv_targetGameObject = m_enemyCore.mv_savedCurrentWaypoint.m_activityTarget;
						this.mv_alwaysDamageTarget = m_enemyCore.mv_savedCurrentWaypoint.m_alwaysDamageTarget;
						this.mv_shootUntilTargetDead = m_enemyCore.mv_savedCurrentWaypoint.m_shootUntilTargetDead;
						// A waypoint accuracy of -1 keeps the gun-based spread; any other value
						// replaces it outright, unscaled.
						if (m_enemyCore.mv_savedCurrentWaypoint.m_activityAccuracy != -1.0f) {
							m_myShotAngle = m_enemyCore.mv_savedCurrentWaypoint.m_activityAccuracy;
						}
					} else {
						Debug.Log ("Error - no waypoint specified but checkbox set in BTShoot - have not solved for this yet");
					}
				m_targetIsPlayer = false; 
				// if this is not set to -1, stops shooting when finished
				if (m_enemyCore.mv_savedCurrentWaypoint){
					// A waypoint delay of 5 at clock time 100 makes the deadline 105; a delay of
					// -1 is left as is, so there is no deadline.
					m_shootTimer = m_enemyCore.mv_savedCurrentWaypoint.GetWaypointDelay();
					if(m_shootTimer!=-1.0f){
						m_shootTimer += m_clock.time;
					}
				}
			} else {
				mv_targetGameObject = GameObject.FindGameObjectWithTag ("Player");
				m_targetIsPlayer = true; 
				m_cameraMovement.UnzoomCamera();
			}
			m_enemySight.mv_aimTarget = mv_targetGameObject;
	    }
	    
	    /// <summary>
	    /// Non-player targets always count as visible and in range; only the player is tested.
	    /// </summary>
	    bool TargetCanBeSeen() {
			if (m_targetIsPlayer) {
				return m_playerCore.PlayerCanBeSeen ();
			} else {
				return true;
			}
		}
		
		bool TargetInRange() {
			if (m_targetIsPlayer) {
				return m_enemySight.mv_playerInSight && m_enemySight.mv_playerInShootingRange; 
			} else {
				return true;
			}
		}

		public override TaskStatus OnUpdate()
		{

			// While the game is paused or the tree is disabled, the task keeps running and does
			// nothing else this frame.
			if (m_clock.GameIsPaused() || ! m_myBehaviorTree.enabled) {
				return TaskStatus.Running;
			}
			
			if (m_enemyCore.IsStartled() == false) {
				m_enemySight.mv_timeLastAimed = m_clock.time;
			}

			m_navMeshAgent.isStopped = true;

			if (mv_targetGameObject != null) {
				m_enemyAnimation.SetLookAt (mv_targetGameObject.transform.position);
			}
			// Losing sight of the target ends the task with success, while being out of range ends
			// it with failure, so parent tasks see different results for the two cases.
			if (!TargetCanBeSeen ()) {
				return TaskStatus.Success; 
			}
			if (!TargetInRange ()) {
				return TaskStatus.Failure;
			}
			
			// Once past the waypoint deadline, the AI activity is reset and the task fails.
			if (m_shootTimer != -1.0f && m_shootTimer < m_clock.time) {
				m_enemyCore.ResetAIActivity(null);
				return TaskStatus.Failure;
			}
			if (mv_shootUntilTargetDead) {
				if (mv_targetGameObject == null || Global.IsDead(mv_targetGameObject)) {
					m_enemyCore.ResetAIActivity(null);
					return TaskStatus.Failure;
				}
			}
			
			// Measured on the horizontal plane only: if the gun points more than 20 degrees away
			// from the target, the task keeps running without firing.
			if (m_checkAngleBeforeShoot) {
				Vector3 shootVecSource = Global.GetPositionToShootAt(mv_targetGameObject) - m_enemyCore.mv_myGun.GetShootOrigin ();
				shootVecSource.y = 0.0f;
				Vector3 shootVecGun = m_enemyCore.mv_myGun.GetShootForward();
				shootVecGun.y = 0.0f;
				float enemyGunAngle = Vector3.Angle(shootVecSource, shootVecGun);
				if (enemyGunAngle > 20.0f) {
					return TaskStatus.Running;
				}
			}
			
			
			// Fires on the frame the curve passes 0.5 and rearms only after it drops below 0.5
			// again; a value of exactly 0.5 changes nothing.
			if (m_animator.GetFloat (m_hash.shotFloat) > 0.5f && !m_shooting) {
				Shoot ();
			}

			if (m_animator.GetFloat (m_hash.shotFloat) < 0.5f) {
				m_shooting = false; 
			}
			return TaskStatus.Running;
		}
		
		void Shoot() {
			m_shooting = true;
			Vector3 shootVec = Global.GetPositionToShootAt(mv_targetGameObject) - m_enemyCore.mv_myGun.GetShootOrigin ();
			
			// figure out shoot angle - whether this is close up
			bool shootingPointBlank = false;
			if (shootVec.sqrMagnitude < m_shootTooCloseDistSqr) {
				shootingPointBlank = true;
			}

			Vector3 rotatedVec;
			float fireAngle;
			Vector3 shootHitPos;
			float myDamage = m_enemyCore.mv_myGun.GetDamage();
			RaycastHit myRaycast;
			float myShotRange = m_enemyCore.mv_myGun.m_shootRange;
			for (int i=0; i < m_enemyCore.mv_myGun.m_numberOfShots; i++) {
				// Each shot gets its own random yaw about the enemy's up axis, within plus or
				// minus the spread.
				fireAngle =  RandomPP.Range (-m_myShotAngle, m_myShotAngle);
				rotatedVec = Quaternion.AngleAxis (fireAngle, transform.up) * shootVec;
				
				Physics.Raycast (
					m_enemyCore.mv_myGun.GetShootOrigin (),
					rotatedVec,
					out myRaycast,
					myShotRange);
				// On a miss, the end point is set at full gun range along the rotated direction,
				// which is normalized first because its length is the distance to the target.
				if (myRaycast.collider == null) {
					//nothing hit, instead this goes to max distance
					rotatedVec.Normalize();
					shootHitPos = m_enemyCore.mv_myGun.GetShootOrigin() + rotatedVec * myShotRange;
				} else {
					shootHitPos = myRaycast.point;
					if (myRaycast.transform.gameObject != this.gameObject) {
						Global.TakeDamage(myRaycast.transform.gameObject, myDamage, false, shootHitPos);
					}
				}
				
				// With always-damage or at point blank, the target takes damage whether or not the
				// ray reached it.
				if (mv_alwaysDamageTarget || shootingPointBlank) {
					if (myRaycast.collider == null || myRaycast.transform.gameObject != mv_targetGameObject) {
						//put this here because if raycast fires, it will deal damage twice
						Global.TakeDamage(mv_targetGameObject, myDamage, false, shootHitPos);
					}
				}
				
				
				m_enemyCore.mv_myGun.ShotEffects (shootHitPos, i, m_targetIsPlayer, shootingPointBlank);
			}
			
			if (m_targetIsPlayer) {
				m_alarmSystem.mv_playerRelatedGunfireTime = m_clock.time;
			}
		}
		
		
		public override void OnEnd()
		{
			// Clears the activity only if it is still Shoot, leaving any other activity set in the
			// meantime untouched.
			if (m_enemyCore.mv_doAIActivity == eAIActivity.Shoot) {
				m_enemyCore.mv_doAIActivity = eAIActivity.None;
			}
			
			m_enemySight.mv_aimTarget = null;
			m_enemyCore.mv_myGun.DeactiviateShotEffects();
			m_animator.SetBool (gunTypeHashBool, false);
		}
	}
}
