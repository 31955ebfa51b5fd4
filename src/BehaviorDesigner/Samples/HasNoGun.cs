using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	/// <summary>
	/// Succeeds when this character's gun reference is null; m_invert flips the result so the same
	/// task can test for still holding a gun.
	/// </summary>
	[TaskCategory("White Night")]
	[TaskDescription("Does this character not have a gun?  Was it stolen from them?")]
	public class HasNoGun : Conditional
	{
		public bool m_invert = false;

		private BTEnemyCore	m_enemyCore;

		public override void OnAwake()
		{
			//Setup
			m_enemyCore = GetComponent<BTEnemyCore>();
		}

		//Perform dat action son!
		public override TaskStatus OnUpdate ()
		{
			// A destroyed Unity gun object also compares equal to null here.
			if( m_enemyCore.mv_myGun == null )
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
				//I have a gun, you did NOT take it from me
				return TaskStatus.Success;
                    }
                    else
                    {
				//I have a gun
				return TaskStatus.Failure;
			}	
		}
	}
}
