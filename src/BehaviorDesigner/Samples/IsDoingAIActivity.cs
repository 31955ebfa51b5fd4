using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	/// <summary>
	/// Succeeds for any activity other than Stand and Shoot, so those two never count as doing an
	/// activity here.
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
			if (m_enemyCore.mv_doAIActivity != eAIActivity.Stand && m_enemyCore.mv_doAIActivity != eAIActivity.Shoot)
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
