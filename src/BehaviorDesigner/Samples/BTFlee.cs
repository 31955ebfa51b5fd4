/*
 * Makes an NPC flee either to the flee point farthest from the player's last sighting or, when
 * m_useFleePointSet is false, to a spawn location from the alarm system. It keeps running until it
 * has waited at the destination long enough while the alarm is off and the core does not flee
 * forever. The sight component's mv_inFleeState is set in OnStart and cleared in OnEnd.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Flee to one of our flee points")]
	public class BTFlee : Action
	{
		public float m_fleeSpeed = 5f;
		public float m_waitAtFleePointDuration = 5f;
		public float m_checkFleePointInterval = 1f;
		public bool m_useFleePointSet = true;

		public eEmoteType m_emoteToPlayToStart;

		/// <summary>
		/// Clock deltaTime accumulated while standing at the destination under the conditions that
		/// allow giving up.
		/// </summary>
		private float m_waitAtFleePointTimer;
		private UnityEngine.AI.NavMeshAgent m_navMeshAgent;
		private BTEnemyAnimation m_enemyAnimation;
		private BTEnemySight m_enemySight;
		private BTEnemyCore m_enemyCore;
		private AlarmSystem m_alarmSystem;
		private BTEnemyEmotes m_enemyEmotes;
		private PPClock m_clock;

		/// <summary>
		/// Last chosen flee point. It starts at the NPC's own position, so with no usable set the
		/// agent stays where it is.
		/// </summary>
		private Vector3 m_lastFleePoint;
		/// <summary>
		/// Cached spawn location; RESET_POSITION means a new one is fetched.
		/// </summary>
		private Vector3 m_enemySpawnFleePoint;

		/// <summary>
		/// Clock time of the next flee-point rescan; 0 forces a scan on the first update.
		/// </summary>
		private float m_timeToCheckFleePoint;

		public BTFlee ()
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
		}
		
		public override void OnStart ()
		{
			m_enemyCore.ResetWaypoint();
			m_navMeshAgent.speed = m_fleeSpeed;
			m_enemySight.mv_inFleeState = true;
			// A quarter of the speed, so 5 gives a stopping distance of 1.25.
			m_navMeshAgent.stoppingDistance = m_navMeshAgent.speed / 4;
			m_lastFleePoint = transform.position;
			m_timeToCheckFleePoint = 0f;
			m_enemyEmotes.PlayEmote( m_emoteToPlayToStart, false );

			m_enemySpawnFleePoint = DEF.RESET_POSITION;
		}

		// Get the fleePoint we should get to if we're using the FleePointSet
		private Vector3 UpdateFleePointFromSet()
		{
			Vector3 calculatedFleePoint = m_lastFleePoint;

			// Rescans at most once per interval and otherwise returns the last point.
			if( m_enemyCore.m_fleePointSet != null && m_timeToCheckFleePoint < m_clock.time ) {
				m_timeToCheckFleePoint = m_clock.time + m_checkFleePointInterval;

				// Holds the sighting position itself, and each flee point is measured against it.
				Vector3 directionFromEnemyToPlayer = m_enemySight.mv_personalLastSighting;
				float maxDistanceFromPlayer = 0f;
				int indexUsedForCalc = -1;
				// Picks the point with the largest flat squared distance; on a tie the earlier
				// index is kept. With no points, or every point at zero distance, the last point
				// is kept.
				for( int index = 0; index < m_enemyCore.m_fleePointSet.m_fleePoints.Length; index++ ) {
					Vector3 vectorFromFleePointToPlayer = directionFromEnemyToPlayer - m_enemyCore.m_fleePointSet.m_fleePoints[index].position;
					vectorFromFleePointToPlayer.y = 0f;
					float distFromFleePointToPlayer = vectorFromFleePointToPlayer.sqrMagnitude;
					if( distFromFleePointToPlayer > maxDistanceFromPlayer ) {
						indexUsedForCalc = index;
						maxDistanceFromPlayer = distFromFleePointToPlayer;
					}
				}
				if( indexUsedForCalc != -1 ) {
					calculatedFleePoint = m_enemyCore.m_fleePointSet.m_fleePoints[indexUsedForCalc].position;
				}
			}

			return calculatedFleePoint;
		}

		private Vector3 PickBestDestination()
		{
			Vector3 bestdestination;
			if( m_useFleePointSet ) {
				bestdestination = UpdateFleePointFromSet();
				m_lastFleePoint = bestdestination;
			} else {
				// The spawn location is fetched once and reused until OnUpdate clears it on
				// arrival.
				if( m_enemySpawnFleePoint == DEF.RESET_POSITION ) {
					bestdestination = m_alarmSystem.GetBestSpawnEnemyLocation();
					m_enemySpawnFleePoint = bestdestination;
				} else {
					bestdestination = m_enemySpawnFleePoint;
				}
			}

			return bestdestination;
		}

		public override TaskStatus OnUpdate ()
		{
			Vector3 bestDestination = PickBestDestination();

			Vector3 distanceToTarget = bestDestination - transform.position;
			distanceToTarget.y = 0f;
			m_enemyAnimation.SetNavMeshAgentDestination( bestDestination );
			m_navMeshAgent.speed = m_fleeSpeed;

			// While a path is pending away from the target, the wait timer stays at zero.
			if( m_navMeshAgent.pathPending && distanceToTarget.magnitude > m_navMeshAgent.stoppingDistance ) {
				m_waitAtFleePointTimer = 0f;
				return TaskStatus.Running;
			}

			// Time only accumulates when not fleeing forever, with the alarm off and the NPC
			// inside the stopping distance. Clearing the spawn point makes the next frame fetch a
			// new location.
			if( !m_enemyCore.m_fleeForever && !m_alarmSystem.AlarmOn() && m_navMeshAgent.remainingDistance < m_navMeshAgent.stoppingDistance ) {
				m_enemySpawnFleePoint = DEF.RESET_POSITION;
				m_waitAtFleePointTimer += m_clock.deltaTime;
			} else {
				m_waitAtFleePointTimer = 0f;
			}
			
			// With a duration of 5, the flee fails after more than 5 seconds have accumulated, and
			// the player is reported lost.
			if( m_waitAtFleePointTimer > m_waitAtFleePointDuration ) {
				m_alarmSystem.PlayerLost();
				m_enemySight.ResetPersonalLastSighting();
				return TaskStatus.Failure;
			}

			return TaskStatus.Running;
		}
		
		public override void OnEnd ()
		{
			m_enemySight.mv_inFleeState = false;
		}
		
		public override void OnReset ()
		{
			
		}
		
		public override void OnDrawGizmos ()
		{
			Gizmos.color = Color.yellow;
			// A cyan sphere of radius 0.3 marks the cached spawn point when one is set.
			if( m_enemySpawnFleePoint != DEF.RESET_POSITION ) {
				Gizmos.color = Color.cyan;
				Gizmos.DrawSphere( m_enemySpawnFleePoint, 0.3f );
			}
		}
		
	}
}
