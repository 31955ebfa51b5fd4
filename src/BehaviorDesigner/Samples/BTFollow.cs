namespace BehaviorDesigner.Samples
{
	using UnityEngine;
	using UnityEngine.AI;
	using BehaviorDesigner.Runtime;
	using BehaviorDesigner.Runtime.Tasks;

	[TaskCategory("White Night")]
	[TaskDescription("Follow the Player")]
	public class BTFollow : Action
	{
		public float m_followRunSpeed = 5.0f;
		public float m_followFarAwayRunSpeed = 7.0f;
		public float m_followFarAwayDist = 15.0f;
		public float m_followCloseEnoughToStop = 3.0f;
		public float m_followCloseEnoughToStart = 4.5f;
		public float m_extraRotationSpeed = 5.0f;

		private NavMeshAgent m_navMeshAgent;
		private Transform m_playerTransform;
		private BTEnemyAnimation m_enemyAnimation;
		private BTVoiceManager m_voiceManager;
		private BTEnemyCore m_enemyCore;
		private PPClock m_clock;


		// The OnAwake is called when the Behavior Tree that owns the task is initialized.
		public override void OnAwake()
		{
			//Grabs the animation controller and other Behavior Designer Stuff
			m_enemyCore = GetComponent<BTEnemyCore>();
			m_navMeshAgent = GetComponent<NavMeshAgent>();
			m_enemyAnimation = GetComponent<BTEnemyAnimation>();
            m_voiceManager = GetComponent<BTVoiceManager>();

			GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
			m_clock = centralSystems.GetComponent<PPClock>();

			//Grab the player transform
			m_playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		}

		// The OnStart method is called once the Behavior Tree starts the task.  Called multiple times
		public override void OnStart()
		{
			//Clear the nav mesh agents path, just in case
			m_enemyCore.ResetWaypoint();
			m_navMeshAgent.speed = m_followRunSpeed;
			m_navMeshAgent.stoppingDistance = m_navMeshAgent.speed / 4.0f;
		}

		//Gotta do a little extra turning when we are heading in a new direction
		void ExtraRotation()
		{
			//Quick check to see if are turning towards the next point
			Vector3 direction = m_navMeshAgent.steeringTarget - transform.position;
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), m_extraRotationSpeed*m_clock.deltaTime);
		}

		// Update is called once per frame
		public override TaskStatus OnUpdate()
		{
			Vector3 targetPos = m_playerTransform.position;

			//Flattening dirToTarget makes it a horizontal compass vector
			Vector3 dirToTarget = targetPos - transform.position;
			dirToTarget.y = 0.0f;

			//Set the Nav Mesh Agent to target the target object
			m_enemyAnimation.SetNavMeshAgentDestination(targetPos);

			if (dirToTarget.magnitude > m_followFarAwayDist)
			{
				m_navMeshAgent.speed = m_followFarAwayRunSpeed;
			}
			else if (dirToTarget.magnitude > m_followCloseEnoughToStart )
			{
				m_navMeshAgent.speed = m_followRunSpeed;
			}

			if( m_voiceManager.mv_pauseFollowingPlayer)
			{
				m_navMeshAgent.speed = 0.0f;
			}
			else
			{
				//This means we are far enough from the player to still move
				if (dirToTarget.magnitude > m_followCloseEnoughToStop)
				{
					//Welp, we might be going a different direction, do some extra turning
					ExtraRotation();
				}
				else
				{
					m_navMeshAgent.speed = 0.0f;
				}
			}	

			return TaskStatus.Running;
		}

		// Called when the task is no longer running.
		public override void OnEnd()
		{
		}

		public override void OnReset()
		{
		}

		#if UNITY_EDITOR
		public override void OnDrawGizmos()
		{
		}
		#endif


	}

}
