/*
 * Behavior tree condition that succeeds while this enemy's sight component is investigating and
 * the player is not hiding; m_invert swaps Success and Failure.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Is the AI inestigating something?")]
	public class IsInvestigating : Conditional
    {
        public bool m_invert = false;

		private BTEnemySight	m_enemySight;
		private PlayerCore		m_playerCore;

		public override void OnAwake()
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			m_playerCore = player.GetComponent<PlayerCore>();

			//Setup
			m_enemySight = GetComponent<BTEnemySight>();
		}


		//Perform dat action son!
		public override TaskStatus OnUpdate ()
		{
			// Three checks must pass: the investigation flag, Investigating() on the sight
			// component, and the player not hiding, so a hiding player makes the task fail even
			// mid-investigation.
			if (m_enemySight.mv_doInvestigationCurrent == true && m_enemySight.Investigating() && m_playerCore.IsHiding() == false)
			{
				//Last the player was seen doing something weird...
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
				return TaskStatus.Failure;
			}	
		}
	}
}
