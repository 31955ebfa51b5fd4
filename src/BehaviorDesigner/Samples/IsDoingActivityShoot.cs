/*
 * Behavior tree condition that succeeds only while the enemy core's requested AI activity is Shoot
 * and fails for every other activity, including None; it has no invert option.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Are we supposed to be doing an AIActivity")]
	public class IsDoingActivityShoot : Conditional
	{
		private BTEnemyCore 			m_enemyCore;

		public override void OnAwake()
		{
			//Setup
			m_enemyCore = GetComponent<BTEnemyCore>();
		}

		//Perform dat action son!
		public override TaskStatus OnUpdate ()
		{
			if( m_enemyCore.mv_doAIActivity == eAIActivity.Shoot )
			{
				return TaskStatus.Success;
			}
			else
			{
				return TaskStatus.Failure;
			}	
		}
	}
}
