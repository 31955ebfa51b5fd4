using UnityEngine;

/// <summary>
/// Thrown by the player after a short delay, like a mini pointer device.
/// </summary>
public class ThrownNoisemaker : MonoBehaviour 
{
	public bool m_thrownByPlayer = true;

	/// <summary>
	/// emits a single sound event object the first time it hits something.
	/// </summary>
	public GameObject m_soundObject;

	/// <summary>
	/// Delay in seconds after it hits the ground until it displays a sound event.
	/// </summary>
	public float m_delayUntilStart;

	/// <summary>
	/// If true, will show on the HUD the time until the noisemaker plays its sound effect,
	/// displaying m_delayUntilStart down to 0.00 as it counts down.
	/// </summary>
	public bool m_displayHUDTimer;

	/// <summary>
	/// How long the noisemaker persists until it deletes itself.
	/// </summary>
	public float m_myLifetime;

	/// <summary>
	/// Minimum time in its SFX that the sound display plays at,  picked at random.
	/// </summary>
	public float m_audioStartTimeMin;
	
	/// <summary>
	/// Maximum time in its SFX that the sound display plays at,  picked at random.
	/// </summary>
	public float m_audioStartTimeMax;
	
	private bool m_madeSound;
	private bool m_notifiedAI;
	private float m_timeToMakeNoise;
	private float m_timeUntilDelete;
	private AudioSource m_myAudioSource;
	private float m_audioVolume;
	private HUDManager m_hudManager;
    private PPClock m_clock;
    private CentralManager m_centralManager;

	// Use this for initialization
	void Awake () 
	{
		m_madeSound = false;
		m_notifiedAI = false;
		// -1 means no countdown is set. Both Update and the HUD read that value as "not yet
		// landed".
		m_timeToMakeNoise = -1.0f;
		m_myAudioSource = GetComponent<AudioSource>();
        m_audioVolume = m_myAudioSource.volume;
		m_hudManager = HUDManager.GetHudManager();
        GameObject e = GameObject.FindGameObjectWithTag("CentralSystems");
        m_clock = e.GetComponent<PPClock>();
        m_centralManager = e.GetComponent<CentralManager>();
	}

    void OnCollisionEnter(Collision collision)
    {
        //Only interact with AI if we're a player thrown noisemaker.
        if( m_thrownByPlayer && collision.gameObject.tag == "Enemy" )
        {
            BTEnemySight sight = collision.gameObject.GetComponent<BTEnemySight>();
            if (sight != null)
            {
				GameObject player = GameObject.FindGameObjectWithTag( "Player" );
                sight.SetPersonalLastSighting(player.transform.position);
                m_notifiedAI = true;
                MakeSound();
            }
        }
		
        if (!m_notifiedAI && !m_madeSound)
        {
			// Delay start of sound
	        if( m_delayUntilStart > 0.0f )
	        {
	        	// Every hit before the sound restarts the delay from that hit. A delay of 3 and a
	        	// hit at clock 10 gives the sound at 13.
	        	m_timeToMakeNoise = m_clock.time + m_delayUntilStart;
	        }
	        else
	        {
	        	MakeSound();
	        }
        }
    }

    private void MakeSound()
    {
        if (m_soundObject != null)
        {
            Instantiate(m_soundObject, transform.position, transform.rotation);
        }
		
		m_madeSound = true;
		// The delete time is set only here, so the deletion check in Update must wait until a
		// sound has been made.
		m_timeUntilDelete = m_clock.time + m_myLifetime;
		Rigidbody myRigidbody = GetComponent<Rigidbody>();
		// Halves the speed once the sound starts.
		myRigidbody.velocity = myRigidbody.velocity * 0.5f;
		
		m_centralManager.PlayAudioOnSource( m_myAudioSource, m_audioVolume, eAudioType.SFX );
		// It vibrates when first held, so start a little bit into the audio so it looks less odd.
		m_myAudioSource.time = RandomPP.Range( m_audioStartTimeMin, m_audioStartTimeMax );
    }
	
	// Update is called once per frame
	void Update () 
	{
		if( m_madeSound || m_notifiedAI )
		{
			// This check runs before the sound check below, so a sound made this frame is not
			// deleted until a later frame.
			if( m_clock.time > m_timeUntilDelete )
	        {
	        	m_hudManager.HideCountdownTimer();
	        	Destroy( gameObject );
	        }
		}
		
		if( !m_notifiedAI && !m_madeSound && m_timeToMakeNoise != -1.0f )
		{
	        if( m_timeToMakeNoise < m_clock.time )
	        {
	        	MakeSound();
	        }
		}
		
		if( m_displayHUDTimer )
		{
			if( m_madeSound )
			{
				m_hudManager.HideCountdownTimer();
			}
			else
			{
		        float currentTime;
		        if( m_timeToMakeNoise == -1.0f )
		        {
		        	// The HUD receives -1 until the device lands and a countdown exists.
		        	currentTime = -1.0f;
		        }
		        else
		        {
	        		currentTime = m_timeToMakeNoise - m_clock.time;
	        	}
				m_hudManager.SetCountdownTimer( currentTime );
			}
		}
	}
}
