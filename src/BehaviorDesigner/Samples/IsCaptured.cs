/*
 * Behavior tree condition that succeeds when the enemy core reports a capture, or, with m_invert
 * set, when it does not; every other case fails.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Is this enemy Alert?")]
	public class IsCaptured : Conditional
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

			if( m_enemyCore.IsCaptured() )
			{
				doIAttack = true;
			}

			// Invert flips the result, so a captured enemy with m_invert true fails.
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
