using UnityEngine;
using System.Collections.Generic;
using System;



/// <summary>
/// Records hidden, shown, destroyed and spawned objects by unique save ID so the scene can be
/// rebuilt on load.
/// </summary>
public class PPObjectManager : MonoBehaviour
{
    // NOTE: Prefab order must match order in SaveLoad::CreatePPObjectManagerSaveData, 
    // so that PPObjectManagerSaveData::mv_prefabIndicies can determine the correct index
    public GameObject[] m_spawnableObjects;

    // Use this for initialization
    void Awake()
    {
        mv_objectsHidden = new List<int>();
        mv_objectsShown = new List<int>();
        mv_objectsDestroyed = new List<int>();
        mv_objectsSpawned = new List<GameObject>();
        mv_enemyMeshes = new Dictionary<int, int>();
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// HideObject sets an object to be inactive.  Use to temporarily disable an object or all its components.
    /// </summary>
    /// <param name="objectToHide"></param>
    public void HideObject(GameObject objectToHide)
    {
        // A negative ID means the object is not registered; it is still hidden but not recorded
        // for saving.
        int uniqueSaveID = UniqueSaveIDManager.GetUniqueSaveID(objectToHide.gameObject);
        
        if (uniqueSaveID < 0)
        {
            if (m_showLoadSaveErrors)
            {
                Debug.LogError("PPObjectManager:HideObject: Error, objectToHide did not have a unique save ID: " + objectToHide.name);
            }
        }
        else
        {
            mv_objectsShown.RemoveAll(id => id == uniqueSaveID);
            // Add does not check for duplicates, so hiding the same object twice lists its ID
            // twice.
            mv_objectsHidden.Add(uniqueSaveID);
        }

        // Regardless of whether or not we successfully found the object in our list, complete the hide
        objectToHide.SetActive(false);
    }

    /// <summary>
    /// ShowObject sets an inactive object to be active again.  Use to restore a temporarily disabled object.
    /// </summary>
    /// <param name="objectToShow"></param>
    public void ShowObject(GameObject objectToShow)
    {
        int uniqueSaveID = UniqueSaveIDManager.GetUniqueSaveID(objectToShow.gameObject);
        if (uniqueSaveID < 0)
        {
            if (m_showLoadSaveErrors)
            {
                Debug.LogError("PPObjectManager:ShowObject: Error, objectToShow did not have a unique save ID: " + objectToShow.name);
            }
        }
        else
        {
            mv_objectsHidden.RemoveAll(id => id == uniqueSaveID);
            // The ID is moved from the hidden list to the shown list so that a later load restores
            // the most recent visibility.
            mv_objectsShown.Add(uniqueSaveID);
        }

        // Regardless of whether or not we successfully found the object in our list, complete the show
        objectToShow.SetActive(true);
    }

    /// <summary>
    /// DestroyObject destroys the game object altogether.  This object will incur overhead to be initialized for the duration of the game.
    /// </summary>
    /// <param name="objectToDestroy"></param>
    public void DestroyObject(GameObject objectToDestroy)
    {
        int uniqueSaveID = UniqueSaveIDManager.GetUniqueSaveID(objectToDestroy.gameObject);
        if (uniqueSaveID < 0)
        {
            if (m_showLoadSaveErrors)
            {
                Debug.LogError("PPObjectManager:ShowObject: Error, objectToDestroy did not have a unique save ID: " + objectToDestroy.name);
            }
        }
        else
        {
            mv_objectsDestroyed.Add(uniqueSaveID);
        }

        // The object is deactivated first, since Destroy takes effect only at the end of the
        // frame.
        objectToDestroy.SetActive(false);
        
        Destroy(objectToDestroy);
    }

    public void RegisterCharacterModelChoice(int uniqueSaveID, int modelUsedIndex)
    {
        // -1 means no save ID; such enemies are not recorded. The first costume registered for an
        // ID wins and later ones are ignored.
        if (uniqueSaveID != -1)     
        {
            if (mv_enemyMeshes.ContainsKey(uniqueSaveID))
            {
                Debug.Log("PPObjectManager.RegisterCharacterModelChoice: Error, already have a costume for save ID: " + uniqueSaveID);
            }
            else // Key doesn't exist, good to add
            {
                mv_enemyMeshes[uniqueSaveID] = modelUsedIndex;
            }
        }
    }

    public int GetCharacterModelChoice(int uniqueSaveID)
    {
        if(mv_enemyMeshes.ContainsKey(uniqueSaveID))
        {
            return mv_enemyMeshes[uniqueSaveID];
        }
        else
        {
            // -1 means no costume is recorded for this ID.
            return -1;
        }
    }

    private string GetNameWithoutClone(string name)
    {
        string nameOut = name;

        if (name.EndsWith("(Clone)"))
        {
            // Unity appends "(Clone)" to instantiated names; stripping it lets
            // GetSpawnedObjectIndex match the prefab by name.
            nameOut = name.Substring(0, (name.Length - "(Clone)".Length));
        }

        return nameOut;
    }

    /// <summary>
    /// Creates and returns a new clone of an object from the spawnable objects list.
    /// </summary>
    /// <param name="objectToInstantiate"></param>
    /// <param name="position"></param>
    /// <param name="rotation"></param>
    /// <param name="fromLoad"></param>
    /// <returns></returns>
    public GameObject SpawnGameObject(GameObject objectToInstantiate, Vector3 position, Quaternion rotation, bool fromLoad=false, int uniqueSaveID=-2)
    {
        GameObject createdObject = Instantiate(objectToInstantiate, position, rotation) as GameObject;
        createdObject.name = GetNameWithoutClone(createdObject.name);

        UniqueSaveID uniqueSave = createdObject.GetComponent<UniqueSaveID>();

        if (uniqueSave != null)
        {
            // If we are not loading, then:
            // 1) Generate an ID to use
            int useID = uniqueSaveID;
            // New spawns take a fresh ID from SaveLoad; a load reuses the saved ID. The default of
            // -2 is applied only when fromLoad is true and no ID is given.
            if (fromLoad == false)
            {
                // 1) Grab the ID to use from SaveLoad
                SaveLoad saveLoad = SaveLoad.singleton;
                useID = saveLoad.AdvanceSpawnSaveId();
            }

	            // Always set ID, even if negative
            uniqueSave.SetUniqueID(useID);

            // 2) Tell manager to store this object under that ID, so it can restore it after a later hidedestroy
            UniqueSaveIDManager.StoreReference(useID, createdObject);
        }
        else
        {
            Debug.LogError("PPObjectManager:SpawnGameObject - Error, spawned object without a UniqueSaveID component!");
        }

        // Always remember this object as a spawned object, so we can spawn it in during the next load after destroying everything first.
        mv_objectsSpawned.Add(createdObject);

        return createdObject; // Gets returned only here 
    }

    /// <summary>
    /// Temporarily reactivates hidden objects, presumably so inactive objects are captured during
    /// saving; HideHiddenObjectsForSaving must follow to undo this.
    /// </summary>
    public void ShowHiddenObjectsForSaving()
    {
        // Continue to show any hidden objects, which will restore the state of the game to when the game was saved
        foreach (int ID in mv_objectsHidden)
        {
            GameObject toShow = UniqueSaveIDManager.GetGameObjectByID(ID);

            if (toShow != null)
            {
                toShow.SetActive(true);
            }
            else
            {
                Debug.Log("PPObjectManager.ShowHiddenObjectsForSaving: Error, could not find stored ID for object hidden: " + ID);
            }
        }
    }

    public void HideHiddenObjectsForSaving()
    {
        foreach (int ID in mv_objectsHidden)
        {
            GameObject toHide = UniqueSaveIDManager.GetGameObjectByID(ID);

            if (toHide != null)
            {
                toHide.SetActive(false);
            }
            else
            {
                Debug.Log("PPObjectManager.HideHiddenObjectsForSaving: Error, could not find stored ID for object hidden: " + ID);
            }
        }

      
    }


    public List<GameObject> GetSpawnedObjects()
    {
        return mv_objectsSpawned;
    }

    public PPObjectManagerSaveData CreateSaveMetaData()
    {
        return new PPObjectManagerSaveData(mv_objectsHidden, mv_objectsShown, mv_objectsDestroyed, mv_objectsSpawned, m_spawnableObjects, mv_enemyMeshes);
    }

    public void SpawnObjectsForLoad(PPObjectManagerSaveData spawnData, GameObjectSaveData[] goSaveData) 
    {
        try
        {
            // Create object for each saveData spawnInfo - need the save data because it contains the position and rotation of the object
            // Using data lists and not the lists, because the lists are PPplayerPrefObjects, not directly serializable.  We use our own extra data containing class objects, composed of doubles, instead
            mv_objectsSpawned = new List<GameObject>();
            for (int i = 0; i < goSaveData.Length; i++)
            {
                // Relies on m_objectsSpawnedIndicies lining up with goSaveData by position; a
                // saved index outside the prefab list is logged and skipped.
                int prefabIndex = spawnData.m_objectsSpawnedIndicies[i];
                GameObject toSpawn = (prefabIndex >= 0 && prefabIndex < m_spawnableObjects.Length) ? m_spawnableObjects[prefabIndex] : null;
                if (toSpawn != null)
                {
                    GameObject spawnedObject = SpawnGameObject(toSpawn, goSaveData[i].position.CreateVector3(), goSaveData[i].rotation.CreateQuaternion(), true, goSaveData[i].saveID);
                }
                else
                {
                    Debug.Log("PPObjectManager.SpawnObjectsForLoad: Error, could not find stored ID for object spawned: " + prefabIndex);
                }


            }
        }
        catch (System.NullReferenceException ex)
        {
            Debug.Log("PPObjectManager.SpawnObjectsForLoad: Error, tried to restore but some data was null. " + ex);
        }
    }

    public void PrepareShownHiddenDestroyedObjectsToLoad(object ppObjectManagerSaveDataObject)
    {
        // If the cast fails, spawnData stays null and the loop below throws, which the
        // NullReferenceException handler logs.
        PPObjectManagerSaveData spawnData = null;
        try
        {
            spawnData = (PPObjectManagerSaveData) ppObjectManagerSaveDataObject;
        }
        catch (System.InvalidCastException ex)
        {
            Debug.Log("PPObjectManager.PrepareShownHiddenDestroyedObjectsToLoad: Error, save data passed in cannot cast to PPObjectManagerSaveData.  Cannot restore. " + ex.Message);
        }

        try
        {
            // Hide any already hidden objects
            mv_objectsHidden = new List<int>();
            foreach(int ID in spawnData.m_objectsHiddenIDs)
            {
                GameObject toHide = UniqueSaveIDManager.GetGameObjectByID(ID);

                if(toHide != null)
                {
                    HideObject(toHide);
                }
                else
                {
                    Debug.Log("PPObjectManager.PrepareShownHiddenDestroyedObjectsToLoad: Error, could not find stored ID for object hidden: " + ID);
                }
            }

            // Show any already shown objects
            mv_objectsShown = new List<int>();
            foreach (int ID in spawnData.m_objectsShownIDs)
            {
                GameObject toShow = UniqueSaveIDManager.GetGameObjectByID(ID);

                if (toShow != null)
                {
                    ShowObject(toShow);
                }
                else
                {
                    Debug.Log("PPObjectManager.PrepareShownHiddenDestroyedObjectsToLoad: Error, could not find stored ID for object shown: " + ID);
                }
            }

            // Destroy any objects destroyed
            mv_objectsDestroyed = new List<int>();
            // Runs after hide and show, so objects that were hidden and then destroyed end up
            // destroyed.
            foreach (int ID in spawnData.m_objectsDestroyedIDs)
            {
                bool contains = UniqueSaveIDManager.Contains(ID);
                if (contains)
                {
                    GameObject toDestroy = UniqueSaveIDManager.GetGameObjectByID(ID);

                    // Enemies are torn down through their own DestroyNPC; other objects go through
                    // DestroyObject so their ID is recorded again.
                    BTEnemyCore core = toDestroy.GetComponent<BTEnemyCore>();
                    if (core != null)
                    {
                        core.DestroyNPC();
                    }
                    else
                    {
                        DestroyObject(toDestroy);
                    }
                }
                else
                {
                    Debug.Log("PPObjectManager.PrepareShownHiddenDestroyedObjectsToLoad: Warning, could not find stored ID for object to destroy: " + ID);
                }
            }
        }
        catch (System.NullReferenceException ex)
        {
            Debug.Log("PPObjectManager.PrepareShownHiddenDestroyedObjectsToLoad: Error, tried to restore but some data was null. " + ex);
        }
    }

    public void RestoreEnemyCostumeData(object ppObjectManagerSaveDataObject)
    {
        PPObjectManagerSaveData spawnData = null;
        try
        {
            spawnData = (PPObjectManagerSaveData) ppObjectManagerSaveDataObject;
        }
        catch (System.InvalidCastException ex)
        {
            Debug.Log("PPObjectManager.RestoreEnemyCostumeData: Error, save data passed in cannot cast to PPObjectManagerSaveData.  Cannot restore. " + ex.Message);
        }

        try
        {
            // Costumes are saved as string pairs; entries that fail to parse are skipped, and a
            // duplicate key keeps the last value.
            mv_enemyMeshes = new Dictionary<int, int>();
            foreach (PPKeyValuePair aCostumeSetting in spawnData.m_enemyMeshes)
            {
                int parsedKey;
                int parsedValue;
                bool keyParsed = int.TryParse(aCostumeSetting.Key, out parsedKey);
                bool valueParsed = int.TryParse(aCostumeSetting.Value, out parsedValue);
                if (!keyParsed || !valueParsed)
                {

                    Debug.Log("PPObjectManager.RestoreEnemyCostumeData: Error, cannot convert saved string values to int: " + aCostumeSetting.Key + " " + aCostumeSetting.Value);
                }
                else
                {
                    if (mv_enemyMeshes.ContainsKey(parsedKey))
                    {
                        Debug.Log("PPObjectManager.RestoreEnemyCostumeData: Error, enemy " + aCostumeSetting.Key + "listed twice in costume list.  Overwriting.");
                    }

                    mv_enemyMeshes[parsedKey] = parsedValue; // [] syntax is an overwrite
                }
            }
        }
        catch (System.NullReferenceException ex)
        {
            Debug.Log("PPObjectManager.RestoreEnemyCostumeData: Error, tried to restore but some data was bad. " + ex);
        }
    }

    private static bool m_showLoadSaveErrors = false;

    private List<int> mv_objectsHidden;
    private List<int> mv_objectsShown;
    private List<int> mv_objectsDestroyed;
    private List<GameObject> mv_objectsSpawned;
    private Dictionary<int, int> mv_enemyMeshes;
}

/// <summary>
/// Class which contains data from PPObjectManager which can be saved and loaded to files and across sessions.
/// </summary>
[Serializable]
public class PPObjectManagerSaveData
{
    private PPObjectManagerSaveData()
    {
        Debug.Log("PPObjectManager:PPObjectManagerSaveData: Error, do not use default constructor.");
    }

    public PPObjectManagerSaveData(List<int> objectsHidden, List<int> objectsShown, List<int> objectsDestroyed, List<GameObject> objectsSpawned, GameObject[] spawnableObjects, Dictionary<int, int> enemyMeshes)
    {
        // Hidden, shown and destroyed lists are stored by reference, not copied, so later changes
        // in the manager show through until this object is serialized.
        m_objectsHiddenIDs = objectsHidden;
        m_objectsShownIDs = objectsShown;
        m_objectsDestroyedIDs = objectsDestroyed;

        // Spawned objects need to be converted to indicies and saved that way, becasue they are not always guaranteed to still exist in the scene at time of load (but their prefabs do still exist)
        m_objectsSpawnedIndicies = new List<int>();
        foreach (GameObject aObject in objectsSpawned)
        {
            // Destroyed spawns are skipped, so indices can fall out of step with any per-object
            // data saved separately.
            if (aObject != null)
            {
                int spawnIndex = GetSpawnedObjectIndex(aObject, spawnableObjects);
                m_objectsSpawnedIndicies.Add(spawnIndex);
            }
        }

        // Translate Dictionary for save
        m_enemyMeshes = new List<PPKeyValuePair>();
        foreach (KeyValuePair<int, int> data in enemyMeshes)
        {
            PPKeyValuePair keyValuePair = new PPKeyValuePair(data.Key.ToString(), data.Value.ToString());

            m_enemyMeshes.Add(keyValuePair);
        }
    }

    public int GetSpawnedObjectIndex(GameObject spawnedObject, GameObject[] spawnableObjects)
    {
        for (int i = 0; i < spawnableObjects.Length; i++)
        {
            if (spawnableObjects[i] == null)
            {
                continue; // Skip blank objects in list
            }
                    
            // Matches on name, so the first prefab with a matching name wins and spawned names
            // must not be renamed.
            if (spawnableObjects[i].name == spawnedObject.name)
            {
                return i;
            }
        }

        Debug.LogError("PPObjectManager.PPObjectManagerSaveData.GetSpawnedObjectIndex: Error, could not find spawned object " + spawnedObject.name);
        return -1;
    }

    public List<int> m_objectsHiddenIDs;
    public List<int> m_objectsShownIDs;
    public List<int> m_objectsDestroyedIDs;
    public List<int> m_objectsSpawnedIndicies;
    public List<PPKeyValuePair> m_enemyMeshes;

}
