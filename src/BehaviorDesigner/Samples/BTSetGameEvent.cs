/*
 * Writes one-off game event flags into the central systems when the task starts, then reports
 * success on the first update. Each field is applied on its own. The final apocalypse, alarm
 * disable and special ending settings act only when set to True, while the off-screen NPC flag can
 * be switched either on or off.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
	/// <summary>
	/// One-shot setter applied in OnStart; ignore leaves a state untouched.
	/// </summary>
	[TaskCategory("WN VLogic")]
	[TaskDescription("Set a special event status!")]
	public class BTSetGameEvent : Action
	{
		public eLogicState m_setIsaacFinalApocalypse = eLogicState.ignore;
		public eLogicState m_setDestroyNPCsOffScreen = eLogicState.ignore;
		public eLogicState m_disableAlarmState = eLogicState.ignore;
		public eLogicState m_keeAnneSpecialEnding = eLogicState.ignore;
		
		public override void OnStart()
		{
			GameObject theGameController = GameObject.FindGameObjectWithTag("CentralSystems");
			MoralitySystem m_moralitySystem = theGameController.GetComponent<MoralitySystem>();
			CentralManager m_centralManager = theGameController.GetComponent<CentralManager>();
			// Only True is copied across; False leaves the morality system's value unchanged, just
			// like ignore.
			if (m_setIsaacFinalApocalypse == eLogicState.True) {
				m_moralitySystem.mv_triggerFinalApocalypse = m_setIsaacFinalApocalypse;
			}
			if (m_setDestroyNPCsOffScreen != eLogicState.ignore) {
				if (m_setDestroyNPCsOffScreen == eLogicState.True) {
					m_centralManager.mv_destoryNPCsOffScreen = true;
				} else if (m_setDestroyNPCsOffScreen == eLogicState.False) {
					m_centralManager.mv_destoryNPCsOffScreen = false;
				}
			}
			// The alarm system component is fetched only when it is needed.
			if (m_disableAlarmState == eLogicState.True) {
				AlarmSystem m_alarmSystem = theGameController.GetComponent<AlarmSystem>();
				m_alarmSystem.ExtendedDisable();
			}
			if (m_keeAnneSpecialEnding == eLogicState.True) {
				m_moralitySystem.mv_keeAnneSpecialEnding = true;
			}
		}
		
		/// <summary>
		/// Succeeds at once because everything was done in OnStart.
		/// </summary>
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
