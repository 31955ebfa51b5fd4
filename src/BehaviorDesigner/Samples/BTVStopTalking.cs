/*
 * Ends an NPC's talking behavior in one step: OnStart resets the enemy's AI activity and tells the
 * voice manager to stop talking, then OnUpdate reports Success at once.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
    // Conclude the Talking Behavior!
    [TaskCategory("WN Voice")]
    [TaskDescription("Conclude the Talking Behavior!")]
    public class BTVStopTalking : Action
    {
        public BTVStopTalking()
        {

        }

        public override void OnStart()
        {
            // return to the previous activity!
            BTEnemyCore enemyCore = GetComponent<BTEnemyCore>();
            enemyCore.ResetAIActivity(null);

            BTVoiceManager voiceManager = GetComponent<BTVoiceManager>();
            // The waypoint-talking flag is set before StopTalking is called, so it is already in
            // place during that call.
            voiceManager.mv_stopWaypointTalking = true;
            voiceManager.StopTalking(false, true);
        }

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
