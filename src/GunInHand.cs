using UnityEngine;

public class GunInHand : UseableInventoryObject
{
	[HeaderAttribute("GUN PARAMETERS")]
	public eGunType m_gunType;
	public float m_shotRandomAngle;
	public float m_knockoutMultiplier;

	private AudioSource m_gunSound;
	private PPClock m_clock;
	private CentralManager m_centralManager;
	private HashIDs m_hash;                                   // Reference to the HashIDs.
	[HideInInspector]
	public LineRenderer[] m_gunShotLine;                   // Reference to the laser line.
	public float m_gunDamage = 10f;                                 // The amount of damage to be done each shot.
	[Tooltip("Only used by player right now.")]
	public float m_gunDelayBetweenShots = 0.5f;                      // The time between each shot.
	public int m_numberOfShots = 1;
	public float m_shootRange = 20f;                        // The distance the gun can fire.
	public float m_flashIntensity = 3f;                     // The intensity of the light when the gun fires.
	public float m_fadeSpeed = 10f;                         // The speed that the lights, sound and laser line fade when the gun is fired.
	private Light m_gunShotLight;

	private static float m_gunShotLightIntensityToTurnOffLines = 0.4f;
	private static float m_gunShotLightIntensityToTurnSelfOff = 0.1f;

	public GameObject m_gunShotSoundObject;
	private float m_gunVolume;


	/// <summary>
	/// This needs an object tagged CentralSystems with HashIDs, PPClock and CentralManager. It also
	/// needs at least one child LineRenderer, and the first must carry a Light, or the indexing
	/// below throws.
	/// </summary>
	void Awake()
	{
		// Get the source for this gun.
		m_gunSound = GetComponent<AudioSource>();

		GameObject theCentralSystemsObject = GameObject.FindGameObjectWithTag( "CentralSystems" );
		m_hash = theCentralSystemsObject.GetComponent<HashIDs>();
		m_clock = theCentralSystemsObject.GetComponent<PPClock>();
		m_centralManager = theCentralSystemsObject.GetComponent<CentralManager>();

		// Get the components.
		m_gunShotLine = GetComponentsInChildren<LineRenderer>();
		m_gunShotLight = m_gunShotLine[0].gameObject.GetComponent<Light>();

		// The configured volume is cached so that every shot plays at the authored level.
		m_gunVolume = m_gunSound.volume;
	}



	/// <summary>
	/// The flash decays exponentially toward 0 at the clock's rate. Lines hide once it drops below
	/// 0.4, and the light snaps to 0 below 0.1. At fade speed 10 and a 0.016 delta, each frame
	/// keeps about 84 percent of the intensity.
	/// </summary>
	void Update()
	{
		// If the gun light is on, then calculate the new intensity of the light using Lerp.
		if ( m_gunShotLight.intensity >= m_gunShotLightIntensityToTurnSelfOff )
		{
			m_gunShotLight.intensity = Mathf.Lerp( m_gunShotLight.intensity, 0f, m_fadeSpeed * m_clock.deltaTime );
		}
		else
		{
			DeactivateShotLight();
		}

		if ( m_gunShotLight.intensity < m_gunShotLightIntensityToTurnOffLines )
		{
			DeactiveShotLines();
		}
	}


	public float GetDamage()
	{
		return m_gunDamage;
	}

	public float KnockoutMultiplier()
	{
		return m_knockoutMultiplier;
	}

	public void DeactiveShotLines()
	{
		for ( int i = 0; i < m_gunShotLine.Length; ++i )
		{
			m_gunShotLine[i].enabled = false;
		}
	}

	public void DeactiviateShotEffects()
	{
		DeactiveShotLines();
		DeactivateShotLight();
	}

	private void DeactivateShotLight()
	{
		m_gunShotLight.intensity = 0f;
	}

	public Vector3 GetShootOrigin()
	{
		return m_gunShotLine[0].transform.position;
	}

	public Vector3 GetShootForward()
	{
		return m_gunShotLine[0].transform.forward;
	}

	public override bool IsGun()
	{
		return true;
	}

	/// <summary>
	/// whichLine picks one line per pellet. Line 0 alone triggers the flash and sound, so a
	/// multi-shot only plays its effects once. An index past the array only logs an error.
	/// </summary>
	public void ShotEffects( Vector3 impactPosition, int whichLine, bool makeSoundEvent = true, bool suppressLine = false )
	{
		if ( !suppressLine && whichLine < m_gunShotLine.Length )
		{
			m_gunShotLine[whichLine].SetPosition( 0, m_gunShotLine[whichLine].transform.position );
			m_gunShotLine[whichLine].SetPosition( 1, impactPosition );
			m_gunShotLine[whichLine].enabled = true;
		}
		if ( whichLine >= m_gunShotLine.Length )
		{
			Debug.LogError( "Trying to shoot more effects than are set up on gun!" );
		}

		// If it's the first of these effects, then do these 0n this one only.
		if ( whichLine == 0 )
		{
			// Reset and show the light.
			m_gunShotLight.intensity = m_flashIntensity;

			// I dont know how many times this is getting called,
			// but I was actually getting a memory crash because of it
			if ( makeSoundEvent )
			{
				if ( m_gunShotSoundObject != null )
				{
					Instantiate( m_gunShotSoundObject, transform.position, transform.rotation );
				}
			}

			m_centralManager.PlayAudioOnSource( m_gunSound, m_gunVolume, eAudioType.SFX );
		}
	}

	public override bool IsEquipable()
	{
		return true;
	}

	public bool IsPistol()
	{
		return m_gunType == eGunType.Pistol;
	}

	public bool IsRifle()
	{
		return m_gunType == eGunType.Rifle;
	}

	public bool IsPoisonDart()
	{
		return m_gunType == eGunType.PoisonDart;
	}

	public bool IsTranqRifleDart()
	{
		return m_gunType == eGunType.SuperDartRifle;
	}

	public bool IsShotgun()
	{
		return m_gunType == eGunType.Shotgun;
	}

	/// <summary>
	/// Only pistol, rifle and shotgun have AI flags. Any other type logs and returns 0.
	/// </summary>
	public int GetAIGunShootingBool()
	{
		int shootingBool = 0;

		if ( m_gunType == eGunType.Pistol )
		{
			shootingBool = m_hash.targetInShootingRangePistolBool;
		}
		else if ( m_gunType == eGunType.Rifle || m_gunType == eGunType.Shotgun )
		{
			shootingBool = m_hash.targetInShootingRangeRifleBool;
		}
		else
		{
			Debug.LogError( "Unsupported GunType in GetAIGunShootingBool!" );
		}

		return shootingBool;
	}

	/// <summary>
	/// Poison darts share the pistol pose, and the super dart rifle shares the rifle pose. Any
	/// unlisted type returns 0.
	/// </summary>
	public int GetPlayerGunAimingBool()
	{
		int aimingBool = 0;

		if ( m_gunType == eGunType.Pistol )
		{
			aimingBool = m_hash.playerAimingPistolBool;
		}
		else if ( m_gunType == eGunType.Rifle || m_gunType == eGunType.Shotgun || m_gunType == eGunType.SuperDartRifle )
		{
			aimingBool = m_hash.playerAimingRifleBool;
		}
		else if ( m_gunType == eGunType.PoisonDart )
		{
			aimingBool = m_hash.playerAimingPistolBool;
		}

		return aimingBool;
	}

	public override bool UseInventoryObject( bool usedOnPickup = false, bool suppressUseText = false, bool forceEquip = false )
	{
		GameObject player = GameObject.FindGameObjectWithTag( "Player" );

		PlayerInventory playerInventory = player.GetComponent<PlayerInventory>();

		// The weapon is set up before Equip, so the inventory already holds the gun instance when
		// equipping runs.
		playerInventory.SetupPlayerWeapon( gameObject );

		playerInventory.Equip( this );

		base.UseInventoryObject( usedOnPickup, suppressUseText );

		return false;
	}

	public override void Unequip()
	{
		GameObject player = GameObject.FindGameObjectWithTag( "Player" );

		PlayerInventory playerInventory = player.GetComponent<PlayerInventory>();

		// The spawned gun instance is destroyed, not this pickup component.
		if ( playerInventory.mv_myGun != null )
		{
			Destroy( playerInventory.mv_myGun.gameObject );
		}

		base.Unequip();
	}
}
