/*
 * Plays a queue of UI cards one after another, each shown for its own duration measured in the
 * shared clock's unscaled time. Cards are appended with AddToSequencer. Start marks the run as
 * live and announces the first card, and the owner must call Update every frame to advance it.
 * Update only times the head of the linked list. Listeners learn which card comes next through
 * m_nextCard, which is set before the start and complete events fire.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class CardSequencer
{
	public class SequencerData
	{
		public CanvasGroup 	canvasGroup;
		public float 		timeElapsed;
		public float 		duration;
		public bool			includeFade;

		public SequencerData(CanvasGroup group, float cardDuration, bool includeFadeWhenStarting)
		{
			canvasGroup = group;
			timeElapsed = 0;
			duration = cardDuration;
			includeFade = includeFadeWhenStarting;
		}
	}

	public UnityEvent 						OnCardStarted;		// Good for starting things on card start, like fading a card
	public UnityEvent 						OnCardComplete;		// for hiding / deactivating card
	public UnityEvent 						OnSequenceComplete;

	public LinkedList<SequencerData> 		m_sequencerData;
	public SequencerData 					m_nextCard;

	protected PPClock				m_clock;
	protected bool 					m_isRunning;

	public CardSequencer(PPClock clock)
	{
		m_clock = clock;
		m_sequencerData = new LinkedList<SequencerData>();
		OnCardStarted = new UnityEvent();
		OnCardComplete = new UnityEvent();
		OnSequenceComplete = new UnityEvent();
	}

	public void AddToSequencer(CanvasGroup canvasGroup, float duration, bool includeFade)
	{
		SequencerData d = new SequencerData( canvasGroup, duration, includeFade);
		m_sequencerData.AddLast(d);
	}

	public void Update()
	{
		if (m_isRunning && m_sequencerData.Count > 0)
		{
			SequencerData d = m_sequencerData.First.Value;

			// Any time past the duration is not carried over, so the next card starts again from
			// zero elapsed.
			d.timeElapsed += m_clock.unscaledDeltaTime;

			if (d.timeElapsed >= d.duration)
			{
				m_sequencerData.RemoveFirst();
				if (m_sequencerData.Count > 0)
				{
					m_nextCard = m_sequencerData.First.Value;
					OnCardStarted.Invoke();
				}
				else
				{
					m_nextCard = null;
				}
				OnCardComplete.Invoke();
			}

			// When the last card finishes, OnCardComplete and then OnSequenceComplete fire in the
			// same Update. After that the empty list makes Update do nothing.
			if (m_sequencerData.Count == 0)
			{
    			m_nextCard = null;

				OnSequenceComplete.Invoke();
			}
		}
	}

	public void Start()
	{
		if (m_sequencerData.Count > 0)
		{
			m_isRunning = true;
			m_nextCard = m_sequencerData.First.Value;
			OnCardStarted.Invoke();
		}
		else
		{
			Debug.LogError("CardSequencer started, but no cards added!  Start aborted.");
		}
	}

	public void Stop()
	{
		m_isRunning = false;
		m_sequencerData.Clear();
	}
}
