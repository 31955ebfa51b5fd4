/*
 * Behavior tree condition that succeeds while the voice manager says this character is talking to
 * the player.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Are we supposed to be doing an AIActivity")]
	public class IsInConversation : Conditional
	{
		private BTVoiceManager m_voiceManager;

		public override void OnAwake()
		{
			//Setup
			m_voiceManager = GetComponent<BTVoiceManager>();
		}

		//Perform dat action son!
		public override TaskStatus OnUpdate ()
		{
			// With no BTVoiceManager component the field is null, and the task fails rather than
			// throwing.
			if (m_voiceManager != null && m_voiceManager.mv_currentlyTalkingToPlayer == true)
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
