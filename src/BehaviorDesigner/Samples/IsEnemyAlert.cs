/*
 * Behavior tree condition that succeeds while the enemy is neither unconscious nor dead; m_invert
 * reverses this.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Is this enemy Alert?")]
	public class IsEnemyAlert : Conditional
	{
		public bool m_invert = false;

		private BTEnemyCore	m_enemyCore;

		public override void OnAwake()
		{
			//Setup
			m_enemyCore = GetComponent<BTEnemyCore>();
		}

		//Perform dat action son!
		public override TaskStatus OnUpdate ()
		{
			bool doIAttack = false;

			// The flag starts false, so only a conscious, living enemy sets it before the invert
			// step.
			if( !m_enemyCore.IsUnconsciousOrDead() )
			{
				doIAttack = true;
			}

			if( m_invert == true )
			{
				doIAttack = !doIAttack;
			}

			if( doIAttack == true )
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
