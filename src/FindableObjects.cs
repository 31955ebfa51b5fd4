/*
 * Distributes one area's findable items into searchable trunks once, then destroys itself. Start
 * collects candidate trunks: either every SearchTrunk tagged UsableObject whose global type
 * matches, or the hand-assigned m_trunkList. It also logs an estimate of items per trunk.
 * DoAllAddItems then passes the guaranteed set and two optional sets through AddItemsToTrunks.
 * That method shuffles, drops replay-blocked items, picks a count between the min and max and
 * drops items into random trunks. The trunk list is shared across the three passes, so trunks
 * pruned as full or already opened stay out of later passes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FindableObjects : MonoBehaviour 
{

    public eGlobalObjectType m_useGlobalTrunksType;
    /// <summary>
    /// Passed to each trunk's IsFull check after every placement.
    /// </summary>
    public int m_maxTrunkContents = DEF.NONE;       //This is the max trunk contents (-1 for unlimited)
    public bool m_secondStageInventory;
    public SearchTrunk[] m_trunkList;
    List<SearchTrunk> m_currentTrunks;

    public InventoryObject[] m_guaranteedObjects;

    public InventoryObject[] m_optionalObjectsSet1;
    /// <summary>
    /// DEF.NONE here means the minimum becomes whatever maximum AddItemsToTrunks computes, so every
    /// allowed item is placed.
    /// </summary>
    public int m_minOptional1Objects = DEF.NONE;
    /// <summary>
    /// A negative value means all surviving items of the set; a value above the surviving count is
    /// cut down to it.
    /// </summary>
    public int m_maxOptional1Objects = DEF.NONE;

    public InventoryObject[] m_optionalObjectsSet2;
    public int m_minOptional2Objects = DEF.NONE;
    public int m_maxOptional2Objects = DEF.NONE;

    DebugCheats m_debugCheats;

    /// <summary>
    /// Guards DoAllAddItems so distribution runs only once.
    /// </summary>
    bool mv_objectsAddedToTrunks = false;

    private ReplayManager m_replayManager;

    void AddItemsToTrunks(InventoryObject[] inventoryObjects, int minToDistribute = DEF.NONE, int maxToDistribute = DEF.NONE)
    {
        // This runs at the start of every call, so each remaining trunk receives it once per set,
        // three times in a full DoAllAddItems.
        for (int i = 0; i < m_currentTrunks.Count; i++)
        {
            m_currentTrunks[i].AddOurOwnObjectsToTrunk();
        }

        //add objects in list
        List<InventoryObject> _inventoryObjectsList = RandomPP.ShuffleInventoryObjectsList(inventoryObjects);

        //remove items based on replay
        for (int i = 0; i < _inventoryObjectsList.Count; i++)
        {
            // Replay-blocked items leave before the limits are computed, so min and max apply to
            // what remains.
            if (m_replayManager.ObjectBlocked(_inventoryObjectsList[i]))
            {
                _inventoryObjectsList.RemoveAt(i);
                i--;
            }
        }

        // Example: 6 items survive, min 2, max 10, so max is cut to 6 and min stays 2. With min
        // and max both -1, as for the guaranteed set, both become 6 and the draw below gets equal
        // bounds.
        int _maxTrunkContentsModified = maxToDistribute;

        if (_maxTrunkContentsModified < 0.0f)
        {
            _maxTrunkContentsModified = _inventoryObjectsList.Count;
        }
        else if (_maxTrunkContentsModified > _inventoryObjectsList.Count)
        {
            _maxTrunkContentsModified = _inventoryObjectsList.Count;
        }

        int _minToDistributeModified = minToDistribute;
        if (_minToDistributeModified < 0 || _minToDistributeModified > _maxTrunkContentsModified)
        {
            _minToDistributeModified = _maxTrunkContentsModified;
        }


        //take out all the trunks that are marked with a DemoObjects count (so we can set up custom stuff)
        if (m_debugCheats.m_debugDemoMode)
        {
            // In demo mode, trunks with their own m_demoObjects are withheld from random
            // placement.
            for (int i = 0; i < m_currentTrunks.Count; i++)
            {
                if (m_currentTrunks[i].m_demoObjects.Length > 0)
                {
                    m_currentTrunks.Remove(m_currentTrunks[i]);
                    i = i - 1;
                }
            }
        }
        
        //remove any trunks opened once already
        for (int i = 0; i < m_currentTrunks.Count; i++)
        {
            // Items are only placed into trunks the player has never opened.
            if (m_currentTrunks[i].HasPlayerEverOpened() == true)
            {
                m_currentTrunks.Remove(m_currentTrunks[i]);
                i = i - 1;
            }
        }
        
        // With no trunks left, nothing from this set is placed and nothing carries over.
        if (m_currentTrunks.Count < 1)
        {
            Debug.LogWarning("Ran out of trunks for! " + gameObject.name);
        }
        else
        {
            // Items are taken from the front of the shuffled list, so which optional items appear
            // is random. Null entries and demo-only items in demo mode still use up part of this
            // count.
            int _randomizedNumObjectsToPlace = RandomPP.Range(_minToDistributeModified, _maxTrunkContentsModified);

            for (int i = 0; i < _randomizedNumObjectsToPlace; i++)
            {
                if (_inventoryObjectsList[i] != null)
                {
                    if (_inventoryObjectsList[i].m_spawnFixedForDemoOnly == true && m_debugCheats.m_debugDemoMode == true)
                    {
                        //do not place this randomly if this is a demo obj and we are in demo mode
                    }
                    else
                    {
                        int _randomTrunkIndex = RandomPP.Range(0, m_currentTrunks.Count);
                        m_currentTrunks[_randomTrunkIndex].AddObject(_inventoryObjectsList[i], false);

                        //stop if this is full
                        if (m_currentTrunks[_randomTrunkIndex].IsFull(m_maxTrunkContents))
                        {
                            // A full trunk leaves the shared list for the rest of this call and
                            // for the later sets.
                            m_currentTrunks.Remove(m_currentTrunks[_randomTrunkIndex]); //stop using trunks that are full!!
                        }

                        if (m_currentTrunks.Count == 0)
                        {
                            Debug.Log("More objects than trunk space! " + gameObject.name);
                            // Any remaining items are dropped once every trunk is full.
                            break;
                        }
                    }
                }
            }
        }
    }

    void Start()
    {
        // DebugCheats and ReplayManager are found by tag and must exist before AddItemsToTrunks
        // runs.
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        m_debugCheats = gameController.GetComponent<DebugCheats>();

        GameObject levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController");
        m_replayManager = levelSpawnController.GetComponent<ReplayManager>();

        m_currentTrunks = new List<SearchTrunk>();
        if (m_useGlobalTrunksType != eGlobalObjectType.none)
        {
            // Global mode ignores m_trunkList and takes every SearchTrunk tagged UsableObject with
            // the matching type.
            GameObject[] _theTrunks = GameObject.FindGameObjectsWithTag("UsableObject");

            foreach (GameObject _trunk in _theTrunks)
            {
                SearchTrunk _currTrunk = _trunk.GetComponent<SearchTrunk>();
                if (_currTrunk != null && _currTrunk.m_useGlobalObjectsType == this.m_useGlobalTrunksType)
                {
                    m_currentTrunks.Add(_currTrunk);
                }
            }

            //Count all the items, see how they correspond to trunk count, print it out.
            int _numItems = m_guaranteedObjects.Length;
            // The estimate is only for the log. It adds the integer average of min and max for
            // each optional set whose max is set. Example: 4 guaranteed items and set 1 with 2..5
            // gives 4 + 3 = 7.
            if (m_maxOptional1Objects != -1)
            {
                _numItems = _numItems + (m_minOptional1Objects + m_maxOptional1Objects) / 2;
            }
            if (m_maxOptional2Objects != -1)
            {
                _numItems = _numItems + (m_minOptional2Objects + m_maxOptional2Objects) / 2;
            }

            string _stage2 = string.Empty;
            if (m_secondStageInventory == true)
            {
                _stage2 = "*2* ";
            }

            // This is float division, so zero matching trunks gives infinity or NaN in the log
            // rather than an exception.
            float objPerTrunk = (float)_numItems / (float)m_currentTrunks.Count;

            if (m_useGlobalTrunksType == eGlobalObjectType.Residential)
            {
                DebugCheats.Log("RESIDENTIAL " + _stage2 + "items - trunk count -> " + m_currentTrunks.Count + " Item avg count-> " + _numItems + "   Obj per trunk-> " + objPerTrunk.ToString("0.00"));
            }
            else if (m_useGlobalTrunksType == eGlobalObjectType.GuardShack)
            {
                DebugCheats.Log("GUARD POST " + _stage2 + "items - trunk count -> " + m_currentTrunks.Count + " Item avg count-> " + _numItems + "   Obj per trunk-> " + objPerTrunk.ToString("0.00"));
            }
            else if (m_useGlobalTrunksType == eGlobalObjectType.Laundry)
            {
                DebugCheats.Log("LAUNDRY " + _stage2 + "items - trunk count -> " + m_currentTrunks.Count + " Item avg count-> " + _numItems + "   Obj per trunk-> " + objPerTrunk.ToString("0.00"));
            }
            else if (m_useGlobalTrunksType == eGlobalObjectType.AggriConstruct)
            {
                DebugCheats.Log("AGGRICONSTRUCT " + _stage2 + "items - trunk count -> " + m_currentTrunks.Count + " Item avg count-> " + _numItems + "   Obj per trunk-> " + objPerTrunk.ToString("0.00"));
            }
            else if (m_useGlobalTrunksType == eGlobalObjectType.Food)
            {
                DebugCheats.Log("FOODAREA " + _stage2 + "items - trunk count -> " + m_currentTrunks.Count + " Item avg count-> " + _numItems + "   Obj per trunk-> " + objPerTrunk.ToString("0.00"));
            }
            else if (m_useGlobalTrunksType == eGlobalObjectType.Chapel)
            {
                DebugCheats.Log("CHAPEL " + _stage2 + "items - trunk count -> " + m_currentTrunks.Count + " Item avg count-> " + _numItems + "   Obj per trunk-> " + objPerTrunk.ToString("0.00"));
            }
            else if (m_useGlobalTrunksType == eGlobalObjectType.Desks)
            {
                DebugCheats.Log("DESKPILLS " + _stage2 + "items - trunk count -> " + m_currentTrunks.Count + " Item avg count-> " + _numItems + "   Obj per trunk-> " + objPerTrunk.ToString("0.00"));
            }
        }
        else
        {
            for (int i = 0; i < m_trunkList.Length; i++)
            {
                // Manual mode keeps only listed trunks that do not opt out through
                // DontUseWithFindableObjects.
                if(m_trunkList[i].DontUseWithFindableObjects() == false)
                {
                    m_currentTrunks.Add(m_trunkList[i]);
                }
            }
        }
    }

    //This is called from central manager during the LAST object added (this is necessary during demo spawn since if it does not 
    // wait, it uses trunks WE need during demo spawn!).
    public void DoAllAddItems()
    {
        if (mv_objectsAddedToTrunks == false)
        {
            mv_objectsAddedToTrunks = true;

            AddItemsToTrunks(m_guaranteedObjects);

            //do the first optional object
            AddItemsToTrunks(m_optionalObjectsSet1, m_minOptional1Objects, m_maxOptional1Objects);

            //do the second optional object
            AddItemsToTrunks(m_optionalObjectsSet2, m_minOptional2Objects, m_maxOptional2Objects);

            // Unity destroys the object at the end of the frame; the flag above blocks repeat
            // calls until then.
            Destroy(this.gameObject); // kill myself! 
        }
    }

    /// <summary>
    /// Editor-only aid: when selected, red lines are drawn from this object to each assigned,
    /// non-null trunk.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        DrawGizmoArrows();
    }
    public void DrawGizmoArrows()
    {
        Gizmos.color = Color.red;

        for (int i = 0; i < m_trunkList.Length; i++)
        {
            if (m_trunkList[i] != null)
            {
                Gizmos.DrawLine(this.transform.position, m_trunkList[i].transform.position);
            }
        }
    }
}
