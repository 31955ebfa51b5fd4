/*
 * Behavior tree condition that succeeds when the player is spotted and can be seen, a last
 * sighting is recorded and, unless m_doWhenFriendly is set, the enemy regards the player as
 * hostile; m_invert swaps the result.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Is the player in sight?  Uses default NPC parameters")]
	public class IsPlayerInSight : Conditional
    {
        public bool m_invert = false;
        /// <summary>
        /// When true, the hostility check is skipped so a friendly enemy can still report seeing
        /// the player.
        /// </summary>
        public bool m_doWhenFriendly = false;

		/// <summary>
		/// Looked up by the Player tag once at awake and used only to reach PlayerCore.
		/// </summary>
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
			//If we are impassioned/sus
			if ( (m_doWhenFriendly == true || m_enemySight.mv_seePlayerAsEnemyCurrent == true ) &&
				 m_enemySight.mv_personalLastSighting != DEF.RESET_POSITION && m_playerCore.PlayerCanBeSeen() == true && m_enemySight.PlayerIsSpotted() == true )
            {
				//Player in sight
				if( m_invert == true )
				{
					return TaskStatus.Failure;
				}
				else
				{
                    return TaskStatus.Success;
				}	
			}
			else if( m_invert == true )
			{
                    return TaskStatus.Success;
            }
			else
			{
				//Player NOT in sight
				return TaskStatus.Failure;
			}	
		}
	}
}
