/*
 * Acts as a condition node that succeeds only when every configured check on the NPC's voice
 * manager matches. The checks cover the conversation state, the give-object states of items 0 to
 * 2, the give-all-guns state and the join-cult state. A check set to unset, or to count for the
 * conversation state, is skipped, so with nothing configured the node returns Success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
    // What is the enemy's current conversation state
    [TaskCategory("WN Voice")]
    [TaskDescription("Is it a new conversation or a returning one or something else?")]
    public class BTVIsConversationState : Conditional
    {
        private BTVoiceManager m_voiceManager;
        public eGiveObjectState m_checkGivenItem0State;
        public eGiveObjectState m_checkGivenItem1State;
        public eGiveObjectState m_checkGivenItem2State;

        public eGiveObjectState m_checkGiveAllGunsState;
        public eGiveObjectState m_checkJoinCultState;

        /// <summary>
        /// Defaults to count, which turns off the conversation-state check.
        /// </summary>
        public eConversationState m_checkConversationState = eConversationState.count;

        public BTVIsConversationState()
        {

        }

        public override void OnAwake()
        {
            m_voiceManager = GetComponent<BTVoiceManager>();
        }

        public override TaskStatus OnUpdate()
        {
            // Starts at Success, and any failing check sets Failure. Every check still runs, so
            // the result is the logical AND of all configured checks.
            TaskStatus check = TaskStatus.Success;
            if (m_checkConversationState != eConversationState.count &&
                m_voiceManager.mv_conversationState != m_checkConversationState)
            {
                check = TaskStatus.Failure;
            }

            if (m_checkGivenItem0State != eGiveObjectState.unset &&
                !m_voiceManager.IsDesiredObjectState(0, m_checkGivenItem0State))
            {
                check = TaskStatus.Failure;
            }

            if (m_checkGivenItem1State != eGiveObjectState.unset &&
                !m_voiceManager.IsDesiredObjectState(1, m_checkGivenItem1State))
            {
                check = TaskStatus.Failure;
            }

            if (m_checkGivenItem2State != eGiveObjectState.unset &&
                !m_voiceManager.IsDesiredObjectState(2, m_checkGivenItem2State))
            {
                check = TaskStatus.Failure;
            }

            if (m_checkGiveAllGunsState != eGiveObjectState.unset &&
                m_voiceManager.mv_gunGiveState != m_checkGiveAllGunsState)
            {
                check = TaskStatus.Failure;
            }

            if(m_checkJoinCultState != eGiveObjectState.unset &&
                m_voiceManager.mv_joinCultState != m_checkJoinCultState)
            {
                check = TaskStatus.Failure;
            }

            return check;
        }
    }
}
