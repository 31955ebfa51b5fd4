using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;


public class SaveLoad : MonoBehaviour
{   
    //-----------------------------------------
    // | VARS | - singleton
    //-----------------------------------------    

    private static SaveLoad m_instance;

    private static BaseSaveSystem m_saveSystem;
    private static SaveData m_lastKnownSaveData;
    private static SaveMetaData m_lastKnownSaveMetaData;

    eDifficultyLevels m_savedDifficulty;
    bool              m_savedStartedInTutorial;
    eNarrativeScenario  m_savedNarrativeScenario;
    int m_savedSpawnLocationIndexUsed;

    ePlayerGender m_savedGender;
    int m_savedEndingsAchievedCount; 
    ePlayerSkinShade m_savedSkinShade;

    float m_savedTime = -1.0f;
    SaveMetaData m_lastSaveMetaData = null;

    public bool  m_isRestoring = false;

    int m_lastSpawnSaveId = -2;    // unique vars are -2 and below

    // === DELEGATES ===

    public delegate void OnExistResult(bool exists);
    public SaveLoad.OnExistResult d_existResult;
    
    public delegate void OnCorruptResult(bool isCorrupt);
    public SaveLoad.OnExistResult d_corruptResult;

    // SaveGame
    public delegate void OnLoadCorrupted();
    public SaveLoad.OnLoadCorrupted d_LoadCorrupted = delegate { };

    public delegate void OnSaveCorrupted();
    public SaveLoad.OnSaveCorrupted d_SaveCorrupted = delegate { };

    public delegate void OnSaveNoSpace();
    public SaveLoad.OnSaveCorrupted d_SaveNoSpace = delegate { };

    public delegate void OnSaveSuccess();
    public SaveLoad.OnSaveSuccess d_SaveSucceeded = delegate {}; 

    public delegate void OnDeleteSuccess();
    public SaveLoad.OnDeleteSuccess d_DeleteSucceeded = delegate {};

    public delegate void OnDeleteCorruptSuccess();
    public SaveLoad.OnDeleteCorruptSuccess d_DeleteCorruptSucceeded = delegate { };

    public delegate void OnDeleteCorruptPrefsSuccess();
    public SaveLoad.OnDeleteCorruptPrefsSuccess d_DeleteCorruptPrefsSucceeded = delegate { };



    // PrefsDatabase (player prefs)
    public delegate void OnPlayerPrefsLoaded(PPKeyValuePairData data);
    public SaveLoad.OnPlayerPrefsLoaded d_PlayerPrefsLoaded = delegate { };

    public delegate void OnPrefsCorrupted();
    public SaveLoad.OnPrefsCorrupted d_PrefsCorrupted = delegate { };

    public delegate void OnPrefsNoSpace();
    public SaveLoad.OnSaveCorrupted d_PrefsNoSpace = delegate { };


    // === PROPERTIES ===

    public bool IsQueueEmpty
    {
        get
        {
            return true;
        }
    }

    //
    // singleton note:
    // this allows the save / load game controller to control certain aspects of the game, and be controlled by it.
    // it can be handy since it's a simple static versin of the controller with all the public variables it needs.
    // there are benefits to using a singleton in terms of getting a reference to the object; you don't need 
    // a central system to keep references to all of these objects and manage them because with a singleton its
    // instance is located in memory at a fixed location and is ready to use.
    // to use: 
    // variableAssignedInScriptAlready = static_class_name_SaveLoad.singleton;
    // and static_class_name_SaveLoad is the name of the CLASS.
    // 
    public static SaveLoad singleton
    {
        get
        {
            if ( m_instance == null )
            {   
                // look for an instance
                m_instance = GameObject.FindObjectOfType<SaveLoad>();

                // if it's not found, create one.
                if ( m_instance == null )
                {
                    // it has to be an object to register in Unity's memory
                    GameObject ii = new GameObject();
                    // it has to have a specific name, not object or replacement
                    ii.name = "SaveLoadObject";
                    // add the object controller script to it.
                    m_instance = ii.AddComponent<SaveLoad>();
                }

                // since we might have to make an instance, do not allow the instance to be deleted when scene changed
                GameObject.DontDestroyOnLoad( m_instance.gameObject );
            }

            // return the single instance to the caller.
            return m_instance;
        }
    }

    private void Awake()
    {
        if (m_instance == null)                          // if there isn't an instance currently active
        {
            DontDestroyOnLoad(this.gameObject);            // prevent it from getting destroyed.
            m_instance = this;                          // assign to current object
        }
        else if (m_instance != this)                     // if this object's instance exists but is not this object
        {
            Destroy(this.gameObject);                    // destroy this object.  It's stuck around from scene loads
            return;
        }

	m_saveSystem = SteamSaveSystem.singleton;
	m_saveSystem.Initialize();
	
	m_saveSystem.DataLoaded += OnDataLoaded;
	m_saveSystem.SaveSucceeded += OnSaveSucceeded;
	m_saveSystem.SaveFailed += OnSaveFailed;
	m_saveSystem.DeleteSucceeded += OnDeleteSucceeded;
        m_saveSystem.DeleteCorruptSucceeded += OnDeleteCorruptSucceeded;
        m_saveSystem.DeleteCorruptPrefsSucceeded += OnDeleteCorruptPrefsSucceeded;
	m_saveSystem.LoadSystemError += OnLoadSystemError;
	m_saveSystem.SaveSystemError += OnSaveSystemError;
	m_saveSystem.ExistResult += OnExistResultReturn;
        m_saveSystem.CorruptResult += OnCorruptResultReturn;
        m_saveSystem.PlayerPrefsSaveSucceeded += OnPrefsSaved;
        m_saveSystem.PlayerPrefsSaveFailed += OnSavePrefsFailed;
        m_saveSystem.PlayerPrefsLoaded += OnPrefsLoaded;
    }

    private void Update()
    {
        m_saveSystem.Update();
    }

    private void OnDestroy()
    {
        if (m_instance != this)
        {
            return;
        }

        Debug.Log( "Destroying SaveLoadController and cleaning up save system references" );

        m_saveSystem.DataLoaded -= OnDataLoaded;
	m_saveSystem.SaveSucceeded -= OnSaveSucceeded;
	m_saveSystem.SaveFailed -= OnSaveFailed;
        m_saveSystem.SaveSystemError -= OnSaveSystemError;
        m_saveSystem.ExistResult -= OnExistResultReturn;
        m_saveSystem.PlayerPrefsSaveSucceeded -= OnPrefsSaved;
        m_saveSystem.PlayerPrefsLoaded -= OnPrefsLoaded;

        m_saveSystem.Terminate();
	m_saveSystem = null;
    }

    private void OnExistResultReturn( bool exists )
    {
        Debug.Log( "SaveLoadController OnExistResultReturn(): result=" + exists );
        d_existResult( exists ); 
    }

    private void OnCorruptResultReturn( bool isCorrupt )
    {
        Debug.Log( "SaveLoadController OnCorruptResultReturn(): result=" + isCorrupt );
        d_corruptResult(isCorrupt); 
    }

    public void RequestExistsAsync()
    {
        m_saveSystem.ExistsAsync();
    }

    public void RequestCorruptAsync()
    {
    }

    public void EraseCurrentSaveGame( bool withDialog = false )
    {
        m_saveSystem.Delete( withDialog );
    }

    public int AdvanceSpawnSaveId()
    {
        return -- m_lastSpawnSaveId;
    }
    
   //---------------------------------------
 // Invoke Player Prefs save and load
//---------------------------------------

    public void LoadPlayerPrefs()
    {
        m_saveSystem.LoadPlayerPrefs();
    }

    public void SavePlayerPrefs( PPKeyValuePairData data )
    {
        BinaryFormatter serializerData = new BinaryFormatter();
        MemoryStream memStreamData = new MemoryStream();
        serializerData.Serialize(memStreamData, data );

        m_saveSystem.SavePlayerPrefs(memStreamData.GetBuffer());
    }
     
   //-----------------------------------------
 // Inspect environment and then take action
//-----------------------------------------
   
    public void SaveRequested()
    {
        string reason = "fred";

        if (!SavePossible( ref reason))
        {
            Debug.Log( reason );
        }
        else
        {
            Save();
        }
    }

    public void DeletePlayerPrefs()
    {
        m_saveSystem.DeletePrefs();
    }

    public bool SavePossible( ref string reason )
    {
        GameObject centralSystems = GameObject.FindGameObjectWithTag( "CentralSystems" );
        AlarmSystem alarmSystem = centralSystems.GetComponent<AlarmSystem>();
        PPStrings ppStrings = centralSystems.GetComponent<PPStrings>();

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        PlayerCore playerCore = player.GetComponent<PlayerCore>();
        PlayerHealth playerHealth  = player.GetComponent<PlayerHealth>();
        PlayerMovement playerMovement = player.GetComponent<PlayerMovement>();

        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        DebugCheats debugCheats = gameController.GetComponent<DebugCheats>();
        bool doSave = false;

        if ( alarmSystem.AlarmOn())
        {   
            reason = ppStrings.GetCantSaveReasonString( eCantSave.Alarm );
        }
        else if ( alarmSystem.SomeoneHasPlayerInSight())
        {   
            reason = ppStrings.GetCantSaveReasonString( eCantSave.InPursuit);
        }
        else if ( playerMovement.CarryingBody() )
        {
            reason = ppStrings.GetCantSaveReasonString( eCantSave.CarryingABody);
        }
        else if ( playerHealth.mv_playerCaptured )
        {   
            reason = ppStrings.GetCantSaveReasonString( eCantSave.Captured);
        }
        else if ( playerCore.PlayerInConversation() )
        {
            reason = ppStrings.GetCantSaveReasonString( eCantSave.Conversation);
        }
        else if ( playerCore.PlayerIsBusy())
        {
            reason = ppStrings.GetCantSaveReasonString( eCantSave.Busy );
        }
        else if ( playerHealth.IsPlayerDead())
        {
            reason = ppStrings.GetCantSaveReasonString( eCantSave.Dead );
        }
        else if ( debugCheats.m_forceFirstTimePlayerExperience   ||
                  debugCheats.m_debugUseDebugRandomSeed          ||
                  debugCheats.m_doDebugMorality                  ||
                  debugCheats.m_useDebugSpawnLocation            ||
                  debugCheats.m_dontDoFriendlyNPCSets            ||
                  debugCheats.m_dontDoGoalNPCS
            )
        {
            reason = "Can't save - debug setting will break load-save";
        }

        else
        {
            doSave = true;
        }

        return doSave;
    }

    PPObjectManager GetPPObjectManager()
    {
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        if ( centralSystems != null)
        {
            PPObjectManager ppObjectManager = centralSystems.GetComponent<PPObjectManager>();
            if (ppObjectManager != null)
            {
                return ppObjectManager;
            }
            else
            {
                Debug.LogError("SaveLoadController.Save: Error, could not find PPObjectManager.");
            }
        }
        else
        {
            Debug.LogError("SaveLoadController.Save: Error, could not find central systems.");
        }

        return null;
    }
        
    public void Save()
    {
       
        string reportString = "****** SAVE REPORT:\n";

        SaveData saveData = default;
        saveData = new SaveData(); 

        SaveMetaData saveMetaDataObj = new SaveMetaData();
                        
        // You can access this via Serialization::GetUniqueSaveIDManager()
        UniqueSaveIDManager uniqueSaveIDManager = Serialization.GetUniqueSaveIDManager();  
        if (null == uniqueSaveIDManager)
        {
            Debug.LogError("SaveLoadController.Save: Error, could not save data.  No UniqueSaveIDManager.");
            return;
        }

        PPObjectManager ppObjectManager = GetPPObjectManager();


        // create a snapshot of this important data just before saving (so that mid-level changes are captured)
        saveMetaDataObj.CreateSaveData( ppObjectManager, m_lastSpawnSaveId );

        // get a reference to an object that has important information related to the save process
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        SavedSettings savedSettings = gameController.GetComponent<SavedSettings>();



        // needed because I use GameObject.FindGameObjectsWithTag above; therefore do this, process it, undo it
        // in case there is another save that HAPPENS faster, and finds spawned objcects yet to be saved.
        // do this in case a save happens with spawned objects !!!!!!
        ppObjectManager.ShowHiddenObjectsForSaving();

        // PUT ALL NEW ONES IN HERE!!!!!!!
        List<GameObjectSaveData> saveDataList = new List<GameObjectSaveData>();

        // to track lingering dupes
        List<string> record = new List<string>();

        // take a snapshot of the position, rotation and components in each saveable object in world
        // using the SaveableTagListSO ScriptableObject (and variable in UniqueSaveIDManager)
        foreach (string thisTag in uniqueSaveIDManager.m_tagsToSave)
        {
            // Create a list of game objects containing all game objects that have the tag we care about.
            // e.g. "PlayerPrefab"
            //      "MurderWeapons"
            //      "Inventory"
            // etc.  We get them here and save them here and those tags are assigned in the prefab
            // and in UniqueSaveIDManager as a list in the megaprefab.
            // Does not include spawned game objects like enemies: those are done below.
            GameObject[] gameObjectsWithTag = GameObject.FindGameObjectsWithTag(thisTag);
            
            foreach ( GameObject gobject in gameObjectsWithTag)
            {
                // get the UniqueSaveID on the object, which holds a unique ID I assign myself.
                // all Save-able game objects need to be stored in the UniqueSaveID scriptableobject
                // so that they will have a unique save ID.  It's not just for spawning
                // -- any kind of object ANYWHERE in memory that isn't spawned by ObjectPool needs to have one.                
                UniqueSaveID uniqueSaveID = gobject.GetComponent<UniqueSaveID>();
                if ( null == uniqueSaveID )
                {
                    Debug.LogError("SaveLoadController.Save: Warning, game object has tag saying it is saveable, but it does not have a UniqueSaveID Componenent.  Skipping " + gobject.name );
                    reportString += "- *** gameObject: '" + gobject.name + "' HAS NO UNIQUESAVEID COMPONENT!\n";
                    continue;
                }
                
                // 
                // early eject mechanisms
                //

                // spawned objects (save ids of -2 and below) are saved below, not here.
                if (uniqueSaveID.m_uniqueID <= -2)
                {
                    continue;
                }

                // Objects without assigned UniqueSaveID's are INTENTIONALLY not being saved.
                // These include defaultspawned objects (there should only be a few of these) and children
                // of objects that have an assigned uniqueID (FYI, which is handled at the highest level of
                // owner because the owner is serializing everything it contains anyway.
                // We should not be serializing child objects directly!
                if (uniqueSaveID.m_uniqueID == -1)
                {
                    Debug.LogError("SaveLoadController.Save: Warning, game object has unassigned UniqueSaveID Componenent.  Will not save " + gobject.name );
                    reportString += "- --- gameObject: '" + gobject.name + "' skipping because it does not have an assigned UniqueSaveID\n";
                    continue;
                }
                
                 
                // 
                // Ok, we're saving this one
                //
                record.Clear();
                // get all interfaces that serialize important data
                // If a script has that interface, Save() should do something.
                ISaveDataContainer[] saveDataContainers = gobject.GetComponents<ISaveDataContainer>();  

                // attach a copy of the data for each script that has the isaveabledata interface
                foreach (ISaveDataContainer s in saveDataContainers)
                {
                    // assuming all Save's are going to strings at this point
                    string saveString = s.GetSaveData<string>();

                    // for error reporting
                    Type tt = s.GetType();
                    string niceName = tt.ToString();

                    record.Add(saveString);
                    
                    if (saveString.Length == 0)
                    {   
                        Debug.LogError( "could not serialize " + niceName );
                        reportString += "- --- *** gameobject: '" + gobject.name + "' --> could not serialize " + ((Component)s).name + "\n";
                    }

                } // end inner foreach (ISaveable s in saveableScripts) - for each component of the object
                


                // create a game object save data
                GameObjectSaveData go = new GameObjectSaveData();  
                
                go.type = EGameObjectSaveDataType.Tagged;
                go.saveID = uniqueSaveID.m_uniqueID;
                go.position = new Float3( gobject.transform.position );
                go.rotation = new Float4( gobject.transform.rotation );
                go.componentInfos = record.ToArray();

                // add it to the info to be serialized
                saveDataList.Add( go );
            }

        } // end outer foreach (string tag in uniqueSaveIDManager.tagOut)


        // store an array representing what we just finished processing
        saveData.m_taggedData = saveDataList.ToArray();



        // and clear the list so that it can be reused for spawned objects
        saveDataList.Clear();


        // now handle spawned objects 

        // PPObjectManager has a list of objects that have been spawned, which is a subset of the ObjectPool
        // we get a full object list here to save, we don't need anything else.
        List<GameObject> spawnedObjects = ppObjectManager.GetSpawnedObjects();

        // remove null gameobjects, which are objects that have been destroyed
        for (int i = spawnedObjects.Count - 1; i >= 0; i-- )
        {
            if(spawnedObjects[i] == null)
            {
                spawnedObjects.RemoveAt(i);
            }
        }


        Serializer.singleton.StartDebugging("spawned objects - save");

        // okay, all the non-duplicate spawned objects are in the spawnList handily

        // PUT ALL NEW ONES IN HERE!!!!!!!
        for (int i = 0; i < spawnedObjects.Count; i++) 
        {
            GameObject obj = spawnedObjects[i];

            // get the UniqueSaveID on the object, which holds a unique ID I assign myself.
            // all Save-able game objects need to be stored in the UniqueSaveID scriptableobject
            // so that they will have a unique save ID.  It's not just for spawning
            // -- any kind of object ANYWHERE in memory that isn't spawned by ObjectPool needs to have one.                
            UniqueSaveID uniqueSaveID = obj.GetComponent<UniqueSaveID>();
            
            if (uniqueSaveID.m_uniqueID > -2)
            {
                // don't save this
                continue;
            }

            
            // 
            // Ok, we're saving this one
            //
            record.Clear();

            ISaveDataContainer[] saveDataContainers = obj.GetComponents<ISaveDataContainer>();
            foreach (ISaveDataContainer c in saveDataContainers)
            {
                // assuming all Save's are going to strings at this point
                string saveString = c.GetSaveData<string>();

                record.Add(saveString);

                if (saveString.Length <= 2)
                {   
                    Debug.LogError("could not serialize " + c.GetType() );
                    reportString += "- --- *** gameobject: '" + obj.name + "' --> could not serialize " + ((Component)c).name + "\n";
                }
            }


            // create a game object save data
            GameObjectSaveData go = new GameObjectSaveData();  
            
            go.type = EGameObjectSaveDataType.Spawned;
            go.saveID = uniqueSaveID.m_uniqueID;
            go.position = new Float3( obj.transform.position );
            go.rotation = new Float4( obj.transform.rotation );
            go.componentInfos = record.ToArray();

            // add it to the info to be serialized
            saveDataList.Add(go);
        }

        Debug.Log( Serializer.singleton.EndDebugging("spawned objects - save") );


        saveData.m_spawnedData = saveDataList.ToArray();
        saveDataList.Clear();


        // undo that hiding we did before
        ppObjectManager.HideHiddenObjectsForSaving();



        // now indicate that the save game version is the same as the current version
        savedSettings.m_savedGameAvailableID = SavedSettings.m_currentSaveGameVersion;


        // data and meta data are combined into CombinedData, which is finally byte-streamed
        CombinedData cd = new CombinedData(saveData, saveMetaDataObj); 

        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream memStreamData = new MemoryStream();
        bf.Serialize(memStreamData, cd);



       


        reportString += "****** END OF SAVE REPORT ******\n";
        Debug.Log( reportString );

        Debug.Log("SaveLoadController: attempting to save " + memStreamData.GetBuffer().Length  + " bytes");

        m_saveSystem.Save( memStreamData.GetBuffer() );
    }

   //------------------
 // restore functions
//------------------

    public void Load()
    {   
        m_isRestoring = true;
        m_saveSystem.LoadSaveData();
    }

    // called by OnDataLoaded in response to the system call to the Save System interface 
    // to get the data from wherever it's stored.  Data is passed at the end of that function.
    private void BeginLoadProcess()
    {
        ProcessMetaData( m_lastKnownSaveMetaData );
    }

    private void ProcessMetaData( SaveMetaData saveMetaData )
    {
        if (saveMetaData == null)
        {
            Debug.LogError("SaveLoad.Load: saveMetaData is null.");
            m_isRestoring = false;
            return;
        }

        m_lastSaveMetaData = saveMetaData;

        // find the CentralSystems object with the Unique central systems.
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        if (gameController == null)
        {
            Debug.LogError("SaveLoad.Load: Could not find gameController");
            m_isRestoring = false;
            return;
        }

        // extract the DebugCheats component from it
        DebugCheats debugCheats = gameController.GetComponent<DebugCheats>();
        if (debugCheats == null)
        {
            Debug.LogError("SaveLoad.Load: Could not find debugCheats");
            m_isRestoring = false;
            return;
        }


        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
        {
            Debug.LogError("SaveLoad.Load: Could not find player!");
            m_isRestoring = false;
            return;
        }


        PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
        if (playerHealth == null)
        {
            Debug.LogError("SaveLoad.Load: Could not find playerHealth!");
            m_isRestoring = false;
            return;
        }


        PPObjectManager ppObjectManager = GetPPObjectManager();
        if (ppObjectManager == null)
        {
            Debug.LogError("SaveLoad.Load: Could not find ppObjectManager!");
            m_isRestoring = false;
            return;
        }


        // reload the meta data
        int seed = saveMetaData.GetSeed();
        debugCheats.StoreRandomSeed(seed);
        debugCheats.ReuseRandomSeed(true);

        float time = saveMetaData.GetTime();
        m_savedTime = time;

        eDifficultyLevels difficulty = saveMetaData.GetDifficulty();
        m_savedDifficulty = difficulty;

        bool startedInTutorial = saveMetaData.GetStartedInTutorial();
        m_savedStartedInTutorial = startedInTutorial;

        eNarrativeScenario narrativeScenario = saveMetaData.GetNarrativeScenario();
        m_savedNarrativeScenario = narrativeScenario;

        int endingsAchievedCount = saveMetaData.GetEndingsAchievedCount();
        m_savedEndingsAchievedCount = endingsAchievedCount;

        m_savedSpawnLocationIndexUsed = saveMetaData.GetStartingSpawnLocationIndex();

        m_lastSpawnSaveId = saveMetaData.GetLastSpawnSaveId();

        // from PlayerCharSetup
        m_savedGender = saveMetaData.GetGender();

        // from  SkinShaderController
        m_savedSkinShade = saveMetaData.GetSkinShade();


        ppObjectManager.RestoreEnemyCostumeData( saveMetaData.GetPPObjectManagerSaveData() );


        playerHealth.ResetLevelNow( false, true, false, true );

        // set a test bool that will be checked when the next level starts up
        debugCheats.SetResumeLoadLevel( true );     
    }


    public void ResumeLoading()
    {
        // set up the global settings for the level

        // store that difficulty we read from the save meta data to the difficulty manager
        if ( !RestoreDifficulty() )
        {
            Debug.LogError( "SaveLoad.ResumeLoading: Could not restore difficulty.");
            m_isRestoring = false;
            return;
        }      

        if ( !RestoreStartInTutorial() )
        {
            Debug.LogError( "SaveLoad.ResumeLoading: Could not restore difficulty.");
            m_isRestoring = false;
            return;
        }      

       if ( !RestoreNarrativeScenario() )
        {
            Debug.LogError( "SaveLoad.ResumeLoading: Could not restore narrative scenario - preacher morality.");
            m_isRestoring = false;
            return;
        }

       if ( !RestoreReplayUnlockLevel() )
        {
            Debug.LogError( "SaveLoad.ResumeLoading: Could not restore replay unlock level???");
            m_isRestoring = false;
            return;
        }

        if ( !RestoreCharacterChoice() )
        {
            Debug.LogError( "SaveLoad.ResumeLoading: Something wrong with character choice restore!.");
            m_isRestoring = false;
            return;
        }


        if ( !RestoreSpawnLocationIndex() )
        {
            Debug.LogError( "SaveLoad.ResumeLoading: Something wrong with spawned index!.");
            m_isRestoring = false;
            return;
        }


        Invoke("ResumeLoading2", 0.5f );
    }

    public void ResumeLoading2()
    {
                // verify that this level has been configured in its levelSO
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");

        
        
        CentralManager centralManager = centralSystems.GetComponent<CentralManager>();
        if (!centralManager.mv_levelScriptsGo)
        {
            Debug.LogError("ResumeLoading2 called but levelScriptsGo is false!!!!!!!!!!!");
        }
                

        // disable my new UI so that we don't get an input problem        
        GameObject ui_sys = GameObject.FindGameObjectWithTag("UISystem");
        if (ui_sys == null)
        {
            Debug.LogError("SaveLoad.Load: Could not find myUISystem");
            m_isRestoring = false;
            return;
        }

        UIController uiController =  ui_sys.GetComponentInChildren<UIController>();
        if (uiController == null)
        {
            Debug.LogError("SaveLoad.Load: Could not find myUIController");
            m_isRestoring = false;
            return;
        }       
        uiController.DisableMyUIInput();


        // this flag was set on by SaveLoad.ResumeLoading to allow that scene to be loaded in the first place.
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        if (gameController == null)
        {
            Debug.LogError("SaveLoad.ResumeLoading2: Could not find gameController.");
            m_isRestoring = false;
            return;
        }
        DebugCheats debugCheats = gameController.GetComponent<DebugCheats>();
        if (debugCheats == null)
        {
            Debug.LogError("SaveLoad.ResumeLoading2: Could not find debugCheats");
            m_isRestoring = false;
            return;
        }
        debugCheats.SetResumeLoadLevel( false ); 


        uiController.SetPostLoadFadingOK();


        if ( !RestoreTime() )
        {
            Debug.LogError( "SaveLoad.ResumeLoading2: Could not restore time.");
            m_isRestoring = false;
            return;
        }


        ProcessSaveData();


        Invoke("ResumeLoadingFinal", 1.0f );

    }

    void ResumeLoadingFinal( )
    {
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        CentralManager centralManager = centralSystems.GetComponent<CentralManager>();
        centralManager.DebugLogCurrentLevelSettings();
    }

    void ProcessSaveData()
    {
        string reportString = "****** LOAD REPORT:\n";
        SaveData saveData = m_lastKnownSaveData;

        if (saveData.m_spawnedData == null || saveData.m_taggedData == null)
        {
            Debug.LogError("SaveLoadController.ResumeLoading3: Error, could not load data, data is null.");

            m_isRestoring = false;
            return;
        }

        // store all components that need a complete pass at the end
        // for all game objects in game.
        List<GameObject> gameObjectComponentList = new List<GameObject>();


        //
        // prepare, fix links, respawn all items, but don't set up any links at all yet.
        //

        // this call needs to happen as a very early step,
        // simultaneously with the overall serialization process.

        // some items are hidden or destroyed; they are offstage awaiting use.
        // still others are spawned, but under different context than the one we had.

        // we need to handle these complexities:
        //
        // you may save the game, and then perform an object operation such as hiding
        // an item, destroying it, spawning a new one, etc.
        // Therefore, this object manager was told what to do after it's done 
        // loading all the spawned objects we just spawned here.


        // We store enough info to know:
        // - if a tagged item in the world has been destroyed or hidden -- the ppObjectManager holds this info
        // - an indication if a pooled object is out of data:  
        //      pool1  pool2  
        //      A      A
        //      B      B
        //      C      E        C is destroyed, and we get a spawn, and we get 'E', which was pooled here instead.
        // - an indication if a spawn-necessary object is out of date:
        //      X      not in pool, but needed, so spawn it
        //      Y      spaw this too
        //      Z      spawn this one
        //      (but there are actually W and X already in existence (not destroyed)


        // 
        // note: all previously existing objects will not be recreated; 
        // their settings will be set entirely by RestoreFromSave<>() in the final stage of 
        // the serialization process at the bottom of this function.
        //
        
      
        PPObjectManagerSaveData ppObjectManagerSaveData = m_lastSaveMetaData.GetPPObjectManagerSaveData();
            
        // convenience
        GetPPObjectManager().PrepareShownHiddenDestroyedObjectsToLoad(ppObjectManagerSaveData);


        // You can access this via Serialization::GetUniqueSaveIDManager()
        UniqueSaveIDManager uniqueSaveIDManager = Serialization.GetUniqueSaveIDManager();  
        if (null == uniqueSaveIDManager)
        {
            Debug.LogError("SaveLoadController.ResumeLoading3: Error, could not load data.  No UniqueSaveIDManager.");
            m_isRestoring = false;
            return;
        }

        PPObjectManager ppObjectManager = GetPPObjectManager();

        // to hide anything hidden
        ppObjectManager.ShowHiddenObjectsForSaving();

        // create or move (if already in scene) any spawned objects
        GetPPObjectManager().SpawnObjectsForLoad( ppObjectManagerSaveData, saveData.m_spawnedData );

        // by now SpawnObjectsForLoad will have figured out why an object was spawned, get it's characterWhyCondition
        // and store it with the game object using ApplyISaveableDataToLoadedGameObject() in the code below.

        // [actually whatever needs to be done should be done before those components call their
        // RestoreLevelVars functions.]



        //  
        // get all spawned objects - restore all components
        // 
        List<GameObject> spawnedObjects = ppObjectManager.GetSpawnedObjects(); 

        DebugCheats.LogPrintStage2( "Number of spawned objects " + spawnedObjects.Count );
        Serializer.singleton.StartDebugging("spawned objects - load");
        for (int i = 0; i < spawnedObjects.Count; i++) {


            GameObject obj = spawnedObjects[i];




            DebugCheats.LogPrintStage3( "Restoring " + obj.name );  
            RestoreObject( obj, saveData.m_spawnedData[i]);
            gameObjectComponentList.Add( obj );
        }
        Debug.Log( Serializer.singleton.EndDebugging("spawned objects - load") );


        foreach ( GameObjectSaveData gameObjSaveData in saveData.m_taggedData)
        {
            GameObject gameObj = UniqueSaveIDManager.GetGameObjectByID(gameObjSaveData.saveID);

            if (gameObj != null)
            {                
                // get the GameObjectSaveData we need to associate with this object
                // this saveid is actually the ID of the object, because we use the original
                // saveid for every unspawned object.
                // (Unspawned objects are hard-placed in the level by the level designer, and don't have a dynamic spawn SaveID)
                // 

                // we can't do a RestoreObject from here (which would restore all components) because we
                // need all the unique game objects in the level restored first.
                // Some objects are referenced directly by others; therefore we restore those objects' values first.
                // SaveLoad.ProcessRefs / ProcessRefs2 leads us through a full vetting of which game objects we have
                // and then proceeds to pass it along to HandleRefs/HandleRefs2.
                // That function does the direct restores from save for all the unique objects in the level.


                gameObj.transform.position = gameObjSaveData.position.CreateVector3();
                gameObj.transform.rotation = gameObjSaveData.rotation.CreateQuaternion();


                // ITTERATE OVER EACH OF THEIR COMPONENTS, symmetrically with when we recorded them.
                ISaveDataContainer[] saveableDatas = gameObj.GetComponents<ISaveDataContainer>();

                for (int i = 0; i < saveableDatas.Length; i++)
                {
                    string niceName = saveableDatas[i].GetType().ToString();
                    int dataLen = gameObjSaveData.componentInfos[i].Length;

                    if (dataLen == 0)
                    {
                        reportString += "- *** gameobject: '" + gameObj.name + "'--> component '" + niceName + "' has no valid save data!\n";
                    }

                    // note: during restore the save system will set the skin shader here, which was already set.
                    // this is a slight bit of inefficiency but it's not enough to worry about.
                    saveableDatas[i].RestoreFromSave<string>(gameObjSaveData.componentInfos[i]);

                }


                // add it to final pass list
                gameObjectComponentList.Add( gameObj );
                
            }
            else
            {
                Debug.LogWarning("game object save ID for uniqueID=" + gameObjSaveData.saveID + " could not be found in the unique ID dictionary");
                reportString += "- *** could not find game object with uniqueID=" + gameObjSaveData.saveID + "\n";
            }
            
        }// end foreach loop on dict2 entryies



        // final pass for components that need all components restored before they can do their own RestoreComplete
        foreach ( GameObject gameObj in gameObjectComponentList )
        {
            ISaveDataComplete[] saveCompletes = gameObj.GetComponents<ISaveDataComplete>();
            foreach (ISaveDataComplete c in saveCompletes )
            {
                c.RestoreComplete();
            }
        }
        

        reportString += "****** END OF LOAD REPORT ******\n";
        Debug.Log( reportString );
            
        // debugging
        ppObjectManager.HideHiddenObjectsForSaving();

        // we are done.. need this so that we can do a restore game from start menu w/o exiting game
        m_isRestoring = false;

        Debug.Log("Load successful!");

    }



    void RestoreObject( GameObject saveableObject, GameObjectSaveData loadedData)
    {
        // get all the components of the object
        ISaveDataContainer[] saveableDatas = saveableObject.GetComponents<ISaveDataContainer>();


        // for each component, extract the data for that component from the saved data string
        if (saveableDatas.Length != loadedData.componentInfos.Length)
        {
            Debug.LogError("RestoreObject fails for '" + saveableObject.name + "': component list length is not equal to saved list length!" );
        }
        int i = 0;
        foreach (ISaveDataContainer s in saveableDatas)
        {
            if (i >= loadedData.componentInfos.Length)
            {
                break;
            }
            s.RestoreFromSave<string>(loadedData.componentInfos[i++]);          
        }
    }

    bool RestoreTime()
    {
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        if (centralSystems == null) 
        {
            Debug.Log("SaveLoad.restoreTime: Could not find centralSystems!");
            return false;
        }

        PPClock clock = centralSystems.GetComponent<PPClock>();
        if (clock == null) 
        {
            Debug.Log("SaveLoad.restoreTime: Could not find clock!");
            return false;
        }

        if (m_savedTime != -1.0f)
        {
            clock.SetTime(m_savedTime);
            m_savedTime = -1.0f;
        }
        else
        {
            Debug.Log("SaveLoad.restoreTime: time was default, cannot restore.");
        }

        return true;
    }


    bool RestoreDifficulty()
    {         
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        if (centralSystems == null) 
        {
            Debug.Log("SaveLoad.RestoreDifficulty: Could not find centralSystems!");
            return false;
        }

        DifficultyLevelManager difficultyLevelManager = centralSystems.GetComponent<DifficultyLevelManager>();
        if (difficultyLevelManager == null)
        {
            Debug.Log("SaveLoad.RestoreDifficulty: Could not find DifficultyLevelManager!");
            return false;
        }



        // to restore the game controller's settings
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        DebugCheats debugCheats = gameController.GetComponent<DebugCheats>();


        // store new stuff
        difficultyLevelManager.mv_currentDifficultyLevel = m_savedDifficulty;
        debugCheats.StoreDifficultyLevel(m_savedDifficulty);

        return true;
    }


    bool RestoreStartInTutorial()
    {
        LevelSpawnController levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<LevelSpawnController>();

        levelSpawnController.mv_startGameInTutorialThisTime = m_savedStartedInTutorial;
        
        return true;
    }


    bool RestoreNarrativeScenario()
    {
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        if (centralSystems == null) 
        {
            Debug.Log("SaveLoad.RestoreNarrativeScenario: Could not find centralSystems!");
            return false;
        }

        MoralitySystem moralitySys = centralSystems.GetComponent<MoralitySystem>();
        moralitySys.SetPreacherMoralityToScenario( m_savedNarrativeScenario );

        return true;
    }


    bool RestoreReplayUnlockLevel()
    {
        ReplayManager replayManager = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<ReplayManager>();

        replayManager.SetEndingsAchievedCount( m_savedEndingsAchievedCount );

        return true;
    }


    bool RestoreSpawnLocationIndex()
    {
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        DebugCheats debugCheats = gameController.GetComponent<DebugCheats>();
        debugCheats.m_reuseSpawnSet = true;
        debugCheats.m_spawnSetUsedLastTime = m_savedSpawnLocationIndexUsed;
        return true;
    }


    bool RestoreCharacterChoice()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        PlayerCharSetup playerCharSetup = player.GetComponent<PlayerCharSetup>();

        playerCharSetup.mv_gender = m_savedGender;
        playerCharSetup.mv_skinShade = m_savedSkinShade;

        return true;
    }

   //----------------------------------
 // Useful functions - for reflection.
//----------------------------------
    public bool HasMethod ( object objectToCheck, string methodName )
    {
        try
        {
            if (objectToCheck == null)
            {
                Debug.LogError("SaveLoadController.HasMethod: Error, objectToCheck is null.  About to crash.");
            }

            var type = objectToCheck.GetType();

            return type.GetMethod(methodName) != null;
        }
        catch( AmbiguousMatchException) {
            // ambiguous means there is more than one result, 
            // which means a method with that name does exist.
            return true;
        }                   
        catch(Exception ex) {
            Debug.LogError("SaveLoadController.HasMethod FAILED: " + ex );
            return false;
        }
    }

    /// <summary>
    /// Returns a type with the specified name and returns null if no such type could be found. The 
    /// string can be a namespace qualified type name, a name qualified 
    /// by the assembly name or just a simple name.
    /// </summary>
    /// <param name="name">Name of the type.</param>
    /// <returns>The type, or null if no type with the specified name could be found.</returns>
    public Type GetTypeByName( string name )
    {
        // Try Type.GetType() first. This will work with type names
        // which are fully qualified by the assembly name.
        Type t = Type.GetType(name);

        if (t != null)
        {
            return t;
        }
        
        // In all other cases, try all loaded assemblies in the current app domain
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            foreach (Type t2 in a.GetTypes())
            { 
                if (t2.Name == name)
                {
                    return t2;
                }
            }
        }

        // The type just couldn't be found...
        return null;
    }
   
   //-----------------------------------------
 // callbacks 
//-----------------------------------------

    void OnDataLoaded(byte[] dataAsByteArray)
    {
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveDataBinder();
        MemoryStream memStreamData = new MemoryStream(dataAsByteArray, 0, dataAsByteArray.Length, false, true );

        Debug.Log("SaveLoadController: loaded " + memStreamData.GetBuffer().Length + " bytes");
        
        CombinedData cd = null;
        try
        {
            cd = (CombinedData) bf.Deserialize(memStreamData);
        }
        catch (System.Exception e)
        {
            Debug.LogError("could not load save data - exception " + e );
            m_isRestoring = false;
            d_LoadCorrupted();
            return;
        }
        
        m_lastKnownSaveData = cd.saveData;
        m_lastKnownSaveMetaData = cd.saveMetaData;

        
        BeginLoadProcess();
    }

    void OnSaveSucceeded()
    {
        Debug.LogWarning("Save successful!");
        d_SaveSucceeded(); 
    }

    void OnSaveFailed( bool dataSaved )
    {
        Debug.LogError("Save failed.  dataSaved: " + dataSaved );
    }

    void OnDeleteSucceeded()
    {
        Debug.LogError("Delete successful!");
        d_DeleteSucceeded();

    }

    void OnDeleteCorruptSucceeded()
    {
        Debug.LogError("Delete corrupt successful!");
        d_DeleteCorruptSucceeded();
    }

    void OnDeleteCorruptPrefsSucceeded()
    {
        Debug.LogError("Delete corrupt prefs successful!");
        d_DeleteCorruptPrefsSucceeded();
    }


    /// <summary>
    /// most important UI thing is the error message.. the others can remain
    /// </summary>

    void OnLoadSystemError(BaseSaveSystem.SaveSystemErrorCodes errorCode, string msg = "")
    {
        switch (errorCode)
        {
            case BaseSaveSystem.SaveSystemErrorCodes.DATA_CORRUPTED:
                d_LoadCorrupted(); 
                break;

            case BaseSaveSystem.SaveSystemErrorCodes.PREFS_CORRUPTED:
                d_PrefsCorrupted();
                break;

            default:
                Debug.LogError("OnLoadSystemError: unhandled error code " + errorCode + ", msg=" + msg);
                break;

        }
    }

    void OnSaveSystemError(BaseSaveSystem.SaveSystemErrorCodes errorCode, string msg = "")
    {
        switch (errorCode)
        {
            case BaseSaveSystem.SaveSystemErrorCodes.DATA_CORRUPTED:
            d_SaveCorrupted();
                break;

            case BaseSaveSystem.SaveSystemErrorCodes.NO_SPACE:
                d_SaveNoSpace();
                break;

            default:
                Debug.LogError("OnSaveSystemError: unhandled error code " + errorCode + ", msg=" + msg);
                break;

        }
    }

    void OnPrefsSaved()
    {
        PPPlayerPrefs.singleton.Dump();
    }

    void OnPrefsLoaded( byte[] prefsDataAsByteArray )
    {
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveDataBinder();

        // restore from byte array
        MemoryStream memStreamPrefs = new MemoryStream(prefsDataAsByteArray, 0, prefsDataAsByteArray.Length, false, true );

        try
        {        
            PPKeyValuePairData prefsObject = (PPKeyValuePairData) bf.Deserialize(memStreamPrefs);
            d_PlayerPrefsLoaded(prefsObject);
        }
        catch (System.Exception e)
        {
            Debug.LogError("could not load prefs - exception " + e );
            d_PrefsCorrupted();
        }
    }

    void OnSavePrefsFailed(BaseSaveSystem.SaveSystemErrorCodes errorCode, string msg = "")
    {
        switch (errorCode)
        {
            case BaseSaveSystem.SaveSystemErrorCodes.DATA_CORRUPTED:
                d_PrefsCorrupted();
                break;

            case BaseSaveSystem.SaveSystemErrorCodes.NO_SPACE:
                d_PrefsNoSpace();
                break;

            default:
                Debug.LogError("OnSavePrefsFailed: unhandled error code " + errorCode + ", msg=" + msg);
                break;

        }

    }

}  // end class SaveLoad
