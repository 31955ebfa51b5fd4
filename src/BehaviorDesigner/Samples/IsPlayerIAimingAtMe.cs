using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	/// <summary>
	/// Succeeds while the player aims at this character; m_invert flips the result.
	/// </summary>
	[TaskCategory("White Night")]
	[TaskDescription("Is the player aiming at me?  Uses default NPC parameters")]
	public class IsPlayerIAimingAtMe : Conditional
    {
        public bool m_invert = false;
        public bool m_checkNotAimedRecently = false;

		private BTEnemySight	m_enemySight;

		public override void OnAwake()
		{
			//Setup
			m_enemySight = GetComponent<BTEnemySight>();
		}


		//Perform dat action son!
		public override TaskStatus OnUpdate ()
		{
			// With m_checkNotAimedRecently set, aiming only counts when AimedRecently is false, so
			// a fresh aim passes while continued aiming fails.
			if( m_enemySight.mv_playerAimingAtMe == true && (m_checkNotAimedRecently == false || m_enemySight.AimedRecently() == false))
			{
				//Player aiming at me!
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
				//Player NOT aiming at me
				return TaskStatus.Success;
			}
			else
			{
				//Player NOT aiming at me
				return TaskStatus.Failure;
			}	
		}
	}
}
