/*
 * Succeeds only when every event field not left at its zero value matches the corresponding state
 * on the central morality system.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorDesigner.Samples
{
	[TaskCategory("WN VLogic")]
	[TaskDescription("Has a special game event happened?")]
	public class IsSpecialGameEventStatus : Conditional
	{
		
		MoralitySystem m_theMoralitySystem;
		/// <summary>
		/// The zero value of each enum means no requirement, so with all three left at zero the
		/// task succeeds.
		/// </summary>
		public eApocalypseState m_apocalypseState = 0;
		public eLogicState m_dialogPAMiddleState = 0;
		public eLogicState m_triggerCampSecondState = 0;
		
		public override void OnAwake()
		{
			m_theMoralitySystem = GameObject.FindGameObjectWithTag ("CentralSystems").GetComponent<MoralitySystem>();
		}
		
		public override TaskStatus OnUpdate()
		{
			bool pass = true;
			if (m_apocalypseState != 0) {
				if (m_theMoralitySystem.mv_triggeredApocalypseState != m_apocalypseState) {
					pass = false;
				}
			}
			if (m_dialogPAMiddleState != 0) {
				if (m_theMoralitySystem.mv_PAdialogMiddleState != m_dialogPAMiddleState) {
					pass = false;
				}
			}
			if (m_triggerCampSecondState != 0) {
				if (m_theMoralitySystem.mv_triggerCampSecondState != m_triggerCampSecondState) {
					pass = false;
				}
			}
			// A single mismatch is enough to fail; there is no early return, so every field is
			// compared.
			if (pass) {
				return TaskStatus.Success;
			} else {
				return TaskStatus.Failure;
			}
		}
	}
}
