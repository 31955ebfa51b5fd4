/*
 * Behavior tree condition mirroring the sight component's chaos-reaction flag as Success or
 * Failure, swapped when m_invert is set.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Has some general chaos happened somewhere in the map?")]
	public class IsReactingToChaos : Conditional
	{
		public bool m_invert = false;

		private BTEnemySight m_enemySight;

		public override void OnAwake()
		{
			//Setup
			m_enemySight = GetComponent<BTEnemySight>();
		}

		//Perform dat action son!
		public override TaskStatus OnUpdate ()
		{
			// The flag lives on BTEnemySight and is only read here; this task never sets or clears
			// it.
			if( m_enemySight.mv_reactingToChaosNow == true )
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
