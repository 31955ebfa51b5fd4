namespace BehaviorDesigner.Samples
{
	using UnityEngine;
	using UnityEngine.AI;
	using BehaviorDesigner.Runtime;
	using BehaviorDesigner.Runtime.Tasks;

	[TaskCategory("White Night")]
	[TaskDescription("Patrols the nav agent around the waypoints.  FOREVER")]
	public class BTPatrol : Action
	{
		public float m_patrolSpeed = 2f;
		public float m_patrolSpeedAlarm = -1f;
		public float m_patrolWaitTime = 1f;

		private AlarmSystem m_alarmSystem;
		private NavMeshAgent m_navMeshAgent;
		private Transform m_playerTransform;
		private BTEnemyAnimation m_enemyAnimation;
		private BTEnemyCore m_enemyCore;
		private Animator m_animator;
		private HashIDs m_hashIDs;

		private float m_patrolTimer;
		private int m_wayPointIndex;
		private Transform m_currentWaypoint;


		// The OnAwake is called when the Behavior Tree that owns the task is initialized.
		public override void OnAwake()
		{
			//Grabs the animation controller and other Behavior Designer Stuff
            m_enemyAnimation = GetComponent<BTEnemyAnimation>();
            m_navMeshAgent = GetComponent<NavMeshAgent>();

			//Get the compendium of hash values
			GameObject theCentralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
			m_hashIDs = theCentralSystems.GetComponent<HashIDs>();

			m_enemyCore = GetComponent<BTEnemyCore>();

			m_alarmSystem = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<AlarmSystem>();
		}

		// The OnStart method is called once the Behavior Tree starts the task.  Called multiple times
		public override void OnStart()
		{
			//Clear the animation
			m_animator = CharacterModelSwapper.SetupCharacter(gameObject);

			//Setup a weapon if need be
			m_enemyCore.SetupWeapon();

			if (m_enemyCore.mv_savedCurrentWaypoint != null)
			{
				//Welp, we alrady have a waypoint in mind, skip ahead
				//We could avoid clearing the waypoints it we didn's've finished yet
				m_currentWaypoint = m_enemyCore.mv_savedCurrentWaypoint.transform;
			}
			else if (m_enemyCore.HasWaypoint())
			{
				m_currentWaypoint = m_enemyCore.GetBaseWaypoint();
			}
			else
			{
				//Make sure we are clear of any funny business
				m_currentWaypoint = null;
			}

			if (m_enemyCore.HasRifle())
			{
				m_animator.SetBool(m_hashIDs.rifleUpperBodyBool, true);
			}
		}


		//We've just reached a waypoint and need to be strapped down
		void DoAIActivityFromWaypoint(WaypointSet theWaypoint)
		{
			m_enemyCore.DoAIActivity(theWaypoint.GetWaypointActivity(), theWaypoint.GetWaypointDelay());
			m_enemyCore.mv_savedCurrentWaypoint = theWaypoint;
		}

		// Update is called once per frame
		public override TaskStatus OnUpdate()
		{
			if( m_alarmSystem.AlarmOn() == true && m_patrolSpeedAlarm != -1.0f )
			{
				m_navMeshAgent.speed = m_patrolSpeedAlarm;
			}
			else
			{
				m_navMeshAgent.speed = m_patrolSpeed;
			}

			m_navMeshAgent.stoppingDistance = m_navMeshAgent.speed / 4.0f;
			//Turn on the Nav Mesh Agent
			m_navMeshAgent.enabled = true;

			if(!m_navMeshAgent.pathPending)
			{
				//If we have a wapoint
				if (m_currentWaypoint != null)
				{
					//The Nav Mesh Agent can now start moving
					m_enemyAnimation.SetNavMeshAgentDestination(m_currentWaypoint.position);
				}
				else
				{
					m_enemyAnimation.SetNavMeshAgentDestination(m_enemyCore.mv_startPosition);
				}
			}

			//This if statement checks to see if we made it to where we wanted to go
			if (!m_navMeshAgent.pathPending && m_navMeshAgent.remainingDistance < m_navMeshAgent.stoppingDistance)
			{
				//Make sure we dont include verticality
				Vector3 dirToWaypoint = m_navMeshAgent.destination - transform.position;
				dirToWaypoint.y = 0.0f;

				//Use a somewhat small value
				float closeEnoughToStop = m_navMeshAgent.speed / 4.0f;
				float closeEnoughToStopSqr = closeEnoughToStop * closeEnoughToStop;

				if (dirToWaypoint.sqrMagnitude < closeEnoughToStopSqr)
				{
					//Do we still have a current waypoint set?
					if(m_currentWaypoint != null)
					{
						//Reset the Nav Mesh Agents path
						m_navMeshAgent.ResetPath();
						m_navMeshAgent.isStopped = true;

						//Grabthe WapointSet script so we can check it for whether or not we should wait
						WaypointSet currentWaypointSet = m_currentWaypoint.GetComponent<WaypointSet>();

						currentWaypointSet.DoWaypointActions(m_enemyCore);

						//Delayed Waypoints are called directly bt Action Gets
						float wayPointDelay = currentWaypointSet.m_waypointDelay;

						//Use a somewhat small value, we don't want the enemy to skip this wapoint action just because
						//	it took a small second to reach it
						const float kSmallCheck = 0.01f;

						if (wayPointDelay == -1.0f || wayPointDelay > kSmallCheck)
						{
							DoAIActivityFromWaypoint(currentWaypointSet);
						}
						else
						{
							//bit of a hack, have the enemy stand once it reaches the WayPoint
							//	and presss some buttons, then move on
							m_enemyCore.DoAIActivity( eAIActivity.Stand, kSmallCheck ); 
							m_enemyCore.mv_savedCurrentWaypoint = currentWaypointSet;
						}



					}
					else
					{
						//Go back to whatever default AIActivity we had, including going back to where we began
						m_enemyCore.DoDefaultAIActivity();
					}
				}


			}

			return TaskStatus.Running;
		}

		// Called when the task is no longer running.
		public override void OnEnd()
		{
			if (m_enemyCore.HasRifle())
			{
				m_animator.SetBool(m_hashIDs.rifleUpperBodyBool, false);
			}
		}

		public override void OnReset()
		{
		}

        #if UNITY_EDITOR
        public override void OnDrawGizmos()
		{
			if (m_currentWaypoint != null)
			{
				//Draw a nice yellow sphere at our current waypoint
				Gizmos.color = Color.yellow;
				Gizmos.DrawSphere(m_currentWaypoint.position, 0.30f);
			}
		}
		#endif
	}
}
