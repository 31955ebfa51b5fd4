using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	/// <summary>
	/// Succeeds for any activity other than None and Shoot; Shoot has its own check.
	/// </summary>
	[TaskCategory("White Night")]
	[TaskDescription("Are we supposed to be doing an AIActivity")]
	public class IsDoingAIActivity : Conditional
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
			// A new eAIActivity value passes here automatically unless it is added to this
			// exclusion.
			if (m_enemyCore.mv_doAIActivity != eAIActivity.None && m_enemyCore.mv_doAIActivity != eAIActivity.Shoot)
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
