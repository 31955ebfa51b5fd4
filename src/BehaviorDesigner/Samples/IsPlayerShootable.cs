/*
 * Behavior tree condition that succeeds only when the enemy sees the player as hostile, has the
 * player in sight and in shooting range, the player can be seen, and the sight component reports
 * the player spotted.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Is the player in shooting range?  Uses default NPC parameters")]
	public class IsPlayerShootable : Conditional
	{
		private Transform		m_playerTransform;
		private BTEnemySight	m_enemySight;
		private PlayerCore		m_playerCore;

		public override void OnAwake()
		{
			//Grab the player transform
			m_playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
			m_playerCore = m_playerTransform.GetComponent<PlayerCore>();

			//Setup
			m_enemySight = GetComponent<BTEnemySight>();
		}

		//Perform dat action son!
		public override TaskStatus OnUpdate ()
		{
			//If we are imopassioned/sus
			if (m_enemySight.mv_seePlayerAsEnemyCurrent == true && m_enemySight.mv_playerInSight == true && m_playerCore.PlayerCanBeSeen() == true && m_enemySight.PlayerIsSpotted() == true && m_enemySight.mv_playerInShootingRange == true)
            {
                return TaskStatus.Success;
            }

            // Failing any one of the five checks fails the task, for example a visible player just
            // outside shooting range.
            return TaskStatus.Failure;
        }
    }
}
