/*
 * While an idle animator state runs, this occasionally sets one "DoIntermittent<n>" bool to
 * trigger an idle variant, chosen in turn or at random. On entering the state it clears those
 * bools. Timing begins only once the central manager's level-scripts flag is set. After one
 * variant fires, the next time is pushed far ahead, so one fires per state entry. An emote can
 * accompany each variant when the max emote time is -1, or play on its own random interval
 * otherwise.
 */
using System;
using UnityEngine;

public class IntermittentIdle : StateMachineBehaviour
{
	public int m_numberOfIntermittentAnims;

	public float m_minDelayIntermittentAnim = 3f;

	public float m_maxDelayIntermittentAnim = 5f;

	public bool m_doAnimsSequentially;

	private float mv_nextIntermittentAnimTime;

	private int mv_currentIntermittentAnim;

	[Tooltip("Set to -1 it only fires when an intermitent anim happens")]
	public float m_maxTimeBetweenEmotes = -1f;

	public eEmoteType m_emoteToPlay;

	public float m_minTimeBetweenEmotes;

	private PPClock m_clock;

	private CentralManager m_centralManager;

	private bool m_initialized;

	private BTEnemyEmotes m_enemyEmotes;

	private float mv_nextIntermitentEmoteTime;

	private void SetIntermittentTime()
	{
		// Random delay between the configured minimum and maximum.
		float delay = RandomPP.Range(m_minDelayIntermittentAnim, m_maxDelayIntermittentAnim);
		mv_nextIntermittentAnimTime = m_clock.time + delay;
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
		m_clock = centralSystems.GetComponent<PPClock>();
		m_centralManager = centralSystems.GetComponent<CentralManager>();
		m_initialized = false;
		for (int i = 0; i < m_numberOfIntermittentAnims; i++)
		{
			// Clears bools 0 to n-1, e.g. DoIntermittent0 to DoIntermittent2 for 3 anims.
			int intermitentIdleNumberHash = GetIntermitentIdleNumberHash(i);
			animator.SetBool(intermitentIdleNumberHash, false);
		}
		m_enemyEmotes = animator.GetComponentInParent<BTEnemyEmotes>();
		// Provisional; replaced once initialization runs in OnStateUpdate.
		mv_nextIntermitentEmoteTime = m_clock.time + m_maxTimeBetweenEmotes;
		m_initialized = false;
	}

	private int GetIntermitentIdleNumberHash(int intermittentIdleToDo)
	{
		return Animator.StringToHash("DoIntermittent" + intermittentIdleToDo);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (m_initialized)
		{
			if (mv_nextIntermittentAnimTime < m_clock.time && m_numberOfIntermittentAnims > 0)
			{
				if (m_doAnimsSequentially)
				{
					// The index persists across entries and cycles. E.g. with 3 anims starting
					// from 0, it goes 1, 2, 0.
					mv_currentIntermittentAnim++;
					if (mv_currentIntermittentAnim >= m_numberOfIntermittentAnims)
					{
						mv_currentIntermittentAnim = 0;
					}
				}
				else
				{
					mv_currentIntermittentAnim = RandomPP.Range(0, m_numberOfIntermittentAnims);
				}
				int intermitentIdleNumberHash = GetIntermitentIdleNumberHash(mv_currentIntermittentAnim);
				animator.SetBool(intermitentIdleNumberHash, true);
				// Far-future time, so no further variant fires until re-entry re-initializes.
				mv_nextIntermittentAnimTime = 99999f;
				// A zero emote type disables emotes.
				if ((bool)m_enemyEmotes && m_emoteToPlay != 0 && m_maxTimeBetweenEmotes == -1f)
				{
					m_enemyEmotes.PlayEmote(m_emoteToPlay, true);
				}
			}
			if ((bool)m_enemyEmotes && m_emoteToPlay != 0 && m_maxTimeBetweenEmotes != -1f && mv_nextIntermitentEmoteTime < m_clock.time)
			{
				m_enemyEmotes.PlayEmote(m_emoteToPlay, true);
				mv_nextIntermitentEmoteTime = m_clock.time + RandomPP.Range(m_minTimeBetweenEmotes, m_maxTimeBetweenEmotes);
			}
		}
		else if (m_centralManager.mv_levelScriptsGo)
		{
			SetIntermittentTime();
			// Starts the independent emote timer once level scripts are running.
			mv_nextIntermitentEmoteTime = m_clock.time + RandomPP.Range(m_minTimeBetweenEmotes, m_maxTimeBetweenEmotes);
			m_initialized = true;
		}
	}
}
