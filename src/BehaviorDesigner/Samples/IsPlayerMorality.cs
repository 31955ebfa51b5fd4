/*
 * Reports success if any ticked morality check on the central morality system holds, and failure
 * otherwise.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorDesigner.Samples
{
	[TaskCategory("WN VLogic")]
	[TaskDescription("Is the player's moral state (gameplay choices) a certain way? This is an OR")]
	public class IsPlayerMorality : Conditional
	{
        public bool m_isPlayerMostlyUndetected = false;
        public bool m_isPlayerDetectedSome = false;
		public bool m_isPlayerAFewMurders = false;
		public bool m_isPlayerBigtimeMurderer = false;
		public bool m_canPlayerJoinCult = false;
		
		MoralitySystem m_theMoralitySystem;
		
		public override void OnAwake()
		{
			// The morality system is looked up once, on the CentralSystems object.
			m_theMoralitySystem = GameObject.FindGameObjectWithTag ("CentralSystems").GetComponent<MoralitySystem>();

		}
		
		public override TaskStatus OnUpdate()
		{
			// Checks run in field order, and the first one that holds returns at once; later
			// checks are not called.
			if (m_isPlayerMostlyUndetected) {
				if (m_theMoralitySystem.PlayerMostlyNotDetected ()) {
					return TaskStatus.Success;
				}
			}
			if (m_isPlayerDetectedSome) {
				if (m_theMoralitySystem.HasPlayerBeenDetectedALot ()) {
					return TaskStatus.Success;
				}
			}
			if (m_isPlayerAFewMurders) {
				if (m_theMoralitySystem.IsPlayerAFewMurders ()) {
					return TaskStatus.Success;
				}
			}
			if (m_isPlayerBigtimeMurderer) {
				if (m_theMoralitySystem.IsPlayerBigtimeMurderer ()) {
					return TaskStatus.Success;
				}
			}
			if (m_canPlayerJoinCult) {
				if (m_theMoralitySystem.CanPlayerJoinCult ()) {
					return TaskStatus.Success;
				}
			}
			// Reached when no ticked check holds, including when no box is ticked at all.
			return TaskStatus.Failure;
		}
	}
}
