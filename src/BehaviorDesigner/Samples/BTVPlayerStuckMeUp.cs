/*
 * Condition node that returns Success when the enemy's BTEnemySight component reports that the
 * player has stuck it up, and Failure otherwise.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
    // has the player ever stuck me up?
    [TaskCategory("WN Voice")]
    [TaskDescription("Has the player ever stuck us up?")]
    public class BTVPlayerStuckMeUp : Conditional
    {
        private BTEnemySight m_enemySight;

        public BTVPlayerStuckMeUp()
        {

        }

        public override void OnAwake()
        {
            m_enemySight = GetComponent<BTEnemySight>();
        }

        // has the player stuck us up?
        public override TaskStatus OnUpdate()
        {
            // A missing BTEnemySight component gives Failure rather than an error, because the
            // Unity object test fails first.
            if (m_enemySight && m_enemySight.PlayerStuckMeUp())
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
