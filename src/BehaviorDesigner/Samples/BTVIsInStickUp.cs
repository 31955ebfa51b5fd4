using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
    // Is the enemy, the enemy's belochi-- uhh i mean friend in a stick up?
    [TaskCategory("WN Voice")]
    [TaskDescription("Are our arms up?")]
    public class BTVIsInStickUp : Conditional
    {
        private BTEnemySight m_enemySight;

        public BTVIsInStickUp()
        {

        }

        public override void OnAwake()
        {
            m_enemySight = GetComponent<BTEnemySight>();
        }

        // is either myself or my friend in a stickup?
        public override TaskStatus OnUpdate()
        {
            // A missing sight component counts as not in a stick-up, so the check fails rather
            // than throwing.
            if(m_enemySight && m_enemySight.InStickUp())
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
