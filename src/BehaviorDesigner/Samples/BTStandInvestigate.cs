/*
 * Holds an enemy in place while it investigates, turning its head every few seconds until a wait
 * time expires. OnStart plays the starting emote. OnUpdate advances both timers by the game
 * clock's delta. On timeout it tells the alarm system the player is lost, clears the enemy's last
 * sighting, plays the end emote and fails.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
    [TaskDescription("Stand in one place and wait for timer to run out or investigate state to clear.")]
    
	public class BTStandInvestigate : Action
	{
		public float m_investigateWaitTime = 5.0f; // how long will an emeny investigate at this point before forgetting this happened

		BTEnemyAnimation m_enemyAnimation;
		
		PPClock m_clock;
		BTEnemySight m_enemySight;
		float m_waitTimer;
		float m_turnTime; 
		BTEnemyEmotes m_enemyEmotes;
		AlarmSystem m_alarmSystem;
		public eEmoteType m_emoteToPlayToStart;
		public eEmoteType m_emoteChaseWaitEnd;

	    public override void OnAwake()
	    {
			m_enemySight = GetComponent<BTEnemySight> ();
			m_enemyAnimation = GetComponent<BTEnemyAnimation>();
			m_enemyEmotes = GetComponent<BTEnemyEmotes>();
			GameObject theGC = GameObject.FindGameObjectWithTag ("CentralSystems");
			m_alarmSystem = theGC.GetComponent<AlarmSystem> ();
			m_clock = theGC.GetComponent<PPClock> ();
			// Both timers are zeroed only here. After this the wait timer is reset only on
			// timeout, so a run that ends another way carries its time into the next run.
			m_waitTimer = 0.0f;
			m_turnTime = 0.0f;
	    }
	    
	    public override void OnStart()
	    {
			m_enemyEmotes.PlayEmote (m_emoteToPlayToStart, false);
		}

		public override TaskStatus OnUpdate()
		{
			m_waitTimer += m_clock.deltaTime; 
			
			// -1 disables the timeout, so the task keeps running until something else stops it.
			if (m_investigateWaitTime != -1.0f && m_waitTimer > m_investigateWaitTime) {
				m_alarmSystem.PlayerLost();
				m_enemySight.ResetPersonalLastSighting();
				m_waitTimer = 0.0f;
				m_enemyEmotes.PlayEmote (m_emoteChaseWaitEnd, false);
				return TaskStatus.Failure;
			}
			m_turnTime += m_clock.deltaTime;
			if (m_turnTime > 4.0f) {
				//look l or r
				if (RandomPP.Range (0.0f, 1.0f) < 0.5f) {
					m_enemyAnimation.SetLookAt (transform.position + -transform.right);
				} else {
					m_enemyAnimation.SetLookAt (transform.position + transform.right);
				}
				m_turnTime = 0.0f; 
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
