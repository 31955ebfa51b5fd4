using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// the main alarm system that oversees all of the alarms and managed each of them properly. This is a singleton so 
/// anything can ask by getting a reference to this manager
/// </summary>
public class AlarmSystem : MonoBehaviour, ISaveDataContainer {

	//read in as world units
	public float m_resetAlarmDelay = 5;
	float m_alarmEnemyMinDistance2;
	float m_alarmEnemyMaxDistance2;

	//the following are read in in terms of feet - when we get alram setup then they get converted into world units and
	//placed into the above variables because vectors don't store feet
	[Header( "Spawning Enemies" )]
	public float m_alarmEnemyMinDistance = 20;
	public float m_alarmEnemyMaxDistance = 80;

	public GameObject m_spawnedEnemyPrefab = null;

	public int m_numEnemiesToSpawnEasy = 0;
	public int m_numEnemiesToSpawnMedium = 1;
	public int m_numEnemiesToSpawnHard = 2;
	public int m_numEnemiesToSpawnImpossible = 2;
	public int m_numEnemiesToSpawnEasyLaterState = 0;
	public int m_numEnemiesToSpawnMediumLaterState = 1;
	public int m_numEnemiesToSpawnHardLaterState = 2;
	public int m_numEnemiesToSpawnImpossibleLaterState = 2;
	public int m_maxEnemiesToSpawn = 6;

	public float m_timeToKeepSpawnedEnemyAlive = 60.0f;

	List<AlarmBox> m_alarmBoxes; //holds a list of all of the alarm boxes in the scene to reset or set off

	PPClock m_clock;
	PPObjectManager m_objectManager;
	AudioSource[] m_sirens;
	float m_sirenBaseVolume = 1.0f;
	[HideInInspector]
	public AudioSource[] m_sirensVoice;
	bool m_sirensVoiceIsMusic = false;
	public float m_lowerSirenVoiceVolume = 0.5f;
	public float m_fullSirenVoiceVolume = 1.0f;
	GameObject m_player;
	PlayerInventory m_playerInventory;
	MoralitySystem m_moralitySystem;
	PPAchievementsManager m_achievementsManager;

	Vector3 mv_playerPosition = DEF.RESET_POSITION; //if this gets set off then spawn people from that location and the siren does the following things:
	//  -if someone has seen the player the spawn doesn't happen
	//  -while someone has seen the player the siren becomes blinking
	//  -once the player has not been seen for a minimum duration it turns off

	bool mv_alarmSystemEnabled = true;
	float mv_alarmSytemDisabledTime = -1.0f;

	HUDManager m_hudManager;
	SavedSettings m_savedSettings;
	CentralManager m_centralManager;
	GameObject[] m_alarmEnemySpawns;
	bool m_paDialogPaused = false; //when dialog is happening the PA dialog needs to be muted
	public float m_PADialogPauseTimeAfterVO = 5.0f;
	float m_timeToUnpausePADialog = -1.0f;

	float mv_countdownToReset = 0.0f;

	DifficultyLevelManager m_difficultyManager;

	public float m_extendedDisableMinutes = 2.0f; //interpreNeed to disable / unable alarm time based on different stuff - this is for game end so the cops don't come get you after ending the game

	ReplayManager m_replayManager;

	[HideInInspector] //this is used by the aiming script to determine if we have anyone looking at the player at the moment when checking for setting off the alarm
	public int mv_canSeePlayerEnemyCount = 0;

	[HideInInspector]
	public bool mv_deadBodyFound = false;
	[HideInInspector]
	public float mv_playerRelatedGunfireTime = 0.0f;

	//these values are used by enemy reactions to setting off an alarm
	List<BTEnemyCore> mv_trackedSpawnedEnemies;
	float mv_currentAlarmTime = 0.0f;
	float m_alarmLastScriptResetTime = 0.0f;

	/// <summary>
	/// gets some standard references that the alarm system will need
	/// </summary>
	private void SetupCoreObjects()
	{
		// m_centralManager acts as the "already set up" flag, so the lookups run once. Awake,
		// UpdateSirenVolume and SetPAVoicesVolume can all call this safely in any order. The
		// player, game controller and central systems tagged objects must exist, or the
		// GetComponent calls throw.
		if(m_centralManager == null)
		{
			m_player = GameObject.FindGameObjectWithTag("Player");
			m_playerInventory = m_player.GetComponent<PlayerInventory>();

			GameObject gamecontroller = GameObject.FindGameObjectWithTag("GameController");
			m_savedSettings = gamecontroller.GetComponent<SavedSettings>();

			GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
			m_centralManager = centralSystems.GetComponent<CentralManager>();

			GameObject[] siren = GameObject.FindGameObjectsWithTag("Siren");
			m_sirens = new AudioSource[siren.Length];
			m_sirensVoice = new AudioSource[siren.Length];
			// Each siren object's first AudioSource is the siren sound and its second is the PA
			// voice. A siren with fewer sources leaves a null slot, and the voice loops skip null
			// slots.
			for (int i = 0; i < m_sirens.Length; i++)
			{
				AudioSource[] sirens = siren[i].GetComponents<AudioSource>();
				if(sirens.Length>0)
				{
					m_sirens[i] = sirens[0];
				}
				if(sirens.Length>1)
				{
					m_sirensVoice[i] = sirens[1];
				}
			}
			// The first siren's inspector volume becomes the base volume for every siren.
			if(m_sirens.Length>0)
				m_sirenBaseVolume = m_sirens[0].volume;
		}
	}

	void Awake()
	{
		SetupCoreObjects();

		m_difficultyManager = GetComponent<DifficultyLevelManager>();

		//keep a list of enemies that are spawned with one of these alarms so that we can handle it later updating their 
		//state as appropriate.  If the alarm turns off for example then it's better to remove them - and they will turn back
		//into normal BTEnemies later
		mv_trackedSpawnedEnemies = new List<BTEnemyCore>();

		//register alarm boxes
		GameObject[] alarmboxes = GameObject.FindGameObjectsWithTag( "UsableObject" );
		m_alarmBoxes = new List<AlarmBox>();
		for( int i = 0; i < alarmboxes.Length; i++ )
		{
			AlarmBox ab = alarmboxes[i].GetComponent<AlarmBox>();
			if( ab != null )
			{
				m_alarmBoxes.Add( ab );
			}
		}

		m_alarmEnemySpawns = GameObject.FindGameObjectsWithTag( "AlarmSpawn" );

		// The bounds are squared once here so they can be compared to sqrMagnitude. Later changes
		// to m_alarmEnemyMinDistance or m_alarmEnemyMaxDistance have no effect until Awake runs
		// again.
		m_alarmEnemyMinDistance2 = m_alarmEnemyMinDistance * m_alarmEnemyMinDistance;
		m_alarmEnemyMaxDistance2 = m_alarmEnemyMaxDistance * m_alarmEnemyMaxDistance;

		m_moralitySystem = GetComponent<MoralitySystem>();
		m_hudManager = HUDManager.GetHudManager();

		m_objectManager = GetComponent<PPObjectManager>();
		m_achievementsManager = GetComponent<PPAchievementsManager>();

		m_clock = GetComponent<PPClock>();

		if(m_moralitySystem == null)
		{
			Debug.LogError("Did not find morality system on  Alarm system object!");
		}

		mv_playerRelatedGunfireTime = -1000.0f;

		GameObject spawnManager = GameObject.FindGameObjectWithTag( "LevelSpawnController" );
		m_replayManager = spawnManager.GetComponent<ReplayManager>();
	}

	private GameObject GetSpawnedEnemy()
	{
		GameObject toSpawn = m_spawnedEnemyPrefab;
		// A non-null enemy from the replay manager replaces the default prefab.
		GameObject replayOverride = m_replayManager.GetCurrentAlarmEnemy();
		if( replayOverride != null )
			toSpawn = replayOverride;

		return toSpawn;
	}

	public void ExtendedDisable()
	{
		mv_alarmSystemEnabled = false;
		// The minutes are converted to seconds on the game clock. With the default of 2 minutes,
		// the alarm re-enables 120 seconds later.
		mv_alarmSytemDisabledTime = m_clock.time + (m_extendedDisableMinutes * 60);

		for( int i = 0; i < m_alarmBoxes.Count; i++ )
		{
			m_alarmBoxes[i].SetAlarmSuspended();
		}
	}

	public bool SomeoneHasPlayerInSight()
	{
		return mv_canSeePlayerEnemyCount > 0;
	}

	public void DeleteSpawnedEnemies()
	{
		for( int i = 0; i < mv_trackedSpawnedEnemies.Count; i++ )
		{
			if( mv_trackedSpawnedEnemies[i] == null )
			{
				Debug.LogError( "Tracked spawned enemey " + i + " is null!" );
				continue;
			}

			mv_trackedSpawnedEnemies[i].DestroyNPC();
		}
	}

	void Update()
	{
		// The countdown stops while a dead body is found, so the alarm cannot reset by itself
		// then. When the countdown expires while someone still sees the player, it is cleared
		// without resetting and has to be restarted, for example by PlayerLost.
		if( AlarmOn() && !mv_deadBodyFound )
		{
			if( mv_countdownToReset > 0.0f )
			{
				mv_countdownToReset -= m_clock.deltaTime;
				if( mv_countdownToReset <= 0.0f )
				{
					if( !SomeoneHasPlayerInSight() )
					{
						ResetAlarmNow();
					}
					mv_countdownToReset = 0.0f;
				}
			}
		}

		SwitchAlarms();

		// A disabled time of -1 means no re-enable is pending. The alarm is reset on re-enable so
		// that state left from before the disable does not carry on.
		if( mv_alarmSytemDisabledTime != -1.0f && mv_alarmSytemDisabledTime < m_clock.time )
		{
			mv_alarmSystemEnabled = true;
			mv_alarmSytemDisabledTime = -1.0f;
			ResetAlarmNow(); //if we turned an alarm on and then disabled it, reset the alarm once we reenable it (otherwise it will spawn enemies)
		}

		if( m_timeToUnpausePADialog != -1.0f && m_timeToUnpausePADialog < m_clock.time )
		{
			UnpausePADialogNow();
		}
	}
	
	public Vector3 GetPlayerSightedPosition()
	{
		return mv_playerPosition;
	}

	public float GetCurrentPlayerSightedTime()
	{
		return mv_currentAlarmTime;
	}

	public void SetOffAlarm( Vector3 newPlayerPosition )
	{
		if( mv_alarmSystemEnabled )
		{
			UpdateAlarmPosition( newPlayerPosition );

			m_moralitySystem.RecordAlarmSetOff();
			m_achievementsManager.RecordAlarmSetOff();
			for( int i = 0; i < m_alarmBoxes.Count; i++ )
			{
				m_alarmBoxes[i].SetAlarmState( true );
			}

			// reset the enemies spawned for this alarm turning on
			SpawnAlarmEnemies();
		}
	}

	public void ResetAlarmNow()
	{
		mv_playerPosition = DEF.RESET_POSITION;

		for( int i = 0; i < m_alarmBoxes.Count; i++ )
		{
			m_alarmBoxes[i].SetAlarmState( false );
		}
	}

	//when something stopped the alarm because of script logic then we need to do disable it as if we turned off an alarm box
	//but then also make sure it doesn't become reset right away by turning back on a shouldAlarmBeOn state after we 
	//turned it off
	public void ResetAlarmNowFromScript()
	{
		// The script reset time is recorded before disabling. The 10 second disable stops
		// SetOffAlarm from turning the alarm straight back on in that window.
		m_alarmLastScriptResetTime = m_clock.time;
		ResetAlarmNow();
		mv_alarmSystemEnabled = false;
		mv_alarmSytemDisabledTime = m_clock.time + 10.0f;
	}

	/// <summary>
	/// take new player calculation position information to newPlayerPosition
	/// </summary>
	/// <param name="newPlayerPosition"></param>
	public void UpdateAlarmPosition( Vector3 newPlayerPosition )
	{
		m_playerInventory.PlayerSeenCheckCostume();

		// A fresh sighting cancels any pending reset countdown.
		mv_countdownToReset = 0.0f;
		mv_playerPosition = newPlayerPosition;
		mv_currentAlarmTime = m_clock.time;
	}

	public float AlarmLastResetTime()
	{
		return m_alarmLastScriptResetTime;
	}

	public void DeadBodySeen()
	{
		if(AlarmOn())
		{
			//make sure that the siren stays on no matter what until the player places the body in a dumpster!
			mv_deadBodyFound = true;
			m_moralitySystem.RecordAlarmSetOffDeadBody();
			Debug.Log("Dead Body seen alarm!");
		}
	}

	public void ResetAlarmDelay( float otherDelay = -1.0f )
	{
		if(AlarmOn())
		{
			if( otherDelay != -1.0f )
			{
				mv_countdownToReset = otherDelay;
			}
			else
			{
				mv_countdownToReset = m_resetAlarmDelay;
			}
		}
	}

	public void PlayerLost()
	{
		if( AlarmOn() && !SomeoneHasPlayerInSight() )
		{
			//start the countdown to reset with the USUAL time delay since we haven't resighted the player
			ResetAlarmDelay();
		}
	}

	public bool AlarmOn()
	{
		// The alarm counts as on whenever the sighted position differs from DEF.RESET_POSITION.
		// Resetting the alarm means writing that sentinel back, and nothing else tracks the on
		// state.
		return mv_playerPosition != DEF.RESET_POSITION;
	}

	/// <summary>
	/// keep each of the sirens on or off depending on if the alarm is on or not:
	/// -if the alarm is off then 
	/// </summary>
	private void SwitchAlarms()
	{
		for(int i = 0; i < m_sirens.Length; i++)
		{
			if(AlarmOn())
			{
				if(!m_sirens[i].isPlaying)
				{
					m_centralManager.PlayAudioOnSource(m_sirens[i], m_sirenBaseVolume, eAudioType.SFX);
				}
			}
			else
			{
				m_sirens[i].Stop();
			}
		}
	}

	public void UpdateSirenVolume()
	{
		SetupCoreObjects();
		for(int i=0; i < m_sirens.Length; i++)
		{
			m_sirens[i].volume = m_centralManager.GetAudioVolume(m_sirenBaseVolume, eAudioType.SFX);
		}
	}

	public void PlayPAVoice( AudioClip clipToPlay,string[] clipToPlayTags,bool isMusic )
	{
		// trigger each sirens voice
		for( int i = 0; i < m_sirensVoice.Length; i++ )
		{
			if( m_sirensVoice[i] != null )
			{
				// Every voice is stopped first, so a null clip simply silences the PA. The
				// subtitle call still runs even then.
				m_sirensVoice[i].Stop();

				if( clipToPlay != null )
				{
					//set music to true so that we use the music setting, then refresh the voice volume so that when we do this the
					//volume will get set properly
					m_sirensVoiceIsMusic = isMusic;
					RefreshPAVoiceVolume();
					//set the clip
					m_sirensVoice[i].clip = clipToPlay;
					//and play it
					m_sirensVoice[i].Play();
				}
			}
		}

		m_hudManager.DisplaySubtitle( clipToPlay,5,clipToPlayTags );
	}

	public void StopPAVoice()
	{
		for( int i = 0; i < m_sirensVoice.Length; i++ )
		{
			if( m_sirensVoice[i] != null )
			{
				m_sirensVoice[i].Stop();
			}
		}
	}

	private void SetSirenVoiceVolume( float newVolume )
	{
		for( int i = 0; i < m_sirensVoice.Length; i++ )
		{
			if( m_sirensVoice[i] != null )
			{
				eAudioType output = eAudioType.PAVoice;
				if(m_sirensVoiceIsMusic)
				{
					output = eAudioType.Music;
				}
				m_sirensVoice[i].volume = m_centralManager.GetAudioVolume( newVolume,output );
			}
		}
	}

	//this is called when dialog starts up again to make sure the PA Voice pauses and then
	//times out after PAVoicePauseTime amount of time
	public void ConversationStartHandlePADialog()
	{
		m_paDialogPaused = true;
		// Clearing the timer stops an earlier conversation end from unpausing in the middle of
		// this one.
		m_timeToUnpausePADialog = -1.0f;
		LowerSirenVoiceVolume();
	}

	//this is called when convo ends to get the pa voice unpause after m_PADialogPauseTimeAfterVO amount of time
	public void ConversationEndHandlePADialog()
	{
		// The volume returns to full straight away, but the paused flag stays set until the timer
		// fires in Update. Until then RefreshPAVoiceVolume keeps lowering it.
		m_timeToUnpausePADialog = m_clock.time + m_PADialogPauseTimeAfterVO;
		FullSirenVoiceVolume();
	}

	private void UnpausePADialogNow()
	{
		m_paDialogPaused = false;
		m_timeToUnpausePADialog = -1.0f;
		FullSirenVoiceVolume();
	}

	public void LowerSirenVoiceVolume()
	{
		SetSirenVoiceVolume( m_lowerSirenVoiceVolume );
	}

	public void FullSirenVoiceVolume()
	{
		SetSirenVoiceVolume( m_fullSirenVoiceVolume );
	}

	public void RefreshPAVoiceVolume()
	{
		if(m_paDialogPaused)
		{
			LowerSirenVoiceVolume();
		}
		else
		{
			FullSirenVoiceVolume();
		}
	}

	public void SetPAVoicesVolume(float volume)
	{
		//setup core objects may be null because this is called from the game start master reset / parallax sorting manager script because game start
		//happens before other managers have been setup?
		SetupCoreObjects();
		m_savedSettings.m_paVolume = volume;
		RefreshPAVoiceVolume();
	}

	public bool PADialogPaused()
	{
		return m_paDialogPaused;
	}

	//Returns the "key area" best spawn GameObject for the player's position or 0 if none were in range
	public Vector3 GetBestSpawnEnemyLocation()
	{
		List<GameObject> bestObjects = new List<GameObject>();
		GetAlarmSpawnEnemyLocations(bestObjects, 1);

		// A zero vector means no spawn lay inside the distance band. A spawn placed exactly at the
		// origin cannot be told apart from that case.
		Vector3 result = new Vector3(0,0,0);
		if( bestObjects.Count > 0 )
		{
			result = bestObjects[0].transform.position;
		}
		
		return result;
	}

	/// <summary>
	/// gets the [number] best locations that we can spawn people closest to the player from the alarm spawn objects that 
	/// are closest to the player
	/// </summary>
	/// <param name="numToSpawn"></param>
	/// <returns></returns>
	private void GetAlarmSpawnEnemyLocations( List<GameObject> bestObjects, int numToSpawn )
	{
		Vector3 diff;
		float dist2;
		List<float> allDistances = new List<float>();
		for( int i = 0; i < m_alarmEnemySpawns.Length; i++ )
		{
			diff = m_alarmEnemySpawns[i].transform.position - m_player.transform.position;
			dist2 = diff.sqrMagnitude;
			// Squared distances are compared against squared bounds so no square root is needed.
			// Spawns exactly on either bound are excluded. With the default bounds of 20 and 80
			// the limits are 400 and 6400.
			if( dist2 > m_alarmEnemyMinDistance2 && dist2 < m_alarmEnemyMaxDistance2 )
			{
				//code to keep a sorted list of the [NumToSpawn] closest spawn objects to the player
				//add to the list in the first spot where we are in bounds or insert it at the start
				//if none were found
				//this is a weird distance sorting loop right here, we want to make sure we're
				//- adding in the next point at the place we are - meaning if we have points: 5,6,7 and add in a new
				//  point with a distance of 6 then we end up with this list: 5,6,6,7 where the "old" 6 gets to
				//  keep it's position in order to prefer it which is nice
				int insertPoint = 0;
				// Walks backward from the farthest kept entry, so a new spawn lands after any
				// equal distances. With kept distances 5,6,7, a new 6 goes to index 2, giving
				// 5,6,6,7, and the older 6 stays first.
				for( int j = bestObjects.Count - 1; j >= 0; j-- )
				{
					if(dist2 >= allDistances[j])
					{
						insertPoint = j + 1;
						break;
					}
				}

				//if the insertion point is within the bounds of the list that we care about then insert it
				if( insertPoint < numToSpawn )
				{
					bestObjects.Insert( insertPoint, m_alarmEnemySpawns[i] );
					allDistances.Insert( insertPoint, dist2 );
					//keep the list within the bounds of what we're interested in
					if( bestObjects.Count > numToSpawn )
					{
						bestObjects.RemoveAt( bestObjects.Count - 1 );
						allDistances.RemoveAt( allDistances.Count - 1 );
					}
				}
			}
		}
	}

	private void SpawnAlarmEnemies()
	{
		//figure out how many enemies to spawn based on the difficulty level
		int numToSpawn = 0;
		// When the morality system's middle PA dialog state is True, the later-state spawn counts
		// replace the normal counts for each difficulty.
		bool laterState = m_moralitySystem.mv_PAdialogMiddleState == eLogicState.True;
		switch(m_difficultyManager.mv_currentDifficultyLevel)
		{
			case eDifficultyLevels.Easy:
				if(laterState)
				{
					numToSpawn = m_numEnemiesToSpawnEasyLaterState;
				}
				else
				{
					numToSpawn = m_numEnemiesToSpawnEasy;
				}
				break;
			case eDifficultyLevels.Medium:
				if(laterState)
				{
					numToSpawn = m_numEnemiesToSpawnMediumLaterState;
				}
				else
				{
					numToSpawn = m_numEnemiesToSpawnMedium;
				}
				break;
			case eDifficultyLevels.Hard:
				if(laterState)
				{
					numToSpawn = m_numEnemiesToSpawnHardLaterState;
				}
				else
				{
					numToSpawn = m_numEnemiesToSpawnHard;
				}
				break;
			case eDifficultyLevels.Impossible:
				if(laterState)
				{
					numToSpawn = m_numEnemiesToSpawnImpossibleLaterState;
				}
				else
				{
					numToSpawn = m_numEnemiesToSpawnImpossible;
				}
				break;
			default:
				Debug.Log("Unimplemented difficulty Level!");
				break;
		}

		//build the closest spawn object list
		if(numToSpawn > 0)
		{
			List<GameObject> closestSpawnObjects = new List<GameObject>();
			GetAlarmSpawnEnemyLocations( closestSpawnObjects, numToSpawn );

			//clean up dead / null spawned enemies
			for( int i = 0; i < mv_trackedSpawnedEnemies.Count; i++ )
			{
				if( mv_trackedSpawnedEnemies[i] == null || mv_trackedSpawnedEnemies[i].IsDead() )
				{
					mv_trackedSpawnedEnemies.RemoveAt( i );
					i--;
				}
			}

			//for each alarm spawn position, spawn a guard
			for(int i=0; i < closestSpawnObjects.Count; i++)
			{
				//if we're full give up
				if(mv_trackedSpawnedEnemies.Count >= m_maxEnemiesToSpawn)
					continue;

				//Spawn the enemy
				GameObject newEnemy = m_objectManager.SpawnGameObject( GetSpawnedEnemy(), closestSpawnObjects[i].transform.position,
					closestSpawnObjects[i].transform.rotation, false, -2 );
				BTEnemyCore newEnemyCore = newEnemy.GetComponent<BTEnemyCore>();
				// Each spawn stays unoptimised for m_timeToKeepSpawnedEnemyAlive seconds and is
				// deleted when out of range.
				newEnemyCore.TurnOffOptimizations(m_timeToKeepSpawnedEnemyAlive);
				newEnemyCore.MakeNPCDeleteWhenOutOfRange();
				newEnemyCore.MakeAlwaysReactToAlarm();

				//track enemy
				mv_trackedSpawnedEnemies.Add( newEnemyCore );
			}
		}
	}

	public T GetSaveData<T>()
	{
		AlarmSystemSaveData alarmSystemSaveData = CreateSaveData();

		return Serializer.singleton.GetSerializedData<T>( alarmSystemSaveData, false );
	}

	protected AlarmSystemSaveData CreateSaveData()
	{
		return new AlarmSystemSaveData( mv_playerPosition, mv_countdownToReset, mv_canSeePlayerEnemyCount, mv_deadBodyFound, mv_playerRelatedGunfireTime,
			mv_trackedSpawnedEnemies, mv_alarmSystemEnabled, mv_alarmSytemDisabledTime, mv_currentAlarmTime );
	}

	public void RestoreFromSave<T>( T data )
	{
		AlarmSystemSaveData alarmSystemSaveData = Serializer.singleton.GetDeserializedData<AlarmSystemSaveData, T>( data );
		if( alarmSystemSaveData == null )
		{
			Debug.Log( "AlarmSystem.RestoreFromSave: Error, save data passed in cannot cast to AlarmSystemSaveData.  Cannot restore." );
			return;
		}

		// A null reference partway through leaves the fields assigned before it restored and the
		// rest unchanged.
		try 
		{
			mv_playerPosition = alarmSystemSaveData.m_playerPosition.CreateVector3();

			mv_countdownToReset = alarmSystemSaveData.m_countdownToReset;
			mv_canSeePlayerEnemyCount = alarmSystemSaveData.m_canSeePlayerEnemyCount;
			mv_deadBodyFound = alarmSystemSaveData.m_deadBodyFound;
			mv_playerRelatedGunfireTime = alarmSystemSaveData.m_playerRelatedGunfireTime;

			mv_trackedSpawnedEnemies = new List<BTEnemyCore>();
			// Enemies are matched by their unique save ID. IDs that no longer resolve to a
			// BTEnemyCore are logged and dropped, not kept as nulls.
			foreach(int enemyID in alarmSystemSaveData.m_trackedSpawnedEnemyIDs)
			{
				GameObject enemyGameObject = UniqueSaveIDManager.GetGameObjectByID( enemyID );
				if( enemyGameObject != null )
				{
					BTEnemyCore enemyCore = enemyGameObject.GetComponent<BTEnemyCore>();
					if( enemyCore != null )
					{
						mv_trackedSpawnedEnemies.Add( enemyCore );
					}
					else
					{
						Debug.Log( "AlarmSystem.RestoreFromSave: Error, could not find nearby BTEnemyCore from the stored ID: " + enemyID );
					}
				}
				else
				{
					Debug.Log( "AlarmSystem.RestoreFromSave: Error, could not find stored ID: " + enemyID );
				}
			}

			mv_alarmSystemEnabled = alarmSystemSaveData.m_alarmSystemEnabled;
			mv_alarmSytemDisabledTime = alarmSystemSaveData.m_alarmSytemDisabledTime;

			mv_currentAlarmTime = alarmSystemSaveData.m_currentAlarmTime;
		}
		catch( System.NullReferenceException nullReferenceException ) 
		{
			Debug.Log( "AlarmSystem.RestoreFromSave: Error, tried to restore but some data was null. " + nullReferenceException.Message);
		}
	}
}

[System.Serializable]
public class AlarmSystemSaveData 
{
	public Float3 m_playerPosition;

	//timers
	public float m_countdownToReset;

	public int m_canSeePlayerEnemyCount;
	public bool m_deadBodyFound;
	public float m_playerRelatedGunfireTime;

	public List<int> m_trackedSpawnedEnemyIDs;

	public bool m_alarmSystemEnabled;
	public float m_alarmSytemDisabledTime;
	public float m_currentAlarmTime;

	public AlarmSystemSaveData()
	{ }

	public AlarmSystemSaveData( Vector3 playerPosition, float countdownToReset, int canSeePlayerEnemyCount, bool deadBodyFound, float playerRelatedGunfireTime,
		List<BTEnemyCore> trackedSpawnedEnemies, bool alarmSystemEnabled, float alarmSystemDisabledTime, float currentAlarmTime )
	{
		m_playerPosition = new Float3( playerPosition );
		m_countdownToReset = countdownToReset;
		m_canSeePlayerEnemyCount = canSeePlayerEnemyCount;
		m_deadBodyFound = deadBodyFound;
		m_playerRelatedGunfireTime = playerRelatedGunfireTime;
		m_trackedSpawnedEnemyIDs = new List<int>();
		// Null or destroyed enemies are left out, so the saved ID list can be shorter than the
		// tracked list.
		foreach(BTEnemyCore enemyCore in trackedSpawnedEnemies)
		{
			if( enemyCore != null )
			{
				m_trackedSpawnedEnemyIDs.Add( UniqueSaveIDManager.GetUniqueSaveID( enemyCore.gameObject ) );
			}
		}

		m_alarmSystemEnabled = alarmSystemEnabled;
		m_alarmSytemDisabledTime = alarmSystemDisabledTime;
		m_currentAlarmTime = currentAlarmTime;
	}
}
