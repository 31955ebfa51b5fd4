using UnityEngine;
using System;

/// <summary>
/// Radio that plays its clip from a random point for a fixed time after each use.
/// </summary>
public class PersonalRadio : UsableObject 
{
	/// <summary>
	/// Seconds of play before StopRadio. Start min and max are seconds into the clip, so the clip
	/// should be longer than the max.
	/// </summary>
	public float m_radioPlaytime = 5;
    public float m_songStartTimeMin = 5;
    public float m_songStartTimeMax = 120;
    public GameObject m_soundObject;

	// Normal updated variables
	float m_timeUntilDone;

	AudioSource m_myAudioSource;
	float m_myAudioVolume;
	CentralManager m_centralManager;
	
	////////////////////////////////
	// Public functions:
	protected override void Awake()
	{
		m_myAudioSource = GetComponent<AudioSource>();
		m_myAudioVolume = m_myAudioSource.volume;
		// -1 means not playing. Update then never calls StopRadio.
		m_timeUntilDone = -1;
		m_centralManager = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<CentralManager>();
		base.Awake();
	}
	
	protected override void Update() 
	{
		if(m_timeUntilDone != -1 && m_timeUntilDone < m_clock.time) {
			StopRadio();
		}
		base.Update();
	}
		
	////////////////////////////////
	// Private functions:
	void PlayRadio()
	{
        if (m_soundObject != null) {
            Instantiate(m_soundObject, transform.position, transform.rotation);
        }
		// Using the radio again while it plays restarts the playtime from now. For example, at
		// time 20 with the default 5, it stops after 25.
		m_timeUntilDone = m_clock.time + m_radioPlaytime;
		m_centralManager.PlayAudioOnSource(m_myAudioSource, m_myAudioVolume, eAudioType.SFX);
        // The seek happens after playback starts. Each use picks a new random point between min
        // and max seconds.
        m_myAudioSource.time = RandomPP.Range(m_songStartTimeMin, m_songStartTimeMax);
	}

	void StopRadio()
	{
		m_timeUntilDone = -1;

		m_myAudioSource.Stop();
	}

    public override void GetUseType(out ePlayerInteractTypeUse curPlayerInteractUse, out ePlayerInteractTypeNonLethal curPlayerInteractNonLethal, out ePlayerInteractTypeThird curPlayerInteractThird, out ePlayerInteractTypeLethal curPlayerInteractLethal) {
        curPlayerInteractUse = ePlayerInteractTypeUse.TurnOn;
        curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.none;
		curPlayerInteractThird = ePlayerInteractTypeThird.none;
        curPlayerInteractLethal = ePlayerInteractTypeLethal.none;
    }
    // Returns if the usage was used successfully
    public override bool UseObject() {
        PlayRadio();
        base.UseObject();
        return true;
    }
    // Use this for initialization (allows overriding things)
    protected override void InitAdditionalOptimizations() {
        // Override this and init your optimizations in here
    }

    // Do any additional object per frame optimizations in here
    protected override void PerformAdditionalOptimizations() {
        // Override this and do your optimizations in here
    }
}
