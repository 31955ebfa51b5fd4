/*
 * Runs a searchable container that the player opens to take items from, hide in, or stash a
 * carried enemy body in. Contents are built once by AddOurOwnObjectsToTrunk from fixed, random or
 * demo lists, with optional core objects added on first use. They are held as InventoryObjectSlot
 * entries that UseObject shows on the HUD and GivePlayerContents hands to the player inventory.
 * OpenLid and CloseLid set finish times, and Update steps the lid and sliding parts each frame
 * until then. A level-init roll may swap the trunk for a replacement object, and
 * SearchTrunkSaveData carries contents, flags, the stashed body's ID and that roll's result
 * through save and restore.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SearchTrunk : UsableObject, ISaveDataContainer {
    // --- Variables ---------------------------------------------------
    // Inspector Variables
    [Header("Trunk")]
    public eObjectUseText m_contentsTextType;
    /// <summary>
    /// When true, GetUseType offers hide, stash-body and retrieve-body actions on the secondary
    /// input; when false, the secondary input only reflects trunk text state.
    /// </summary>
    public bool m_canHideInTrunk;
    public Transform m_lidObject;
    public float m_lidRotationDegrees;
    /// <summary>
    /// Seconds for the lid to travel m_lidRotationDegrees; RotateLid divides by it, so zero must
    /// not be used.
    /// </summary>
    public float m_lidRotationTime = 1.0f;
    public eRotationAxis m_lidRotationAxis;
    /// <summary>
    /// Each transform is moved along its own chosen local axis while the trunk opens; parts are not
    /// moved back when the lid closes.
    /// </summary>
    public Transform[] m_slideObjects;
    public eRotationAxis m_slideAxis = eRotationAxis.ForwardZ;
    public float m_slideDistance = 1.0f;
    /// <summary>
    /// Seconds for slide parts to cover m_slideDistance; SlideParts divides by it, so zero must not
    /// be used.
    /// </summary>
    public float m_slideTime = 1.0f;
    /// <summary>
    /// Destroyed when the trunk is found empty or its contents are fully taken, and again on
    /// restore if the trunk was opened and left empty.
    /// </summary>
    public GameObject[] m_takeContentsDeleteObjects;
    public float m_unhideStartAngle;
    public Vector3 m_unhideStartOffset;
    public eUsageAnimation m_unhideAnimationType = eUsageAnimation.BodySearch;
    public bool m_audioOnOpen;

    [Header("Trunk Contents")]
    public int m_maxContents = 3;
    /// <summary>
    /// When true, AddObject skips the replay manager's ObjectBlocked check for every item added to
    /// this trunk.
    /// </summary>
    public bool m_dontBlockReplayObjects;
    public InventoryObject[] m_initialContents;
    /// <summary>
    /// Together with m_initialRandomMax this bounds how many shuffled random items are drawn; the
    /// max is passed as max + 1, so min 1 and max 1 gives RandomPP.Range(1, 2).
    /// </summary>
    public int m_initialRandomMin = 1;
    public int m_initialRandomMax = 1;
    public InventoryObject[] m_initialRandomContents;
    public InventoryObject[] m_demoObjects;
    public bool m_getCoreObjects;
    public bool m_getCoreObjectsChapel;
    public eGlobalObjectType m_useGlobalObjectsType;
    //these are left in case I've missed anything, but they're the old global object params being phased out.
    public bool m_useGlobalObjects;
    //Old stuff here - don't use!
    public bool m_useGlobalGuardPostObjects;


    //NEW
    public float m_replaceMyselfChance;
    /// <summary>
    /// Kept inactive unless the replacement roll succeeds, in which case it is moved under this
    /// trunk's parent and activated.
    /// </summary>
    public GameObject m_replacementObject;

    // Referenced Game Object Helper Variables
    private HUDManager m_hudManager;
    private DebugCheats m_debugCheats;
    private PPAchievementsManager m_achievementsManager;
    private PPStrings m_strings;
    protected CentralManager m_centralManager;
    private MoralitySystem m_moralitySystem;
    private PPObjectManager m_objectManager;
    private TutorialTextRemindersManager m_tutorialReminders;
    private ReplayManager m_replayManager;
    private FindableCoreManager m_findableCore;

    // Class Variables
    private List<InventoryObjectSlot> mv_currentContentsSlots;
    /// <summary>
    /// Items set aside by AddToPlayerEquipmentSack; they are not counted against m_maxContents and
    /// are handed out only by GivePlayerSackContents.
    /// </summary>
    private List<InventoryObjectSlot> mv_playerEquipmentSack;
    private bool mv_trunkOpen;
    /// <summary>
    /// Set by CloseLid so RotateLid turns the lid the opposite way; it is not cleared when the
    /// closing motion ends, only when the lid opens again.
    /// </summary>
    private bool mv_closingLid;
    /// <summary>
    /// Game-clock time until which Update keeps calling RotateLid, for either direction of travel.
    /// </summary>
    private float mv_lidRotationDoneTime;
    private float mv_slideDoneTime;
    /// <summary>
    /// Clock time of a deferred CloseLid call; -1 means none is pending, and Update resets it to -1
    /// before closing so the close fires once.
    /// </summary>
    private float mv_laterTimeToCloseLid = -1.0f;
    private bool mv_gotCoreObjects;
    private bool mv_gotCoreObjectsChapel;
    /// <summary>
    /// Guards AddOurOwnObjectsToTrunk so initial contents are added at most once; it is saved so a
    /// restored trunk does not refill.
    /// </summary>
    private bool mv_ourOwnObjectsAddedToTrunk;
    /// <summary>
    /// Enemy body stashed in this trunk; null when empty. Only one body fits, so stashing is
    /// offered only while this is null.
    /// </summary>
    private BTEnemyCore mv_hiddenBody;
    private bool mv_hasPlayerEverOpened;
    /// <summary>
    /// Optional; the volume read in Awake is reused for every open and close sound so the
    /// configured level is kept.
    /// </summary>
    private AudioSource m_audioSource;
    private float m_audioVolume;

    //NEW VAR
    private bool mv_didReplacementCheck;
    private bool mv_replacedMyself;
    // --- Methods -----------------------------------------------------

    // ----- Init ------
    protected override void Awake() {
        // Every lookup in Awake relies on objects tagged GameController, CentralSystems and
        // LevelSpawnController existing in the scene; a missing one throws on the GetComponent
        // call that follows.
        GameObject miscController = GameObject.FindGameObjectWithTag("GameController");
        m_debugCheats = miscController.GetComponent<DebugCheats>();

        m_hudManager = HUDManager.GetHudManager();

        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        m_centralManager = centralSystems.GetComponent<CentralManager>();
        m_moralitySystem = centralSystems.GetComponent<MoralitySystem>();
        m_objectManager = centralSystems.GetComponent<PPObjectManager>();
        m_tutorialReminders = centralSystems.GetComponent<TutorialTextRemindersManager>();
        m_achievementsManager = centralSystems.GetComponent<PPAchievementsManager>();
        m_strings = centralSystems.GetComponent<PPStrings>();

        GameObject levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController");
        m_findableCore = levelSpawnController.GetComponent<FindableCoreManager>();
        m_replayManager = levelSpawnController.GetComponent<ReplayManager>();

        mv_trunkOpen = false;
        mv_closingLid = false;
        mv_currentContentsSlots = new List<InventoryObjectSlot>();
        mv_playerEquipmentSack = new List<InventoryObjectSlot>();

        // The legacy global flags are only checked for a warning when no global object type is
        // set; they change nothing else here.
        if (m_useGlobalObjectsType == eGlobalObjectType.none) {
            if (m_useGlobalObjects || m_useGlobalGuardPostObjects) { // this is old stuff, just log fault if they're used
                Debug.LogWarning("Trunk using old global object params " + gameObject.name);
            }
        }

        m_audioSource = GetComponent<AudioSource>();
        if (m_audioSource != null) {
            m_audioVolume = m_audioSource.volume;
        }

        // Caching runs before base.Awake so references are set up before the base class
        // initialises.
        base.Awake();
    }


    public void Start() {
    }

    /// <summary>
    /// Overridden to return true for searchable bodies; UseObject then leaves them out of the
    /// trunks-opened count.
    /// </summary>
    protected virtual bool IsSearchBody() {
        return false;
    }

    public eUsageAnimation GetUnhideanimation() {
        return m_unhideAnimationType;
    }

    /// <summary>
    /// Fills the trunk exactly once. In demo mode with demo objects configured, only those are
    /// added, up to m_maxContents. Otherwise every fixed item is added (demo-only ones only in demo
    /// mode) without a cap. Then a random count is drawn and that many shuffled random items are
    /// added while below m_maxContents. Example: max 3, two fixed items, and a draw of 2 random
    /// items adds only the first random item.
    /// </summary>
    public void AddOurOwnObjectsToTrunk() {
        if (!mv_ourOwnObjectsAddedToTrunk) {
            mv_ourOwnObjectsAddedToTrunk = true;
            if (m_debugCheats.m_debugDemoMode && m_demoObjects.Length > 0) {
                for (int i = 0; i < m_demoObjects.Length; i++) {
                    if (mv_currentContentsSlots.Count < m_maxContents) {
                        AddObject(m_demoObjects[i]);
                    }
                }
            } else {
                for (int i = 0; i < m_initialContents.Length; i++) {
                    if (m_initialContents[i].m_spawnFixedForDemoOnly == false || m_debugCheats.m_debugDemoMode) {
                        AddObject(m_initialContents[i]);
                    }
                }

                // The count can exceed the random list's length; the loop below stops at whichever
                // limit is reached first.
                int randomsToAdd = RandomPP.Range(m_initialRandomMin, m_initialRandomMax + 1);
                List<InventoryObject> randomContentsShuffled = RandomPP.ShuffleInventoryObjectsList(m_initialRandomContents);

                for (int i = 0; i < randomContentsShuffled.Count && i < randomsToAdd; i++) {
                    if (mv_currentContentsSlots.Count < m_maxContents) {
                        AddObject(randomContentsShuffled[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Both steps are guarded by their own flags, so calling this more than once does not add
    /// contents twice or re-roll the replacement.
    /// </summary>
    public void DoLevelInitStuff() {
        if (!mv_ourOwnObjectsAddedToTrunk) {
            AddOurOwnObjectsToTrunk();
        }

        if (!mv_didReplacementCheck) {
            ReplaceMyselfCheck();
        }

    }

    /// <summary>
    /// base.Update runs first so base-class per-frame work is done before lid handling.
    /// </summary>
    protected override void Update() {
        base.Update();
        if (mv_replacedMyself) {
            Debug.LogWarning("I DID IT MEM EMM MEME  ME M E ME ME!!!!");
        }

        // Handle rotating the case when the trunk is closing or openning.
        if (mv_trunkOpen || mv_closingLid) {
            // The lid keeps stepping while the clock is before the finish time; the last frame can
            // add a step past the exact angle, since each step is a fixed fraction of frame time.
            if (mv_lidRotationDoneTime > m_clock.time) {
                RotateLid();
            }
        }
        // Sliding happens only while open, so closing leaves slide parts where they stopped.
        if (mv_trunkOpen && mv_slideDoneTime > m_clock.time) {
            SlideParts();
        }

        if (mv_laterTimeToCloseLid != -1.0f && m_clock.time > mv_laterTimeToCloseLid) {
            mv_laterTimeToCloseLid = -1.0f;
            CloseLid();
        }
    }

    /// <summary>
    /// Schedules the close slightly after a full lid travel, so a lid opened for stashing a body
    /// has finished opening before it swings shut. With a 1.0 s rotation time at clock 10.0, the
    /// close fires once the clock passes 11.1.
    /// </summary>
    private void CloseLidLater() {
        mv_laterTimeToCloseLid = m_clock.time + m_lidRotationTime + 0.1f;
    }


    /// <summary>
    /// With replace true, the replacement takes this trunk's parent, becomes active, the
    /// findable-core hidden count goes up, and this trunk is hidden through the object manager;
    /// with false the replacement is just deactivated. Nothing happens without a replacement
    /// object.
    /// </summary>
    private void DoReplacement(bool replace) {
        if (m_replacementObject != null) {
            if (replace) {
                m_replacementObject.transform.parent = transform.parent;
                m_replacementObject.SetActive(true);
                m_findableCore.HiddenSpecialTrunksIncrement();
                m_objectManager.HideObject(gameObject);
            } else {
                m_replacementObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Skipped when loading from a save, since RestoreFromSave reapplies the stored result.
    /// Otherwise the trunk is replaced only if the findable-core manager still wants special trunks
    /// hidden and the chance beats a random roll: a chance of 0.25 with a roll of 0.6 keeps the
    /// trunk. The flag is set either way so the roll is never repeated.
    /// </summary>
    private void ReplaceMyselfCheck() {
        if (!m_debugCheats.LoadingFromASave() && m_replacementObject != null) {
            mv_replacedMyself = m_findableCore.KeepHidingSpecialTrunks() && (m_replaceMyselfChance > RandomPP.Range(0.0f, 1.0f));
            DoReplacement(mv_replacedMyself);
        }
        mv_didReplacementCheck = true;
    }

    /// <summary>
    /// Resolves the object through the player inventory first, then stores it with the resolved
    /// object's own quantity. It is dropped when that lookup gives null or the replay manager
    /// blocks it, unless dontBlockThisTime or m_dontBlockReplayObjects is set. Note pickups also
    /// raise the morality system's total note count each time one is added.
    /// </summary>
    public void AddObject(InventoryObject objectToAdd, bool dontBlockThisTime = false) {
        InventoryObject actualObject = m_playerInventory.GetActualInventoryObject(objectToAdd);

        // Ensure we aren't passed a null inventory object.
        if (actualObject != null && (dontBlockThisTime || m_dontBlockReplayObjects || !m_replayManager.ObjectBlocked(actualObject))) {

            // Create a new InventoryObjectSlot and remember it.
            InventoryObjectSlot newInventorySlot = new InventoryObjectSlot(actualObject, actualObject.m_quantity, false);
            mv_currentContentsSlots.Add(newInventorySlot);

            NotePickup noteComponent = actualObject.GetComponent<NotePickup>();
            if (noteComponent != null) {
                m_moralitySystem.IncrementTotalNoteCount();
            }
        }
    }

    // You can ignore max contents and still add here.
    public void AddToPlayerEquipmentSack(InventoryObject objectToAdd, int quantity, InventoryObject sackObjectPrefab) {
        // The item always goes into the sack, with no cap. The sack prefab itself must then appear
        // once in the visible contents so the player can take it. If it is missing and the trunk
        // is full, the last visible slot is dropped to make room, and the sack is added bypassing
        // replay blocking.
        if (objectToAdd != null) {
            // Create a new InventoryObjectSlot and remember it.
            InventoryObjectSlot newInventorySlot = new InventoryObjectSlot(objectToAdd, quantity, false);
            mv_playerEquipmentSack.Add(newInventorySlot);

            // Search to see if we've added the sack to this trunk/guard post yet
            bool sackInContents = false;
            for (int i = 0; i < mv_currentContentsSlots.Count; i++) {
                if (mv_currentContentsSlots[i].m_object == sackObjectPrefab) {
                    sackInContents = true;
                    break;
                }
            }

            // If not, add the sack.  If there's not room, make some room
            if (sackInContents == false) {
                if (IsFull()) {
                    mv_currentContentsSlots.RemoveAt(mv_currentContentsSlots.Count - 1);
                }
                AddObject(sackObjectPrefab, true);
            }
        }
    }

    /// <summary>
    /// Each sack item is handed over only if the player's usable inventory has room for it. The
    /// sack is then cleared completely, so items that did not fit are removed from the trunk along
    /// with the rest.
    /// </summary>
    public void GivePlayerSackContents() {
        // Handle each object individually
        for (int i = 0; i < mv_playerEquipmentSack.Count; i++) {
            bool result;
            if (!m_playerInventory.UseableInventoryFullForThisItem(mv_playerEquipmentSack[i], out result)) {
                mv_playerEquipmentSack[i].m_object.ObjectGetsPickedUp(m_player, false, mv_playerEquipmentSack[i].m_slotQuantity, true);
            }
        }
        mv_playerEquipmentSack.Clear();
    }

    /// <summary>
    /// True when the trunk has no room, or when demo mode has demo objects configured, since those
    /// trunks are filled from their demo list instead.
    /// </summary>
    public bool DontUseWithFindableObjects() {
        bool demoObjectsPresent = (m_debugCheats.m_debugDemoMode && m_demoObjects.Length > 0);
        return IsFull() || demoObjectsPresent;
    }

    /// <summary>
    /// Pass a count to test against it instead of m_maxContents; -1 means use the inspector value.
    /// With max 3 and three slots the trunk is full, counting null slots left by single takes.
    /// </summary>
    public bool IsFull(int overrideMaxContents = -1) {
        int actualMaxContents = m_maxContents;
        if (overrideMaxContents != -1) {
            actualMaxContents = overrideMaxContents;
        }
        return (mv_currentContentsSlots.Count >= actualMaxContents);
    }

    /// <summary>
    /// Null slots (already taken) are skipped. The loop stops at the first item with no room at
    /// all. Items that fit but need a fresh usable slot are counted, and that count plus the slots
    /// already used must not exceed the usable slot limit. Example: two items each needing a new
    /// slot, with 4 of 5 usable slots used, gives 6 &gt; 5 and blocks taking all. An empty trunk
    /// returns true.
    /// </summary>
    private bool CanPlayerTakeAllInventory() {
		bool canTakeAll = true;

		bool needsNewSlot = false;

		int numNeedsNewSlot = 0;

		for ( int i = 0; i < mv_currentContentsSlots.Count; i++ )
		{
			if ( mv_currentContentsSlots[ i ] != null )
			{
				needsNewSlot = false;

				// canTakeAll is overwritten each pass, but the break on false means it can only be
				// true after the loop.
				canTakeAll = !m_playerInventory.UseableInventoryFullForThisItem( mv_currentContentsSlots[ i ], out needsNewSlot );

				if ( canTakeAll == false )
				{ // early out, no need to check more

					break;

				}// "early out, no need to check more"

                else if ( needsNewSlot == true )
                {
                    numNeedsNewSlot++;
                }// "else if we're here, the player can take all.  if one of the objects needs its own new slot (like ammo) then increment that count.

            }// "if the current content has an object in it, hasn't been looted already"

        }// i  "loop through all the contents slots in this here trunk case"

        if ( ( numNeedsNewSlot + m_playerInventory.mv_currentUseable.Count ) > m_playerInventory.m_maxUseableInventorySlots )
        {
            canTakeAll = false;
        }// "if the player doesn't have room for all the new items that need their own slots, set to false."

        return canTakeAll;
    }

    /// <summary>
    /// Fills two outputs from the current state: the use action for the middle click and the
    /// non-lethal action for the left mouse button. Trunk text state takes priority over hiding. A
    /// partly shown text gives a wait action, and a fully shown one gives take, take-blocked or
    /// take-empty. An empty trunk also destroys its take-contents objects here.
    /// </summary>
    public override void GetUseType( out ePlayerInteractTypeUse curPlayerInteractUse, out ePlayerInteractTypeNonLethal curPlayerInteractNonLethal, out ePlayerInteractTypeThird curPlayerInteractThird, out ePlayerInteractTypeLethal curPlayerInteractLethal ) {
        curPlayerInteractUse = ePlayerInteractTypeUse.none;
        curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.none;
        curPlayerInteractThird = ePlayerInteractTypeThird.none;
        curPlayerInteractLethal = ePlayerInteractTypeLethal.none;

        // Handle middle click.
        if (m_playerCore.IsHiding()) {
            curPlayerInteractUse = ePlayerInteractTypeUse.Unhide;
            curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Unhide;
        } else {
            if (m_hudManager.IsTrunkTextVisible()) {
                if (m_hudManager.IsFullTrunkTextVisible()) {
                    if (mv_currentContentsSlots.Count == 0) {
                        curPlayerInteractUse = ePlayerInteractTypeUse.TakeFromTrunkEmpty;
                        DeleteTakeContentsDeleteObjects();
                    } else if (!CanPlayerTakeAllInventory()) {
                        curPlayerInteractUse = ePlayerInteractTypeUse.SearchTakeBlocked;
                    } else {
                        curPlayerInteractUse = ePlayerInteractTypeUse.TakeFromTrunk;
                    }
                } else {
                    curPlayerInteractUse = ePlayerInteractTypeUse.SearchWait;
                }
            } else if (!m_playerMovement.CarryingBody()) {
                if (mv_trunkOpen) {
                    curPlayerInteractUse = ePlayerInteractTypeUse.SearchTrunkAgain;
                } else {
                    curPlayerInteractUse = ePlayerInteractTypeUse.SearchTrunk;
                }
            }
        }

        // Handle the left mouse button.
        if (m_hudManager.IsTrunkTextVisible()) {
            if (m_hudManager.IsFullTrunkTextVisible()) {
                if (mv_currentContentsSlots.Count == 0) {
                    curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.SearchWait;
                } else {
                    curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.TakeFromSlot1;
                }
            } else {
                curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.SearchWait;
            }
        } else if (m_canHideInTrunk == true & !m_playerCore.IsHiding()) {
            if (m_playerCore.CanHide()) {
                // A trunk holds one body: with one inside, carrying another gives
                // TrunkHasBodyAlready, otherwise RetrieveBody is offered.
                if (HasHiddenBody()) {
                    if (m_playerMovement.CarryingBody()) {
                        curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.TrunkHasBodyAlready;
                    } else {
                        curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.RetrieveBody;
                    }
                } else if (m_playerMovement.CarryingBody()) {
                    curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.StashBody;
                } else {
                    curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Hide;
                }
            } else {
                curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.HideBlocked;
            }
        }
    }

    // ----- Triggers ------
    protected override void OnTriggerExit(Collider other) {
        // The trunk text is hidden only if this trunk is the player's current one, so leaving
        // another trunk's trigger does not close the text for this one.
        if (other.gameObject == m_player && m_playerCore.m_currentTrunk == this) {
            m_hudManager.HideTrunkText(true);
        }
        base.OnTriggerExit(other);
    }

    /// <summary>
    /// Turns the lid by frame time divided by m_lidRotationTime times m_lidRotationDegrees, negated
    /// while closing. With 90 degrees over 1 s, a 0.02 s frame turns 1.8 degrees. rotateToEnd
    /// applies the full angle in one call. The pivot is the lid's own position, on its local up,
    /// forward or, by default, right axis.
    /// </summary>
    private void RotateLid(bool rotateToEnd = false) {
        if (m_lidObject != null) {
            float rotationDelta = m_clock.deltaTime / m_lidRotationTime * m_lidRotationDegrees;
            if (rotateToEnd) {
                rotationDelta = m_lidRotationDegrees;
            }

            if (mv_closingLid) {
                rotationDelta = -rotationDelta;
            }

            Vector3 rotationAxisV;
            switch (m_lidRotationAxis) {
                case eRotationAxis.UpY:
                rotationAxisV = m_lidObject.up;
                break;
                case eRotationAxis.ForwardZ:
                rotationAxisV = m_lidObject.forward;
                break;
                default: //pretty standard setting on trunks
                rotationAxisV = m_lidObject.right;
                break;
            }
            m_lidObject.RotateAround(m_lidObject.position, rotationAxisV, rotationDelta);
        }
    }

    /// <summary>
    /// Moves every slide part along its own chosen local axis by frame time divided by m_slideTime
    /// times m_slideDistance, or by the whole distance when slideToEnd is set. For example,
    /// distance 1 over 1 s with a 0.02 s frame moves each part 0.02 units.
    /// </summary>
    private void SlideParts(bool slideToEnd = false) {
        if (m_slideObjects.Length > 0) {
            float slideDelta = m_clock.deltaTime / m_slideTime * m_slideDistance;

            if (slideToEnd) {
                slideDelta = m_slideDistance;
            }

            Vector3 slideAxisV;
            for (int i = 0; i < m_slideObjects.Length; i++) {
                switch (m_slideAxis) {
                    case eRotationAxis.UpY:
                    slideAxisV = m_slideObjects[i].up;
                    break;
                    case eRotationAxis.ForwardZ:
                    slideAxisV = m_slideObjects[i].forward;
                    break;
                    default: //pretty standard setting on trunks
                    slideAxisV = m_slideObjects[i].right;
                    break;
                }
                // The axis is read from each part's current orientation, so parts rotated
                // differently slide in different world directions.
                m_slideObjects[i].position += slideAxisV * slideDelta;
            }
        }
    }

    public bool HasHiddenBody() {
        return mv_hiddenBody != null;
    }

    // Trunk
    public override bool UseObjectSecondary() {
        // Trunk text takes priority: the input then takes the first slot and returns false.
        // Otherwise the input retrieves a stashed body, stashes the carried body and schedules the
        // lid to close, or starts hiding, in that order. Those three return true only when they
        // act. base.UseObject runs in every case.
        bool ret = false;
        if (m_hudManager.IsTrunkTextVisible()) {
            HandlePlayerSlotChoice(0);
        } else if (HasHiddenBody()) {
            m_playerMovement.RetrieveStashedBody(mv_hiddenBody);
            mv_hiddenBody = null;
            ret = true;
            OpenLid();
        } else if (m_playerMovement.CarryingBody()) {
            mv_hiddenBody = m_playerMovement.RemoveCarriedBody();
            m_achievementsManager.RecordHidBody();
            ret = true;
            OpenLid();
            CloseLidLater();
        } else if (m_playerCore.StartHide(this)) { // eventually play animation here so may not always return true unlike above statements
            ret = true;
            OpenLid();
        }

        base.UseObject();

        return ret;
    }

    /// <summary>
    /// Ignored while already open. Records the finish times and takes the first rotation and slide
    /// step immediately, so the motion starts on this frame rather than the next Update.
    /// </summary>
    public void OpenLid() {
        if (!mv_trunkOpen) {
            if (m_audioSource && m_audioOnOpen) {
                m_centralManager.PlayAudioOnSource(m_audioSource, m_audioVolume, eAudioType.SFX);
            }
            mv_lidRotationDoneTime = m_clock.time + m_lidRotationTime;
            RotateLid();
            mv_slideDoneTime = m_clock.time + m_slideTime;
            SlideParts();
            mv_trunkOpen = true;
            mv_closingLid = false;
        }
    }

    /// <summary>
    /// Ignored while closed. mv_closingLid is set before the first RotateLid step so that step
    /// already turns the lid back.
    /// </summary>
    public void CloseLid() {
        if (mv_trunkOpen) {
            if (m_audioSource && m_audioOnOpen) {
                m_centralManager.PlayAudioOnSource(m_audioSource, m_audioVolume, eAudioType.SFX);
            }

            mv_closingLid = true;
            mv_trunkOpen = false;
            mv_lidRotationDoneTime = m_clock.time + m_lidRotationTime; ;
            RotateLid();
        }
    }

    // Trunk
    public override bool UseObject() {
        // --- Add contents from findable core (if we need to) ----
        bool ret = false;
        // Each core object source is queried at most once per trunk, and not in demo mode; the
        // flag is set even if no object was returned. Outside demo mode these adds ignore
        // m_maxContents.
        if (m_getCoreObjectsChapel && !mv_gotCoreObjectsChapel && !m_debugCheats.m_debugDemoMode) {
            InventoryObject coreChapelObject = m_findableCore.GetCoreObjectChapelToAdd();
            if (coreChapelObject != null) {
                AddObject(coreChapelObject);
            }
            mv_gotCoreObjectsChapel = true;
        }
        if (m_getCoreObjects && !mv_gotCoreObjects && !m_debugCheats.m_debugDemoMode) {
            InventoryObject coreObject = m_findableCore.GetCoreObjectToAdd();
            if (coreObject != null) {
                AddObject(coreObject);
            }
            mv_gotCoreObjects = true;
        }
        //------ Increment count if player has never opened it before
        if (!mv_hasPlayerEverOpened) {
            mv_hasPlayerEverOpened = true;
            // The trunks-opened count rises only on the first open, and only for trunks that are
            // not core-object trunks and not search bodies.
            if (!m_getCoreObjects && !IsSearchBody()) { // only performed on opening a search trunk that's not a search body
                m_findableCore.TrunksOpenedIncrement();
            }
        }

        // ---- Open the trunk graphics
        OpenLid();

        // ---- Handle contents that we take out of the trunk
        if (m_hudManager.IsTrunkTextVisible()) {
            if (m_hudManager.IsFullTrunkTextVisible()) {
                GivePlayerContents();
                m_hudManager.HideTrunkText(true);
                DeleteTakeContentsDeleteObjects();
            }
            ret = false;
        } else {
            // Null slots from earlier single takes are removed here, so the HUD list and slot
            // indices start fresh on each new search.
            CleanUpContents();
            // With the HUD disabled the contents go straight to the player and the trunk is not
            // set as the player's current one.
            if (m_debugCheats.m_debugDisableHUD) {
                GivePlayerContents();
            } else {
                m_playerCore.m_currentTrunk = this;
                m_hudManager.ShowTrunkText(mv_currentContentsSlots, m_strings.GetLevelObjectUseString(m_contentsTextType), false);
            }

            ret = true;

            // Tutorial reminders
            m_tutorialReminders.PlayerHasSearchedAChest();
        }

        base.UseObject();

        return ret;
    }

    private void DeleteTakeContentsDeleteObjects() {
        for (int i = 0; i < m_takeContentsDeleteObjects.Length; i++) {
            if (m_takeContentsDeleteObjects[i] != null) {
                Destroy(m_takeContentsDeleteObjects[i]);
            }
        }
    }

    public bool HasPlayerEverOpened() {
        return mv_hasPlayerEverOpened;
    }

    /// <summary>
    /// trunkItemIndex must be a valid index of a non-null slot; nothing here checks it.
    /// </summary>
    public string GetContentsName(int trunkItemIndex) {
        return mv_currentContentsSlots[trunkItemIndex].m_object.GetPickupText(m_strings);
    }

    /// <summary>
    /// Exchanges the slot's object and quantity for the incoming ones, refreshes the trunk text,
    /// and returns the old object with its quantity through the out parameter. GivePlayerContents
    /// stores the chosen slot in m_currentTrunkInventoryIndex before opening the swap menu, while
    /// this method takes the index as an argument.
    /// </summary>
    public InventoryObject SwapTrunkObject(InventoryObject incomingObject, int incomingQuantity, int trunkSwapObjectIndex, out int outgoingTrunkObjectQuantity) { // Quantity is outgoing trunk object quantity
        InventoryObject ret = mv_currentContentsSlots[trunkSwapObjectIndex].m_object;
        int outgoingThisObjectsQuantity = mv_currentContentsSlots[trunkSwapObjectIndex].m_slotQuantity;
        mv_currentContentsSlots[trunkSwapObjectIndex].m_object = incomingObject;
        mv_currentContentsSlots[trunkSwapObjectIndex].m_slotQuantity = incomingQuantity;
        m_hudManager.ShowTrunkText(mv_currentContentsSlots, m_strings.GetLevelObjectUseString(m_contentsTextType), true);
        outgoingTrunkObjectQuantity = outgoingThisObjectsQuantity;
        return ret;
    }

    /// <summary>
    /// Redraws the trunk text with the contents unchanged, bringing the list back after the swap
    /// menu is dismissed.
    /// </summary>
    public void CancelSwapTrunkObject() {
        m_hudManager.ShowTrunkText(mv_currentContentsSlots, m_strings.GetLevelObjectUseString(m_contentsTextType), true);
    }

    /// <summary>
    /// Only acts while the trunk text is fully shown. A slot that is out of range or already taken
    /// plays the HUD failure sound instead.
    /// </summary>
    public void HandlePlayerSlotChoice(int slot) {
        if (m_hudManager.IsFullTrunkTextVisible()) {
            if (slot >= 0 && slot < mv_currentContentsSlots.Count && mv_currentContentsSlots[slot] != null) {
                GivePlayerContents(slot);
            } else {
                m_hudManager.PlayHUDFailureSound();
            }
        }
    }

    /// <summary>
    /// Removes null slots while iterating; i-- recheck the index that the next entry shifted into.
    /// With [A, null, null, B] both nulls are removed, leaving [A, B].
    /// </summary>
    private void CleanUpContents() {
        for (int i = 0; i < mv_currentContentsSlots.Count; i++) {
            if (mv_currentContentsSlots[i] == null) {
                mv_currentContentsSlots.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Slot -1 takes everything, passing true as the second pickup argument for the first entry
    /// only, then clears the list. A single slot whose item has no room opens the swap menu
    /// instead. Otherwise the slot's item is given, the slot is set to null so later indices keep
    /// their HUD numbers, and the text is redrawn. A slot other than -1 must be in range, because
    /// the first check reads that entry before any bounds test.
    /// </summary>
    public virtual void GivePlayerContents(int slot = -1) {
        bool result = false;
        if (slot != -1 && m_playerInventory.UseableInventoryFullForThisItem(mv_currentContentsSlots[slot], out result)) {
            m_playerCore.m_currentTrunkInventoryIndex = slot;
            m_hudManager.OpenSwapInventoryMenu();
        } else if (slot == -1) {
            for (int i = 0; i < mv_currentContentsSlots.Count; i++) {
                if (mv_currentContentsSlots[i] != null) {
                    mv_currentContentsSlots[i].m_object.ObjectGetsPickedUp(m_player, i == 0, mv_currentContentsSlots[i].m_slotQuantity, true);
                }
            }
            mv_currentContentsSlots.Clear();
        } else if(slot < mv_currentContentsSlots.Count && mv_currentContentsSlots[slot] != null) { // trying to take single slot of trunk
            mv_currentContentsSlots[slot].m_object.ObjectGetsPickedUp(m_player, true, mv_currentContentsSlots[slot].m_slotQuantity, true);
            mv_currentContentsSlots[slot] = null;
            m_hudManager.ShowTrunkText(mv_currentContentsSlots, m_strings.GetLevelObjectUseString(m_contentsTextType), true);
        }
    }

    
    /// <summary>
    /// Stashing and retrieving a body use the primary usage offset; every other secondary action
    /// uses the base class's offset.
    /// </summary>
    public override bool GetUsageOffsetSecondary(out Vector3 usageOffset, ePlayerInteractTypeNonLethal nonLethalInteractType) {
        bool retValue = false;
        if(nonLethalInteractType == ePlayerInteractTypeNonLethal.StashBody || nonLethalInteractType == ePlayerInteractTypeNonLethal.RetrieveBody) {
            retValue = GetUsageOffset(out usageOffset);
        } else {
            retValue = base.GetUsageOffsetSecondary(out usageOffset, nonLethalInteractType);
        }
        return retValue;
    }

    /// <summary>
    /// Stashing and retrieving a body play the primary usage animation; every other secondary
    /// action uses the base class's choice.
    /// </summary>
    public override eUsageAnimation GetSecondaryUsageAnimation(ePlayerInteractTypeNonLethal nonLethalInteractType) {
        eUsageAnimation retValue = eUsageAnimation.None;
        if (nonLethalInteractType == ePlayerInteractTypeNonLethal.StashBody || nonLethalInteractType == ePlayerInteractTypeNonLethal.RetrieveBody) {
            retValue = GetUsageAnimation();
        } else {
            retValue = base.GetSecondaryUsageAnimation(nonLethalInteractType);
        }
        return retValue;
    }

    //draw to be selected arguments in the editor
    private void OnDrawGizmosSelected() {
        //no best way to do this without loading everything
        GameObject[] spawnerContainers = GameObject.FindGameObjectsWithTag( "Spawner" );
        FindableObjects fo;

        // Draws the arrows of every spawner's FindableObjects that lists this trunk, once for each
        // time it appears in that spawner's list.
        foreach ( GameObject go in spawnerContainers ) {
            fo = go.GetComponent<FindableObjects>();
            if ( fo != null ) {
                for ( int i = 0; i < fo.m_trunkList.Length; i++ ) {
                    if ( fo.m_trunkList[ i ] == this ) {
                        fo.DrawGizmoArrows();
                    }
                }
            }
        }//foreach FindableObjects
    }

    // Unused methods required only to make inheritance work.
    protected override void InitAdditionalOptimizations() {
    }

    protected override void PerformAdditionalOptimizations() {
    }

    // ISaveData Interface Implementations (the other methods are wrapper methods already defined above)

    public T GetSaveData<T>() {
        // Builds fresh save data each call and hands it to the serializer singleton for the
        // caller's requested type.
        return Serializer.singleton.GetSerializedData<T>(CreateSaveData(), false);
    }

    protected SearchTrunkSaveData CreateSaveData() {
        // Null slots are removed first, so the saved contents hold only untaken items and each
        // remaining slot can produce its own save data.
        CleanUpContents();
        return new SearchTrunkSaveData( mv_currentContentsSlots, mv_playerEquipmentSack, mv_trunkOpen, mv_gotCoreObjects, mv_gotCoreObjectsChapel, mv_ourOwnObjectsAddedToTrunk, mv_hiddenBody, mv_hasPlayerEverOpened, mv_didReplacementCheck, mv_replacedMyself);
    }

    /// <summary>
    /// Restores in place. An open trunk snaps its lid and slide parts to the full open offset in
    /// one step. Both slot lists are rebuilt from their save data, the flags are copied, and
    /// take-contents objects are destroyed for a trunk that was opened and left empty. A stashed
    /// body is looked up by unique ID and hidden again. A NullReferenceException is logged, and
    /// fields already assigned before it keep their restored values.
    /// </summary>
    public void RestoreFromSave<T>(T data) {
        SearchTrunkSaveData deserializedData = Serializer.singleton.GetDeserializedData<SearchTrunkSaveData, T>(data);
        if (deserializedData == null) {
            Debug.Log("SearchTrunk.RestoreFromSave: Error, save data passed in cannot cast to SearchTrunkSaveData.  Cannot restore. ");
            return;
        }

        try {
            mv_trunkOpen = deserializedData.m_trunkOpen;
            if (mv_trunkOpen) {
                // The full angle and distance are applied relative to the current pose, so this
                // assumes the objects are still in their closed, freshly loaded positions.
                RotateLid(true);
                SlideParts(true);
            }

            mv_currentContentsSlots = new List<InventoryObjectSlot>(deserializedData.m_currentContentsSaveDatas.Count);
            foreach (InventoryObjectSlotSaveData saveData in deserializedData.m_currentContentsSaveDatas) {
                InventoryObjectSlot newSlot = new InventoryObjectSlot();
                newSlot.RestoreFromSave(saveData);
                mv_currentContentsSlots.Add(newSlot);
            }

            mv_playerEquipmentSack = new List<InventoryObjectSlot>(deserializedData.m_playerSackContentsSaveDatas.Count);
            foreach (InventoryObjectSlotSaveData saveData in deserializedData.m_playerSackContentsSaveDatas) {
                InventoryObjectSlot newSlot = new InventoryObjectSlot();
                newSlot.RestoreFromSave(saveData);
                mv_playerEquipmentSack.Add(newSlot);
            }
            mv_gotCoreObjects = deserializedData.m_gotCoreObjects;
            mv_gotCoreObjectsChapel = deserializedData.m_gotCoreObjectsChapel;
            mv_ourOwnObjectsAddedToTrunk = deserializedData.m_ourOwnObjectsAddedToTrunk;
            mv_hasPlayerEverOpened = deserializedData.m_hasPlayerEverOpened;

            if (mv_hasPlayerEverOpened == true && mv_currentContentsSlots.Count == 0) {
                DeleteTakeContentsDeleteObjects();
            }

            // An ID of -1 means no body was stashed; any other ID must resolve to an object with a
            // BTEnemyCore, or the exception handler below catches the resulting null.
            if (deserializedData.m_hiddenBodyUniqueID != -1) {
                GameObject hiddenBodyGO = UniqueSaveIDManager.GetGameObjectByID(deserializedData.m_hiddenBodyUniqueID);
                mv_hiddenBody = hiddenBodyGO.GetComponent<BTEnemyCore>();
                mv_hiddenBody.HideMyBody();
            } else {
                mv_hiddenBody = null;
            }

            //NEWSTUFF
            mv_didReplacementCheck = deserializedData.m_didReplacementCheck;
            mv_replacedMyself = deserializedData.m_replacedMyself;
            if (!mv_didReplacementCheck) {
                //should be true for all of these trunks
                Debug.LogWarning("Someone didn't replacement check!  That shouldn't happen!");
            }

            //but double check!
            if (mv_didReplacementCheck) {
                // Reapplies the stored roll result, which ReplaceMyselfCheck skips while loading
                // from a save, so a replaced trunk stays replaced and an unreplaced one keeps its
                // replacement inactive.
                DoReplacement(mv_replacedMyself);
            }

        } catch (System.NullReferenceException e) {
            Debug.Log("SearchTrunk.RestoreFromSave: Error, tried to restore but some data was null. " + e.Message);
        }
    }
}

/// <summary>
/// Serializable snapshot of a trunk's state; slots are stored as InventoryObjectSlotSaveData and
/// the stashed body as a unique save ID, since object references cannot be written directly.
/// </summary>
[System.Serializable]
public class SearchTrunkSaveData {
    public bool m_trunkOpen;
    public List<InventoryObjectSlotSaveData> m_currentContentsSaveDatas;
    public List<InventoryObjectSlotSaveData> m_playerSackContentsSaveDatas;
    public bool m_gotCoreObjects;
    public bool m_gotCoreObjectsChapel;
    public bool m_ourOwnObjectsAddedToTrunk;
    /// <summary>
    /// RestoreFromSave reads -1 here as no stashed body.
    /// </summary>
    public int m_hiddenBodyUniqueID;
    public bool m_hasPlayerEverOpened;
    
    //NEW STUFF
    public bool m_didReplacementCheck;
    public bool m_replacedMyself;

    public SearchTrunkSaveData() {
    }

    /// <summary>
    /// Converts each slot in both lists to its own save data, so neither list may contain null
    /// entries. The body reference is turned into its unique save ID through UniqueSaveIDManager.
    /// </summary>
    public SearchTrunkSaveData(List<InventoryObjectSlot> currentContents, List<InventoryObjectSlot> playerSackContents, bool trunkOpen, bool gotCoreObjects, bool gotCoreObjectsChapel, bool ourOwnObjectsAddedToTrunk, BTEnemyCore hiddenBody, bool hasPlayerEverOpened, bool didReplacementCheck, bool replacedMyself) {
        m_trunkOpen = trunkOpen;
        m_currentContentsSaveDatas = new List<InventoryObjectSlotSaveData>();
        m_playerSackContentsSaveDatas = new List<InventoryObjectSlotSaveData>();
        foreach (InventoryObjectSlot slot in currentContents) {
            m_currentContentsSaveDatas.Add(slot.CreateSaveData());
        }
        foreach (InventoryObjectSlot slot in playerSackContents) {
            m_playerSackContentsSaveDatas.Add(slot.CreateSaveData());
        }
        m_gotCoreObjects = gotCoreObjects;
        m_gotCoreObjectsChapel = gotCoreObjectsChapel;
        m_ourOwnObjectsAddedToTrunk = ourOwnObjectsAddedToTrunk;
        m_hiddenBodyUniqueID = UniqueSaveIDManager.GetUniequeSaveIDFromMonoBehavior(hiddenBody);
        m_hasPlayerEverOpened = hasPlayerEverOpened;

        m_didReplacementCheck = didReplacementCheck;
        m_replacedMyself = replacedMyself;
    }
}
