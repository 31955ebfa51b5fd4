/*
 * Chases toward the player's last personal sighting, or toward a sighted body when m_chaseDeadBody
 * is set, and waits there before giving up. OnStart resets the waypoint, speed and timers. Each
 * OnUpdate picks a target, steers the nav agent through BTEnemyAnimation, and fails if the path
 * stays pending too long or ends far from the destination. It stops at the leash limit and runs a
 * wait timer once within the arrival radius. EndChase tells the alarm system the player was lost;
 * in body mode the NPC instead wakes an unconscious body or claims the role of its only watcher.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Chase the Player to the last place we saw him - wait there a brief time if we don't see him.  Return when this time is up.")]
	public class BTChase : Action
	{
		/// <summary>
		/// Clock seconds to wait at the last sighting. -1 makes the wait never time out, except in
		/// the dead-body case handled below.
		/// </summary>
		public float m_chaseWaitAtLastSeenTime = 5f;
		public float m_chaseSpeed = 5f;
		public float m_alarmChaseSpeed = 5f;
		/// <summary>
		/// Multiplies the agent's stopping distance to give the arrival radius: speed 5 gives a
		/// stopping distance of 1.25, and a modifier of 1 keeps the radius at 1.25.
		/// </summary>
		public float m_closeEnoughModifier = 1f;
		public eEmoteType m_emoteToPlayToStart;
		public eEmoteType m_emoteChaseWaitEnd;
		/// <summary>
		/// Clock seconds a path may stay pending while the target is still far before the chase
		/// fails.
		/// </summary>
		public float m_pathPendingMaxWait = 1f;
		public bool m_chaseDeadBody = false;
		
		private UnityEngine.AI.NavMeshAgent m_navMeshAgent;
		private BTEnemyAnimation m_enemyAnimation;
		private BTEnemySight m_enemySight;
		private BTEnemyCore m_enemyCore;
		private BTEnemyEmotes m_enemyEmotes;
		private AlarmSystem m_alarmSystem;
		private PPClock m_clock;
		/// <summary>
		/// Clock time at which the wait ends, or -1 while not waiting.
		/// </summary>
		private float m_waitAtLastSeenTime;
		/// <summary>
		/// Sighting captured when the wait began; a different sighting later sends the chase onward
		/// again.
		/// </summary>
		private Vector3 m_waitAtLastSeenPosition;

		private float mv_CurrentCloseEnoughModifier;

		private PlayerHealth m_playerHealth;
		/// <summary>
		/// Clock time at which the current pending path began, or -1.
		/// </summary>
		private float m_pathPendingCounter;

		private CameraMovement m_cameraMovement;

		public BTChase ()
		{
		}
		
		public override void OnAwake ()
		{
			m_enemySight = GetComponent<BTEnemySight> ();
			m_enemyCore = GetComponent<BTEnemyCore> ();
			m_navMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent> ();
			m_enemyAnimation = GetComponent<BTEnemyAnimation> ();
			m_enemyEmotes = GetComponent<BTEnemyEmotes> ();
			GameObject centralSystems = GameObject.FindGameObjectWithTag ("CentralSystems");
			m_alarmSystem = centralSystems.GetComponent<AlarmSystem> ();
			m_clock = centralSystems.GetComponent<PPClock> ();
			m_cameraMovement = Camera.main.gameObject.GetComponent< CameraMovement> ();
			m_waitAtLastSeenTime = -1f;
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			m_playerHealth = player.GetComponent<PlayerHealth>(); 
		}

		/// <summary>
		/// Stopping distance is a quarter of the speed, so 6 gives 1.5. Both are only written when
		/// the speed differs, so a speed zeroed later in OnUpdate is restored on the next call.
		/// </summary>
		private void SetupSpeed()
		{
			float desiredSpeed = m_chaseSpeed;
			if( m_alarmSystem.AlarmOn() ) {
				desiredSpeed = m_alarmChaseSpeed;
			}
			if( m_navMeshAgent.speed != desiredSpeed ) {
				m_navMeshAgent.speed = desiredSpeed;
				m_navMeshAgent.stoppingDistance = m_navMeshAgent.speed / 4;
			}
		}

		public override void OnStart ()
		{
			m_enemyCore.ResetWaypoint();
			m_waitAtLastSeenTime = -1f;
			m_pathPendingCounter = -1f;
			SetupSpeed();
			m_enemyEmotes.PlayEmote( m_emoteToPlayToStart, false );

			m_cameraMovement.UnzoomCamera();
			mv_CurrentCloseEnoughModifier = m_closeEnoughModifier;
		}

		public override TaskStatus OnUpdate ()
		{
			Vector3 targetSighting;
			bool atLastSighting = false;
			// Body mode always targets the body. Otherwise the NPC chases while not waiting, or
			// while waiting if the sighting has moved since the wait began.
			if( m_chaseDeadBody ) {
				targetSighting = m_enemySight.mv_deadBodySightingPosition;
			} else if( m_waitAtLastSeenTime == -1 ) {
				targetSighting = m_enemySight.mv_personalLastSighting;
			} else if( m_waitAtLastSeenPosition != m_enemySight.mv_personalLastSighting ) {
				targetSighting = m_enemySight.mv_personalLastSighting;
			} else {
				// Still waiting at the same sighting: the agent stops and the target becomes the
				// NPC's own position, so the distance is zero.
				atLastSighting = true;
				targetSighting = transform.position;
				m_navMeshAgent.ResetPath();
				m_navMeshAgent.isStopped = true;
			}

			// Once the player is dead the agent drops its path and the task idles in Running.
			if( m_playerHealth.IsPlayerDead() ) {
				m_navMeshAgent.ResetPath();
				return TaskStatus.Running;
			}

			Vector3 distanceToTarget = targetSighting - transform.position;
			// Height is ignored, so only the flat distance counts.
			distanceToTarget.y = 0f;

			if( !atLastSighting ) {
				m_enemyAnimation.SetNavMeshAgentDestination( targetSighting );
			}

			float mv_localCloseEnoughModifier = m_navMeshAgent.stoppingDistance * mv_CurrentCloseEnoughModifier;
			// Time spent pending while far away is counted from the first such frame; with a 1
			// second limit and pending since 20, the chase fails once the clock passes 21.
			if( m_navMeshAgent.pathPending && distanceToTarget.magnitude > mv_localCloseEnoughModifier) {
				if( m_pathPendingCounter == -1f ) {
					m_pathPendingCounter = m_clock.time;
				} else if( m_clock.time - m_pathPendingCounter > m_pathPendingMaxWait ) {
					EndChase();
					return TaskStatus.Failure;
				}

				return TaskStatus.Running;
			}
			m_pathPendingCounter = -1f;

			// Check to make sure the path we calculated isn't some way from where we wanted to go - in which case really we haven't found a way to
			// the target and we should give up
			if( ( m_navMeshAgent.pathEndPosition - m_navMeshAgent.destination ).sqrMagnitude > 8f ) {
				// A squared distance of 8 means the path end is more than about 2.83 units from
				// the destination. The chase fails unless a new path is still being computed.
				m_navMeshAgent.speed = 0f;
				if( !m_navMeshAgent.pathPending ) {
					EndChase();
					return TaskStatus.Failure;
				}
			}

			SetupSpeed();

			bool leashCausedSpeedZero = false;
			// Past the leash limit and heading away, the NPC stops moving and treats that as
			// arriving.
			if( m_enemyCore.OutOfLeashDistanceHeadingAway() ) {
				m_navMeshAgent.speed = 0f;
				leashCausedSpeedZero = true;
			}

			float localWaitAtLastSeenTime = m_chaseWaitAtLastSeenTime;
			// On arrival or at the leash the wait timer starts once, from the current target.
			if( leashCausedSpeedZero || m_navMeshAgent.remainingDistance < mv_localCloseEnoughModifier ) {

				if( m_waitAtLastSeenTime == -1f ) {
					// Wait here for a short time for the player to (possibly) come back into view
					m_waitAtLastSeenPosition = targetSighting;
					m_waitAtLastSeenTime = m_clock.time + localWaitAtLastSeenTime;
				}

				if( leashCausedSpeedZero ) {
					// While leashed and still seeing or investigating the player, the end of the
					// wait keeps moving forward and the NPC faces the sighting.
					if( m_enemySight.PlayerIsSpotted() || m_enemySight.PlayerInvestigating() ) {
						m_waitAtLastSeenPosition = targetSighting;
						m_waitAtLastSeenTime = m_clock.time + localWaitAtLastSeenTime;
						m_enemyAnimation.SetLookAt( m_enemySight.mv_personalLastSighting );
					}
				}

				if( m_chaseDeadBody && m_enemySight.mv_deadBodyEnemyCore ) {
					// An unconscious body that is neither special nor no-wakeup is revived, the
					// body sighting is cleared and the chase ends.
					if( m_enemySight.mv_deadBodyEnemyCore.IsUnconscious() && 
					    !m_enemySight.mv_deadBodyEnemyCore.IsSpecialNPC() &&
					    !m_enemySight.mv_deadBodyEnemyCore.IsUnconsciousNoWakeup()) {
						m_enemySight.mv_deadBodyEnemyCore.SubdueRecover();
						m_enemySight.mv_deadBodySightingPosition = DEF.RESET_POSITION;
						m_enemySight.mv_deadBodyEnemyCore = null;
						return TaskStatus.Failure;
					}
					// The first enemy to reach a body becomes its watcher; any other enemy gives
					// up the body and fails.
					if( m_enemySight.mv_deadBodyEnemyCore.mv_whoWatchesMyDeadBody == null ) {
						m_enemySight.mv_deadBodyEnemyCore.mv_whoWatchesMyDeadBody = m_enemyCore;
					} else if( m_enemySight.mv_deadBodyEnemyCore.mv_whoWatchesMyDeadBody != m_enemyCore ) {
						m_enemySight.mv_deadBodySightingPosition = DEF.RESET_POSITION;
						m_enemySight.mv_deadBodyEnemyCore = null;
						return TaskStatus.Failure;
					}
				} else {
					if( m_chaseDeadBody && m_enemySight.mv_deadBodyEnemyCore == null && m_chaseWaitAtLastSeenTime == -1f ) {
						// We think we made it to the body - make sure even if we're in 'wait at last seen forever' mode, we then end the wait
						// for echo AI
						if( m_waitAtLastSeenTime == -1f ) {
							m_waitAtLastSeenTime = m_clock.time + 1f;
						}
						// Ensures the wait has a limit of one second after arrival.
						localWaitAtLastSeenTime = 1f;
					}
				}

				// Waiting 5 seconds from an arrival at 30 ends the chase once the clock passes 35.
				if( localWaitAtLastSeenTime != -1f && m_waitAtLastSeenTime < m_clock.time ) {
					EndChase();
					return TaskStatus.Failure;
				}
			} else {
				// Leaving the arrival radius cancels any wait, so it restarts on the next arrival.
				m_waitAtLastSeenTime = -1f;
			}

			return TaskStatus.Running;
		}

		/// <summary>
		/// Body chases leave the personal sighting untouched, so they do not reset what the NPC
		/// knows of the player.
		/// </summary>
		private void EndChase()
		{
			m_alarmSystem.PlayerLost();
			if( !m_chaseDeadBody ) {
				m_enemySight.ResetPersonalLastSighting();
			}

			m_waitAtLastSeenTime = -1f;
			m_enemyEmotes.PlayEmote( m_emoteChaseWaitEnd, false );
			
		}

		public override void OnEnd ()
		{

		}

		public override void OnReset ()
		{
			
		}
		
		public override void OnDrawGizmos ()
		{

		}

	}
}
