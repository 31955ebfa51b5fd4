/*
 * Succeeds when each selected preacher's morality on the central morality system equals the chosen
 * value, with count meaning no requirement.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorDesigner.Samples
{
	[TaskCategory("WN VLogic")]
	[TaskDescription("Is the preacher's moral match these checkboxes? This is an AND")]
	public class IsPreacherMorality : Conditional
	{
		
		MoralitySystem m_theMoralitySystem;
        /// <summary>
        /// count is the default and means this preacher is not checked; with both left at count the
        /// task always succeeds.
        /// </summary>
        public ePreacherMorality m_isIsaacMorality = ePreacherMorality.count;
        public ePreacherMorality m_isRebeccaMorality = ePreacherMorality.count;

        public override void OnAwake()
		{
			m_theMoralitySystem = GameObject.FindGameObjectWithTag ("CentralSystems").GetComponent<MoralitySystem>();

		}
		
		public override TaskStatus OnUpdate()
        {
            bool pass = true;
            bool pass2 = true;

            if (m_isIsaacMorality != ePreacherMorality.count)
            {
                if (m_theMoralitySystem.mv_moralityIsaac != m_isIsaacMorality)
                {
                    pass = false;
                }
            }

            if (m_isRebeccaMorality != ePreacherMorality.count)
            {
                if (m_theMoralitySystem.mv_moralityRebecca != m_isRebeccaMorality)
                {
                    pass2 = false;
                }
            }

            // Both checks must pass. For example, Isaac set to Light with Rebecca left at count
            // succeeds whenever Isaac is Light, whatever Rebecca's state.
            if (pass && pass2)
            {
                return TaskStatus.Success;
            }
			return TaskStatus.Failure;
		}
	}
}
