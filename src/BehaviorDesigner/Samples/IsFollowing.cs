/*
 * Behavior tree condition that reads the voice manager's follow flag: set gives Success, clear
 * gives Failure, and m_invert swaps the two outcomes.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Should I be following the player?")]
	public class IsFollowing : Conditional
	{
		public bool m_invert = false;

		private BTVoiceManager 	m_voiceManager;

		public override void OnAwake()
		{
			//Setup
			m_voiceManager = GetComponent<BTVoiceManager>();
		}

		//Perform dat action son!
		public override TaskStatus OnUpdate ()
		{
			// No state is kept between ticks; the result follows the voice manager's flag as it
			// stands on each update.
			if( m_voiceManager.mv_followPlayer )
			{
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
