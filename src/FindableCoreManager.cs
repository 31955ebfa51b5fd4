/*
 * Builds the ordered queue of items the player will turn up while searching, then hands them out
 * one at a time. Story-note sets (a random subset not blocked by the ReplayManager), general sets
 * and core objects are woven together by MergeListIntoList, whose escalating chance arrays control
 * how densely one list is interleaved into another. A separate chapel queue is simply the chapel
 * sets appended in order. GetCoreObjectToAdd pops the head of the main queue behind an escalating
 * find chance, and map, hidden-trunk and second-wave counters are kept alongside. This state
 * round-trips through FindableCoreManagerSaveData, which stores objects as inventory indices
 * rather than references.
 */
using UnityEngine;
using System.Collections.Generic;

public class FindableCoreManager : MonoBehaviour, ISaveDataContainer 
{
    [Tooltip("These will be shuffle in with the above.")]
    public InventoryObjectSet[] m_generalInventoryObjectSets;
    /// <summary>
    /// Percent chances, rolled against 0 to 100, indexed by how many main-list items have been
    /// passed since the last insert (see MergeListIntoList). m_coreChanceInShuffle and
    /// m_storyNotesChanceInShuffle use the same escalating-array form.
    /// </summary>
    public float[] m_generalChanceInShuffle;

    [Tooltip("These are the gameplay critical things - like the maps.")]
    public InventoryObject[] m_coreInventoryObjects;
    [Tooltip("When making the shuffle list, the chance it will next be a coreinvobj.")]
    public float[] m_coreChanceInShuffle;

    public InventoryObjectSet[] m_storyNoteSets;
    [Tooltip("How many of these sets will be used in a given playthrough.")]
    public int m_numberOfStorySetsToUse;
    [Tooltip("Don't add the story notes to the main list before this index.")]
    public int m_indexToStartStoryNotes = 2;
    public int m_numLevelStartNotes = 1;
    public float[] m_storyNotesChanceInShuffle;

    [Tooltip("Each time the player looks in a filing desk, this is the chance they find it this time, then it goes to next chance, until they get it, then it resets.")]
    public float[] m_chanceOfFinding;

    /// <summary>
    /// Index into m_chanceOfFinding for the next search. It climbs by one per failed roll, stops at
    /// the last entry, and returns to 0 on a find.
    /// </summary>
    private int mv_currentChanceIndex;

    private InventoryObject mv_mapQuadrantObject;
    private InventoryObject mv_mapSpecificObject;

    public int m_trunkCountToHide = 5;
    private int mv_currentHiddenTrunks;
    
    /// <summary>
    /// Main find queue, consumed from index 0 by GetCoreObjectToAdd and pruned by
    /// RemoveLowerPriorityMaps.
    /// </summary>
    private List<InventoryObject> mv_masterShuffledListOfObjectsToFind;

    public InventoryObjectSet[] m_chapelInventoryObjectSets;
    /// <summary>
    /// Chapel queue, popped from index 0 without a roll. MoveObjectiveObjectUpToSoon can pull an
    /// entry forward into the min..max index band below.
    /// </summary>
    private List<InventoryObject> mv_masterShuffledListOfObjectsToFindChapel;
    public int m_objectiveObjectSoonRangeMin = 3;
    public int m_objectiveObjectSoonRangeMax = 6;

    public MapPickup m_globalMapSpecific;
    public MapPickup m_globalIsaacRebeccaMap;

    public InventoryObject[] m_extraStartingInventory;

    private CentralManager m_centralManager;

    private PPClock m_clock;

    private ReplayManager m_replayManager;

    public float m_minutesUntilTrunkContentsSecondWave = 15F;
    public int m_trunkOpensUntilTrunkContentsSecondWave = 20;
    /// <summary>
    /// Absolute PPClock time for the second wave. It is fixed in Awake and is not part of the save
    /// data, so after a restore the deadline is the one computed in this session's Awake.
    /// </summary>
    private float m_timeUntilTrunkContentsSecondWave;
    /// <summary>
    /// Once this is set, Update stops checking, so the second wave is requested at most once.
    /// </summary>
    bool mv_didTrunkContentsSecondWave;
    int mv_trunksOpenedCount;

    PlayerInventory m_playerInventory;

    /// <summary>
    /// Returns a new shuffled array and leaves the input untouched. Each slot t is swapped with a
    /// slot drawn from RandomPP.Range(t, Length), so earlier slots are never revisited.
    /// </summary>
    public static InventoryObjectSet[] ShuffleInventoryObjectSets(InventoryObjectSet[] InventoryObjectSetList)
    {
        InventoryObjectSet[] _ShuffledArray = new InventoryObjectSet[InventoryObjectSetList.Length];

        System.Array.Copy(InventoryObjectSetList, _ShuffledArray, InventoryObjectSetList.Length);

        for (int t = 0; t < _ShuffledArray.Length; t++)
        {
            InventoryObjectSet tmp = _ShuffledArray[t];
            int r = RandomPP.Range(t , _ShuffledArray.Length);
            _ShuffledArray[t] = _ShuffledArray[r];
            _ShuffledArray[r] = tmp;
        }

        return _ShuffledArray;
    }

    void Awake()
    {
        // The ReplayManager must sit on this same GameObject, while CentralSystems and Player are
        // found by tag. Awake assumes all three exist.
        m_replayManager = GetComponent<ReplayManager>();

        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        m_clock = centralSystems.GetComponent<PPClock>();
        m_centralManager = centralSystems.GetComponent<CentralManager>();

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        m_playerInventory = player.GetComponent<PlayerInventory>();

        // Minutes become seconds added to the current clock time. With 15 minutes and a clock time
        // of 100, the wave triggers once the clock passes 1000.
        m_timeUntilTrunkContentsSecondWave = m_clock.time + ((float)m_minutesUntilTrunkContentsSecondWave * 60F);
        mv_didTrunkContentsSecondWave = false;
        mv_trunksOpenedCount = 0;
    }

    void Start() 
    {
        // Core objects are merged using m_coreChanceInShuffle and found using m_chanceOfFinding,
        // both read from element 0, so both need entries whenever core objects exist.
        if (m_coreInventoryObjects.Length > 0)
        {
            if (m_chanceOfFinding.Length == 0 || m_coreChanceInShuffle.Length == 0)
            {
                Debug.LogError("Chances not setup in Findable Core Manager!");
            }
        }

        // Both queues are built fresh here; RestoreFromSave replaces them wholesale.
        SetupMasterShufledList();
        SetupChapelShufledList();

    }

    void Update()
    {
        if (!mv_didTrunkContentsSecondWave)
        {
            // Either trigger is enough: elapsed clock time, or the trunk-open count fed by
            // TrunksOpenedIncrement.
            if (m_clock.time > m_timeUntilTrunkContentsSecondWave || mv_trunksOpenedCount >= m_trunkOpensUntilTrunkContentsSecondWave)
            {
                DoTrunkContentsSecondWave();
            }
        }
    }

    void DoTrunkContentsSecondWave()
    {
        // Setting the flag ends Update's polling. CentralManager is then asked to set up findable
        // objects again, with true as its argument.
        mv_didTrunkContentsSecondWave = true;
        m_centralManager.SetupFindableObjects(true);
    }

    public void TrunksOpenedIncrement()
    {
        mv_trunksOpenedCount += 1;
    }

    public void SetupChapelShufledList()
    {
        // Chapel sets are concatenated in array order with no interleaving and no replay
        // filtering. Only the items inside a set marked m_shuffleThisList are reordered.
        mv_masterShuffledListOfObjectsToFindChapel = new List<InventoryObject>();

        List<InventoryObject> _tempList = new List<InventoryObject>();
        //shuffle each inventory object individually and then attach to main list
        for (int i = 0; i < m_chapelInventoryObjectSets.Length; i++)
        {
            _tempList.Clear();
            if (m_chapelInventoryObjectSets[i].m_shuffleThisList)
            {
                _tempList = RandomPP.ShuffleInventoryObjectsList(m_chapelInventoryObjectSets[i].m_inventoryObjects);
            }
            else
            {
                _tempList.AddRange(m_chapelInventoryObjectSets[i].m_inventoryObjects);
            }

            mv_masterShuffledListOfObjectsToFindChapel.AddRange(_tempList);
        }
    }

    public void SetupMasterShufledList()
    {
        mv_masterShuffledListOfObjectsToFind = new List<InventoryObject>();
        List<InventoryObject> _tempListStoryNotes = new List<InventoryObject>();
        List<InventoryObject> _tempList = new List<InventoryObject>();

        // merge story note sets into list first
        InventoryObjectSet[] _shuffledStoryNoteSets = ShuffleInventoryObjectSets(m_storyNoteSets);
        // Story sets are visited in shuffled order and replay-blocked ones are skipped, so which
        // sets appear varies per playthrough. Their items are concatenated set after set before
        // being merged.
        int _storySetCount = 0;
        for (int i = 0; i < _shuffledStoryNoteSets.Length; i++)
        {

            if (m_replayManager.ObjectSetBlocked(_shuffledStoryNoteSets[i]) == false)
            {

                //shuffle each story note set individually and then attach to main list
                if (_shuffledStoryNoteSets[i].m_shuffleThisList)
                {
                    _tempList = RandomPP.ShuffleInventoryObjectsList(_shuffledStoryNoteSets[i].m_inventoryObjects);
                }
                else
                {
                    _tempList = new List<InventoryObject>();
                    _tempList.AddRange(_shuffledStoryNoteSets[i].m_inventoryObjects);
                }

                _tempListStoryNotes.AddRange(_tempList);
                _storySetCount += 1;
                // The count is checked after adding, so the loop stops once
                // m_numberOfStorySetsToUse unblocked sets are taken. If fewer exist, all of them
                // are used.
                if (_storySetCount >= m_numberOfStorySetsToUse)
                {
                    break;
                }
            }
        }

        List<InventoryObject> _tempListGeneral = new List<InventoryObject>();

        // merge general inventory object sets into list
        for (int i = 0; i < m_generalInventoryObjectSets.Length; i++)
        {
            _tempListGeneral.Clear();

            //shuffle each general inventory object set individually and then merge into main list
            if (m_generalInventoryObjectSets[i].m_shuffleThisList)
            {
                _tempListGeneral = RandomPP.ShuffleInventoryObjectsList(m_generalInventoryObjectSets[i].m_inventoryObjects);
            }
            else
            {
                _tempListGeneral.AddRange(m_generalInventoryObjectSets[i].m_inventoryObjects);
            }

            // The first merge goes into an empty list, so the first general set is copied in its
            // own order without rolls. Each later set is interleaved into the growing list.
            mv_masterShuffledListOfObjectsToFind = MergeListIntoList(mv_masterShuffledListOfObjectsToFind, _tempListGeneral, m_generalChanceInShuffle, 0);

        }

        // Order matters here. Story notes merge over all the general items, and core objects merge
        // last, over the combined list.
        mv_masterShuffledListOfObjectsToFind = MergeListIntoList(mv_masterShuffledListOfObjectsToFind, _tempListStoryNotes, m_storyNotesChanceInShuffle, m_indexToStartStoryNotes);

        List<InventoryObject> _tempListCoreItems = new List<InventoryObject>();
        // Core objects keep their array order; they are not shuffled before merging.
        _tempListCoreItems.AddRange(m_coreInventoryObjects);
        mv_masterShuffledListOfObjectsToFind = MergeListIntoList(mv_masterShuffledListOfObjectsToFind, _tempListCoreItems, m_coreChanceInShuffle, 0);


    }

    /// <summary>
    /// Designed to take the main list from above and then merge another list into that run at a certain chance inside
    /// chance for merge list - if the array was only length 3 for instance, the 4th time will use the same chance as the 
    /// 3rd time in the tempList
    /// </summary>
    /// <param name="primaryList">This is the more important list to be merged into</param>
    /// <param name="listToMergeIn">This is the list to be added into the primary list</param>
    /// <param name="chanceForMergeList">This is the "chance for EACH index it will run through, but clamped per index"</param>
    /// <param name="indexToStart">You can hold back the other list from merging until a certain index (story note sets that need to be after a certain disk)</param>
    /// <returns>This is the new master shuffled inv item list</returns>
    static List<InventoryObject> MergeListIntoList(List<InventoryObject> primaryList, List<InventoryObject> listToMergeIn, float[] chanceForMergeList, int indexToStart = 0)
    {
        // _mainIndex walks the growing primary list and _objectIndex points at the next item to
        // insert. _percentageIndex counts primary items skipped since the last insert and selects
        // which chance to roll against.
        int _percentageIndex = 0;
        int _objectIndex = 0;
        int _mainIndex = 0;

        int _totalCount = primaryList.Count + listToMergeIn.Count;
        // Each pass either inserts one merge item or steps over one original primary item. So
        // _totalCount passes place every merge item exactly once and keep both lists' relative
        // order. The primary list is modified in place and also returned.
        for(int i = 0; i < _totalCount; i++)
        {
            float _randomRoll = RandomPP.Range(0.00F, 100.00F);
                                
            // Once the primary list is exhausted, the remaining items are appended without a roll.
            // Example: primary A,B,C, merge X, chances 0,50,100, start 0. A is skipped unless the
            // roll is exactly 0, and B is skipped if the roll exceeds 50. X is then inserted at
            // 100, giving A,B,X,C.
            if(_mainIndex >= primaryList.Count || 
                (_objectIndex < listToMergeIn.Count && 
                    _mainIndex >= indexToStart && _randomRoll <= chanceForMergeList[_percentageIndex]))
            {
                primaryList.Insert(_mainIndex, listToMergeIn[_objectIndex]);
                _objectIndex += 1;
                _mainIndex += 1;
                // Resetting after each insert makes spacing restart from the first chance.
                _percentageIndex = 0;
            }
            else
            {
                if(_mainIndex >= primaryList.Count)
                {
                    Debug.LogError("Something has gone wrong in this loop!");
                }
                _mainIndex += 1;
                // Before indexToStart no insert happens and the chance index does not climb, so
                // escalation counts only from that position.
                if(_mainIndex >= indexToStart && _percentageIndex < (chanceForMergeList.Length - 1))
                {
                    _percentageIndex += 1;
                }
            }
        }

        return primaryList;
    }

    void DebugPrintObjectListRegular()
    {
        Debug.Log("List of items currently in FindableCoreManager ---------------------");
        for (int i = 0; i < mv_masterShuffledListOfObjectsToFind.Count; i++)
        {
            Debug.Log("Item " + i + ":  " + mv_masterShuffledListOfObjectsToFind[i].name);
        }

    }
    void DebugPrintObjectListChapel()
    {
        Debug.Log("List of items currently in FindableCoreManagerCHAPEL ---------------------");
        for (int i = 0; i < mv_masterShuffledListOfObjectsToFindChapel.Count; i++)
        {
            Debug.Log("Chapel Item " + i + ":  " + mv_masterShuffledListOfObjectsToFindChapel[i].name);
        }

    }

    public InventoryObject GetCoreObjectToAdd()
    {
        InventoryObject _objToReturn = null;
        // An empty queue returns null without rolling or moving the chance index.
        if (mv_masterShuffledListOfObjectsToFind.Count > 0)
        {
            // A chance of 100 or more always succeeds. With chances 25, 50, 100, the head item is
            // found at worst on the third search, after which the index restarts at 25.
            float _randomRoll = RandomPP.Range(0F, 100F);
            Debug.Log("Find obj die roll " + _randomRoll);
            if(m_chanceOfFinding[mv_currentChanceIndex] >= 100F || _randomRoll <= m_chanceOfFinding[mv_currentChanceIndex])
            {
                _objToReturn = mv_masterShuffledListOfObjectsToFind[0];
                mv_masterShuffledListOfObjectsToFind.Remove(_objToReturn);
                mv_currentChanceIndex = 0;
            }
            else
            {
                if(mv_currentChanceIndex < (m_chanceOfFinding.Length - 1))
                {
                    mv_currentChanceIndex += 1;
                }
            }
        }

        return _objToReturn;
    }

    public InventoryObject GetCoreObjectChapelToAdd()
    {
        InventoryObject _objToReturn = null;
        if (mv_masterShuffledListOfObjectsToFindChapel.Count > 0)
        {
            // Chapel finds take the head every time, with no chance roll, and return null once the
            // queue is empty.
            _objToReturn = mv_masterShuffledListOfObjectsToFindChapel[0];
            mv_masterShuffledListOfObjectsToFindChapel.Remove(_objToReturn);
        }

        return _objToReturn;
    }

    /// <summary>
    /// Objectives will have their inv object changed into their parent note unlike other inv items. So we need a way to compare that a list has either the passed in
    /// inventory object directly or the parent if it's an objective object (and objectives have changed to the notes in the other sets) 
    /// </summary>
    /// <param name="listToUse"></param>
    /// <param name="objectToFind"></param>
    /// <returns></returns>
    public int FindIndexOfInvObjectOrParentNote(List<InventoryObject> listToUse, InventoryObject objectToFind)
    {
        // Returns the first index whose entry equals objectToFind, either directly or after
        // mapping through PlayerInventory.GetActualInventoryObject. Returns -1 if there is no
        // match.
        int _indexToReturn = -1;
        for (int i = 0; i < listToUse.Count; i++)
        {
            if (objectToFind == listToUse[i])
            {
                _indexToReturn = i;
                break;
            }
            else // check for if it's an objective object - they don't match updated obj lists so we check for their parent note being in that list...
            {
                // This lookup runs for every entry that does not match directly, up to the match.
                InventoryObject _parentNote = m_playerInventory.GetActualInventoryObject(listToUse[i]);
                if (objectToFind == _parentNote)
                {
                    _indexToReturn = i;
                    break;
                }
            }
        }

        return _indexToReturn;
    }

    public void MoveObjectiveObjectUpToSoon(InventoryObject objectiveObjectToMove)
    {
        if (objectiveObjectToMove != null)
        {
            int _currentIndex = FindIndexOfInvObjectOrParentNote(mv_masterShuffledListOfObjectsToFindChapel, objectiveObjectToMove);

            // Objects already at or before m_objectiveObjectSoonRangeMax, or not in the chapel
            // queue, stay where they are.
            if (_currentIndex != -1 && _currentIndex > m_objectiveObjectSoonRangeMax)
            {
                InventoryObject _swapObj = mv_masterShuffledListOfObjectsToFindChapel[_currentIndex];
                mv_masterShuffledListOfObjectsToFindChapel.Remove(_swapObj);

                // The new position is drawn with upper bound max + 1, then clamped to Count - 1 of
                // the shortened list. Example: min 3, max 6, object at index 10 of 12. After
                // removal 11 remain and it is reinserted at the drawn index; with only 4 left it
                // would go to index 3, ahead of the last item.
                int _rng = RandomPP.Range(m_objectiveObjectSoonRangeMin, m_objectiveObjectSoonRangeMax + 1);
                _rng = Mathf.Min(_rng,mv_masterShuffledListOfObjectsToFindChapel.Count - 1);

                mv_masterShuffledListOfObjectsToFindChapel.Insert(_rng, _swapObj);
            }
        }
    }

    public void RemoveLowerPriorityMaps(MapPickup theNewMap)
    { 
        // Removes maps made obsolete by theNewMap: entries with a map priority other than -1 and
        // no higher than the new map's. They must also share its quadrant, or one of the pair
        // replaces a TargetSpecific map while the other has a quadrant.
        for(int i = 0; i < mv_masterShuffledListOfObjectsToFind.Count; i++)
        {
            int _mapPriority = mv_masterShuffledListOfObjectsToFind[i].GetMapPriority();
            if(_mapPriority != -1 && _mapPriority <= theNewMap.m_mapPriority)
            {
                // This cast relies on every entry with a priority other than -1 being a MapPickup.
                MapPickup _theOtherMap = (MapPickup)mv_masterShuffledListOfObjectsToFind[i];
                if (theNewMap.m_myQuadrant == _theOtherMap.m_myQuadrant ||
                    (_theOtherMap.m_whichMapReplacement == eWhichMap.TargetSpecific && theNewMap.m_myQuadrant != eMapQuadrants.None) ||
                    (theNewMap.m_whichMapReplacement == eWhichMap.TargetSpecific && _theOtherMap.m_myQuadrant != eMapQuadrants.None) 
                )
                {
                    mv_masterShuffledListOfObjectsToFind.Remove(mv_masterShuffledListOfObjectsToFind[i]);
                    // Step back so the entry that shifted into slot i is checked too.
                    i = i - 1;
                }
            }
        }
    }

    public void SetMapQuadrantObject(InventoryObject mapQuadrant)
    {
        mv_mapQuadrantObject = mapQuadrant;
    }

    public InventoryObject GetMapQuadrantToAdd()
    {
        return mv_mapQuadrantObject;
    }

    public void SetMapSpecificObject(InventoryObject mapQuadrant)
    {
        mv_mapSpecificObject = mapQuadrant;
    }

    public InventoryObject GetMapSpecificToAdd()
    {
        // A scene-assigned global map overrides whatever SetMapSpecificObject stored.
        if (m_globalMapSpecific != null)
        {
            return m_globalMapSpecific;
        }
        return mv_mapSpecificObject;
    }

    public InventoryObject GetIsaacRebeccaMapToAdd()
    {
        return m_globalIsaacRebeccaMap;
    }

    public bool KeepHidingSpecialTrunks()
    {
        // The comparison uses <=, so with m_trunkCountToHide at 5 this is still true at a count of
        // 5 and turns false at 6.
        return (mv_currentHiddenTrunks <= m_trunkCountToHide);
    }

    public void HiddenSpecialTrunksIncrement()
    {
        mv_currentHiddenTrunks += 1;
    }

    //SAVE DATA CALLS

    public T GetSaveData<T>()
    {
        // Snapshots the current state into a fresh FindableCoreManagerSaveData and passes it to
        // Serializer for conversion to T.
        return Serializer.singleton.GetSerializedData<T>(CreateSaveData(), false);
    }

    protected FindableCoreManagerSaveData CreateSaveData()
    {
        // The live lists are handed over, and the save-data constructor converts them into slot
        // records straight away.
        return new FindableCoreManagerSaveData(mv_currentChanceIndex, mv_mapQuadrantObject, mv_mapSpecificObject, mv_currentHiddenTrunks,
            mv_masterShuffledListOfObjectsToFind, mv_masterShuffledListOfObjectsToFindChapel, mv_didTrunkContentsSecondWave, mv_trunksOpenedCount);

    }
    //RESTORE FROM SAVE CALLS
    public void RestoreFromSave<T>(T data)
    {
        // A null result, from data that does not deserialize to this type, leaves every field
        // unchanged.
        FindableCoreManagerSaveData _data = Serializer.singleton.GetDeserializedData<FindableCoreManagerSaveData, T>(data);

        if (_data == null)
        {
            Debug.Log("FindableCoreManager.RestoreFromSave: Error, save data passed in cannot cast to FindableCoreManagerSaveData.  Cannot restore. ");
            return;
        }
        // Fields are assigned in order, so a NullReferenceException part way through leaves
        // earlier fields restored and later ones at their previous values.
        try
        {
            //restore code
            mv_currentChanceIndex = _data.m_currentChanceIndex;
            // Map objects are looked up from the indices that GetInventoryIndex wrote when saving.
            mv_mapQuadrantObject = InventoryObjectSlotSaveData.GetInventoryObject(_data.m_mapQuadrantObjectIndex);
            mv_mapSpecificObject = InventoryObjectSlotSaveData.GetInventoryObject(_data.m_mapSpecificObjectIndex);
            mv_currentHiddenTrunks = _data.m_currentHiddenTrunks;
            mv_masterShuffledListOfObjectsToFind = new List<InventoryObject>();
            foreach(InventoryObjectSlotSaveData _invObjData in _data.m_masterShuffledListOfObjectsToFind)
            {
                // Each saved entry is rebuilt through a temporary slot and only its object is
                // kept, mirroring how saving wrapped each item.
                InventoryObjectSlot _invObjSlot = new InventoryObjectSlot();
                _invObjSlot.RestoreFromSave(_invObjData);
                mv_masterShuffledListOfObjectsToFind.Add(_invObjSlot.m_object);
            }
            mv_masterShuffledListOfObjectsToFindChapel = new List<InventoryObject>();
            foreach (InventoryObjectSlotSaveData _invObjData in _data.m_masterShuffledListOfObjectsToFindChapel)
            {
                InventoryObjectSlot _invObjSlot = new InventoryObjectSlot();
                _invObjSlot.RestoreFromSave(_invObjData);
                mv_masterShuffledListOfObjectsToFindChapel.Add(_invObjSlot.m_object);
            }
            mv_didTrunkContentsSecondWave = _data.m_didTrunkContentsSecondWave;
            mv_trunksOpenedCount = _data.m_trunksOpenedCount;
        }
        catch (System.NullReferenceException e)
        {
            Debug.Log("FindableCoreManager.RestoreFromSave: Error, tried to restore but some data was null. " + e.Message);
        }
    }
}


/// <summary>
/// Serializable snapshot of FindableCoreManager state. Inventory objects are held as indices or
/// slot save data instead of object references.
/// </summary>
[System.Serializable]
public class FindableCoreManagerSaveData
{

    public int m_currentChanceIndex;

    public int m_mapQuadrantObjectIndex;
    public int m_mapSpecificObjectIndex;

    public int m_currentHiddenTrunks;

    public List<InventoryObjectSlotSaveData> m_masterShuffledListOfObjectsToFind;
    public List<InventoryObjectSlotSaveData> m_masterShuffledListOfObjectsToFindChapel;
    public bool m_didTrunkContentsSecondWave;
    public int m_trunksOpenedCount;

    public FindableCoreManagerSaveData()
    {

    }

    public FindableCoreManagerSaveData(  int currentChanceIndex
                                        , InventoryObject mapQuadrantObject
                                        , InventoryObject mapSpecificObject
                                        , int currentHiddenTrunks
                                        , List<InventoryObject> masterShuffledListOfObjectsToFind
                                        , List<InventoryObject> masterShuffledListOfObjectsToFindChapel
                                        , bool didTrunkContentsSecondWave
                                        , int trunksOpenedCount)
    {
        m_currentChanceIndex = currentChanceIndex;

        // An index of -1 means the object was not found in the lookup. It is logged but still
        // stored as -1.
        m_mapQuadrantObjectIndex = InventoryObjectSlotSaveData.GetInventoryIndex(mapQuadrantObject);
        if (m_mapQuadrantObjectIndex == -1)
        {
            Debug.LogError("Could not find mapQuadrat object index in the list in cental systems!");
        }

        m_mapSpecificObjectIndex = InventoryObjectSlotSaveData.GetInventoryIndex(mapSpecificObject);
        if (m_mapSpecificObjectIndex == -1)
        {
            Debug.LogError("Could not find map SPECIfiC object index in the list in cental systems!");
        }

        m_currentHiddenTrunks = currentHiddenTrunks;

        m_masterShuffledListOfObjectsToFind = new List<InventoryObjectSlotSaveData>();

        foreach(InventoryObject _invObject in masterShuffledListOfObjectsToFind)
        {
            // Each item is wrapped in a throwaway slot only to reuse its save format. The
            // quantity and flag do not affect which object is saved.
            InventoryObjectSlot _invSlot = new InventoryObjectSlot(_invObject, 1, false);
            m_masterShuffledListOfObjectsToFind.Add(_invSlot.CreateSaveData());
        }

        m_masterShuffledListOfObjectsToFindChapel = new List<InventoryObjectSlotSaveData>();

        foreach (InventoryObject _invObject in masterShuffledListOfObjectsToFindChapel)
        {
            InventoryObjectSlot _invSlot = new InventoryObjectSlot(_invObject, 1, false);
            m_masterShuffledListOfObjectsToFindChapel.Add(_invSlot.CreateSaveData());
        }
        m_didTrunkContentsSecondWave = didTrunkContentsSecondWave;
        m_trunksOpenedCount = trunksOpenedCount;
    }
}
