/*
 * Plays a random clip from a list on this object's AudioSource at random intervals, through the
 * central manager. Disable stops playback and can play a random disable clip. Each new gap is
 * counted from the end of the clip just started.
 */
using UnityEngine;

public class RandomAudioPlayer : MonoBehaviour
{
	public AudioClip[] m_soundClips;

	public AudioClip[] m_disableClips;

	public float m_minTimeBetweenSounds = 3f;

	public float m_maxTimeBetweenSounds = 5f;

	public float m_volume = 1f;

	public bool m_enabledAtStart = true;

	private bool m_enabled;

	private float m_timeToPlayNextSound;

	private AudioSource m_audioSource;

	private PPClock m_clock;

	private CentralManager m_centralManager;

	private void Awake()
	{
		m_enabled = m_enabledAtStart;
		m_audioSource = GetComponent<AudioSource>();
		GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
		m_clock = centralSystems.GetComponent<PPClock>();
		m_centralManager = centralSystems.GetComponent<CentralManager>();
	}

	private void Start()
	{
		m_timeToPlayNextSound = m_clock.time + RandomPP.Range(m_minTimeBetweenSounds, m_maxTimeBetweenSounds);
	}

	public void Disable(bool playDeathSound)
	{
		m_enabled = false;
		m_audioSource.Stop();
		if (playDeathSound && m_disableClips.Length > 0)
		{
			m_audioSource.clip = m_disableClips[RandomPP.Range(0, m_disableClips.Length)];
			m_audioSource.volume = m_volume;
			// The disable clip plays directly on the source, not through the central manager.
			m_audioSource.Play();
		}
	}

	private void Update()
	{
		if (m_enabled && m_timeToPlayNextSound < m_clock.time)
		{
			// Needs a non-empty clip list while enabled.
			m_audioSource.clip = m_soundClips[RandomPP.Range(0, m_soundClips.Length)];
			m_centralManager.PlayAudioOnSource(m_audioSource, m_volume, eAudioType.SFX);
			// E.g. a 2 s clip at time 10 with a random gap of 4 schedules the next sound at 16.
			m_timeToPlayNextSound = m_audioSource.clip.length + m_clock.time + RandomPP.Range(m_minTimeBetweenSounds, m_maxTimeBetweenSounds);
		}
	}
}
