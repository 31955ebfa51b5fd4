// The world objects of the play jobs, around the player's spawn point (the origin, facing +z): a trunk in front,
// an alarm box to the right, a cage with a guard in it to the left, a body behind, then a lane of pickups (each
// given by a level script, the camp's map at its end) with a personal radio beside it, level scripts, and the map
// anchors the HUD map measures from.
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Samples;
using UnityEngine;

public static partial class World
{
    static partial void Usables(Transform player, GameObject gameController)
    {
        // What the items bring along (a chloroform type, a costume's cap, a dropped clock) are prefabs: under an
        // inactive root, never awake.
        GameObject prefabs = new GameObject("UsablePrefabs");
        prefabs.SetActive(false);
        InventoryObject shard = Item<InventoryObject>("MetalShard", eInventoryName.MetalShard);
        InventoryObject wire = Item<InventoryObject>("AlarmWire", eInventoryName.AlarmWire);
        UseableInventoryObject bread = Item<UseableInventoryObject>("FoodStaleBread", eInventoryName.FoodStaleBread);
        GunInHand pistol = CombatGun("Pistol", eInventoryName.Pistol, eGunType.Pistol);

        // The trunk faces away from the player; its usage point is one unit behind it (a positive z offset), on the
        // player's side.
        SearchTrunk trunk = Usable<SearchTrunk>("Trunk", new Vector3(0f, 0f, 1.8f), 0f, 2.2f);
        trunk.gameObject.tag = Tags.usableObject;
        trunk.m_contentsTextType = eObjectUseText.ContentsTrunk;
        trunk.m_canHideInTrunk = true;
        trunk.m_hasUsagePoint = true;
        trunk.m_usagePointOffset = new Vector3(0f, 0f, 1f);
        trunk.m_usageAnimationType = eUsageAnimation.StandingBox;
        trunk.m_usageAnimationSecondaryType = eUsageAnimation.HideTrunk;
        trunk.m_unhideStartOffset = new Vector3(0f, 0f, -0.9f);
        trunk.m_unhideStartAngle = 180f;
        trunk.m_unhideAnimationType = eUsageAnimation.UnhideTrunk;
        trunk.m_lidObject = Child("Lid", trunk.transform, new Vector3(0f, 0.8f, 0.3f)).transform;
        trunk.m_lidRotationDegrees = -80f;
        trunk.m_initialContents = new InventoryObject[] { shard, wire };
        trunk.m_initialRandomMin = 0;
        trunk.m_initialRandomMax = 0;

        // The alarm box: destroyed with the metal shard, reset with the override wire.
        AlarmBox alarmBox = Usable<AlarmBox>("AlarmBox", new Vector3(1.8f, 0f, 0f), -90f, 2.2f);
        alarmBox.m_alarmDisableObject = shard;
        alarmBox.m_alarmOffObject = wire;
        alarmBox.m_lightMesh = Child("Light", alarmBox.transform, new Vector3(0f, 1.5f, 0f)).AddComponent<MeshRenderer>();
        alarmBox.m_lightMesh.gameObject.AddComponent<ItemGlow>();
        alarmBox.m_lightFunctionalColor = Color.green;
        alarmBox.m_lightAlarmSetOffColor = Color.red;
        alarmBox.m_lightDestroyedColor = Color.gray;

        // The cage, closed, with a lid that swings open.
        InteractiveCage cage = Usable<InteractiveCage>("Cage", new Vector3(-1.8f, 0f, 0f), 90f, 2.2f);
        cage.m_lidObject = Child("Door", cage.transform, new Vector3(0f, 1f, -0.6f)).transform;
        cage.m_lidObject.gameObject.AddComponent<BoxCollider>();
        cage.m_lidRotationDegrees = 90f;
        cage.m_lidRotationAxis = eRotationAxis.UpY;
        cage.m_closeAnimation = eUsageAnimation.StandingCage;
        cage.m_usageAnimationType = eUsageAnimation.StandingCage;

        // A guard who talks, locked in the cage.
        GameObject occupant = Enemy("CageOccupant", cage.transform.position, new BTAIActivity(), e =>
        {
            e.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
            BTVoiceManager voice = e.AddComponent<BTVoiceManager>();
            voice.m_canBeTalkedTo = true;
            voice.m_npcNameEnum = NPCName.Scooter;
            voice.m_conversationBT = e.AddComponent<BehaviorTree>();
            voice.m_conversationBT.SetRoot(new BTAIActivity());
        });
        cage.m_capturedAI = occupant.GetComponent<BTEnemyCore>();

        // A dead guard behind the player, with something in his pockets.
        Enemy("GuardBody", new Vector3(0f, 0f, -1.1f), new BTAIActivity(), e =>
        {
            e.GetComponent<BTEnemyCore>().m_health = 0f;
            SearchBody pockets = e.AddComponent<SearchBody>();
            pockets.m_contentsTextType = eObjectUseText.ContentsBody;
            pockets.m_initialContents = new InventoryObject[] { bread };
            pockets.m_initialRandomMin = 0;
            pockets.m_initialRandomMax = 0;
        });

        // The personal radio, off to the side of the lane.
        PersonalRadio radio = Usable<PersonalRadio>("PersonalRadio", new Vector3(1f, 0f, -2.6f), -90f, 1.2f);
        radio.GetComponent<AudioSource>().clip = AudioClip.Create("RadioSong", 180f);

        // A pickup of each kind in a lane behind the radio, half a metre apart (the gun comes with its ammo).
        Transform lane = new GameObject("PickupLane").transform;
        int slot = 0;
        Pickup<UseableInventoryObject>(lane, ref slot, "FoodBanana", eInventoryName.FoodBanana).m_useTextEnum = eInventoryUseText.eaten;
        AmmoPickup ammo = Pickup<AmmoPickup>(lane, ref slot, "PistolBullets5", eInventoryName.PistolBullets5);
        ammo.m_gunToGive = pistol;
        ammo.m_ammoCount = 5;
        ammo.m_useOnPickup = true;
        ammo.m_useTextEnum = eInventoryUseText.loaded;
        ChloroformType chloroformType = new GameObject("ChloroformType").AddComponent<ChloroformType>();
        chloroformType.transform.SetParent(prefabs.transform, false);
        ChloroformPickup chloroform = Pickup<ChloroformPickup>(lane, ref slot, "Chloroform", eInventoryName.Chloroform);
        chloroform.m_chloroformType = chloroformType;
        chloroform.m_useTextEnum = eInventoryUseText.ChloroformEquip;
        CostumePickup costume = Pickup<CostumePickup>(lane, ref slot, "ClothingGuard", eInventoryName.ClothingGuard);
        costume.m_useTextEnum = eInventoryUseText.clothing;
        costume.m_costumePrefab = Child("GuardCap", prefabs.transform, Vector3.zero);
        HealthPickup health = Pickup<HealthPickup>(lane, ref slot, "HealthMedicalKitOnPickup", eInventoryName.HealthMedicalKit);
        health.m_healthRestoredObj = health.gameObject.AddComponent<DifficultyLevelHealth>();
        health.m_useOnPickup = true;
        health.m_useTextEnum = eInventoryUseText.used;
        AlarmClockPickup clock = Pickup<AlarmClockPickup>(lane, ref slot, "AlarmClock", eInventoryName.AlarmClock);
        clock.m_useTextEnum = eInventoryUseText.AlarmClockUse;
        GameObject clockProp = Child("AlarmClockProp", prefabs.transform, Vector3.zero);
        clockProp.AddComponent<SphereCollider>().radius = 0.1f;
        clock.m_droppedDistractionObj = clockProp.AddComponent<Rigidbody>();
        Pickup<KeyPickup>(lane, ref slot, "Key", eInventoryName.none).m_objectName = "Key";
        Pickup<PlayerInventorySackPickup>(lane, ref slot, "YourStuff", eInventoryName.YourStuff);
        NotePickup note = Pickup<NotePickup>(lane, ref slot, "LetterFromHome", eInventoryName.LetterFromHome);
        note.m_whichNote = 0;
        MapPickup map = Pickup<MapPickup>(lane, ref slot, "FreedomTownOutlineMap", eInventoryName.FreedomTownOutlineMap);
        map.m_mapSprite = Placeholders.Blank<Sprite>("CampMap");
        map.m_highlightQuadrant = eMapQuadrants.UpperRight;

        // The level scripts: the player start sets the main objective; entering the lane sets a sub-objective, shows
        // a hidden crate and, a little later, a tutorial block.
        LevelScript startScript = Script("LevelStartScript", Vector3.zero, Vector3.zero);
        startScript.m_mainObjectiveToSet = eMainObjectives.FindAlexOpening;
        GameObject.Find("PlayerStart").GetComponent<EntitySpawnLocation>().m_scriptToTrigger = startScript;
        LevelScript tutorialScript = Script("TutorialScript", Vector3.zero, Vector3.zero);
        tutorialScript.m_triggerDelay = 3f;
        tutorialScript.m_tutorialTextToDisplay = eTutorialTextBlocks.AlarmBoxes;
        GameObject crate = Child("HiddenCrate", lane, new Vector3(1.5f, 0f, -2f));
        crate.AddComponent<HideShowObject>().m_hideAtStart = true;
        crate.AddComponent<UniqueSaveID>().m_uniqueID = 1201;
        LevelScript laneScript = Script("LaneScript", new Vector3(0f, 1f, -2.1f), new Vector3(3f, 2f, 0.2f));
        laneScript.m_subObjectiveToChange = eSubObjectives.FindBillieObjective;
        laneScript.m_subObjectiveState = eSetObjectiveState.Active;
        laneScript.m_objectsToShow = new GameObject[] { crate };
        laneScript.m_scriptsToTrigger = new LevelScript[] { tutorialScript };

        // One of two barrels stays; the findable core puts a note in the trunk on its first search.
        ObjectRandomizer barrels = new GameObject("BarrelRandomizer").AddComponent<ObjectRandomizer>();
        barrels.m_objectsToRandomize = new GameObject[] { Child("BarrelA", lane, new Vector3(-1.5f, 0f, -3f)), Child("BarrelB", lane, new Vector3(-1.5f, 0f, -4f)) };
        FindableCoreManager core = GameObject.FindGameObjectWithTag(Tags.levelSpawnController).GetComponent<FindableCoreManager>();
        core.m_coreInventoryObjects = new InventoryObject[] { Item<NotePickup>("MissionBrochure", eInventoryName.MissionBrochure) };
        core.m_coreChanceInShuffle = new float[] { 100f };
        core.m_chanceOfFinding = new float[] { 100f };
        trunk.m_getCoreObjects = true;

        // The map anchors: the whole map and its four quadrants, each from its upper-left to its lower-right corner.
        CentralManager central = GameObject.FindGameObjectWithTag(Tags.centralSystems).GetComponent<CentralManager>();
        central.m_mapAnchorMain = Anchor("MapAnchorMain", -40f, 60f, 60f, -40f);
        central.m_mapAnchorUpperLeftQuadrant = Anchor("MapAnchorUpperLeft", -40f, 60f, 10f, 10f);
        central.m_mapAnchorUpperRightQuadrant = Anchor("MapAnchorUpperRight", 10f, 60f, 60f, 10f);
        central.m_mapAnchorLowerLeftQuadrant = Anchor("MapAnchorLowerLeft", -40f, 10f, 10f, -40f);
        central.m_mapAnchorLowerRightQuadrant = Anchor("MapAnchorLowerRight", 10f, 10f, 60f, -40f);
    }

    static Vector3 LanePosition(int slot)
    {
        return new Vector3(0f, 0f, -2.6f - 0.5f * slot);
    }

    static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    // A usable object: a solid box the sight ray hits, a trigger sphere that tells the player it is in reach, a
    // mesh with its glow (the usable the player can use glows, and with eye tracking the one looked at), and an
    // audio source.
    static T Usable<T>(string name, Vector3 position, float yaw, float reach) where T : UsableObject
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.5f, 0f);
        box.size = new Vector3(1f, 1f, 0.6f);
        SphereCollider near = go.AddComponent<SphereCollider>();
        near.isTrigger = true;
        near.radius = reach;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<ItemGlow>();
        go.AddComponent<AudioSource>().clip = AudioClip.Create(name + "Sound", 1f);
        return go.AddComponent<T>();
    }

    // A pickup in the lane, given by a level script's sphere (Giver).
    static T Pickup<T>(Transform lane, ref int slot, string name, eInventoryName nameEnum) where T : InventoryObject
    {
        return Giver(Item<T>(name, nameEnum), lane.position + LanePosition(slot++));
    }

    // A level script with a trigger volume (none when the size is zero: set off by another object).
    static LevelScript Script(string name, Vector3 position, Vector3 size)
    {
        GameObject go = new GameObject(name);
        go.tag = Tags.levelScript;
        go.transform.position = position;
        if (size != Vector3.zero)
        {
            BoxCollider volume = go.AddComponent<BoxCollider>();
            volume.isTrigger = true;
            volume.size = size;
        }
        return go.AddComponent<LevelScript>();
    }

    static MapMarker Anchor(string name, float left, float top, float right, float bottom)
    {
        MapMarker anchor = new GameObject(name).AddComponent<MapMarker>();
        anchor.transform.position = new Vector3(left, 0f, top);
        anchor.m_lowerRightMarker = Child(name + "LowerRight", anchor.transform, Vector3.zero);
        anchor.m_lowerRightMarker.transform.position = new Vector3(right, 0f, bottom);
        return anchor;
    }
}
