/*
 * Succeeds when the Alex, Isaac and Rebecca conditions all hold against the central morality
 * system. For each character, an NPC status and a dead-or-incapacitated state can be required.
 * Both feed the same pass flag, so a character fails if either requirement is not met.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorDesigner.Samples
{
	/// <summary>
	/// AND check per character; none status and ignore mean "don't care", so none itself cannot
	/// be required.
	/// </summary>
	[TaskCategory("WN VLogic")]
	[TaskDescription("Does a special NPC character's state match checkboxes? - this is an AND")]
	public class IsSpecialNPCStatus : Conditional
	{
		
		MoralitySystem m_theMoralitySystem;
		
		public eSpecialNPCStatusNew m_alexNPCStatus = eSpecialNPCStatusNew.none;
		public eSpecialNPCStatusNew m_isaacNPCStatus = eSpecialNPCStatusNew.none;
		public eSpecialNPCStatusNew m_rebeccaNPCStatus = eSpecialNPCStatusNew.none;
		/// <summary>
		/// ignore is the default and skips the dead-or-incapacitated test for that character.
		/// </summary>
		public eLogicState m_alexDeadOrIncapacitated = eLogicState.ignore;
		public eLogicState m_isaacDeadOrIncapacitated = eLogicState.ignore;
		public eLogicState m_rebeccaDeadOrIncapacitated = eLogicState.ignore;
		
		public override void OnAwake()
		{
			m_theMoralitySystem = GameObject.FindGameObjectWithTag ("CentralSystems").GetComponent<MoralitySystem>();
		}
		
		public override TaskStatus OnUpdate()
		{
			// One flag per character: pass for Alex, pass2 for Isaac, pass3 for Rebecca.
			bool pass = true;
			bool pass2 = true;
			bool pass3 = true;
			if (m_alexNPCStatus != eSpecialNPCStatusNew.none) {
				if (m_theMoralitySystem.mv_alexNPCStatus != m_alexNPCStatus) {
					pass = false;
				}
			}
			if (m_isaacNPCStatus != eSpecialNPCStatusNew.none) {
				if (m_theMoralitySystem.mv_isaacNPCStatus != m_isaacNPCStatus) {
					pass2 = false;
				}
			}
			if (m_rebeccaNPCStatus != eSpecialNPCStatusNew.none) {
				if (m_theMoralitySystem.mv_rebeccaNPCStatus != m_rebeccaNPCStatus) {
					pass3 = false;
				}
			}
			
			if (m_alexDeadOrIncapacitated != eLogicState.ignore) {
				// True requires the character to be dead or incapacitated; any other value that is
				// not ignore, such as False, requires the opposite.
				bool shouldBeTrue = (m_alexDeadOrIncapacitated == eLogicState.True ? true : false);
				if (m_theMoralitySystem.AlexDeadOrIncapacitated() != shouldBeTrue) {
					pass = false;
				}
			}
			if (m_isaacDeadOrIncapacitated != eLogicState.ignore) {
				bool shouldBeTrue = (m_isaacDeadOrIncapacitated == eLogicState.True ? true : false);
				if (m_theMoralitySystem.IsaacDeadOrIncapacitated() != shouldBeTrue) {
					pass2 = false;
				}
			}
			if (m_rebeccaDeadOrIncapacitated != eLogicState.ignore) {
				bool shouldBeTrue = (m_rebeccaDeadOrIncapacitated == eLogicState.True ? true : false);
				if (m_theMoralitySystem.RebeccaDeadOrIncapacitated() != shouldBeTrue) {
					pass3 = false;
				}
			}
			// For example, with Isaac's status set and his dead state set to True, a matching
			// status while he is alive still makes pass2 false and the task fail.
			if (pass && pass2 && pass3) {
				return TaskStatus.Success;
			} else {
				return TaskStatus.Failure;
			}
		}
	}
}
