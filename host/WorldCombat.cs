// The world objects of the combat jobs, east (+x) of the player's spawn point (the origin, facing +z), where the
// player walks in aim mode: the ground the aim point is cast on; a pistol with two bullets and chloroform to pick
// up on the way; a guard with his back turned, a trunk to stash him in; north, a tranquilliser gun and a guard who
// puts his hands up when a gun is aimed at him; south, a health kit and an armed guard who shoots once aimed at;
// a wall to throw a rock at; the end of the tutorial section (capture is possible after it) and where a captured
// player wakes up. The guards only notice the player within 3 m, so play around the spawn point goes unseen.
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Samples;
using UnityEngine;

public static partial class World
{
    static partial void Combat(Transform player, GameObject gameController)
    {
        GameObject prefabs = new GameObject("CombatPrefabs");
        prefabs.SetActive(false);

        // The ground: the mouse aim point is cast down on the Terrain layer (PlayerMovement.SetMouseAimPosition).
        GameObject ground = new GameObject("Ground");
        ground.layer = System.Numerics.BitOperations.TrailingZeroCount(LayerMask.GetMask(Tags.terrainLayer));
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);

        // The player's prefab values: the gun at chest height in the right hand, the rock thrown from the
        // shoulder, the carried body over the shoulder.
        PlayerInventory inventory = player.GetComponent<PlayerInventory>();
        inventory.m_weaponAttachJoint = HumanBodyBones.RightHand;
        inventory.m_weaponAttachPositionOffset = new Vector3(0.25f, 1.3f, 0.3f);
        PlayerCore core = player.GetComponent<PlayerCore>();
        core.m_thrownDistractionObj = CombatRock(prefabs.transform);
        core.m_thrownDistractionObjOffset = new Vector3(0.3f, 1.5f, 0.5f);
        player.GetComponent<PlayerMovement>().m_carriedBodyPropPrefab = CombatCarriedBody(prefabs.transform);
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        health.m_tookDamageSounds = new AudioClip[] { AudioClip.Create("Hurt", 0.5f) };
        health.m_tookDamageSoundsFemale = new AudioClip[] { AudioClip.Create("HurtFemale", 0.5f) };
        health.m_shovedSounds = new AudioClip[] { AudioClip.Create("Shoved", 0.5f) };
        health.m_shovedSoundsFemale = new AudioClip[] { AudioClip.Create("ShovedFemale", 0.5f) };

        // On the way east: two bullets that bring the pistol along, and two uses of chloroform.
        GunInHand pistol = CombatGun("Pistol", eInventoryName.Pistol, eGunType.Pistol);
        AmmoPickup bullets = CombatPickup<AmmoPickup>("PistolBullets2", eInventoryName.PistolBullets2, new Vector3(3f, 0f, 0f));
        bullets.m_gunToGive = pistol;
        bullets.m_ammoCount = 2;
        bullets.m_useOnPickup = true;
        ChloroformPickup chloroform = CombatPickup<ChloroformPickup>("Chloroform", eInventoryName.Chloroform, new Vector3(3.5f, 0f, 0f));
        chloroform.m_quantity = 2;
        InventoryObject banana = Item<UseableInventoryObject>("FoodBanana", eInventoryName.FoodBanana);

        // The guard east, his back to the player; a trunk south of him.
        Enemy("GuardEast", new Vector3(6f, 0f, 0f), new BTAIActivity { m_paramAIActivity = eAIActivity.Guard },
            enemy => CombatGuard(enemy, 90f, banana));
        SearchTrunk trunk = CombatTrunk(new Vector3(5.6f, 0f, -3f));

        // On the way north: two darts that bring the tranquilliser gun along (it knocks out, it does not hurt).
        GunInHand tranqGun = CombatGun("TranqGun", eInventoryName.TranqGun, eGunType.PoisonDart);
        tranqGun.m_gunDamage = 0f;
        tranqGun.m_knockoutMultiplier = 1.5f;
        AmmoPickup darts = CombatPickup<AmmoPickup>("TranqDarts2", eInventoryName.TranqDarts2, new Vector3(4.2f, 0f, 1.5f));
        darts.m_gunToGive = tranqGun;
        darts.m_ammoCount = 2;
        darts.m_useOnPickup = true;

        // The guard north, facing the path: hands up while a gun is aimed at him.
        Enemy("GuardNorth", new Vector3(4.2f, 0f, 5f),
            new Sequence(new IsPlayerIAimingAtMe(), new BTAIActivity { m_paramAIActivity = eAIActivity.HandsUp, m_setArmsUpState = true, m_facePlayer = true }),
            enemy => CombatGuard(enemy, 180f, banana));

        // The armed guard south, facing the path: not hostile until a gun is aimed at him, then he shoots.
        Enemy("GuardSouth", new Vector3(4.2f, 0f, -6f), new Sequence(new IsPlayerShootable(), new BTShoot()), enemy =>
        {
            CombatGuard(enemy, 0f, banana);
            BTEnemySight sight = enemy.GetComponent<BTEnemySight>();
            sight.m_seePlayerAsEnemy = false;
            sight.m_becomeHostileIfAimedAt = true;
            BTEnemyCore guard = enemy.GetComponent<BTEnemyCore>();
            guard.m_weaponPrefab = pistol.gameObject;
            guard.m_weaponAttachJoint = HumanBodyBones.RightHand;
            guard.m_weaponAttachPositionOffset = new Vector3(0.25f, 1.3f, 0.3f);
            enemy.AddComponent<CombatShotCurve>();
        });

        // A health kit on the way south: it heals more on easier difficulties.
        HealthPickup kit = CombatPickup<HealthPickup>("HealthMedicalKit", eInventoryName.HealthMedicalKit, new Vector3(4.2f, 0f, -1.5f));
        DifficultyLevelHealth healed = kit.gameObject.AddComponent<DifficultyLevelHealth>();
        healed.m_healthEasy = 10f;
        healed.m_healthMedium = 5f;
        healed.m_healthHard = 3f;
        healed.m_healthImpossible = 1f;
        kit.m_healthRestoredObj = healed;

        // The wall north of the spawn point that a rock thrown from there hits.
        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(0f, 1.5f, 12f);
        wall.AddComponent<BoxCollider>().size = new Vector3(6f, 3f, 1f);

        // The end of the tutorial section, a metre west of the way south; and where a captured player wakes up.
        GameObject tutorialEnd = new GameObject("TutorialEnd");
        tutorialEnd.transform.position = new Vector3(3.2f, 1f, -2f);
        BoxCollider zone = tutorialEnd.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.size = new Vector3(1f, 2f, 1f);
        tutorialEnd.AddComponent<LevelScript>().m_setTutorialSectionCompleted = true;
        GameObject captureSet = new GameObject("CaptureSpawnSet");
        GameObject captureStart = new GameObject("CaptureStart");
        captureStart.transform.SetParent(captureSet.transform, false);
        captureStart.transform.position = new Vector3(-4f, 0f, 4f);
        captureStart.AddComponent<EntitySpawnLocation>();
        LevelSpawnLocationSet capture = captureSet.AddComponent<LevelSpawnLocationSet>();
        capture.m_playerSpawnLocation = new Transform[] { captureStart.transform };
        LevelSpawnController spawner = GameObject.FindGameObjectWithTag(Tags.levelSpawnController).GetComponent<LevelSpawnController>();
        spawner.m_captureLocations = new LevelSpawnLocationSet[] { capture };
        spawner.m_captureLocationsSecondSet = new LevelSpawnLocationSet[] { capture };
    }

    // A guard of the combat jobs: facing the given way, searchable (a banana on him), seeing and hearing within
    // 4 m and noticing the player within 3 m, out for 3 s when knocked out (twice that with chloroform).
    static void CombatGuard(GameObject enemy, float yaw, InventoryObject carried)
    {
        enemy.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        enemy.GetComponent<SphereCollider>().radius = 4f;
        enemy.GetComponent<BTEnemySight>().m_enemyDetectNewTargetRange = 3f;
        enemy.GetComponent<BTEnemyCore>().m_subdueDuration = 3f;
        enemy.AddComponent<SearchBody>().m_initialContents = new InventoryObject[] { carried };
    }

    // A pickup lying on the ground, given by a level script's sphere (Giver).
    static T CombatPickup<T>(string name, eInventoryName item, Vector3 position) where T : InventoryObject
    {
        return Giver(Item<T>(name, item), position);
    }

    // A gun as the hand holds it, one an item: the muzzle line with its flash light, the shot sound and the noise
    // it makes. Its own Awake hides InventoryObject's, so a gun is never a trigger pickup: the ammo box gives it.
    static GunInHand CombatGun(string name, eInventoryName item, eGunType type)
    {
        if (s_items.TryGetValue(name, out InventoryObject made)) return (GunInHand)made;
        Transform parent = s_itemPrefabs.transform;
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.AddComponent<AudioSource>().clip = AudioClip.Create(name + "Shot", 0.5f);
        GameObject muzzle = new GameObject("Muzzle");
        muzzle.transform.SetParent(go.transform, false);
        muzzle.transform.localPosition = new Vector3(0f, 0f, 0.3f);
        muzzle.AddComponent<LineRenderer>();
        muzzle.AddComponent<Light>();
        GunInHand gun = go.AddComponent<GunInHand>();
        gun.m_gunShotSoundObject = CombatSoundEvent("GunshotSoundEvent", parent, 8f, false);
        gun.m_gunShotSoundObject.GetComponent<SoundEvent>().m_heardDuringAlarms = true;
        gun.m_objectNameEnum = item;
        gun.m_gunType = type;
        gun.m_useTextEnum = eInventoryUseText.equipped;
        gun.m_sprite = Placeholders.Blank<Sprite>(name);
        s_items[name] = gun;
        return gun;
    }

    // The rock: it makes a sound event the first time it hits something, which the guards in its range hear.
    static Rigidbody CombatRock(Transform parent)
    {
        GameObject sound = CombatSoundEvent("RockSoundEvent", parent, 5f, true);
        GameObject rock = new GameObject("Rock");
        rock.transform.SetParent(parent, false);
        rock.AddComponent<SphereCollider>().radius = 0.1f;
        rock.AddComponent<AudioSource>().clip = AudioClip.Create("RockHit", 1f);
        ThrownNoisemaker noisemaker = rock.AddComponent<ThrownNoisemaker>();
        noisemaker.m_soundObject = sound;
        noisemaker.m_myLifetime = 2f;
        return rock.AddComponent<Rigidbody>();
    }

    // A noise: guards whose sight sphere reaches into its sphere hear it for the second it lasts.
    static GameObject CombatSoundEvent(string name, Transform parent, float radius, bool rock)
    {
        GameObject sound = new GameObject(name);
        sound.transform.SetParent(parent, false);
        sound.tag = Tags.soundEvent;
        SphereCollider heard = sound.AddComponent<SphereCollider>();
        heard.isTrigger = true;
        heard.radius = radius;
        sound.AddComponent<SoundEvent>().m_isPlayerRock = rock;
        return sound;
    }

    // The body over the player's shoulder, coloured like the guard carried.
    static GameObject CombatCarriedBody(Transform parent)
    {
        GameObject body = new GameObject("CarriedBody");
        body.transform.SetParent(parent, false);
        GameObject mesh = new GameObject("Mesh");
        mesh.transform.SetParent(body.transform, false);
        mesh.AddComponent<MeshRenderer>().materials = new Material[] { Placeholders.Blank<Material>("Shirt"),
            Placeholders.Blank<Material>("Skin"), Placeholders.Blank<Material>("Hat"), Placeholders.Blank<Material>("Hair") };
        CarriedBody carried = body.AddComponent<CarriedBody>();
        carried.m_shirtMaterialIndex = 0;
        carried.m_skinMaterialIndex = 1;
        carried.m_hatMaterialIndex = 2;
        carried.m_hairMaterialIndex = 3;
        return body;
    }

    // A trunk a body fits in: a solid box, a trigger sphere that tells the player it is in reach, a lid; no use
    // animation, so stashing and taking out do not hold the player up.
    static SearchTrunk CombatTrunk(Vector3 position)
    {
        GameObject go = new GameObject("StashTrunk");
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.5f, 0f);
        box.size = new Vector3(1f, 1f, 0.6f);
        SphereCollider reach = go.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 2.2f;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<AudioSource>().clip = AudioClip.Create("TrunkLid", 1f);
        GameObject lid = new GameObject("Lid");
        lid.transform.SetParent(go.transform, false);
        lid.transform.localPosition = new Vector3(0f, 0.8f, 0.3f);
        SearchTrunk trunk = go.AddComponent<SearchTrunk>();
        trunk.tag = Tags.usableObject;
        trunk.m_contentsTextType = eObjectUseText.ContentsTrunk;
        trunk.m_canHideInTrunk = true;
        trunk.m_usageAnimationType = eUsageAnimation.None;
        trunk.m_lidObject = lid.transform;
        trunk.m_lidRotationDegrees = -80f;
        trunk.m_initialRandomMin = 0;
        trunk.m_initialRandomMax = 0;
        return trunk;
    }

    // The guard's shooting clip, which the engine played: while his gun's shooting bool is on, the clip's
    // "Shot" curve rises above 0.5 once a second (BTShoot fires on each rise).
    class CombatShotCurve : MonoBehaviour
    {
        Animator m_animator;
        HashIDs m_hash;
        float m_time;

        void Awake()
        {
            m_animator = GetComponent<Animator>();
            m_hash = GameObject.FindGameObjectWithTag(Tags.centralSystems).GetComponent<HashIDs>();
        }

        void Update()
        {
            bool shooting = m_animator.GetBool(m_hash.targetInShootingRangePistolBool) || m_animator.GetBool(m_hash.targetInShootingRangeRifleBool);
            m_time = shooting ? m_time + Time.deltaTime : 0f;
            m_animator.SetFloat(m_hash.shotFloat, m_time % 1f > 0.5f ? 1f : 0f);
        }
    }
}
