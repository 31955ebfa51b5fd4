/*
 * Succeeds only when the enemy core reports an apocalypse-state survivor and the morality system
 * marks the apocalypse aborted, and fails otherwise; the MoralitySystem is read from the object
 * tagged CentralSystems.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Are we supposed to be doing an AIActivity")]
	public class DoForcedFlee : Conditional
	{
		private BTEnemyCore m_enemyCore;
		private MoralitySystem m_moralitySystem;

		public DoForcedFlee ()
		{
		}
		
		public override void OnAwake ()
		{
			m_enemyCore = GetComponent<BTEnemyCore>();
			m_moralitySystem = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<MoralitySystem>();
		}
		
		public override TaskStatus OnUpdate ()
		{
			if( m_enemyCore.IAmApocalypseStateSurvivor() && m_moralitySystem.mv_apocalypseAborted ) {
				return TaskStatus.Success;
			}
			return TaskStatus.Failure;
		}
	}
}
