/*
 * Sets one secondary objective's state on the player's inventory when the task starts, passing
 * along the voice manager's main objective object. It notifies the voice manager when the new
 * state is Completed, then succeeds on the first update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("WN VLogic")]
	[TaskDescription("Set an Objective's State!")]
	public class BTSetObjectiveState : Action
	{
		public eSubObjectives m_secondaryObjToSet;
		public eSetObjectiveState m_newState;
		
		public override void OnStart()
		{
			GameObject thePlayer = GameObject.FindGameObjectWithTag("Player");
			PlayerInventory m_playerInventory = thePlayer.GetComponent<PlayerInventory>();
			BTVoiceManager m_voiceManager = GetComponent<BTVoiceManager>();
			
			// The main objective comes from the voice manager on this same game object.
			InventoryObject thePrimary = m_voiceManager.GetMainObjectiveObject();
			
			m_playerInventory.SetSecondaryObjective(m_secondaryObjToSet, m_newState, thePrimary, true);
			
			
			if (m_newState == eSetObjectiveState.Completed) {
				m_voiceManager.ObjectiveAchieved();
			}
		}
		
		public override TaskStatus OnUpdate()
		{
			return TaskStatus.Success;
		}
		
		public override void OnEnd()
		{
		}
		
		public override void OnReset()
		{
		}

		public override void OnDrawGizmos()
		{
		}
	}
}
