/*
 * Behavior tree condition that succeeds when this enemy has a recorded dead-body sighting it may
 * claim and currently sees the player as an enemy; m_invert swaps Success and Failure.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Is the player in sight?  Uses default NPC parameters")]
	public class IsDeadBodyInSight : Conditional
    {
        public bool m_invert = false;
        public bool m_onlyIfKilledByPlayer = true;

		private BTEnemySight			m_enemySight;
		private BTEnemyCore				m_enemyCore;

		public override void OnAwake()
		{
			//Setup
			m_enemySight = GetComponent<BTEnemySight>();
			m_enemyCore = GetComponent<BTEnemyCore>();
		}


		//Perform dat action son!
		public override TaskStatus OnUpdate ()
		{
			// All four terms must hold: a sighting position other than DEF.RESET_POSITION with a
			// body core, the body unwatched or watched by this enemy, the kill filter passed (or
			// disabled), and a hostile view of the player.
			if (m_enemySight.mv_deadBodySightingPosition != DEF.RESET_POSITION && m_enemySight.mv_deadBodyEnemyCore != null &&
				(m_enemySight.mv_deadBodyEnemyCore.mv_whoWatchesMyDeadBody == null || m_enemySight.mv_deadBodyEnemyCore.mv_whoWatchesMyDeadBody == m_enemyCore) &&
				(m_onlyIfKilledByPlayer == false || m_enemySight.mv_deadBodyEnemyCore.IsKilledByPlayer()) &&
				m_enemySight.mv_seePlayerAsEnemyCurrent == true)
			{
				if (m_invert == true)
				{
					return TaskStatus.Failure;
				}
				else
				{
					return TaskStatus.Success;
				}
			}

			if( m_invert == true )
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
