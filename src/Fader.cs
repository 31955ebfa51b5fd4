/*
 * Animates the alpha of CanvasGroups toward full or zero opacity over a duration, using unscaled
 * time from the shared clock. Fade only queues an entry, and nothing moves until Start sets the
 * running flag and the owner calls Update each frame. Update writes each entry's alpha before
 * advancing its time. It collects finished entries in a separate list so the main list is not
 * changed while being indexed, then settles and removes them. Stop instead snaps every pending
 * entry to its end value.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class Fader 
{
	public class FadeData
	{
		public CanvasGroup 		canvasGroup;
		public e_FadeDirection 	fadeDirection;
		public float 			timeElapsed;
		public float			duration;
	};

	protected List<FadeData> 	m_FadeData;
	protected List<FadeData> 	m_ToDelete;
	protected PPClock 			m_clock;
	protected bool 				m_isRunning;
	public UnityEvent 			OnFadeOutComplete;

	public Fader(PPClock clock)
	{
		m_clock = clock;
		m_FadeData = new List<FadeData>();
		m_ToDelete = new List<FadeData>();
		OnFadeOutComplete = new UnityEvent();
	}

	public void Fade(CanvasGroup screen, float duration, e_FadeDirection direction)
	{
		FadeData d = new FadeData();
		d.canvasGroup = screen;
		d.fadeDirection = direction;
		d.timeElapsed = 0;
		d.duration = duration;
		m_FadeData.Add(d);
	}

	public void Update()
	{
		if (m_isRunning)
		{
			FadeData d;
			float start, end, pct = 1f;
			for (int i = 0; i < m_FadeData.Count; i++)
			{
				d = m_FadeData[i];
				FindStartEndPct(d.fadeDirection, d.timeElapsed, d.duration, out start, out end, out pct);
				// Alpha uses the elapsed time from before this frame's delta. For example, a 1 s
				// fade at 0.25 s elapsed gives alpha 0.25 for a fade-in and 0.75 for a fade-out.
				d.canvasGroup.alpha = Mathf.Lerp(start, end, pct);
				d.timeElapsed += m_clock.unscaledDeltaTime;
				m_FadeData[i] = d;
				if (d.timeElapsed >= d.duration)
				{
					m_ToDelete.Add(d);
				}
			}

			foreach(FadeData d2 in m_ToDelete)
			{
				// A fade-out that ends with alpha still above zero has its object deactivated. A
				// fade-in still below one is forced to full alpha and activated.
				if (d2.fadeDirection == e_FadeDirection.FADE_OUT && d2.canvasGroup.alpha > 0)
				{
					d2.canvasGroup.gameObject.SetActive(false);
				}

				if (d2.fadeDirection == e_FadeDirection.FADE_IN && d2.canvasGroup.alpha < 1)
				{
					d2.canvasGroup.alpha = 1;
					d2.canvasGroup.gameObject.SetActive(true);
				}
				m_FadeData.Remove(d2);

				// Fires once for each finished fade-out entry, after the entry has been removed.
				if (d2.fadeDirection == e_FadeDirection.FADE_OUT)
					OnFadeOutComplete.Invoke();
			}
			m_ToDelete.Clear();
		}
	}

	public void Start()
	{
		m_isRunning = true;
	}

	public void Stop()
	{
		// deactivate items that are currently fading in/out, put them back to state they should be, end of fade
		
		m_isRunning = false;
		string temp = string.Empty;
		foreach(FadeData d in m_FadeData)
		{
			temp = temp + d.canvasGroup.name + ":" + d.timeElapsed + "/" + d.duration + ", " + d.canvasGroup.alpha + "\n"; 
		}
		
		float start, end, pct = 1f;
		foreach (FadeData d in m_FadeData)
		{
			// Passing duration as the elapsed time gives pct 1, so only end matters: 1 for fade-in
			// and none, 0 for fade-out.
			FindStartEndPct(d.fadeDirection, d.duration, d.duration, out start, out end, out pct);
			d.canvasGroup.alpha = end;
		}

		m_FadeData.Clear();
	}

	protected void FindStartEndPct(e_FadeDirection direction, float timeElapsed, float duration, out float start, out float end, out float pct)
	{
		switch (direction)
		{
		case e_FadeDirection.FADE_IN:
			start = 0;
			end = 1;
			// Clamp01 keeps the alpha between 0 and 1 when the elapsed time overruns; a duration
			// of 0 counts as already finished.
			pct = duration > 0 ? Mathf.Clamp01(timeElapsed / duration) : 1f;
			break;
		case e_FadeDirection.FADE_OUT:
			start = 1;
			end = 0;
			pct = duration > 0 ? Mathf.Clamp01(timeElapsed / duration) : 1f;
			break;
		case e_FadeDirection.FADE_NONE:
		default:
			start = 1;
			end = 1;
			pct = 1;
			break;
		}
	}



}
