/*
 * Runs a short scripted exchange in which an NPC hands the player a map. OnStart plays the intro
 * line. Each OnUpdate waits until the voice manager's end time has passed, then moves the stage
 * enum forward one value and plays that stage's line. At the MapMarked stage it checks the
 * player's inventory and gives either a specific or a quadrant map. The task reports Running until
 * the Complete stage is reached, then Success; mv_currentVoiceEndTime is the only timer.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
    [TaskCategory("WN Voice")]
    [TaskDescription("Handle all logic with them giving the player a map")]
    public class BTHandleMapMarkup : Action
    {
        public AudioClip m_introLine;
        public AudioClip m_giveMeYourMapLine;
        public AudioClip m_heresAMapLine;
        public AudioClip m_alexGeneralLocationLine;
        public AudioClip m_alexSpecificLocationLine;

        private BTEnemyCore m_enemyCore;
        private BTVoiceManager m_voiceManager;
        private PlayerInventory m_playerInventory;
        private PlayerCore m_playerCore;
        private PPClock m_clock;

        /// <summary>
        /// Advanced with ++ in OnUpdate, so the stages must keep their declared order with
        /// consecutive values starting at Intro.
        /// </summary>
        private eHandleMapStage m_currentState;
        /// <summary>
        /// Set only when the stage reaches Complete; once true, no further stage steps or lines
        /// happen in this run.
        /// </summary>
        private bool m_complete;

        public enum eHandleMapStage
        {
            Intro = 0,
            GetMap,
            MapMarked,
            Complete
        }

        public BTHandleMapMarkup()
        {

        }

        public override void OnAwake()
        {

            m_enemyCore = GetComponent<BTEnemyCore>();
            m_voiceManager = GetComponent<BTVoiceManager>();
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            m_playerCore = player.GetComponent<PlayerCore>();
            m_playerInventory = player.GetComponent<PlayerInventory>();
            m_clock = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<PPClock>();
        }

        /// <summary>
        /// Records when the line will finish as the clock time plus the clip length. A null clip
        /// sets the end time to now, so the next stage begins on the first update in which the
        /// clock has moved past it.
        /// </summary>
        private void PlayVoice(AudioClip clipToPlay)
        {
            if(clipToPlay != null)
            { 
                m_enemyCore.PlayDialogOnMe(clipToPlay, 1.0f);
                m_voiceManager.mv_currentVoiceEndTime = m_clock.time + clipToPlay.length;
            }
            else
            {
                m_voiceManager.mv_currentVoiceEndTime = m_clock.time;
            }
        }

        public override void OnStart()
        {
            PlayVoice(m_introLine);
            // move our state to this
            m_currentState = eHandleMapStage.Intro;
            m_complete = false;
        }

        public override TaskStatus OnUpdate()
        {
            // A skip press clears the presses and zeroes the end time. Because this runs before
            // the stage check below, the stage advances in this same update.
            if (m_playerCore.m_skipDialogPressed)
            {
                Debug.Log("Skip cleaaaredddd");
                m_playerCore.ClearSkipDialogButtonPresses();

                // since we didn't actually consume anything, reset the line playing
                m_voiceManager.mv_currentVoiceEndTime = 0.0f;
            }

            // fun times with a state machine!
            if(!m_complete)
            { 
                // Example: a 3 second intro started at clock 10 gives an end time of 13, so the
                // stage moves to GetMap on the first update with the clock past 13.
                if(m_voiceManager.mv_currentVoiceEndTime < m_clock.time)
                {
                    // get the next state
                    m_currentState++;
                    switch(m_currentState)
                    {
                        case eHandleMapStage.GetMap:
                        {
                            PlayVoice(m_heresAMapLine);
                            break;
                        }
                        case eHandleMapStage.MapMarked:
                        {
                            // A player who already holds the quadrant map gets the specific one.
                            // Otherwise the player gets the quadrant map, and a check for another
                            // NPC objective is queued.
                            if(m_playerInventory.HasTargetQuadrantMap())
                            {
                                m_playerInventory.GiveTargetSpecificMap();
                                PlayVoice(m_alexSpecificLocationLine);
                            }
                            else
                            { 
                                m_playerInventory.GiveTargetQuadrantMap();
                                m_playerInventory.QueueCheckForAddingAnotherNPCObjective(); // NEVER searched for quad map so there's MORE in this zone!
                                PlayVoice(m_alexGeneralLocationLine);
                            }
                            break;
                        }
                        case eHandleMapStage.Complete:
                        {
                            m_complete = true;
                            break;
                        }
                    }
                }
            }
            if(m_complete)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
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
