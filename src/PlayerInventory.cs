/*
 * Keeps the player's carried items in two slot lists, one for usable and non-usable items and one
 * for notes, plus the best map for each map quadrant, and turns pickups, uses, equips, removals,
 * trunk swaps and gunfire into changes to those lists and to the HUD. PickupObject is the main
 * entry point: it sorts an object by its components, lets a usable item consume itself on pickup,
 * and otherwise merges or appends slots through AddToInventoryList. Equipped state lives on each
 * slot's m_equipped flag, and the Find helpers return the first equipped slot of a kind. Awake
 * must run before the other methods, because it caches the scene systems and allocates the lists
 * and counters. Objective state and a delayed check for a second friendly objective are also kept
 * here, and GetSaveData and RestoreFromSave copy all of this state out and back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Needs a PlayerCore on the same GameObject and scene objects tagged CentralSystems,
/// GameController and LevelSpawnController, all resolved in Awake; the ISaveDataContainer contract
/// is met by GetSaveData and RestoreFromSave.
/// </summary>
public class PlayerInventory : MonoBehaviour, ISaveDataContainer
{
    /// <summary>
    /// Kind of costume worn right now; set by PutOnCostume and reset to none by RemoveCostume, and
    /// anything other than none makes PlayerSeenCheckCostume strip the costume.
    /// </summary>
    private ECostumeType mv_playerInCostume;
    /// <summary>
    /// Cap on the number of slots in mv_currentUseable, checked only by
    /// UseableInventoryFullForThisItem; notes and maps never count, and a non-combining item uses
    /// one slot per unit.
    /// </summary>
    public int m_maxUseableInventorySlots = 6;
    private HUDManager m_hudManager;
    private PlayerCore m_playerCore;

    /// <summary>
    /// Each entry is picked up silently at setup with its own m_quantity.
    /// </summary>
    public InventoryObject[] m_startingInventory;
    public InventoryObject[] m_startingInventoryDebug;
    /// <summary>
    /// Each entry is added at setup with a multiplier of 1 and used straight away.
    /// </summary>
    public UseableInventoryObject[] m_startingEquippedInventory;

    /// <summary>
    /// Indexed both by the pre-game selection values and by position in the saved settings' unlock
    /// flags, so both arrays must keep the same order.
    /// </summary>
    public StartingInventorySet[] m_playerChosenInventorySets;

    /// <summary>
    /// Handed to the search trunk for every stored item.
    /// </summary>
    public InventoryObject m_sackObjectPrefab;

    [Header("Gun Parameters")]
    public HumanBodyBones m_weaponAttachJoint;
    /// <summary>
    /// Degrees applied in SetupPlayerWeapon about the spawned gun's own axes, in the order y, x, z.
    /// </summary>
    public Vector3 m_weaponAttachRotation;
    /// <summary>
    /// Offset in the bone's own axes: x along right, y along up, z along forward.
    /// </summary>
    public Vector3 m_weaponAttachPositionOffset;
    /// <summary>
    /// Spawned gun model held in hand; null while no gun model is held.
    /// </summary>
    [HideInInspector] public GunInHand mv_myGun;
    /// <summary>
    /// Ammo per gun type, indexed by casting eGunType to int; Awake allocates 5 entries.
    /// </summary>
    [HideInInspector] public int[] mv_gunAmmoCurrent;
    /// <summary>
    /// Clock time before which Shoot ignores the trigger.
    /// </summary>
    private float mv_gunCooldownTime;
    public AudioClip m_gunEmptyClip;

    [HideInInspector] public int[] mv_chloroformUseCount;
    /// <summary>
    /// Indexed by casting eInvObjectSpecialType to int; Awake allocates 3 entries.
    /// </summary>
    [HideInInspector] public int[] mv_specialObjectCount;

    /// <summary>
    /// Notes carried; always added as the last entry, so the HUD selection set in AddToNotes points
    /// at the newest note.
    /// </summary>
    public List<InventoryObjectSlot> mv_currentNotes;
    /// <summary>
    /// Usable and non-usable item slots; equipped items stay in this list with m_equipped set.
    /// </summary>
    public List<InventoryObjectSlot> mv_currentUseable;
    /// <summary>
    /// Map with no quadrant; each of these five fields keeps only the highest-priority map seen for
    /// its quadrant.
    /// </summary>
    [HideInInspector] public MapPickup mv_currentMap;
    [HideInInspector] public MapPickup mv_currentMapUpperLeft;
    [HideInInspector] public MapPickup mv_currentMapUpperRight;
    [HideInInspector] public MapPickup mv_currentMapLowerLeft;
    [HideInInspector] public MapPickup mv_currentMapLowerRight;

    /// <summary>
    /// CheckForAddingAnotherNPCObjective adds the second friendly objective only while this is
    /// below 2.
    /// </summary>
    [HideInInspector] public int mv_friendlyMapMarkersAddedCount;
    [HideInInspector] public eMainObjectives mv_currentMainObjective;
    [HideInInspector] public List<eSubObjectives> mv_subObjectives;
    /// <summary>
    /// Makes sure the second friendly objective is added at most once per run or save.
    /// </summary>
    private bool mv_addedSecondNPCObjective;

    // cached
    private MoralitySystem m_moralitySystem;
    private Animator m_animator;
    private HashIDs m_hash;
    private DebugCheats m_debugCheats;
    private PPAchievementsManager m_achievementsManager;
    private AlarmSystem m_alarmSystem;
    private LevelSpawnController m_levelSpawnController;
    private FindableCoreManager m_findableCore;
    private PPClock m_clock;
    private SavedSettings m_savedSettings;
    private PPStrings m_strings;
    private DifficultyLevelManager m_difficultyManager;

    public UseableInventoryObject m_cheatCostume;

    public float m_delayForAdding2ndNPCObjective = 10f;
    /// <summary>
    /// -1 means no check is queued; otherwise it holds the clock time after which Update runs the
    /// check.
    /// </summary>
    private float m_timeToCheckForAddingNPCObjectie = -1;
    void Awake()
    {
        // All lookups here are cached once; FindGameObjectWithTag returns null for a missing tag,
        // and the GetComponent calls that follow would then throw.
        m_hudManager = HUDManager.GetHudManager();
        m_playerCore = GetComponent<PlayerCore>();
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        m_moralitySystem = centralSystems.GetComponent<MoralitySystem>();
        m_achievementsManager = centralSystems.GetComponent<PPAchievementsManager>();
        m_strings = centralSystems.GetComponent<PPStrings>();
        m_difficultyManager = centralSystems.GetComponent<DifficultyLevelManager>();
        m_hash = centralSystems.GetComponent<HashIDs>();
        m_clock = centralSystems.GetComponent<PPClock>();
        m_alarmSystem = centralSystems.GetComponent<AlarmSystem>();

        GameObject GC = GameObject.FindGameObjectWithTag("GameController");
        m_debugCheats = GC.GetComponent<DebugCheats>();
        m_savedSettings = GC.GetComponent<SavedSettings>();

        m_levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<LevelSpawnController>();
        // The findable core manager is read from the same object as the level spawn controller.
        m_findableCore = m_levelSpawnController.GetComponent<FindableCoreManager>();
        
        mv_playerInCostume = ECostumeType.none;
        // Fixed sizes; every access indexes them by casting an enum to int.
        mv_specialObjectCount = new int[3];
        mv_gunAmmoCurrent = new int[5];
        mv_currentNotes = new List<InventoryObjectSlot>();
        mv_currentUseable = new List<InventoryObjectSlot>();
        mv_subObjectives = new List<eSubObjectives>();
        mv_addedSecondNPCObjective = false;

        mv_friendlyMapMarkersAddedCount = 0;
        m_timeToCheckForAddingNPCObjectie = -1;
    }

    void Start()
    {
        // Used by Shoot to set the weapon animation bool.
        m_animator = PlayerCharSetup.GetAnimator(gameObject);
    }

    public void Update()
    {
        // The check fires once the queued time has passed, but is held back while the player is in
        // a conversation; the queued time is kept, so it fires on the first frame after the
        // conversation ends.
        if (m_timeToCheckForAddingNPCObjectie != -1 && !mv_addedSecondNPCObjective && m_timeToCheckForAddingNPCObjectie < m_clock.time && !m_playerCore.PlayerInConversation())
        {
            CheckForAddingAnotherNPCObjective();
            // Clearing the time makes this a one-shot check until
            // QueueCheckForAddingAnotherNPCObjective runs again.
            m_timeToCheckForAddingNPCObjectie = -1;
        }
    }

    /// <summary>
    /// Returns the first slot that is both equipped and chloroform, or null when none is equipped.
    /// </summary>
    public InventoryObjectSlot GetcurrentEquippedChloroform()
    {
        InventoryObjectSlot chloroformFound = null;

        for (int i = 0; i < mv_currentUseable.Count; i++)
        {
            if (mv_currentUseable[i].m_equipped && mv_currentUseable[i].m_object.IsChloroform())
            {
                chloroformFound = mv_currentUseable[i];
                break;
            }
        }
        return chloroformFound;
    }

    /// <summary>
    /// Query-only call: returns the same multiplier as a real use but spends nothing.
    /// </summary>
    public float GetSubdueMultiplier()
    {
        return UseChloroform(true);
    }

    /// <summary>
    /// The multiplier comes from the equipped chloroform's type, or from the player's default when
    /// none is equipped. For a real use one unit is spent, and a slot whose quantity drops from 1
    /// to 0 is removed from the list. The HUD is refreshed even for a query.
    /// </summary>
    public float UseChloroform(bool justGetMultiplier = false)
    {
        InventoryObjectSlot chloroformFound = GetcurrentEquippedChloroform();

        float stunMultiplier = 1.0f;
        
        if (chloroformFound != null)
        {
            ChloroformPickup chlor = (ChloroformPickup)chloroformFound.m_object;
            stunMultiplier = chlor.m_chloroformType.m_extraStunMultiplier;
            if (!justGetMultiplier)
            {
                chloroformFound.m_slotQuantity--;
                if (chloroformFound.m_slotQuantity <= 0)
                {
                    mv_currentUseable.Remove(chloroformFound);
                }
            }
        }
        else
        {
            stunMultiplier = m_playerCore.m_defaultSubdueMultiplier;
        }

        m_hudManager.UpdateEquippedItemHUDVisibility();

        return stunMultiplier;
    }

    /// <summary>
    /// Ammo that grants a gun is judged as that gun. willTakeASlot is set only for usable or
    /// non-usable items that are absent from the list or do not combine, and never for usable items
    /// consumed on pickup. Full is true only when a new slot is needed and the list is already at
    /// the cap. With 6 slots held and a cap of 6, a new non-combining item gives full = true, while
    /// more of a combining item already held gives false. Notes and maps never take a slot.
    /// </summary>
    public bool UseableInventoryFullForThisItem(InventoryObjectSlot objectSlot, out bool willTakeASlot)
    {
        bool full = false;
        willTakeASlot = false;
        InventoryObject thisObject = objectSlot.m_object;
        
        if (thisObject.IsAmmo())
        {
            AmmoPickup ammo = (AmmoPickup)thisObject;
            if (ammo.m_gunToGive != null)
            {
                thisObject = ammo.m_gunToGive;
            }
        }
        
        eInvObjectType objectType = GetObjectType(thisObject);

        if (objectType == eInvObjectType.Useable || objectType == eInvObjectType.NonUseable)
        {
            if (HasInventoryObject(thisObject, mv_currentUseable) == -1 || !thisObject.m_combineInInventory)
            {
                if (objectType == eInvObjectType.Useable)
                {
                    UseableInventoryObject useableObject = thisObject.GetComponent<UseableInventoryObject>();
                    if (!useableObject.m_useOnPickup)
                    {
                        willTakeASlot = true;
                    }
                }
                else
                {
                    willTakeASlot = true;
                }
            }
        }
        if (willTakeASlot && mv_currentUseable.Count >= m_maxUseableInventorySlots)
        {
            full = true;
        }
        return full;
    }

    /// <summary>
    /// Order: fixed starting items, the level's extra starting items, the always-equipped items,
    /// then the player's chosen sets. All pickups here are silent.
    /// </summary>
    public void SetupPlayerInventory(List<int> preGameInventorySelection)
    {
        for (int i = 0; i < m_startingInventory.Length; i++)
        {
            PickupObject(m_startingInventory[i], m_startingInventory[i].m_quantity, false);
        }

        GameObject levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController");
        FindableCoreManager findManager = levelSpawnController.GetComponent<FindableCoreManager>();
        if (findManager)
        {
            for (int i = 0; i < findManager.m_extraStartingInventory.Length; i++)
            {
                PickupObject(findManager.m_extraStartingInventory[i], findManager.m_extraStartingInventory[i].m_quantity, false);
            }
        }

        for (int i = 0; i < m_startingEquippedInventory.Length; i++)
        {
            PlayerSetupAddAndEquipObject(m_startingEquippedInventory[i], false, 1, true);
        }
        
        // Walks the selection backwards, so the chosen sets are appended in reverse order; entries
        // outside the set array's range are skipped.
        for (int i = preGameInventorySelection.Count - 1; i >= 0; i--)
        {
            if (preGameInventorySelection[i] >= 0 && preGameInventorySelection[i] < m_playerChosenInventorySets.Length)
            {
                PlayerSetupAddAndEquipObject(m_playerChosenInventorySets[preGameInventorySelection[i]].m_objectToAdd, false, m_playerChosenInventorySets[preGameInventorySelection[i]].m_quantity, m_playerChosenInventorySets[preGameInventorySelection[i]].m_useRightAway);
            }
        }
    }

    /// <summary>
    /// The set quantity multiplies the object's own m_quantity, so an object with m_quantity 3 and
    /// a set quantity of 2 adds 6 units. useNow needs objectToUse to be a UseableInventoryObject,
    /// or the cast throws. Items flagged use-on-pickup are not used again here. A secondary object
    /// is used as well when it is usable now.
    /// </summary>
    void PlayerSetupAddAndEquipObject(InventoryObject objectToUse, bool suppressUseOnPickup, int quantity, bool useNow)
    {
        PickupObject(objectToUse, objectToUse.m_quantity * quantity, false, suppressUseOnPickup);
        if (useNow)
        {
            UseableInventoryObject useable = (UseableInventoryObject)objectToUse;
            if (!useable.m_useOnPickup)
            {
                useable.UseInventoryObject(false, true, true);
            }
        }

        InventoryObject secondary = objectToUse.SecondaryObject();
        if (secondary != null)
        {
            if (secondary.IsUseableNow())
            {
                UseableInventoryObject useable = (UseableInventoryObject)secondary;
                if (!useable.m_useOnPickup)
                {
                    useable.UseInventoryObject(false, true, true);
                }
            }
        }
    }

    /// <summary>
    /// Precedence is Note, then Map, then Useable, then NonUseable, so an object with both a note
    /// and a usable component counts as a note.
    /// </summary>
    public eInvObjectType GetObjectType(InventoryObject theObject)
    {
        eInvObjectType foundType = eInvObjectType.None;

        UseableInventoryObject useableObject = theObject.GetComponent<UseableInventoryObject>();
        NotePickup notePickup = theObject.GetComponent<NotePickup>();
        MapPickup mapPickup = theObject.GetComponent<MapPickup>();

        if (notePickup != null)
        {
            foundType = eInvObjectType.Note;
        }
        else if (mapPickup != null)
        {
            foundType = eInvObjectType.Map;
        }
        else if (useableObject != null)
        {
            foundType = eInvObjectType.Useable;
        }
        else
        {
            foundType = eInvObjectType.NonUseable;
        }

        return foundType;
    }

    /// <summary>
    /// Matches by m_objectNameEnum rather than by reference, so different prefabs that share a name
    /// enum count as the same item; returns the first match or -1.
    /// </summary>
    int HasInventoryObject(InventoryObject searchForObject, List<InventoryObjectSlot> myInventoryList)
    {
        int foundIndex = -1;

        for (int i = 0; i < myInventoryList.Count; i++)
        {
            if (myInventoryList[i].m_object.m_objectNameEnum == searchForObject.m_objectNameEnum)
            {
                foundIndex = i;
                break;
            }
        }
        return foundIndex;
    }



    /// <summary>
    /// UnequipObjectIndex ignores -1, so these three helpers do nothing when no matching item is
    /// equipped; none of them refreshes the HUD.
    /// </summary>
    public void UnequipCurrentGun()
    {
        int gunIndex = FindEquippedGunIndex();
        UnequipObjectIndex(gunIndex);
    }

    public void UnequipCurrentCostume()
    {
        int costumeIndex = FindEquippedCostumeIndex();
        UnequipObjectIndex(costumeIndex);
    }

    public void UnequipCurrentChloroform()
    {
        int chloroIndex = FindEquippedChloroformIndex();
        UnequipObjectIndex(chloroIndex);
    }

    void UnequipObjectIndex(int objectIndex)
    {
        if (objectIndex != -1)
        {
            // The slot's object must be a UseableInventoryObject, or the cast throws.
            UseableInventoryObject useableObject = (UseableInventoryObject)mv_currentUseable[objectIndex].m_object;
            useableObject.Unequip();
            mv_currentUseable[objectIndex].m_equipped = false;
        }
    }

    /// <summary>
    /// Like HasInventoryObject, but counts only equipped slots.
    /// </summary>
    int HasEquippedObject(InventoryObject searchForObject)
    {
        int foundIndex = -1;

        for (int i = 0; i < mv_currentUseable.Count; i++)
        {
            if (mv_currentUseable[i].m_equipped && mv_currentUseable[i].m_object.m_objectNameEnum == searchForObject.m_objectNameEnum)
            {
                foundIndex = i;
                break;
            }
        }
        return foundIndex;
    }

    /// <summary>
    /// Resolves the morality-dependent substitute first, so a query for a base object checks the
    /// version the player would actually have received.
    /// </summary>
    public bool HasObjectAnywhere(InventoryObject searchForObject)
    {
        InventoryObject theObject = GetActualInventoryObject(searchForObject);

        bool foundIt = (HasInventoryObject(theObject, mv_currentUseable) != -1 ||
                        HasInventoryObject(theObject, mv_currentNotes) != -1 ||
                        HasEquippedObject(theObject) != -1);

        return foundIt;
    }

    public bool HasEquippedTypeGun()
    {
        return (FindEquippedGun() != null);
    }

    /// <summary>
    /// Returns the first equipped gun slot, or -1.
    /// </summary>
    public int FindEquippedGunIndex()
    {
        int foundIndex = -1;

        for (int i = 0; i < mv_currentUseable.Count; i++)
        {
            if (mv_currentUseable[i].m_equipped && mv_currentUseable[i].m_object.IsGun())
            {
                foundIndex = i;
                break;
            }
        }
        return foundIndex;
    }

    /// <summary>
    /// Null when no gun slot is equipped; this reads the inventory slot, not the spawned mv_myGun
    /// model.
    /// </summary>
    public GunInHand FindEquippedGun()
    {
        GunInHand foundGun = null;
        int foundIndex = FindEquippedGunIndex();
        if (foundIndex != -1)
        {
            foundGun = mv_currentUseable[foundIndex].m_object.GetComponent<GunInHand>();
        }

        return foundGun;
    }



    /// <summary>
    /// Returns the first equipped costume slot, or -1.
    /// </summary>
    public int FindEquippedCostumeIndex()
    {
        int foundIndex = -1;

        for (int i = 0; i < mv_currentUseable.Count; i++)
        {
            if (mv_currentUseable[i].m_equipped && mv_currentUseable[i].m_object.IsCostume())
            {
                foundIndex = i;
                break;
            }
        }
        return foundIndex;
    }

    public CostumePickup FindEquippedCostume()
    {
        CostumePickup foundCostume = null;
        int foundIndex = FindEquippedCostumeIndex();
        if (foundIndex != -1)
        {
            foundCostume = mv_currentUseable[foundIndex].m_object.GetComponent<CostumePickup>();
        }

        return foundCostume;

    }

    /// <summary>
    /// Returns the first equipped chloroform slot, or -1.
    /// </summary>
    public int FindEquippedChloroformIndex()
    {
        int foundIndex = -1;

        for (int i = 0; i < mv_currentUseable.Count; i++)
        {
            if (mv_currentUseable[i].m_equipped && mv_currentUseable[i].m_object.IsChloroform())
            {
                foundIndex = i;
                break;
            }
        }
        return foundIndex;
    }

    /// <summary>
    /// chloroCount is 0 when nothing is equipped, otherwise the slot's quantity.
    /// </summary>
    public ChloroformPickup FindEquippedChloroform(out int chloroCount )
    {
        ChloroformPickup foundChloroform = null;
        int foundIndex = FindEquippedChloroformIndex();
        chloroCount = 0;
        if (foundIndex != -1)
        {
            foundChloroform = mv_currentUseable[foundIndex].m_object.GetComponent<ChloroformPickup>();
            chloroCount = mv_currentUseable[foundIndex].m_slotQuantity;
        }

        return foundChloroform;
    }

    public bool HasAnyUseable()
    {
        return (mv_currentUseable.Count > 0);
    }

    public bool HasNotes()
    {
        return mv_currentNotes.Count > 0;
    }

    /// <summary>
    /// A combining item already present just grows that slot. A non-combining item gets one slot of
    /// quantity 1 per unit, so a quantity of 3 appends three slots and a quantity of 0 appends
    /// none. A combining item not yet present gets a single slot with the whole quantity. New slots
    /// always start unequipped.
    /// </summary>
    public void AddToInventoryList(InventoryObject theInvObject, List<InventoryObjectSlot> myInventoryList, int quantity) 
    {
        int foundIndex = HasInventoryObject(theInvObject, myInventoryList);
        if (foundIndex != -1 && theInvObject.m_combineInInventory)
        {
            myInventoryList[foundIndex].m_slotQuantity += quantity;
        }
        else
        {
            InventoryObjectSlot theObjectSlot;
            if (!theInvObject.m_combineInInventory)
            {
                for (int i = 0; i < quantity; i++)
                {
                    theObjectSlot = new InventoryObjectSlot(theInvObject, 1, false);
                    myInventoryList.Add(theObjectSlot);
                }
            }
            else
            {
                theObjectSlot = new InventoryObjectSlot(theInvObject, quantity, false);
                myInventoryList.Add(theObjectSlot);
            }

        }

    }

    

    /// <summary>
    /// Guns and ammo are recorded for achievements before adding, even when they only merge into an
    /// existing slot.
    /// </summary>
    public void AddToUseable(InventoryObject theUseable, int quantityToAdd)
    {
        if (theUseable.IsAmmo() || theUseable.IsGun())
        {
            m_achievementsManager.RecordGunAddedToInventory();
        }
        AddToInventoryList(theUseable, mv_currentUseable, quantityToAdd);
    }

    /// <summary>
    /// Notes are always added one at a time, and the HUD selection moves to the newest note.
    /// </summary>
    public void AddToNotes(NotePickup theNote)
    {
        AddToInventoryList(theNote, mv_currentNotes,1);
        m_hudManager.SetNoteSelection(mv_currentNotes.Count - 1);
    }

    /// <summary>
    /// A quadrant slot is replaced only by a strictly higher priority, so on a tie the earlier map
    /// stays. Markers, the objective step, the highlight and the findable core clean-up below run
    /// even when this map is not kept.
    /// </summary>
    public void AddToMaps(MapPickup theMap )
    {
        switch (theMap.m_myQuadrant)
        {
            case eMapQuadrants.UpperLeft:
                if (mv_currentMapUpperLeft == null || mv_currentMapUpperLeft.m_mapPriority < theMap.m_mapPriority)
                {
                    mv_currentMapUpperLeft = theMap;
                }
                break;
            case eMapQuadrants.UpperRight:
                if (mv_currentMapUpperRight == null || mv_currentMapUpperRight.m_mapPriority < theMap.m_mapPriority)
                {
                    mv_currentMapUpperRight = theMap;
                }
                break;
            case eMapQuadrants.LowerLeft:
                if (mv_currentMapLowerLeft == null || mv_currentMapLowerLeft.m_mapPriority < theMap.m_mapPriority)
                {
                    mv_currentMapLowerLeft = theMap;
                }
                break;
            case eMapQuadrants.LowerRight:
                if (mv_currentMapLowerRight == null || mv_currentMapLowerRight.m_mapPriority < theMap.m_mapPriority)
                {
                    mv_currentMapLowerRight = theMap;
                }
                break;
            case eMapQuadrants.None:
                if (mv_currentMap == null || mv_currentMap.m_mapPriority < theMap.m_mapPriority)
                {
                    mv_currentMap = theMap;
                }
                break;
        }

        theMap.AddMapMarkers(m_hudManager, m_levelSpawnController, m_achievementsManager, m_strings);


        // Only moves from the FindAlexOpening objective, and only for maps that highlight a
        // quadrant or show the exact location.
        if ((theMap.m_highlightQuadrant != eMapQuadrants.None || theMap.m_showAlexLocation) && mv_currentMainObjective == eMainObjectives.FindAlexOpening)
        {
            SetMainObjective(eMainObjectives.FindAlexLookAtMap, true);
        }

        CheckAddQuadrantMarker(theMap);
        // A map that shows the exact location clears any quadrant highlight, including one set
        // just above.
        if (theMap.m_showAlexLocation)
        {
            m_hudManager.m_currentMapHighlightQuadrant = eMapQuadrants.None;
        }

        m_findableCore.RemoveLowerPriorityMaps(theMap);
    }

    /// <summary>
    /// Accepts null, since RestoreFromSave may pass an empty current map. Does nothing once the HUD
    /// already has the exact-location marker or when the map highlights no quadrant.
    /// </summary>
    void CheckAddQuadrantMarker(MapPickup theMap)
    {
        if (theMap != null && !m_hudManager.HasAlexMarker() && theMap.m_highlightQuadrant != eMapQuadrants.None)
        {
            m_hudManager.m_currentMapHighlightQuadrant = theMap.m_highlightQuadrant;
            // Override text, when set, replaces the default NPC name label; either way the label
            // is shown in upper case.
            if (theMap.m_highlightQuadrantStringOverride != string.Empty)
            {
                m_hudManager.m_mapAreaMarkerText.text = theMap.m_highlightQuadrantStringOverride.ToUpper();
            }
            else
            {
                m_hudManager.m_mapAreaMarkerText.text = m_strings.GetNPCNameString(NPCName.Alex).ToUpper();
            }
        }
    }

    public bool HasTargetSpecificMarker()
    {
        return m_hudManager.HasAlexMarker();
    }

    /// <summary>
    /// True only when the findable core has a quadrant map and the no-quadrant current map is that
    /// same object.
    /// </summary>
    public bool HasTargetQuadrantMap()
    {
        return (m_findableCore.GetMapQuadrantToAdd() != null && mv_currentMap == m_findableCore.GetMapQuadrantToAdd());
    }

    /// <summary>
    /// These three givers do nothing when the findable core has no such map; otherwise they pick it
    /// up with pickup text shown.
    /// </summary>
    public void GiveTargetQuadrantMap()
    {
        if (m_findableCore.GetMapQuadrantToAdd() != null)
        {
            PickupObject(m_findableCore.GetMapQuadrantToAdd(), 1);
        }
    }

    public void GiveTargetSpecificMap()
    {
        if (m_findableCore.GetMapSpecificToAdd() != null)
        {
            PickupObject(m_findableCore.GetMapSpecificToAdd(), 1);
        }
    }

    public void GiveIsaacRebeccaMap()
    {
        if (m_findableCore.GetIsaacRebeccaMapToAdd() != null)
        {
            PickupObject(m_findableCore.GetIsaacRebeccaMapToAdd(), 1);
        }
    }

    /// <summary>
    /// Flags the first slot with the same name enum; other equipped slots are left as they are. A
    /// missing item is only logged, and the HUD is refreshed either way.
    /// </summary>
    public void Equip(UseableInventoryObject theUseable)
    {
        int theIndex = HasInventoryObject(theUseable, mv_currentUseable);
        if (theIndex != -1)
        {
            mv_currentUseable[theIndex].m_equipped = true;
        }
        else
        {
            Debug.LogError("Trying to equip an item we don't have!");
        }

        m_hudManager.UpdateEquippedItemHUDVisibility();
    }

    /// <summary>
    /// Every equipped costume slot is unequipped and loses one unit; a slot with quantity 2 keeps 1
    /// unit and stays, while a slot with 1 unit is removed.
    /// </summary>
    public void RemoveEquippedCostume()
    {
        for (int i = 0; i < mv_currentUseable.Count; i++)
        {
            if (mv_currentUseable[i].m_equipped && mv_currentUseable[i].m_object.IsCostume())
            {
                mv_currentUseable[i].m_equipped = false;
                if (mv_currentUseable[i].m_slotQuantity > 1)
                {
                    mv_currentUseable[i].m_slotQuantity--;
                }
                else
                {
                    mv_currentUseable.Remove(mv_currentUseable[i]);
                    // Steps back after a removal so the slot that moved into index i is still
                    // checked.
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Order: count special objects, unlock any matching pre-game sets, add by type, then handle
    /// pickup text. displayPickupText = false is the silent path used by setup and the give-all
    /// cheat.
    /// </summary>
    public void PickupObject(InventoryObject pickedUpObject, int quantitytoAdd, bool displayPickupText = true, bool suppressUseOnPickup = false)
    {
        if (pickedUpObject.m_specialType == eInvObjectSpecialType.Script1)
        {
            // Only Script1 is counted, at the index given by its enum value.
            mv_specialObjectCount[(int)pickedUpObject.m_specialType]++;
        }
        for (int i = 0; i < m_playerChosenInventorySets.Length;i++)
        {
            // Also matches when this object and the set's object share a secondary object. The
            // settings are saved once for each matching set.
            if (pickedUpObject == m_playerChosenInventorySets[i].m_objectToAdd || (pickedUpObject.SecondaryObject() != null && pickedUpObject.SecondaryObject() == m_playerChosenInventorySets[i].m_objectToAdd.SecondaryObject()))
            {
                m_savedSettings.mv_inventoryPlayerSelectablesUnlocked[i] = true;
                m_savedSettings.SaveSettings();
            }
        }

        eInvObjectType objectType = GetObjectType(pickedUpObject);
        bool useOnPickupTookCare = false;
        if (objectType == eInvObjectType.Useable)
        {
            UseableInventoryObject useableObject = pickedUpObject.GetComponent<UseableInventoryObject>();
            if (!suppressUseOnPickup)
            {
                // OnPickup receives the inverse flag, meaning quiet; a true result means the item
                // handled itself, so it is not added and no pickup text is shown.
                useOnPickupTookCare = useableObject.OnPickup(!displayPickupText);
            }
            if (!useOnPickupTookCare)
            {
                AddToUseable(useableObject, quantitytoAdd);
            }
        }

        if (objectType == eInvObjectType.NonUseable)
        {
            AddToUseable(pickedUpObject, quantitytoAdd);
        }

        bool skipTextDisplay = false;
        if (objectType == eInvObjectType.Note)
        {
            NotePickup notePickup = pickedUpObject.GetComponent<NotePickup>();
            AddToNotes(notePickup);
            // The morality event and the note's own pickup handling run only for visible pickups,
            // while the achievement record below runs for every pickup.
            if (displayPickupText)
            {
                m_moralitySystem.NoteCollected();
            }
            if (displayPickupText)
            {
                skipTextDisplay = notePickup.OnNotePickup();
            }
            m_achievementsManager.RecordNotePickup();
            if (notePickup.m_specialType == eInvObjectSpecialType.CollectorPins)
            {
                // Counts collector-pin notes now held, including the one just added, because
                // AddToNotes ran first.
                int totalCollectorPins = 0;
                for (int i = 0; i < mv_currentNotes.Count; i++)
                {
                    if (mv_currentNotes[i].m_object.m_specialType == eInvObjectSpecialType.CollectorPins)
                    {
                        totalCollectorPins++;
                    }
                }
                m_achievementsManager.CollectorPinsTotalCheck(totalCollectorPins);
            }
        }

        if (objectType == eInvObjectType.Map)
        {
            MapPickup mapPickup = pickedUpObject.GetComponent<MapPickup>();
            AddToMaps(mapPickup);
            // A visible map pickup opens the map at once and suppresses the generic pickup text.
            if (displayPickupText)
            {
                m_hudManager.ShowMapNow();
                skipTextDisplay = true;
            }
        }

        // Showing and then hiding is deliberate: notes and maps can show the text and then clear
        // it straight away.
        if (!useOnPickupTookCare && displayPickupText)
        {
            m_hudManager.ShowPickupText(pickedUpObject,objectType);
        }
        if (skipTextDisplay)
        {
            m_hudManager.HideAllPickupText();
        }
    }

    /// <summary>
    /// The usable list is searched first; a note is removed only when no usable slot matches.
    /// removeAll drops the whole slot instead of one unit.
    /// </summary>
    public void RemoveInventoryObject(InventoryObject theType, bool removeAll = false)
    {
        int foundIndex = HasInventoryObject(theType, mv_currentUseable);
        int foundNoteIndex = HasInventoryObject(theType, mv_currentNotes);
        if (foundIndex != -1)
        {
            RemoveUseable(foundIndex, removeAll);
        }
        else if (foundNoteIndex != -1)
        {
            RemoveNote(foundNoteIndex);
        }
    }

    /// <summary>
    /// Counts any slot holding a GunInHand, equipped or not.
    /// </summary>
    public bool HasAnyGun()
    {
        GunInHand found = null;
        for (int i = 0; i < mv_currentUseable.Count; i++)
        {
            found = mv_currentUseable[i].m_object.GetComponent<GunInHand>();
            if (found != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Equipped guns are unequipped before their slots are removed; the HUD is refreshed once at
    /// the end.
    /// </summary>
    public void RemoveAllGuns()
    {
        GunInHand found = null;
        for (int i = 0; i < mv_currentUseable.Count; i++)
        {
            found = mv_currentUseable[i].m_object.GetComponent<GunInHand>();
            if (found != null)
            {
                if (mv_currentUseable[i].m_equipped)
                {
                    mv_currentUseable[i].m_object.Unequip();
                }

                mv_currentUseable.Remove(mv_currentUseable[i]);
                // Steps back after a removal so the next slot is not skipped.
                i--;
            }
        }
        m_hudManager.UpdateEquippedItemHUDVisibility();
    }

    /// <summary>
    /// A slot with quantity 3 drops to 2 when removeAll is false; a slot with quantity 1, or any
    /// slot when removeAll is true, is removed.
    /// </summary>
    public void RemoveUseable(int currentIndex, bool removeAll)
    {
        if (!removeAll && mv_currentUseable[currentIndex].m_slotQuantity > 1)
        {
            mv_currentUseable[currentIndex].m_slotQuantity--;
        }
        else
        {
            mv_currentUseable.Remove(mv_currentUseable[currentIndex]);
        }
    }

    public void RemoveNote(int currentIndex)
    {
        mv_currentNotes.Remove(mv_currentNotes[currentIndex]);
    }

    /// <summary>
    /// Equipped items are offered to the trunk first, so they take priority when space runs out,
    /// and then the unequipped ones. Items that do not fit are still cleared from the inventory.
    /// Every equipped item is unequipped before the list is emptied.
    /// </summary>
    public void MoveInvenotryToSearchTrunk(SearchTrunk theTrunk)
    {
        //for all items, objects etcw we are actively using  in hands or on body or guns take those first from the equipped items and then anything left over
        
        for ( int i = 0; i < mv_currentUseable.Count; i++ )
        {
            if (mv_currentUseable[i].m_equipped)
            {
                // The trunk is checked before each equipped item rather than once per loop.
                if (theTrunk.IsFull())
                {
                    break;
                }
                theTrunk.AddToPlayerEquipmentSack(mv_currentUseable[i].m_object, mv_currentUseable[i].m_slotQuantity, m_sackObjectPrefab);
            }
        }

        for ( int i = 0; i < mv_currentUseable.Count; i++ )
        {
            if (theTrunk.IsFull())
            {
                break;
            }
            if (!mv_currentUseable[i].m_equipped)
            {
                theTrunk.AddToPlayerEquipmentSack(mv_currentUseable[i].m_object, mv_currentUseable[i].m_slotQuantity, m_sackObjectPrefab);
            }
        }

        for ( int i = 0; i < mv_currentUseable.Count; i++ )
        {
            if (mv_currentUseable[i].m_equipped)
            {
                mv_currentUseable[i].m_object.Unequip();
            }
        }
        mv_currentUseable.Clear();
        m_hudManager.UpdateEquippedItemHUDVisibility();
    }

    /// <summary>
    /// Unequips the slot if needed, trades it with the trunk entry at trunkSwapObjectIndex, removes
    /// the slot, and then picks up the trunk object through its own pickup routine with sound and
    /// text. Removing first frees the slot for the incoming item.
    /// </summary>
    public void SwapUseable(int useIndex, SearchTrunk theTrunk, int trunkSwapObjectIndex)
    {
        if (mv_currentUseable[useIndex].m_equipped)
        {
            UseableInventoryObject theObject = (UseableInventoryObject)mv_currentUseable[useIndex].m_object;
            theObject.Unequip();
            mv_currentUseable[useIndex].m_equipped = false;
            m_hudManager.UpdateEquippedItemHUDVisibility();

        }

        int swapSlotQuantity = 0;
        InventoryObject swapObject = theTrunk.SwapTrunkObject(mv_currentUseable[useIndex].m_object, mv_currentUseable[useIndex].m_slotQuantity, trunkSwapObjectIndex, out swapSlotQuantity);

        mv_currentUseable.RemoveAt(useIndex);

        swapObject.ObjectGetsPickedUp(gameObject, true, swapSlotQuantity, true);
    }





    /// <summary>
    /// Acts as a toggle: an equipped slot is unequipped and false is returned. Otherwise the item
    /// is used. Equipables that equip all at once only refresh the HUD, and non-equipables lose one
    /// unit through RemoveUseable. The result is whatever UseInventoryObject returned.
    /// </summary>
    public bool UseUseable(int useIndex)
    {
        UseableInventoryObject theObject = (UseableInventoryObject)mv_currentUseable[useIndex].m_object;

        bool worked = false;
        if (mv_currentUseable[useIndex].m_equipped)
        {
            theObject.Unequip();
            mv_currentUseable[useIndex].m_equipped = false;
            m_hudManager.UpdateEquippedItemHUDVisibility();
        }
        else
        {
            worked = theObject.UseInventoryObject(false, false, false);
            if (theObject.IsEquipable() && theObject.EquipAllAtOnce())
            {
                m_hudManager.UpdateEquippedItemHUDVisibility();
            }
            else if (!theObject.IsEquipable())
            {
                RemoveUseable(useIndex, false);
            }
        }
        return worked;
    }

    /// <summary>
    /// Being seen in costume while not hiding costs the disguise: the worn state is cleared, one
    /// unit of the equipped costume is spent, and the HUD shows a message.
    /// </summary>
    public void PlayerSeenCheckCostume()
    {
        if (mv_playerInCostume != ECostumeType.none && !m_playerCore.IsHiding())
        {
            RemoveCostume();
            RemoveEquippedCostume();
            m_hudManager.CostumeOffText();
        }   
    }

    /// <summary>
    /// Does nothing when no costume is worn.
    /// </summary>
    public void RemoveCostume()
    {
        if (mv_playerInCostume != ECostumeType.none)
        {
            m_playerCore.TakeOffCostume(false);
            mv_playerInCostume = ECostumeType.none;
        }
    }

    public bool PlayerInRegularCostume()
    {
        return (mv_playerInCostume == ECostumeType.regular);
    }
    public bool PlayerInBetterCostume()
    {
        return (mv_playerInCostume == ECostumeType.better);
    }
    public bool PlayerInBetter2Costume()
    {
        return (mv_playerInCostume == ECostumeType.better2);
    }

    /// <summary>
    /// The costume is recorded for achievements before it is applied to the player.
    /// </summary>
    public void PutOnCostume(GameObject costumePrefab, Color costumeColor, ECostumeType costumeType, eInventoryName costumeName)
    {
        m_achievementsManager.CostumeWorn(costumeName);
        m_playerCore.PutOnCostume(costumePrefab, costumeColor);
        mv_playerInCostume = costumeType;
    }

    /// <summary>
    /// Uses the inspector-assigned cheat costume directly; it is never added to the inventory
    /// lists.
    /// </summary>
    public void PutOnCostumeCheat()
    {
        m_cheatCostume.UseInventoryObject(false, false, false);
    }



    /// <summary>
    /// A null prefab is ignored. Any held gun is unequipped first, then the new gun spawns at the
    /// attach bone plus the offset, is parented to the bone so it follows the animation, and is
    /// turned about its own axes. With an offset of (0, 0.1, 0.2) the gun sits 0.2 along the bone's
    /// forward axis and 0.1 along its up axis. Last, the aiming bool and the HUD ammo count are set
    /// from the gun's type.
    /// </summary>
    public void SetupPlayerWeapon(GameObject weaponToSpawn)
    {
        if (weaponToSpawn != null)
        {
            if (mv_myGun)
            {
                UnequipCurrentGun();
            }
            Animator attachmentAnimator = PlayerCharSetup.GetAnimator(gameObject);

            Transform targetTransform = attachmentAnimator.GetBoneTransform(m_weaponAttachJoint);
            Vector3 posToPlaceGun = targetTransform.transform.position + m_weaponAttachPositionOffset.z * targetTransform.forward + m_weaponAttachPositionOffset.y * targetTransform.up + m_weaponAttachPositionOffset.x * targetTransform.right;
            GameObject spawnedGun = Instantiate(weaponToSpawn, posToPlaceGun, targetTransform.rotation) as GameObject;
            spawnedGun.transform.parent = targetTransform;
            // Each rotation uses the axes left by the one before, so changing the order changes
            // the final pose.
            spawnedGun.transform.RotateAround(spawnedGun.transform.position, spawnedGun.transform.up, m_weaponAttachRotation.y);
            spawnedGun.transform.RotateAround(spawnedGun.transform.position, spawnedGun.transform.right, m_weaponAttachRotation.x);
            spawnedGun.transform.RotateAround(spawnedGun.transform.position, spawnedGun.transform.forward, m_weaponAttachRotation.z);
            mv_myGun = spawnedGun.GetComponent<GunInHand>();
            m_playerCore.mv_currentAimingBool = mv_myGun.GetPlayerGunAimingBool();
            mv_myGun.DeactiviateShotEffects();
            m_hudManager.SetAmmoCount(mv_gunAmmoCurrent[(int)(mv_myGun.m_gunType)]);
        }
    }

    public bool HasGunEquipped()
    {
        return mv_myGun != null;
    }

    public bool HasPistol()
    {
        return (mv_myGun != null && mv_myGun.IsPistol());
    }

    public bool HasRifle()
    {
        return (mv_myGun != null && mv_myGun.IsRifle());
    }

    public bool HasPoisonDart()
    {
        return (mv_myGun != null && mv_myGun.IsPoisonDart());
    }

    /// <summary>
    /// Adds a signed amount to that gun type's ammo without any clamping.
    /// </summary>
    public void DeltaAmmo(eGunType whichAmmo, int ammoCount)
    {
        mv_gunAmmoCurrent[(int)whichAmmo] += ammoCount;
        m_hudManager.UpdateEquippedItemHUDVisibility();
    }

    /// <summary>
    /// Needs mv_myGun to be set. Each trigger spends one round no matter how many shots the gun
    /// fires, so a gun with m_numberOfShots 6 fires 6 rays for 1 round. While the cooldown is
    /// running and ammo remains, nothing happens, and the empty sound plays only at zero ammo.
    /// </summary>
    public void Shoot()
    {
        if (mv_gunAmmoCurrent[(int)mv_myGun.m_gunType] > 0)
        {
            if (mv_gunCooldownTime < m_clock.time)
            {
                m_achievementsManager.GunFired(mv_myGun.m_objectNameEnum);
                if (!m_debugCheats.m_debugInfiniteAmmo)
                {
                    DeltaAmmo(mv_myGun.m_gunType, -1);
                }

                Vector3 hitPoint;
                GameObject objectShot;
                for (int i = 0; i < mv_myGun.m_numberOfShots; i++)
                {
                    // Each shot is cast separately with the gun's random spread angle; damage and
                    // knockout are applied only when positive.
                    objectShot = m_playerCore.ShotImpactObject(out hitPoint, mv_myGun.m_shootRange, mv_myGun.m_shotRandomAngle );
                    if (objectShot)
                    {
                        float damage = mv_myGun.GetDamage();
                        if (damage > 0)
                        {
                            Global.TakeDamage(objectShot, damage, true, hitPoint);
                        }

                        float knockoutAmount = mv_myGun.KnockoutMultiplier();
                        if (knockoutAmount > 0)
                        {
                            Global.Knockout(objectShot, knockoutAmount, true);
                        }
                    }
                    // Shot effects play for every shot, hits and misses alike, using the hit point
                    // written by ShotImpactObject.
                    mv_myGun.ShotEffects(hitPoint, i, true);
                    
                }
                m_animator.SetBool(m_hash.animateWeaponBool, true);
                // Marks the time of player gunfire for the alarm system.
                m_alarmSystem.mv_playerRelatedGunfireTime = m_clock.time;
                // With a delay of 0.5 and a clock time of 10, the next shot is accepted once the
                // time passes 10.5.
                mv_gunCooldownTime = mv_myGun.m_gunDelayBetweenShots + m_clock.time;
            }

        }
        else
        {
            m_playerCore.PlayAudioClipOnMe(m_gunEmptyClip);
        }
    }

    /// <summary>
    /// The first set replacement whose morality condition holds wins, in a fixed order: the four
    /// combined two-character states, then the single-character states, then the group states, and
    /// last the affair states. If both the combined light-light and the single light replacement
    /// are set and both conditions hold, the combined one is used. A map that names a target map is
    /// then redirected to the findable core's map, falling back to the original object when that
    /// map is not set up.
    /// </summary>
    public InventoryObject GetActualInventoryObject(InventoryObject baseObject)
    {
        InventoryObject theSubObject = baseObject;
        if (baseObject.m_replaceIsaacLightRebLight && m_moralitySystem.IsaacLight() && m_moralitySystem.RebeccaLight())
        {
            theSubObject = baseObject.m_replaceIsaacLightRebLight;
        }
        else if (baseObject.m_replaceIsaacLightRebDark && m_moralitySystem.IsaacLight() && m_moralitySystem.RebeccaDark())
        {
            theSubObject = baseObject.m_replaceIsaacLightRebDark;
        }
        else if (baseObject.m_replaceIsaacDarkRebLight && m_moralitySystem.IsaacDark() && m_moralitySystem.RebeccaLight())
        {
            theSubObject = baseObject.m_replaceIsaacDarkRebLight;
        }
        else if (baseObject.m_replaceIsaacDarkRebDark && m_moralitySystem.IsaacDark() && m_moralitySystem.RebeccaDark())
        {
            theSubObject = baseObject.m_replaceIsaacDarkRebDark;
        }
        
        else if (baseObject.m_replacementIsaacLight && m_moralitySystem.IsaacLight())
        {
            theSubObject = baseObject.m_replacementIsaacLight;
        }
        else if (baseObject.m_replacementIsaacDark && m_moralitySystem.IsaacDark())
        {
            theSubObject = baseObject.m_replacementIsaacDark;
        }
        else if (baseObject.m_replacementRebeccaLight && m_moralitySystem.RebeccaLight())
        {
            theSubObject = baseObject.m_replacementRebeccaLight;
        }
        else if (baseObject.m_replacementRebeccaDark && m_moralitySystem.RebeccaDark())
        {
            theSubObject = baseObject.m_replacementRebeccaDark;
        }
        else if (baseObject.m_replacementLight && m_moralitySystem.BothPreachersLight())
        {
            theSubObject = baseObject.m_replacementLight;
        }
        else if (baseObject.m_replacementMixed && m_moralitySystem.PreachersMixed())
        {
            theSubObject = baseObject.m_replacementMixed;
        }
        else if (baseObject.m_replacementDark && m_moralitySystem.BothPreachersDark())
        {
            theSubObject = baseObject.m_replacementDark;
        }
        else if (baseObject.m_replacementIsaacAffair && m_moralitySystem.IsaacAffair())
        {
            theSubObject = baseObject.m_replacementIsaacAffair;
        }
        else if (baseObject.m_replacementRebeccaAffair && m_moralitySystem.RebeccaAffair())
        {
            theSubObject = baseObject.m_replacementRebeccaAffair;
        }

        // The map redirect is checked on the substituted object, not on the base object.
        MapPickup mapPickup = theSubObject.GetComponent<MapPickup>();
        if (mapPickup != null && mapPickup.m_whichMapReplacement != eWhichMap.None)
        {
            switch (mapPickup.m_whichMapReplacement)
            {
                case eWhichMap.TargetQuadrant:
                    theSubObject = m_findableCore.GetMapQuadrantToAdd();
                    if (theSubObject == null)
                    {
                        Debug.Log("Quadrant maps not set up.");
                        theSubObject = baseObject;
                    }
                    break;
                case eWhichMap.TargetSpecific:
                    theSubObject = m_findableCore.GetMapSpecificToAdd();
                    if (theSubObject == null)
                    {
                        Debug.Log("MapSpecific maps not set up.");
                        theSubObject = baseObject;
                    }
                    break;
            }
        }

        // A null result is only logged and is still returned to the caller.
        if (theSubObject == null)
        {
            Debug.LogError("Inalid sub object on InventoryObject on " + baseObject.gameObject.name);
        }
        return theSubObject;
    }

    /// <summary>
    /// Adds the morality-resolved version with that version's own m_quantity, through the object's
    /// pickup routine, which receives this player's GameObject.
    /// </summary>
    public void AddObjectToInventory(InventoryObject theObject, bool makeSound = true, bool displayPickupText = true)
    {
        InventoryObject addObject = GetActualInventoryObject(theObject);
        addObject.ObjectGetsPickedUp(gameObject, makeSound, addObject.m_quantity, displayPickupText);
    }

    /// <summary>
    /// Adds every prefab known to the reference manager silently, skipping those whose names
    /// contain the two excluded substrings.
    /// </summary>
    public void GiveAllInventory()
    {
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        PrefabReferenceManager refManager = centralSystems.GetComponent<PrefabReferenceManager>();

        for (int i = 0; i < refManager.intentoryObjects.Length; i++)
        {
            if (!refManager.intentoryObjects[i].gameObject.name.Contains("SuNote") && !refManager.intentoryObjects[i].gameObject.name.Contains("Pickup Map"))
            {
                AddObjectToInventory(refManager.intentoryObjects[i], false, false);
            }
        }
    }

    /// <summary>
    /// The objective is stored whether or not its text is shown.
    /// </summary>
    public void SetMainObjective(eMainObjectives mainObjectiveToSet, bool displayText)
    {
        string objectiveText = m_strings.GetMainObjectiveString(mainObjectiveToSet);
        if (displayText)
        {
            m_hudManager.DisplayObjectiveText(objectiveText);
        }
        mv_currentMainObjective = mainObjectiveToSet;
    }

    /// <summary>
    /// Queuing again overwrites the earlier time instead of adding a second check.
    /// </summary>
    public void QueueCheckForAddingAnotherNPCObjective()
    {
        m_timeToCheckForAddingNPCObjectie =  m_clock.time + m_delayForAdding2ndNPCObjective;
    }

    public void CheckForAddingAnotherNPCObjective()
    {
        // All three conditions must hold: not yet added, the difficulty allows it, and fewer than
        // 2 friendly map markers have been added.
        if (!mv_addedSecondNPCObjective && m_difficultyManager.DoSecondaryFriendlyObjective() && mv_friendlyMapMarkersAddedCount < 2)
        {
            m_levelSpawnController.DoFriendlyNPCObjective(true);
            mv_addedSecondNPCObjective = true;
        }

    }

    public void DisplayCurrentTopSubObjective()
    {
        // Shows the oldest active sub-objective, since new ones are appended to the end.
        if (mv_subObjectives.Count > 0)
        {
            m_hudManager.DisplayObjectiveText(m_strings.GetSubObjectiveString(mv_subObjectives[0]));
        }
    }



    /// <summary>
    /// True only for the four Find sub-objectives listed.
    /// </summary>
    public bool IsMeetObjective(eSubObjectives secondaryObj)
    {
        return (secondaryObj == eSubObjectives.FindBillieObjective ||
                secondaryObj == eSubObjectives.FindCharlesObjective ||
                secondaryObj == eSubObjectives.FindKeeAnneObjective ||
                secondaryObj == eSubObjectives.FindTheresaObjective);
    }

    /// <summary>
    /// none and ignore make this a no-op. Active adds the objective once, so duplicates are
    /// ignored, shows its text when asked, and moves the related objective object up in the
    /// findable core. Completed removes the objective without any text.
    /// </summary>
    public void SetSecondaryObjective(eSubObjectives secondaryObjectiveToSet, eSetObjectiveState newState, InventoryObject mainObjectiveObject, bool displayText = true)
    {
        if (secondaryObjectiveToSet != eSubObjectives.none && newState != eSetObjectiveState.ignore)
        {
            bool isActive = mv_subObjectives.Contains(secondaryObjectiveToSet);
            switch (newState)
            {
                case eSetObjectiveState.Active:
                    if (!isActive)
                    {
                        mv_subObjectives.Add(secondaryObjectiveToSet);
                        if (displayText)
                        {
                            m_hudManager.DisplayObjectiveText(m_strings.GetSubObjectiveString(secondaryObjectiveToSet));
                        }
                        if (mainObjectiveObject != null)
                        {
                            m_findableCore.MoveObjectiveObjectUpToSoon(mainObjectiveObject);
                        }
                    }
                    break;
                case eSetObjectiveState.Completed:
                    if ( isActive)
                    {
                        mv_subObjectives.Remove(secondaryObjectiveToSet);
                    }                    
                    break;
            }
        }
    }






    /// <summary>
    /// Builds a snapshot of the inventory and passes it to the shared serializer, which returns it
    /// in the requested format T.
    /// </summary>
    public T GetSaveData<T>()
    {
        ISerializer theSerializer = Serializer.singleton;
        System.Object theData = CreateSaveData();
        T returnValue = theSerializer.GetSerializedData<T>(theData);

        return returnValue;
    }
    protected PlayerInventorySaveData CreateSaveData()
    {
        PlayerInventorySaveData theSaveData;

        // Arguments are positional, so their order must match the PlayerInventorySaveData
        // constructor; the HUD's marker list and highlight quadrant are saved with the inventory.
        theSaveData = new PlayerInventorySaveData(
            mv_playerInCostume,
            mv_gunAmmoCurrent,
            mv_gunCooldownTime,
            mv_specialObjectCount,
            mv_currentNotes,
            mv_currentUseable,
            mv_chloroformUseCount,
            mv_currentMap,
            mv_currentMapUpperLeft,
            mv_currentMapUpperRight,
            mv_currentMapLowerLeft,
            mv_currentMapLowerRight,
            m_hudManager.m_mapMarkerGUIs,
            m_hudManager.m_currentMapHighlightQuadrant,
            mv_currentMainObjective,
            mv_subObjectives,
            mv_addedSecondNPCObjective,
            mv_friendlyMapMarkersAddedCount
            );

        return theSaveData;
    }

    /// <summary>
    /// Data that does not convert to PlayerInventorySaveData is logged and ignored. Otherwise the
    /// lists are rebuilt slot by slot, maps are resolved from saved indices, HUD markers are
    /// rebuilt from unique IDs, and objectives are restored. A NullReferenceException part way
    /// through is logged and leaves whatever was already restored in place.
    /// </summary>
    public void RestoreFromSave<T>(T data)
    {
        PlayerInventorySaveData theInventoryData = Serializer.singleton.GetDeserializedData<PlayerInventorySaveData, T>(data);

        if (theInventoryData == null)
        {
            Debug.Log("PlayerInventory.RestoreFromSave: Error, save data passed in cannot cast to PlayerInventorySaveData.  Cannot restore. ");
            return;
        }

        try
        {
            mv_gunAmmoCurrent = theInventoryData.m_gunAmmoCurrent;
            mv_gunCooldownTime = theInventoryData.m_gunCooldownTime;
            mv_specialObjectCount = theInventoryData.m_specialObjectCount;

            mv_currentNotes = new List<InventoryObjectSlot>();
            
            foreach (InventoryObjectSlotSaveData oneSlotSaveData in theInventoryData.m_currentNoteSaveDatas)
            {
                InventoryObjectSlot oneSlot = new InventoryObjectSlot();
                oneSlot.RestoreFromSave(oneSlotSaveData);
                
                mv_currentNotes.Add(oneSlot);
            }

            mv_currentUseable = new List<InventoryObjectSlot>();
            
            foreach (InventoryObjectSlotSaveData oneSlotSaveData in theInventoryData.m_currentUseableSaveDatas)
            {
                InventoryObjectSlot oneSlot = new InventoryObjectSlot();
                oneSlot.RestoreFromSave(oneSlotSaveData);
                mv_currentUseable.Add(oneSlot);

                // Equipped usable items are used again so their in-world effects, such as a held
                // gun, come back with them.
                if (oneSlot.m_equipped && oneSlot.m_object is UseableInventoryObject)
                {
                    UseableInventoryObject theObject = (UseableInventoryObject)oneSlot.m_object;
                    theObject.UseInventoryObject(false, true, false);
                }
            }

            mv_chloroformUseCount = theInventoryData.m_chloroformUseCount;
            mv_currentMap = (MapPickup)InventoryObjectSlotSaveData.GetInventoryObject(theInventoryData.m_currentMapIndex);
            mv_currentMapUpperLeft = (MapPickup)InventoryObjectSlotSaveData.GetInventoryObject(theInventoryData.m_currentMapUpperLeftIndex);
            mv_currentMapUpperRight = (MapPickup)InventoryObjectSlotSaveData.GetInventoryObject(theInventoryData.m_currentMapUpperRightIndex);
            mv_currentMapLowerLeft = (MapPickup)InventoryObjectSlotSaveData.GetInventoryObject(theInventoryData.m_currentMapLowerLeftIndex);
            mv_currentMapLowerRight = (MapPickup)InventoryObjectSlotSaveData.GetInventoryObject(theInventoryData.m_currentMapLowerRightIndex);

            foreach (MapMarkerGUISaveData mapMarkerSaveData in theInventoryData.m_mapMarkerGUISaveDatas)
            {
                GameObject objectToMark = UniqueSaveIDManager.GetGameObjectByID(mapMarkerSaveData.m_objectToTrackUniqueID);
                m_hudManager.AddMapMarker(objectToMark, mapMarkerSaveData.m_text, mapMarkerSaveData.m_color.CreateColor(), false, mapMarkerSaveData.m_markerSize, false, false, mapMarkerSaveData.m_objectPositionOffset);
            }

            // Runs after the markers are restored, because CheckAddQuadrantMarker skips the
            // highlight once the exact-location marker exists.
            CheckAddQuadrantMarker(mv_currentMap);

            mv_currentMainObjective = theInventoryData.m_currentMainObjective;
            mv_friendlyMapMarkersAddedCount = theInventoryData.m_friendlyMapMarkersAddedCount;
            // Saved sub-objectives are appended to the current list.
            foreach (eSubObjectives subObjective in theInventoryData.m_subObjectives)
            {
                mv_subObjectives.Add(subObjective);
            }
            mv_addedSecondNPCObjective = theInventoryData.m_addedSecondNPCObjective;

        }
        catch (NullReferenceException e)
        {
            Debug.Log("PlayerInventory.RestoreFromSave: Error, tried to restore but some data was null. " + e);
        }
    }

}
