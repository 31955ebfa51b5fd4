/*
 * Places the player, the Alex goal NPC, optional friendly NPCs and the Isaac and Rebecca pair at
 * the start of a level, and later handles capture respawns. Awake finds or creates the persistent
 * game controller, seeds RandomPP and caches the central systems; DoPlayerNPCSpawning must run
 * after that, since every later step reads the cached DebugCheats, SavedSettings and
 * MoralitySystem. Spawn sets are picked from shuffled copies of the inspector arrays, and debug
 * flags can override the pick. The chosen set index and the last objective NPC are written back
 * into DebugCheats, so the next level load can avoid repeating them or can reuse them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelSpawnController : MonoBehaviour
{
    public Transform            m_player;
    public BTEnemyCore          m_NPCAlex;
    public BTEnemyCore          m_NPCRebecca;
    public BTEnemyCore          m_NPCIsaac;
    public GameObject           m_permanentGameController;
    /// <summary>
    /// Main player spawn sets; each one's array index is written into mv_myIndex before selection,
    /// so a shuffled copy can still map back to this array.
    /// </summary>
    public LevelSpawnLocationSet[]  m_spawnLocationSets;
    public LevelSpawnLocationSet    m_tutorialSectionSpawnSet;
    public EntitySpawnLocation[]    m_isaacRebeccaLocations;
    public LevelSpawnLocationSet[]  m_captureLocations;
    public LevelSpawnLocationSet[]  m_captureLocationsSecondSet;
    public LevelSpawnLocationSet[]  m_friendlyNPCSets;
    public int					    m_minFriendlySpawns;
    /// <summary>
    /// Upper bound is inclusive: DoFriendlyNPCSpawning adds one before drawing the random count.
    /// </summary>
    public int                      m_maxFriendlySpawns = 1;
    public Transform                m_debugForceAlexSpawn;
    public LevelScript[]            m_scriptToTriggerAtLevelStart;
	public LevelScript[]			m_scriptsToTriggerFirstTimeTutorial;
	public LevelScript[]			m_scriptsToTriggerNOTFirstTimeTutorial;

    /// <summary>
    /// Seed used this session, stored in DebugCheats so that a level reset can replay the same
    /// random sequence.
    /// </summary>
    private int                     mv_savedRandomSeed;
    [HideInInspector]
    public bool                     mv_startedGameInTutorial;
	[HideInInspector]
	public bool						mv_startGameInTutorialThisTime;
	private DebugCheats				m_debugCheats;
	/// <summary>
	/// A value of -1 disables this override; any other value is used directly as an index into
	/// m_spawnLocationSets.
	/// </summary>
	public int                      m_debugForceSpawnSet = -1;
    public LevelSpawnLocationSet    m_debugSpawnSet;
    public LevelSpawnLocationSet    m_debugSecondarySpawnSet;
    public int                      m_debugForceCaptureLocation = -1;
    /// <summary>
    /// A value of -1 disables this; otherwise it is the set index used on a first play-through,
    /// unless the debug override or set reuse applies.
    /// </summary>
    public int                      m_firstTimeSpawnSet = -1;
    private SavedSettings           m_savedSettings;
    private MoralitySystem          m_moralitySystem;
    private DifficultyLevelManager   m_difficultyLevel;
    private TutorialTextRemindersManager m_tutorialTextManager;
    private PPStrings				m_strings;
    private ReplayManager			m_replayManager;
	private PlayerInventory			m_playerInventory;
    [HideInInspector]
    public string                   m_playerSpawnLocationName;

    /// <summary>
    /// Runs before any spawning: it settles the random seed first, so every shuffle and Range call
    /// in this class follows that seed.
    /// </summary>
    void Awake()
    {
        mv_startedGameInTutorial = false;
        mv_startGameInTutorialThisTime = false;
        m_replayManager = GetComponent<ReplayManager>();
        // The persistent controller may already exist from an earlier level; a new one is created
        // from the prefab only when none is tagged in the scene.
        GameObject GameController = GameObject.FindGameObjectWithTag( "GameController");
        if ( GameController == null)
        {
            GameController = Instantiate( m_permanentGameController, transform.position, transform.rotation);
        }
        if ( GameController != null)
        {
            m_debugCheats = GameController.GetComponent<DebugCheats>();
            m_savedSettings = GameController.GetComponent<SavedSettings>();
            // When a seed is reused, the stored value is fed back into RandomPP, so a reset level
            // repeats the same shuffles and picks.
            if ( m_debugCheats.ShouldReuseRandomSeed())
            {
                RandomPP.SetSeed( m_debugCheats.GetStoredRandomSeed());
                mv_savedRandomSeed = m_debugCheats.GetStoredRandomSeed();
                Debug.Log( "Restoring a Random seed of " + mv_savedRandomSeed);
            }
            else
            {
                mv_savedRandomSeed = RandomPP.InitilizeSeed();
            }
            if ( m_debugCheats != null)
            {
                if ( m_debugCheats.ShouldResumeLoadLevel())
                {
                    SaveLoad    tempSave = SaveLoad.singleton;
                    tempSave.ResumeLoading();
                }
                m_debugCheats.LevelResetComplete();
                // The seed in use is stored again either way, so the next reset can restore it.
                m_debugCheats.StoreRandomSeed( mv_savedRandomSeed);
            }
            else
            {
                Debug.Log( "Cheats missing on game controller!");
            }
            MusicManager musicManager = GameController.GetComponent<MusicManager>();
            musicManager.LevelResetComplete();
        }
        else
        {
            Debug.LogError( "Game controller object missing!");
        }
        GameObject      centralSystems = GameObject.FindGameObjectWithTag( "CentralSystems");
        m_moralitySystem = centralSystems.GetComponent<MoralitySystem>();
        m_difficultyLevel = centralSystems.GetComponent<DifficultyLevelManager>();
        m_strings = centralSystems.GetComponent<PPStrings>();
        m_tutorialTextManager = centralSystems.GetComponent<TutorialTextRemindersManager>();
        m_playerInventory = m_player.gameObject.GetComponent<PlayerInventory>();
        // The friendly NPC list is cleared for each level, because the spawning methods only add
        // to it.
        m_moralitySystem.mv_friendlyNPCInLevel = new List<BTEnemyCore>();
    }

    /// <summary>
    /// Shuffles the array in place. Each slot i is swapped with a random slot from i to the end,
    /// and earlier slots are never touched again. As elsewhere in this class, Range's upper bound
    /// is treated as exclusive.
    /// </summary>
    private void ShuffleSpawnSets(LevelSpawnLocationSet[] arrayToShuffle)
    {
        for ( int i = 0; i < arrayToShuffle.Length; i++ ) 
        {
            LevelSpawnLocationSet temp = arrayToShuffle[i];
            int randomIndex = RandomPP.Range(i, arrayToShuffle.Length);
            arrayToShuffle[i] = arrayToShuffle[randomIndex];
            arrayToShuffle[randomIndex] = temp;
        }
    }
    
    void Start() 
    {
        Debug.Log ("The Seed is " + mv_savedRandomSeed);
	}

    //************************************************
    //		Debug test spawn system
    private List<EntitySpawnLocation>   m_testAlexSpawns;

    /// <summary>
    /// Collects every LevelSpawnSet-tagged object that has an EntitySpawnLocation with a quadrant
    /// map assigned; only the Alex test cycle uses this list.
    /// </summary>
    void TestGenerateAlexSpawnsList()
    {
        m_testAlexSpawns = new List<EntitySpawnLocation>();
        GameObject[] tempObjs = GameObject.FindGameObjectsWithTag( "LevelSpawnSet");

        for ( int spawnLocs = 0; spawnLocs < tempObjs.Length; spawnLocs++)
        {
            EntitySpawnLocation tempEntitySpawn = tempObjs[ spawnLocs].GetComponent<EntitySpawnLocation>();
            if ( ( tempEntitySpawn != null) && ( tempEntitySpawn.m_setQuadrantMap != null))
            {
                m_testAlexSpawns.Add( tempEntitySpawn);
            }
        }
    }

    int                                 m_iTestSpawnLocation;
    /// <summary>
    /// Each call moves Alex to the next collected location and wraps to the first after the last.
    /// The list is built lazily on the first call.
    /// </summary>
    public void TestAlexSpawnCycle()
    {
        if ( m_testAlexSpawns == null) TestGenerateAlexSpawnsList();
        m_NPCAlex.MoveToNewStartPosition( m_testAlexSpawns[ m_iTestSpawnLocation].transform);
        m_iTestSpawnLocation++;
        if ( m_iTestSpawnLocation >= m_testAlexSpawns.Count) m_iTestSpawnLocation = 0;
    }

    public bool  DoTobiiTutorial()
    {
        // Never true while loading from a save, whatever the tutorial manager reports.
        return ( !m_debugCheats.LoadingFromASave() && m_tutorialTextManager.DoTobiiTutorial());
    }

    /// <summary>
    /// Does nothing when no player spawn sets are assigned, so no NPC spawning or level-start
    /// scripts run in that case.
    /// </summary>
    public void DoPlayerNPCSpawning()
    {
        DebugCheats.LogPrintStage2("DoPlayerNPCSpawning");
        if (m_spawnLocationSets.Length > 0)
        {
            for (int i = 0 ; i < m_spawnLocationSets.Length ; ++i)
            {
                m_spawnLocationSets[ i].mv_myIndex = i;
            }
            if ( m_debugCheats.m_forceFirstTimePlayerExperience == true)
            {
                // Resets the saved player data before m_completedTutorialSection is read below, so
                // a forced first-time run also takes the tutorial branch.
                m_savedSettings.DefaultPlayerSavedData();
            }
            
			LevelSpawnLocationSet	setToUse;
			if ( m_debugCheats.m_useDebugSpawnLocation && ( m_debugSpawnSet != null))
			{
				setToUse = m_debugSpawnSet;
			}
			else 
			{
				// The random set pick is used only when the tutorial is done, the tutorial check
				// is false and no tutorial start was requested; otherwise the tutorial set is
				// preferred.
				if ( ( m_savedSettings.m_completedTutorialSection == true) && !DoTobiiTutorial() && !mv_startGameInTutorialThisTime)
				{
					//Shuffle the array
					LevelSpawnLocationSet[] shuffledArray = new LevelSpawnLocationSet[ m_spawnLocationSets.Length];
					Array.Copy( m_spawnLocationSets, shuffledArray, m_spawnLocationSets.Length);
					ShuffleSpawnSets( shuffledArray);

					//Pick the spawn set
					int selectSetUsed = shuffledArray[0].mv_myIndex;
					if ( m_debugCheats.m_forcePlayerSpawnsInOrder == true)
					{
						// In-order mode steps one past last time's set and wraps; with 3 sets, a
						// last value of 2 gives 3, which wraps to 0.
						selectSetUsed = m_debugCheats.m_spawnSetUsedLastTime + 1;
						if ( selectSetUsed >= m_spawnLocationSets.Length) selectSetUsed = 0;
					}
					else
					{
						// Avoids repeating last time's set by taking the second shuffled entry;
						// with only one set, the repeat stands.
						if ( ( selectSetUsed == m_debugCheats.m_spawnSetUsedLastTime) && ( shuffledArray.Length > 1)) 
						{
							selectSetUsed = shuffledArray[1].mv_myIndex;
						}
					}
					// The debug index wins over the first-time set; neither is range-checked
					// against the array.
					if ( ( m_debugForceSpawnSet != -1) && ( m_debugCheats.m_useDebugLevelSpawnControllerSets))
					{
						selectSetUsed = m_debugForceSpawnSet;
					}
					else if ( ( m_firstTimeSpawnSet != -1) && m_debugCheats.m_isFirstPlayThrough)
					{
						Debug.Log("Using first time spawn set!");
						selectSetUsed = m_firstTimeSpawnSet;
					}
					// Reuse overrides every earlier choice and is cleared at once, so it applies
					// to a single load.
					if ( m_debugCheats.m_reuseSpawnSet == true)
					{
						Debug.Log("Reusing the spawn set!  Like during a load");
						selectSetUsed = m_debugCheats.m_spawnSetUsedLastTime;
						m_debugCheats.m_reuseSpawnSet = false;
					}

					setToUse = m_spawnLocationSets[ selectSetUsed];
					// Recorded so that the next load can avoid it, step past it or reuse it.
					m_debugCheats.m_spawnSetUsedLastTime = selectSetUsed;
				}
				else
				{
					if ( m_tutorialSectionSpawnSet != null)
					{
						setToUse = m_tutorialSectionSpawnSet;
						// Flags that this run began in the tutorial set; the random branch below
						// leaves it false.
						mv_startedGameInTutorial = true;
					}
					else  
					{
						//Shuffle the array
						LevelSpawnLocationSet[] shuffledArray = new LevelSpawnLocationSet[ m_spawnLocationSets.Length];
						Array.Copy( m_spawnLocationSets, shuffledArray, m_spawnLocationSets.Length);
						ShuffleSpawnSets( shuffledArray);
						
						//Pick the spawn set
						int selectSetUsed = shuffledArray[0].mv_myIndex;
						if ( m_debugCheats.m_forcePlayerSpawnsInOrder == true)
						{
							selectSetUsed = m_debugCheats.m_spawnSetUsedLastTime + 1;
							if ( selectSetUsed >= m_spawnLocationSets.Length) selectSetUsed = 0;
						}
						else
						{
							if ( ( selectSetUsed == m_debugCheats.m_spawnSetUsedLastTime) && ( shuffledArray.Length > 1)) 
							{
								selectSetUsed = shuffledArray[1].mv_myIndex;
							}
						}
						if ( ( m_debugForceSpawnSet != -1) && ( m_debugCheats.m_useDebugLevelSpawnControllerSets))
						{
							selectSetUsed = m_debugForceSpawnSet;
						}
						else if ( ( m_firstTimeSpawnSet != -1) && m_debugCheats.m_isFirstPlayThrough)
						{
							Debug.Log("Using first time spawn set!");
							selectSetUsed = m_firstTimeSpawnSet;	
						}
						if ( m_debugCheats.m_reuseSpawnSet == true)
						{
							Debug.Log("Reusing the spawn set!  Like during a load");
							selectSetUsed = m_debugCheats.m_spawnSetUsedLastTime;
							m_debugCheats.m_reuseSpawnSet = false;
						}
						setToUse = m_spawnLocationSets[ selectSetUsed];
						m_debugCheats.m_spawnSetUsedLastTime = selectSetUsed;
					}
				}	
			}

            // The true flag marks the original spawn, which also lets UseSpawnSet place Alex.
            UseSpawnSet( setToUse, true);

            // Friendly NPCs are only set up on a fresh start, not when loading from a save.
            if ( !m_debugCheats.LoadingFromASave())
            {
                DoFriendlyNPCSpawning();
            }

            for ( int i = 0; i < m_scriptToTriggerAtLevelStart.Length; ++i)
            {
                m_scriptToTriggerAtLevelStart[i].RequestSetOffTrigger();
            }
			// Reads the saved flag again, so a forced first-time reset above leads to the
			// first-time tutorial scripts.
			if ( !m_savedSettings.m_completedTutorialSection)
			{
	            for ( int i = 0; i < m_scriptsToTriggerFirstTimeTutorial.Length; ++i)
	            {
	                m_scriptsToTriggerFirstTimeTutorial[i].RequestSetOffTrigger();
	            }
			}
			else
			{
	            for ( int i = 0; i < m_scriptsToTriggerNOTFirstTimeTutorial.Length; ++i)
	            {
	                m_scriptsToTriggerNOTFirstTimeTutorial[i].RequestSetOffTrigger();
	            }
			}
        }
    }


    //*************************************************
    //			Friendly NPC stuff
    private bool DoThisFriendlyNPCSpawn( BTEnemyCore theNPC)
    {
        bool                    returnResult = true;
        BTVoiceManager          theVoiceMan = theNPC.GetComponent<BTVoiceManager>();
        if ( ( theVoiceMan != null) && ( m_debugCheats.m_doAllFriendlyNPCSets == false))
        {
            if ( m_replayManager.FriendlyNPCBlocked( theVoiceMan.m_npcNameEnum) == true)
            {
                returnResult = false;
            }
        }
        return returnResult;
    }

    /// <summary>
    /// Spawns a random number of friendly NPC sets, between the min and max fields and capped at
    /// the number of sets, in shuffled order, then picks an objective among them. Blocked NPCs
    /// don't count toward the number, so a later set can take their place; every set not spawned
    /// has its goal NPC destroyed.
    /// </summary>
    void DoFriendlyNPCSpawning()
    {
        //Shuffle the array
        LevelSpawnLocationSet[] shuffledArray = new LevelSpawnLocationSet[ m_friendlyNPCSets.Length];
        Array.Copy( m_friendlyNPCSets, shuffledArray, m_friendlyNPCSets.Length);
        ShuffleSpawnSets( shuffledArray);

        // Adding one makes the max inclusive: with min 1 and max 2 the draw is 1 or 2, and with 3
        // sets it is then capped at 3.
        int stopNumber = RandomPP.Range( m_minFriendlySpawns, m_maxFriendlySpawns + 1);
        stopNumber = Mathf.Min( stopNumber, shuffledArray.Length);
        if ( m_debugCheats.m_doAllFriendlyNPCSets == true) 
        {
            stopNumber = shuffledArray.Length;
        }   

        // With the skip cheat on, no set is run or destroyed; the goal NPCs are only listed so the
        // objective logic can still see them.
        if ( m_debugCheats.m_dontDoFriendlyNPCSets == false)
        {
            int numberSpawned = 0;
            for ( int i = 0; i < shuffledArray.Length; i++ ) 
            {
                if ( ( numberSpawned < stopNumber) && DoThisFriendlyNPCSpawn( shuffledArray[ i].m_myGoalNPC))
                {
                    UseFriendlySet( shuffledArray[ i]);
                    numberSpawned++;

                }
                else
                {
                    shuffledArray[ i].DestroyThisSetGoalNPC();
                }
            }
        }
        else
        {
            //Just add them to the list
            for ( int i = 0; i < shuffledArray.Length; i++ ) 
            {
                m_moralitySystem.mv_friendlyNPCInLevel.Add( shuffledArray[ i].m_myGoalNPC);
            }
        }

        DoFriendlyNPCObjective();
    }  

    /// <summary>
    /// Picks one living friendly NPC whose meet objective is set and who hasn't been talked to, and
    /// makes that objective the active secondary objective. The displayText flag is passed on to
    /// the inventory.
    /// </summary>
    public void DoFriendlyNPCObjective( bool displayText = false)
    {
        List<BTEnemyCore>       listOfNPCs = new List<BTEnemyCore>();
        List<float>             distList = new List<float>();
        List<BTEnemyCore>       friendList = m_moralitySystem.mv_friendlyNPCInLevel;
        for ( int i = 0; i < friendList.Count; i++)
        {
            // Add them to the list, if they are not already dead and teh objective is not already done!
            if ( ( friendList[ i].m_myMeetObjective != eSubObjectives.none) && !friendList[ i].IsDead() && !friendList[ i].AmTalkerAndHaveTalked())
            {
                listOfNPCs.Add( friendList[ i]);

                // Squared distances are enough for ordering; the score is the sum of the NPC's
                // distance to Alex and to the player.
                float distAlex = (friendList[i].transform.position - m_NPCAlex.transform.position).sqrMagnitude;
                float distPlayer = (friendList[i].transform.position - m_player.position).sqrMagnitude;

                float dist = distAlex + distPlayer;

                distList.Add(dist);

            }
        }
        int tempCounter = 0;

        int removeIndex = -1;
        // Drops the lowest-scoring, nearest candidate each pass while more than 2 remain, at most
        // 3 times: 6 candidates become 3, 4 become 2, and 2 or fewer are left as they are. On
        // ties, the earlier entry is dropped.
        while ((listOfNPCs.Count > 2) && (tempCounter < 3))
        {
            removeIndex = -1;
            for (int tempI = 0; tempI < listOfNPCs.Count; ++tempI )
            {
                if (removeIndex == -1) removeIndex = tempI;
                else if (distList[tempI] < distList[removeIndex]) removeIndex = tempI;
            }
            listOfNPCs.RemoveAt(removeIndex);
            distList.RemoveAt(removeIndex);
            tempCounter++;
        }



        // Pick one and set it, making sure it is not the same as the last time
        if ( listOfNPCs.Count > 0)
        {
            // If the pick has the same name as last time's objective NPC, the next candidate is
            // taken, wrapping to the start; with a single candidate the same NPC is picked again.
            int selectIndex = RandomPP.Range( 0, listOfNPCs.Count);
            BTVoiceManager theVoiceMan = listOfNPCs[ selectIndex].GetComponent<BTVoiceManager>();
            if ( theVoiceMan.m_npcNameEnum == m_debugCheats.m_npcObjectiveLastTime)
            {
                selectIndex++;
                if ( selectIndex >= listOfNPCs.Count) selectIndex = 0;
            }
            m_playerInventory.SetSecondaryObjective( listOfNPCs[ selectIndex].m_myMeetObjective, eSetObjectiveState.Active, null, displayText);
            // Fetched again because selectIndex may have moved past the NPC checked above.
            theVoiceMan = listOfNPCs[ selectIndex].GetComponent<BTVoiceManager>();
            m_debugCheats.m_npcObjectiveLastTime = theVoiceMan.m_npcNameEnum;
            
            if( m_difficultyLevel.DoFriendlyNPCMarker())
            {
                // The map marker is added only when the difficulty level allows friendly NPC
                // markers.
                theVoiceMan.AddMapMarkerForMe(true, true);
            }

        }
    }

    /// <summary>
    /// Destroys each living friendly NPC not yet talked to and removes it from the shared list;
    /// dead NPCs and those already talked to stay listed.
    /// </summary>
    public void RemoveAllFriendliesNotTalkedTo()
    {
        List<BTEnemyCore>       friendList = m_moralitySystem.mv_friendlyNPCInLevel;
        for ( int i = 0; i < friendList.Count; i++)
        {
            if ( !friendList[ i].IsDead() && !friendList[ i].AmTalkerAndHaveTalked())
            {
                friendList[i].DestroyNPC();
                friendList.RemoveAt( i);
                // Steps back after RemoveAt, so the entry that shifted into this slot is not
                // skipped.
                i--;
            }
        }
    }
    

    /// <summary>
    /// Spawns the player at the secondary debug set as a non-original spawn, so no Alex goal NPC is
    /// placed.
    /// </summary>
    public void UseDebugSeconarySpawnSet()
    {
        if ( m_debugSecondarySpawnSet != null)
        {
            UseSpawnSet( m_debugSecondarySpawnSet, false);
        }
    }

    /// <summary>
    /// Unlike the player spawn, the goal NPC call gets no existing NPC as its third argument; the
    /// set's own goal NPC is then added to the shared friendly list.
    /// </summary>
    private void UseFriendlySet( LevelSpawnLocationSet setToUse)
    {       
        setToUse.DoGoalNPC( m_moralitySystem, m_strings, null);
        
        m_moralitySystem.mv_friendlyNPCInLevel.Add( setToUse.m_myGoalNPC);
        if ( setToUse.m_scriptToTrigger)
        {
            setToUse.m_scriptToTrigger.RequestSetOffTrigger(); 
        }   
    }
    
    public void DestroyOriginalIsaac()
    {
        // Unity's bool conversion also treats an already destroyed object as false.
        if ( m_NPCIsaac)
        {
            m_NPCIsaac.DestroyNPC();
        }
    }

    public void DestroyOriginalRebecca()
    {
        if ( m_NPCRebecca)
        {
            m_NPCRebecca.DestroyNPC();
        }
    }

    /// <summary>
    /// Moves Isaac and Rebecca to two different random locations, chosen from the locations left
    /// after dropping those nearest the player. It runs once per morality-system lifetime and not
    /// when either NPC is missing or goal NPCs are disabled.
    /// </summary>
    public void DoIsaacRebeccaOurList()
    {
        if ( ( m_NPCIsaac != null) && ( m_NPCRebecca != null) && ( m_moralitySystem.mv_didIsaacRebeccaPositions == false) && !m_debugCheats.m_dontDoGoalNPCS)
        {
            // Set before the location count is checked, so with fewer than two locations the pair
            // is never placed and no later call retries.
            m_moralitySystem.mv_didIsaacRebeccaPositions = true;
            if ( m_isaacRebeccaLocations.Length > 1)
            {
                List<EntitySpawnLocation>    listOfLocations = new List<EntitySpawnLocation>();
                List<float>                 distList = new List<float>();
                for (int i = 0; i < m_isaacRebeccaLocations.Length; ++i)
                {
                    listOfLocations.Add( m_isaacRebeccaLocations[ i]);

                    Vector3 dist = m_isaacRebeccaLocations[i].transform.position - m_player.position;
                    // Height is ignored, so only the horizontal distance to the player counts.
                    dist.y = 0;

                    distList.Add( dist.sqrMagnitude);
                }

                int tempCounter = 0;

                int removeIndex = -1;
                // Removes the nearest location per pass while more than 3 remain, at most 3 times:
                // 5 locations leave 3, 7 leave 4.
                while ((listOfLocations.Count > 3) && (tempCounter < 3))
                {
                    removeIndex = -1;
                    for (int tempI = 0; tempI < listOfLocations.Count; ++tempI )
                    {
                        if (removeIndex == -1) removeIndex = tempI;
                        else if (distList[tempI] < distList[removeIndex]) removeIndex = tempI;
                    }
                    listOfLocations.RemoveAt(removeIndex);
                    distList.RemoveAt(removeIndex);
                    tempCounter++;
                }

                int             selectIsaacIndex = RandomPP.Range( 0, listOfLocations.Count);
                listOfLocations[ selectIsaacIndex].MoveNPCToSpawnPosition( m_NPCIsaac);
                // Isaac's location is removed before Rebecca's pick, so the two never share a
                // location.
                listOfLocations.RemoveAt( selectIsaacIndex);
                int             selectRebeccaIndex = RandomPP.Range( 0, listOfLocations.Count);
                listOfLocations[ selectRebeccaIndex].MoveNPCToSpawnPosition( m_NPCRebecca);
            }
        }
    }
    //*************************************************
    //			Main level Spawn control

    private void UseSpawnSet( LevelSpawnLocationSet setToUse, bool originalPlayerSpawn)
    {
        setToUse.DoPlayerSpawn( m_strings, m_player, originalPlayerSpawn);
        if ( setToUse.m_scriptToTrigger)
        {
            setToUse.m_scriptToTrigger.RequestSetOffTrigger(); 
        }

        if ( ( originalPlayerSpawn == true) && !m_debugCheats.m_dontDoGoalNPCS && !m_debugCheats.LoadingFromASave() && m_NPCAlex) 
        {
            setToUse.DoGoalNPC( m_moralitySystem, m_strings, m_NPCAlex);
        }
    }

    /// <summary>
    /// Shows the first or second capture chapter title, then respawns the player at a random
    /// capture set as a non-original spawn. The title is shown even when the set list is empty, and
    /// the method then returns false.
    /// </summary>
    public bool TriggerCaptureSpawnLocation( bool useSecondSet)
    {
        LevelSpawnLocationSet[]     theLocations;
        
        bool                        returnValue = false;
        if (useSecondSet)
        {
            theLocations = m_captureLocationsSecondSet;
            m_moralitySystem.DoChapterTitle( eChapterTitles.Captured2nd);
        }
        else
        {
            theLocations = m_captureLocations;
            m_moralitySystem.DoChapterTitle( eChapterTitles.Captured1st);
        }
        
        if ( theLocations.Length > 0)
        {
            LevelSpawnLocationSet   setToUse = theLocations[ RandomPP.Range( 0, theLocations.Length)];
            // The debug capture index replaces the random pick only when controller debug sets are
            // enabled; it is not range-checked.
            if ( ( m_debugForceCaptureLocation != -1) && ( m_debugCheats.m_useDebugLevelSpawnControllerSets))
            {
                setToUse = theLocations[ m_debugForceCaptureLocation];
            }
            UseSpawnSet( setToUse, false);
            returnValue = true;
        }
        return returnValue;
    }

    //********************************************
    //  Gizmo functions
    public void DrawGizmos()
    {
        Gizmos.color = Color.red;
        if ( m_player != null)
        {
            Gizmos.DrawLine( transform.position, m_player.transform.position);
        }
        if ( m_NPCAlex != null)
        {
            Gizmos.DrawLine( transform.position, m_NPCAlex.transform.position);
        }
        if ( m_NPCIsaac != null)
        {
            Gizmos.DrawLine( transform.position, m_NPCIsaac.transform.position);
        }
        if ( m_NPCRebecca != null)
        {
            Gizmos.DrawLine( transform.position, m_NPCRebecca.transform.position);
        }
        
        Gizmos.color = Color.blue;
        for ( int i = 0; i < m_spawnLocationSets.Length; i++ )
        {
            if ( m_spawnLocationSets[ i] != null)
            {
                Gizmos.DrawLine( transform.position, m_spawnLocationSets[ i].transform.position);
                
                Vector3 arrowDirection = m_spawnLocationSets[ i].transform.position - transform.position;
                // A small sphere 0.3 units short of each blue line's end marks its direction, as
                // DrawLineArrow does.
                Gizmos.DrawWireSphere( m_spawnLocationSets[ i].transform.position - arrowDirection.normalized * 0.3f, 0.1f);
            }
        }

        Gizmos.color = Color.yellow;
        for ( int i = 0; i < m_friendlyNPCSets.Length; i++ )
        {
            if ( m_friendlyNPCSets[ i] != null)
            {
                MyGizmoHelper.DrawLineArrow( transform.position, m_friendlyNPCSets[ i].transform.position);
            }
        }

        if ( m_debugSpawnSet != null)
        {
            Gizmos.DrawLine( transform.position, m_debugSpawnSet.transform.position);
        }
        if ( m_debugSecondarySpawnSet != null)
        {
            Gizmos.DrawLine( transform.position, m_debugSecondarySpawnSet.transform.position);
        }
        Gizmos.color = Color.cyan;
        for ( int i = 0; i < m_scriptToTriggerAtLevelStart.Length; ++i)
        {
            if ( m_scriptToTriggerAtLevelStart[i] != null)
            {
                Gizmos.DrawLine( transform.position, m_scriptToTriggerAtLevelStart[i].transform.position);
            }
        }
        for ( int i = 0; i < m_scriptsToTriggerFirstTimeTutorial.Length; ++i)
        {
            if ( m_scriptsToTriggerFirstTimeTutorial[i] != null)
            {
                Gizmos.DrawLine( transform.position, m_scriptsToTriggerFirstTimeTutorial[i].transform.position);
            }
        }
        for ( int i = 0; i < m_scriptsToTriggerNOTFirstTimeTutorial.Length; ++i)
        {
            if ( m_scriptsToTriggerNOTFirstTimeTutorial[i] != null)
            {
                Gizmos.DrawLine( transform.position, m_scriptsToTriggerNOTFirstTimeTutorial[i].transform.position);
            }
        }
    }

    /// <summary>
    /// Unity calls this only while the object is selected in the editor.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        DrawGizmos();
    }
}

#region Debug Draw testing stuff
public class MyGizmoHelper
{
    /// <summary>
    /// The sphere sits 0.3 units back from the end along the line, with radius 0.1, and works as an
    /// arrowhead.
    /// </summary>
    public static void DrawLineArrow( Vector3 startPosition, Vector3 endPosition)
    {
        Gizmos.DrawLine( startPosition, endPosition);
        
        Vector3 arrowDirection = endPosition - startPosition;
        Gizmos.DrawWireSphere( endPosition - arrowDirection.normalized * 0.3f, 0.1f);
    }

    /// <summary>
    /// Stacks 15 spheres of radius 1.5 upward, each center 3 units above the last, so they touch;
    /// the top sphere's center is 42 units above the object.
    /// </summary>
    public static void DrawTowerAlways( GameObject theObj)
    {
        float           radius = 1.5f;
        Vector3         drawPos = theObj.transform.position;
        for ( int i = 0; i < 15; i++)
        {
            Gizmos.DrawSphere( drawPos, radius);
            drawPos.y += 2.0f * radius;
        }
    }

    public static void DrawTower( Vector3 startPosition)
    {
        float           radius = 1.5f;
        Vector3         drawPos = startPosition;
        {
            for ( int i = 0; i < 15; i++)
            {
                Gizmos.DrawSphere( drawPos, radius);
                drawPos.y += 2.0f * radius;
            }
        }
    }

    /// <summary>
    /// Stacks 75 touching spheres of radius 0.25 at 0.5-unit steps; the top center ends 37 units
    /// above the start.
    /// </summary>
    public static void DrawTowerSkinny( Vector3 startPosition)
    {
        float           radius = 0.25f;
        Vector3         drawPos = startPosition;
        {
            for ( int i = 0; i < 75; i++)
            {
                Gizmos.DrawSphere( drawPos, radius);
                drawPos.y += 2.0f * radius;
            }
        }
    }
}
#endregion
