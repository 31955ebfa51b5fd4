/*
 * Tracks the player's health and runs death, capture and level reset. Damage and healing go
 * through SetHealth, which keeps the HUD bar at current over starting health. When health reaches
 * zero, Update calls PlayerStartDeath on the first frame and PlayerDead on later ones, which arms
 * a timer that ends the scene after m_resetAfterDeathTime. The public CapturePlayer can cancel
 * that reset and revive the player at half health. State is saved and restored through
 * PlayerHealthSaveData.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour, ISaveDataContainer
{
	// public
	public DifficultyLevelHealth m_healthObjStarting;
	public AudioClip[] m_tookDamageSounds, m_tookDamageSoundsFemale;
	public float m_tookDamageSoundDelay;
	public AudioClip[] m_shovedSounds, m_shovedSoundsFemale;

	// visible private
	private float							mv_healthCurrent;
	private Animator 						m_playerAnimator;
	
	// Serialize References
	private PlayerMovement 					m_playerMovement;
	private PlayerCore 						m_playerCore;
	private HashIDs 						m_hash;
	private AlarmSystem						m_alarmSystem;
	private MoralitySystem					m_moralitySystem;
	private HUDManager						m_hudManager;
	private DebugCheats						m_debugCheats;
	private PPAchievementsManager			m_achievementsManager;
	private CentralManager					m_centralManager;
	private PPClock							m_clock;
	private TimeOfDayManager				m_timeOfDayManager;
	private PlayerCharSetup					m_playerCharSetup;
	
	// visible public
	[HideInInspector]	public bool 		mv_playerCaptured;
	public float 			m_resetAfterDeathTime = 5f;
	public float m_tookDamageSoundVolume = 1f;
	public float m_shovedSoundVolume = 1f;
	
	/// <summary>
	/// The default of 30 is replaced in Awake by SetupHealthLevels from m_healthObjStarting; it is
	/// the divisor for the health bar and the cap for GainHealth.
	/// </summary>
	private float			mv_healthStarting = 30f;
	private float			mv_levelResetTimer;
	private bool 			mv_playerDead;
	private bool 			mv_resetLevel;
	[HideInInspector]	public bool				mv_resetLevelScriptTriggered;
	[HideInInspector]	public bool 			mv_resetLevelFromMenu;
	[HideInInspector]	public bool				mv_playerDoDeathAnimation = true;	// will not be true when captured, so we can use special captured animations
	[HideInInspector]	public int				mv_capturePlayerCount;

	void Awake () 
	{
		m_hudManager = HUDManager.GetHudManager();
		m_playerMovement = GetComponent<PlayerMovement>();
		m_playerCore = GetComponent<PlayerCore>();
		m_playerCharSetup = GetComponent<PlayerCharSetup>();

		GameObject go = GameObject.FindGameObjectWithTag("CentralSystems");
		m_hash = go.GetComponent<HashIDs>();
		m_centralManager = go.GetComponent<CentralManager>();
		m_clock = go.GetComponent<PPClock>();
		m_timeOfDayManager = go.GetComponent<TimeOfDayManager>();
		m_alarmSystem = go.GetComponent<AlarmSystem>();
		m_moralitySystem = go.GetComponent<MoralitySystem>();
		m_achievementsManager = go.GetComponent<PPAchievementsManager>();

		// m_hudManager must already be set here, because SetupHealthLevels pushes the full bar to
		// the HUD.
		SetupHealthLevels();
		mv_resetLevel 					= false;
		mv_resetLevelScriptTriggered 	= false;
		mv_resetLevelFromMenu 			= false;
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		m_debugCheats = gameController.GetComponent<DebugCheats>();

		mv_capturePlayerCount = 2;	// 2 = Running Guard, 1 = Regular Guard, 0 = don't capture
	}
	
	void Start() 
	{
		// The animator is only fetched here, so the death handling in Update relies on Start
		// having run.
		m_playerAnimator = PlayerCharSetup.GetAnimator( gameObject );
	}

	public void SetupHealthLevels()
	{
		mv_healthStarting = m_healthObjStarting.GetHealth();
		mv_healthCurrent = mv_healthStarting;
		m_hudManager.SetHealthBar(mv_healthCurrent / mv_healthStarting);
	}

	void Update () 
	{
		// The first frame at or below zero only starts the death. Every later frame repeats
		// PlayerDead and forces the flags back to a plain death reset until health rises above
		// zero again, as CapturePlayer does.
		if(mv_healthCurrent <= 0f)
		{
			if (mv_playerDead == false)
				PlayerStartDeath();
			else
			{
				PlayerDead();
				mv_resetLevel 					= true;
				mv_resetLevelScriptTriggered 	= false;
				mv_resetLevelFromMenu 			= false;
			}
		}

		if (mv_resetLevel == true)
			LevelResetUpdate();
	}

	public void ResetLevelNowToMainMenu( bool scriptTriggered = false, bool fromMenu = false )
	{
		m_debugCheats.ResetFirstTime();
		ResetLevelNow( scriptTriggered, fromMenu, false, false );
	}

	public void ResetLevelNow( bool scriptTriggered = false, bool fromMenu = false, bool doCapturePlayer = true, bool forceSkipTitleCards = false )
	{
		// Starts the timer one second short of m_resetAfterDeathTime: with the default 5 it begins
		// at 4, and the scene ends after about one second of clock time.
		mv_levelResetTimer 				= m_resetAfterDeathTime - 1f;

		// A count of 0 makes CapturePlayer refuse, so this reset cannot turn into a capture.
		if (doCapturePlayer == false)
			mv_capturePlayerCount = 0;

		if (forceSkipTitleCards == true)
			m_debugCheats.m_levelResetSkipMenus = true;

		mv_resetLevel 					= true;
		mv_resetLevelScriptTriggered 	= scriptTriggered;
		mv_resetLevelFromMenu 			= fromMenu;
	}

	public void PutThisPlayerInCage( InteractiveCage m_putPlayerInCage )
	{
		mv_playerCaptured = true;
		m_putPlayerInCage.PutPlayerInCage();
	}

	public void FreePlayer()
	{
		mv_playerCaptured = false;
	}

	private void PlayerStartDeath()
	{
		mv_playerDead 								= true;

		// A captured player, or one with the death animation disabled, gets the in-cage death bool
		// instead.
		if (mv_playerDoDeathAnimation == true && mv_playerCaptured == false)
		{
			m_playerAnimator.SetBool( m_hash.deadBool, true);
		}
		else
		{
			m_playerAnimator.SetBool( m_hash.deadInCageBool, true );
		}
		m_playerCore.ResetPlayerBusy();
		m_playerAnimator.SetBool( m_hash.shovedBool, false );

 		m_playerMovement.CleanUpGunUse();
  		m_centralManager.StopNarrationVoice();
		if ( m_playerMovement.CarryingBody() ) m_playerMovement.DropBody();
	}
	
	public bool IsPlayerDead()
	{
		return mv_playerDead;
	}

	private void PlayerDead()
	{
		// if player dead on transition back set this to false
		int playerCurrentState = m_playerAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if( playerCurrentState == m_hash.dyingState )
			m_playerAnimator.SetBool( m_hash.deadBool, false );

		if( playerCurrentState == m_hash.dyingInCageState )
			m_playerAnimator.SetBool( m_hash.deadInCageBool, false );
	
		if( playerCurrentState == m_hash.playerShovedByEnemyState )
			m_playerAnimator.SetBool( m_hash.shovedBool, false );
		
		m_hudManager.HideReticle();
		m_playerMovement.CleanUpGunUse();
		m_playerAnimator.SetFloat( m_hash.speedFloat, 0.0f); // supress corpse accel
		m_alarmSystem.ResetAlarmDelay( -1f );

		// Disabling PlayerCore and PlayerMovement stops player control; CapturePlayer re-enables
		// both.
		m_playerCore.enabled = false;
		m_playerMovement.enabled = false;
		GetComponent<AudioSource>().Stop();	// stop all player singleton audio like deap breathing
	}

	public bool CapturePlayer()
	{
		bool wasCaptured = false;

		// Capture needs the morality system's consent and a remaining count. A count of exactly 1
		// is passed as true to choose the spawn location, matching the guard types noted in Awake.
		if (m_moralitySystem.ShouldDoCapture() == true && mv_capturePlayerCount > 0)
		{
			LevelSpawnController levelController = GameObject.FindGameObjectWithTag( "LevelSpawnController" ).GetComponent<LevelSpawnController>();
			if (levelController.TriggerCaptureSpawnLocation( mv_capturePlayerCount == 1 ) == true)
			{
				mv_resetLevel = false;

				// Example: 2 becomes 1 on the first capture and 0 on the second. A big-time
				// murderer goes straight to 0, so no further capture happens.
				if (m_moralitySystem.IsPlayerBigtimeMurderer() == true)
					mv_capturePlayerCount = 0;
				else
					mv_capturePlayerCount--;

				// With starting health 30 this revives at 15, which lifts health above zero and
				// stops Update from calling PlayerDead. mv_resetLevel was cleared above so the
				// pending reset does not fire.
				SetHealth( mv_healthStarting * 0.5f );
				BTEnemyCore.DeleteAllDeadEnemies();
				m_timeOfDayManager.AdvanceTimeOnCapture();

				m_moralitySystem.SetCaptureAlarmSetOffs();
				
				// Reset bits to come back to life
				m_playerCore.ResetAudio();
				m_playerCore.enabled = true;
				m_playerMovement.enabled = true;
				mv_playerDead = false;
				mv_levelResetTimer = 0;
				m_playerAnimator.Play( m_hash.idleState );
				wasCaptured = true;
				m_achievementsManager.RecordCaptured();
			}
		}

		return wasCaptured;
	}

	private void LevelResetUpdate()
	{
		// The timer advances by m_clock.deltaTime, so it follows that clock rather than Unity's
		// Time.
		mv_levelResetTimer += m_clock.deltaTime;

		if(mv_levelResetTimer >= m_resetAfterDeathTime)
		{
			m_hudManager.HideAllHUD(true);
			m_centralManager.EndSceneUpdate();
		}
	}

	public float GetHealth()
	{
		return mv_healthCurrent;
	}

	public void SetHealth(float newHealth)
	{
		// There is no clamping here: values below zero or above starting health are stored and
		// shown as they are.
		mv_healthCurrent = newHealth;
		m_hudManager.SetHealthBar(mv_healthCurrent / mv_healthStarting);
	}

	public void GainHealth(float amount)
	{
		bool wasDead = (mv_healthCurrent <= 0f);
		float newHealth = mv_healthCurrent + amount;
		// Caps at starting health, so 25 + 10 with a starting health of 30 gives 30. A negative
		// amount that takes health from above zero to zero or below suppresses capture.
		newHealth = Mathf.Min( mv_healthStarting, newHealth );
		SetHealth( newHealth );
		if (wasDead == false && mv_healthCurrent <= 0f)
		{
			m_moralitySystem.SuppressCapture( true );
		}
	}

	public void PlayShovedSound()
	{
		AudioClip[] soundsToPlay;
		if (m_playerCharSetup.mv_gender == ePlayerGender.Female)
		{
			soundsToPlay = m_shovedSoundsFemale;
		}
		else
		{
			soundsToPlay = m_shovedSounds;
		}
		
		// An empty array plays nothing.
		if (soundsToPlay.Length > 0)
		{
			int index = RandomPP.Range( 0, soundsToPlay.Length );
			m_playerCore.PlayAudioClipOnMe( soundsToPlay[index], priority : 64, volumeToPlay: m_shovedSoundVolume );
		}
	}

	public void PlayTakeDamageSound()
	{
		AudioClip[] soundsToPlay;
		if (m_playerCharSetup.mv_gender == ePlayerGender.Female)
		{
			soundsToPlay = m_tookDamageSoundsFemale;
		}
		else
		{
			soundsToPlay = m_tookDamageSounds;
		}

		if (soundsToPlay.Length > 0)
		{
			int index = RandomPP.Range( 0, soundsToPlay.Length );
			m_playerCore.PlayAudioClipOnMeDelayed( soundsToPlay[index], m_tookDamageSoundDelay, priority : 64, volumeToPlay : m_tookDamageSoundVolume );
		}
	}

	public void TakeDamage(float amount, bool byPlayer, Vector3 hitPosition)
	{
		// With the invincibility cheat on, the health change and the sound are skipped, but the
		// HUD flash still plays.
		if (m_debugCheats.m_debugPlayerInvincible == false)
		{
			SetHealth( mv_healthCurrent - amount );
			PlayTakeDamageSound();
		}
		else
		{
			Debug.Log( "Player Invincible Damage " + amount + " at time " + m_clock.time );
		}

		m_hudManager.StartHealthFlash();
	}

	public Vector3 GetPlayerShootAtPosition()
	{
		return transform.position + Vector3.up * 1.5f; // getting player shoot at position 
	}

	// SAVING ////////////////////////////////////////////////////////////////////////////////////////////////////
	public T GetSaveData<T>()
	{
		// Wraps the snapshot from CreateSaveData in the serializer's format T.
		return Serializer.singleton.GetSerializedData<T>( CreateSaveData(), false );
	}
	
	protected PlayerHealthSaveData CreateSaveData()
	{
		return new PlayerHealthSaveData( mv_healthStarting, mv_healthCurrent, mv_playerDoDeathAnimation, mv_capturePlayerCount );
	}
	
	public void RestoreFromSave<T>( T data )
	{
		PlayerHealthSaveData saveData = Serializer.singleton.GetDeserializedData<PlayerHealthSaveData, T>( data );
		if (saveData == null)
		{
			Debug.Log( "PlayerHealth.RestoreFromSave: Error, save data passed in cannot cast to PlayerHealthSaveData.  Cannot restore. " );
		}
		else
		{
			try
			{
				// Starting health is restored before SetHealth so the HUD ratio uses the saved
				// maximum.
				mv_healthStarting = saveData.m_healthStarting;
				SetHealth( saveData.m_healthCurrent );
				mv_playerDoDeathAnimation = saveData.m_playerDoDeathAnimation;
				mv_capturePlayerCount = saveData.m_capturePlayerCount;
			}
			catch( System.NullReferenceException ex )
			{
				Debug.Log( "PlayerHealth.RestoreFromSave: Error, tried to restore but some data was null. " + ex.Message);
			}
		}
	}
}
