/*
 * Tracks achievement progress and awards achievements when their conditions are met. Awake builds
 * one PPAchievementStatus per entry of m_achievementsList in the same order, so a status index is
 * also the index passed to SavedSettings.AwardAchievement. Game code reports events through the
 * Record, CharacterMet, GunFired and ending methods. Each updates a counter or flag, held here or
 * on SavedSettings, then scans the statuses for unfired matches. Counters kept here and every
 * status go into the save data through GetSaveData and come back through RestoreFromSave.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PPAchievementsManager : MonoBehaviour, ISaveDataContainer
{
	public PPAchievement[]					m_achievementsList;
	private List<PPAchievementStatus>		mv_achievementStatus;

	private SavedSettings					m_savedSettings;
	private MoralitySystem					m_moralitySystem;
	private DebugCheats						m_debugCheats;
	private DifficultyLevelManager			m_difficultyManager;

    /// <summary>
    /// Finishing in under this many minutes of unscaled time earns the quick achievement; 15 gives
    /// a 900 s limit.
    /// </summary>
    public float                            m_quickGameTimeMinutes = 15;
    /// <summary>
    /// Converted to seconds in Awake, so 60 minutes becomes 3600.
    /// </summary>
    public float                            m_endranceTimeMinutes = 60;
	private float							m_enduranceTimeSeconds;

	//keep track of achievements yourself and just report back once
	private int 							mv_notePickupCount;
	private int 							mv_npcFreedFromCageCount;
	/// <summary>
	/// Set once any gun enters the inventory; if it is still false at the ending, the no-guns
	/// achievement fires.
	/// </summary>
	private bool 							mv_gunAddedToInventory;
	private int 							mv_alarmBoxesDestroyed;
	private bool							mv_playerDetected;
	/// <summary>
	/// Distinct gun and costume types; a repeat does not grow the count, so firing one gun twice
	/// still counts 1.
	/// </summary>
	private List<eInventoryName>			mv_gunsFired;
	private List<eInventoryName> 			mv_costumesWorn;

	// Use this for initialization
	void Awake()
	{
		m_enduranceTimeSeconds = 60 * m_endranceTimeMinutes;
	
		mv_achievementStatus = new List<PPAchievementStatus>();
		// Status order must match m_achievementsList, since FireAchievement and RestoreFromSave
		// work by index.
		for (int i = 0; i < m_achievementsList.Length; i++)
		{
			mv_achievementStatus.Add( new PPAchievementStatus( m_achievementsList[i] ) );
		}
		
		mv_gunsFired = new List<eInventoryName>();
		mv_costumesWorn = new List<eInventoryName>();
	}

	void Start()
	{
		// Settings and debug flags come from the GameController object, morality and difficulty
		// from this one; FireAchievement reads m_debugCheats, so firing needs Start to have run.
		GameObject gameController = GameObject.FindGameObjectWithTag( "GameController" );
		m_savedSettings = gameController.GetComponent< SavedSettings >();
		m_debugCheats = gameController.GetComponent < DebugCheats > ();
		m_moralitySystem = GetComponent<MoralitySystem>();
		m_difficultyManager = GetComponent<DifficultyLevelManager>();

	}
	
	//TYPES
	public void AchievementTypeCompleted( eAchievementStats type )
	{
		// Fires every unfired status of the given type, whatever its count.
		for ( int i = 0; i < mv_achievementStatus.Count; i++ )
		{
			if ( mv_achievementStatus[i].m_achData.m_statType == type &&
			     !mv_achievementStatus[i].mv_fired )
			{
				FireAchievement( i );
			}
		}
	}
	
	public void CheckEndingsAchieved( int endingsCount )
	{

		CheckCountAchievements( eAchievementStats.FinishedGameCount , endingsCount );

	}

	public void CostumeWorn( eInventoryName theCostumeName )
	{
		if ( !mv_costumesWorn.Contains( theCostumeName ) )
		{
			mv_costumesWorn.Add( theCostumeName );
		}
		CheckCountAchievements( eAchievementStats.WoreCostumes , mv_costumesWorn.Count );
	}

	public void GunFired( eInventoryName theGunName )
	{
		if ( !mv_gunsFired.Contains( theGunName ) )
		{
			mv_gunsFired.Add( theGunName );
		}
		CheckCountAchievements( eAchievementStats.FiredGuns , mv_gunsFired.Count );
	}


	//Character
	public void CharacterMet( NPCName theCharacterName , eSpecialNPCType specialCharacterType )
	{

		// For Alex, Isaac and Rebecca the special type overrides the passed name; any other type
		// keeps theCharacterName.
		NPCName npcName = theCharacterName;
		switch (specialCharacterType)
		{
		case eSpecialNPCType.Alex:
			npcName = NPCName.Alex;
			break;
		case eSpecialNPCType.Isaac:
			npcName = NPCName.Isaac;
			break;
		case eSpecialNPCType.Rebecca:
			npcName = NPCName.Rebecca;
			break;
		}


		CheckCharacterAchievement( eAchievementStats.CharacterMet , npcName );
	}
	
	public void CharacterQuestComplete( NPCName theCharacterName )
	{

		CheckCharacterAchievement( eAchievementStats.CharacterQuestComplete , theCharacterName );

	}

	//ENDING BASED

	public void HandleGameEndingAchievements( float gameDurationUnscaled , eEndingChapterTitleEnum endingChaptertitleAchieved )
	{
		// Each check is independent, so one ending can fire several achievements.
		CheckEndingsAchieved( m_savedSettings.m_endingsAchievedCount );
		if ( !mv_gunAddedToInventory)
		{
			AchievementTypeCompleted( eAchievementStats.FinishedNoGuns );
		}
		if( !mv_playerDetected )
		{
			AchievementTypeCompleted( eAchievementStats.FinishedNotDetected );
		}
		// Compared in seconds: with 15 minutes, an 899 s run counts and a 900 s run does not.
		if ( gameDurationUnscaled < m_quickGameTimeMinutes * 60 )
		{
						AchievementTypeCompleted( eAchievementStats.FinishedQuick );
		}
		
		// Impossible also satisfies the Hard check below, so both achievements
		// fire.
		if ( m_difficultyManager.mv_currentDifficultyLevel >= eDifficultyLevels.Impossible )
		{
			AchievementTypeCompleted( eAchievementStats.FinishedImpossible );
		}
		
		if ( m_difficultyManager.mv_currentDifficultyLevel >= eDifficultyLevels.Hard )
		{
			AchievementTypeCompleted( eAchievementStats.FinishedHard );
		}
		
		if(  m_moralitySystem.FinishedWithNoMurders(endingChaptertitleAchieved)  )
		{
			AchievementTypeCompleted( eAchievementStats.FinishedPacifist );
		}
	}

	
	//Fire updates
	public void UpdatePlayerDetected()
	{
		// One-way flag; once true, the not-detected achievement can no longer fire at the ending.
		if ( !mv_playerDetected )
		{
			mv_playerDetected = true;
		}
	}
	
	public void RecordGameStarted()
	{
		// This counter lives on SavedSettings, unlike the note, cage and alarm box counters held
		// here.
		m_savedSettings.mv_gamesStarted++;
		CheckCountAchievements( eAchievementStats.GamesStarted , m_savedSettings.mv_gamesStarted );
	}
	
	public void RecordGunAddedToInventory()
	{
		mv_gunAddedToInventory = true;
	}
	
	private void CheckCharacterAchievement( eAchievementStats type , NPCName theCharacterName )
	{
		for ( int i = 0; i < mv_achievementStatus.Count; i++ )
		{
			// Both the type and the character must match.
			if ( mv_achievementStatus[i].m_achData.m_statType == type &&
			    mv_achievementStatus[i].m_achData.m_characterName == theCharacterName &&
			    !mv_achievementStatus[i].mv_fired )
			{
				FireAchievement( i );
			}
		}
	}

	//delays
	
	public void CheckAchievementTimes( float gameplayTime )
	{
		// Strictly greater than the limit: with 3600 s, exactly 3600 does not qualify.
		if ( gameplayTime > m_enduranceTimeSeconds )
		{
			EnduranceTimeComplete();
		}
	}
	
	private void EnduranceTimeComplete()
	{
		for ( int i = 0; i < mv_achievementStatus.Count; i++ )
		{
			// Fires only endurance entries whose count has already reached m_count through
			// ScriptAchievement, completing ones that were counted before the time limit had
			// passed.
			if ( !mv_achievementStatus[i].mv_fired &&
			    mv_achievementStatus[i].m_achData.m_statType == eAchievementStats.EnduranceAchievement &&
			     mv_achievementStatus[i].mv_currentCount >= mv_achievementStatus[i].m_achData.m_count)
			{
				FireAchievement( i );
			}
		}
	}
	
	//Singles
	public void ScriptAchievement( PPAchievement theAchievement )
	{
		for ( int i = 0; i < mv_achievementStatus.Count; i++ )
		{
			if ( !mv_achievementStatus[i].mv_fired &&
			    mv_achievementStatus[i].m_achData == theAchievement )
			{
				// Each call adds one until the status fires; a status with m_count 3 fires on the
				// third call.
				mv_achievementStatus[i].mv_currentCount++;
                if ( mv_achievementStatus[i].mv_currentCount >= mv_achievementStatus[i].m_achData.m_count )
                {
                    // Endurance entries also need gameplay time past the limit. Until then the
                    // count stays at or above m_count, and CheckAchievementTimes fires the entry
                    // later through EnduranceTimeComplete.
                    if(theAchievement.m_statType == eAchievementStats.EnduranceAchievement)
                    {
                        if(m_moralitySystem.GetCurrentGameplayTime() > m_enduranceTimeSeconds)
                        {
                            FireAchievement(i);
                        }
                    }
                    else
                    {
                        FireAchievement(i);
                    }

                }
			}
		}
	}

	public void CollectorPinsTotalCheck( int totalPins )
	{
		for ( int i = 0; i < mv_achievementStatus.Count; i++ )
		{
			// Compares a total supplied by the caller rather than a counter kept here.
			if ( !mv_achievementStatus[i].mv_fired &&
			    mv_achievementStatus[i].m_achData.m_statType == eAchievementStats.CollectorPinsTotal 
			    &&
			    totalPins >= mv_achievementStatus[i].m_achData.m_count)
			{
				FireAchievement( i );
			}
		}
	}
	
	//Counts
	public void RecordSearchEnemyInStickUp()
	{
		m_savedSettings.mv_stickUpSearchCount++;
		CheckCountAchievements( eAchievementStats.SearchInStickUp , m_savedSettings.mv_stickUpSearchCount );
	}
	
	public void RecordCaptured()
	{
		m_savedSettings.mv_gotCapturedCount++;
		CheckCountAchievements( eAchievementStats.Captured , m_savedSettings.mv_gotCapturedCount );
	}
	
	public void RecordHidBody()
	{
		m_savedSettings.mv_hidBodyCount++;
		CheckCountAchievements( eAchievementStats.HidBody , m_savedSettings.mv_hidBodyCount );
	}
	
	public void RecordNotePickup()
	{
		mv_notePickupCount++;
		CheckCountAchievements( eAchievementStats.NotesPickedUp , mv_notePickupCount );
	}
	
	public void RecordNPCFreedFromCage()
	{
		mv_npcFreedFromCageCount++;
		CheckCountAchievements( eAchievementStats.NPCFreedFromCage , mv_npcFreedFromCageCount );
	}

	public void RecordIsaacRebeccaMarkedOnMap()
	{
	}
	
	public void RecordGuardDistractedByRock()
	{
		m_savedSettings.mv_rocksDistractionCount++;
		CheckCountAchievements( eAchievementStats.RocksDistraction , m_savedSettings.mv_rocksDistractionCount );
	}
	
	public void RecordTakedown()
	{
		m_savedSettings.mv_takedownCount++;
		CheckCountAchievements( eAchievementStats.Takedowns , m_savedSettings.mv_takedownCount );
	}
	
	public void RecordAlarmSetOff()
	{
		m_savedSettings.mv_alarmSetOffs++;
		CheckCountAchievements( eAchievementStats.AlarmSetOffs , m_savedSettings.mv_alarmSetOffs );
	}
	
	public void RecordAlarmBoxDestroyed()
	{
		// Kept here, not on SavedSettings, so it goes into this manager's save data.
		mv_alarmBoxesDestroyed++;
		CheckCountAchievements( eAchievementStats.AlarmDestroys , mv_alarmBoxesDestroyed );
	}
	
	private void CheckCountAchievements( eAchievementStats type , int count )
	{
		for ( int i = 0; i < mv_achievementStatus.Count; i++ )
		{
			// A threshold is met once count reaches m_count: with m_count 5, the fifth report
			// fires it. Entries of one type with different thresholds fire one by one as the count
			// grows.
			if ( mv_achievementStatus[i].m_achData.m_statType == type &&
			    !mv_achievementStatus[i].mv_fired &&
			    count >= mv_achievementStatus[i].m_achData.m_count )
			{
				FireAchievement( i );
			}
		}
	}	

	//DEBUG
	public void TestAchievementTrigger( int achievementIndex )
	{
		// Passes the index straight to FireAchievement, which does not check mv_fired.
		FireAchievement( achievementIndex );
	}
	private void FireAchievement( int iAchIndex )
	{
        //dont fire achievements while the demo end screen is enabled
        if (!m_debugCheats.m_showDemoEndScreen)
        {
            //fire the achievement comm function
            if (m_debugCheats.m_showAchievementDebugPrint)
            {
                string message = "Achievement! #" + (iAchIndex) + ":  " + mv_achievementStatus[iAchIndex].m_achData.gameObject.name + " --- " + mv_achievementStatus[iAchIndex].m_achData.m_description;
                DebugCheats.DebugPrint(message, 10);
                Debug.Log(message);
            }
            mv_achievementStatus[iAchIndex].mv_fired = true;
            m_savedSettings.AwardAchievement(iAchIndex);
        }
	}

    //Saving and loading data
    //Interface implmentation
    public T GetSaveData<T>()
    {
        // Builds a fresh save container and hands it to the shared Serializer.
        return Serializer.singleton.GetSerializedData<T>(this.CreateSaveData(), false);
    }

    //Create your data container
    protected PPAchievementsManagerSaveData CreateSaveData()
    {
        // Statuses and the counters kept here are saved; counters kept on SavedSettings are not
        // part of this data.
        return new PPAchievementsManagerSaveData(
            this.mv_achievementStatus,
            this.mv_notePickupCount,
            this.mv_npcFreedFromCageCount,
            this.mv_gunAddedToInventory,
            this.mv_alarmBoxesDestroyed,
            this.mv_playerDetected,
            this.mv_gunsFired,
            this.mv_costumesWorn
            );
    }

    public void RestoreFromSave<T>(T data)
    {
        PPAchievementsManagerSaveData saveData = Serializer.singleton.GetDeserializedData<PPAchievementsManagerSaveData, T>(data);
        // A null result means the data could not be converted, and nothing is restored.
        if (saveData == null)
        {
            Debug.Log("PPAchievementsSavedData.RestoreFromSave: Error, save data passed in cannot cast to AnimalSaveData.  Cannot restore. ");
            return;
        }

        try
        {
            mv_notePickupCount = saveData.m_notePickupCount;
            mv_npcFreedFromCageCount = saveData.m_npcFreedFromCageCount;
            mv_gunAddedToInventory = saveData.m_gunAddedToInventory;
            mv_alarmBoxesDestroyed = saveData.m_alarmBoxesDestroyed;
            mv_playerDetected = saveData.m_playerDetected;
            // Restored entries are appended after whatever these lists already hold.
            for (int i = 0; i < saveData.m_gunsFired.Count; i++)
            {
                mv_gunsFired.Add((eInventoryName)saveData.m_gunsFired[i]);
            }
            for (int i = 0; i < saveData.m_costumesWorn.Count; i++ )
            {
                mv_costumesWorn.Add((eInventoryName)saveData.m_costumesWorn[i]);
            }
            // Statuses are matched by position. If the save has fewer entries than the current
            // list, the remaining statuses keep their current values.
            for (int i = 0; i < mv_achievementStatus.Count; i++)
            {
                mv_achievementStatus[i].mv_currentCount = saveData.m_achievementStatuses[i].m_currentCount;
                mv_achievementStatus[i].mv_fired = saveData.m_achievementStatuses[i].m_fired;
            }

        }
        catch (NullReferenceException e)
        {
            // A null list in the save stops restoring at that point, and fields set before it keep
            // their restored values.
            Debug.Log("SearchTrunk.RestoreFromSave: Error, tried to restore but some data was null. " + e.Message);
        }
        catch (ArgumentOutOfRangeException e)
        {
            Debug.Log("PPAchievementsManager.RestoreFromSave: Saved achievement list is shorter than the current list. " + e.Message);
        }
    }
}
