namespace BehaviorDesigner.Samples
{
	using UnityEngine;
	using UnityEngine.AI;
	using BehaviorDesigner.Runtime;
	using BehaviorDesigner.Runtime.Tasks;

	[TaskCategory("White Night")]
	[TaskDescription("Do Alarm Box Stuff - if there's one nearby, alarm not on, go do it!")]
	public class BTSetOffAlarm : Action
    {
        public float m_alarmBoxRunSpeed = 5.0f;
        public float m_DistFromTargetForAlarmBox = 5.0f;

		private NavMeshAgent m_navMeshAgent;
		private BTEnemyAnimation m_enemyAnimation;
		private BTEnemySight m_enemySight;
		private BTEnemyCore m_enemyCore;
		private AlarmSystem m_alarmSystem;
		private PPClock m_clock;

		private AlarmBox m_alarmBoxWeAreGoingTo;
		private float m_sqrFarEnoughForAlarmBox;

		public override void OnAwake()
		{
			//Grabs the animation controller and other Behavior Designer Stuff
			m_navMeshAgent = GetComponent<NavMeshAgent>();
			m_enemySight = GetComponent<BTEnemySight>();
			m_enemyAnimation = GetComponent<BTEnemyAnimation>();
			m_enemyCore = GetComponent<BTEnemyCore>();

			//Grab the other stuff
			GameObject theCentralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
			m_clock = theCentralSystems.GetComponent<PPClock>();
			m_alarmSystem = theCentralSystems.GetComponent<AlarmSystem>();

			//What's far enough?
			m_sqrFarEnoughForAlarmBox = m_DistFromTargetForAlarmBox * m_DistFromTargetForAlarmBox;
		}

		// The OnStart method is called once the Behavior Tree starts the task.  Called multiple times
		public override void OnStart()
		{
			m_navMeshAgent.speed = m_alarmBoxRunSpeed;
			m_navMeshAgent.stoppingDistance = m_navMeshAgent.speed / 4.0f;
			m_alarmBoxWeAreGoingTo = null;
		}


		// Update is called once per frame
		public override TaskStatus OnUpdate()
		{
			//Welp, we're good
			if (m_alarmSystem.AlarmOn())
			{
				//Set the buggers free
				return TaskStatus.Success;
			}

			//We've chosen an alarm box, go for it!
			if( m_alarmBoxWeAreGoingTo != null )
			{
				//Get the target position
				Vector3 targetPos;
				m_alarmBoxWeAreGoingTo.GetUsagePosition(out targetPos);

				//Go to what we want rather than what we have
				m_enemyAnimation.SetNavMeshAgentDestination(targetPos);

				//Are we close enough to the position?
				Vector3 toDestination = targetPos - this.transform.position;
				if (toDestination.magnitude < m_navMeshAgent.stoppingDistance)
				{
					//Stop moving
					m_navMeshAgent.isStopped = true;

					//Turn around and use the alarm box!
					m_alarmBoxWeAreGoingTo.BTAIUseObject(this.transform);

					return TaskStatus.Success;
				}
			}
			//Has the AI been acting suspicious for a while and has an alarm box available?  Go for the alarm box!
			else if( (m_enemySight.mv_personalLastSighting - this.transform.position).sqrMagnitude > m_sqrFarEnoughForAlarmBox && 
					m_clock.time - m_enemySight.mv_threatSightTime < 20.0f && 
					m_enemyCore.mv_availableAlarmBoxCount > 0 )
			{
				//Grab the current Alarm Box
				m_alarmBoxWeAreGoingTo = m_enemyCore.FindAlarmBox();
				if (m_alarmBoxWeAreGoingTo == null)
				{
					//There's no alarm box I can use!
					m_enemyCore.mv_availableAlarmBoxCount = 0;
					return TaskStatus.Success;
				}
			}
			else
			{
				//Move on, there's nothing to do here
				return TaskStatus.Success;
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
