// The enemies' part of the world, west of the spawn point (the player starts at the origin facing +z and
// creeps about at a metre a second), each enemy's behaviour tree put together from the project's tasks:
// - south-west: a watchman (-7.5, 0, -7.5) facing the spawn, who shouts when he spots the player; a guard
//   (-14, 0, -12) who hears the shout, runs to his alarm box, chases and shoots; a farmer (-6, 0, -8.5) who flees
//   to the farthest flee point; further on a worker walking his round (-12..-17, 0, -18..-21) with activities
//   (guarding, hoeing, shooting a chicken, throwing a rock, calling out) and a crow circling above him;
// - north-west: a sentry (-10, 0, 12) whose round the camp gate's level script (-3, 0, 3) changes, so that he
//   finds a body; a friendly talker (-2, 0, 4), placed there by the level's friendly set, with a conversation
//   tree (lines, a map, choices);
// - far off (optimised away): labourers under an enemy spawner and a hermit; the siren, alarm spawn points, and the
//   PA's tree on CentralSystems, switched on by a level script at the level's start.
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Samples;
using UnityEngine;

public static partial class World
{
    static partial void Enemies(Transform player, GameObject gameController)
    {
        EnemyWorld.Build();
    }

    static class EnemyWorld
    {
        static int s_nextID;
        static Transform s_prefabs;
        static GameObject s_hoe, s_shout;
        static Rigidbody s_rock;
        static GunInHand s_pistol;

        public static void Build()
        {
            s_nextID = 2000;
            s_prefabs = new GameObject("EnemyPrefabs").transform;
            s_prefabs.gameObject.SetActive(false);
            s_pistol = Gun("EnemyPistol");
            s_hoe = Child("Hoe", s_prefabs, Vector3.zero);
            s_rock = Child("Rock", s_prefabs, Vector3.zero).AddComponent<Rigidbody>();
            s_rock.gameObject.AddComponent<SphereCollider>().radius = 0.1f;
            // The watchman's shout: a sound event the others hear within its sphere.
            s_shout = Child("Shout", s_prefabs, Vector3.zero);
            s_shout.tag = "SoundEvent";
            SphereCollider heard = s_shout.AddComponent<SphereCollider>();
            heard.isTrigger = true;
            heard.radius = 4f;
            s_shout.AddComponent<SoundEvent>();

            Camp();
            Worker();
            Sentry();
            Talker();
            Outskirts();
            PA();
        }

        // The watchman, the guard with his alarm box and siren, the farmer and his flee points, the alarm spawns.
        static void Camp()
        {
            World.Enemy("Watchman", new Vector3(-7.5f, 0f, -7.5f), WatchmanTree(), e =>
            {
                Face(e, 45f);
                Voice(e, "Watchman");
                Sight(e, 8f);
                BTEnemySight sight = e.GetComponent<BTEnemySight>();
                sight.m_enemySeenSoundObject = s_shout;
                sight.m_doReactToChaos = true;
            });

            World.Enemy("Guard", new Vector3(-14f, 0f, -12f), GuardTree(), e =>
            {
                Face(e, 45f);
                Voice(e, "Guard");
                Sight(e, 6f);
                e.GetComponent<BTEnemyCore>().m_weaponPrefab = s_pistol.gameObject;
            });
            Alarm("CampAlarmBox", new Vector3(-16f, 0f, -9f));
            GameObject siren = Child("Siren", null, new Vector3(-17f, 0f, -11f));
            siren.tag = "Siren";
            siren.AddComponent<AudioSource>().clip = AudioClip.Create("Siren", 4f);
            siren.GetComponent<AudioSource>().loop = true;
            siren.AddComponent<AudioSource>();
            Child("AlarmSpawnWest", null, new Vector3(-23f, 0f, -6f)).tag = "AlarmSpawn";
            Child("AlarmSpawnNorth", null, new Vector3(-20f, 0f, 14f)).tag = "AlarmSpawn";

            FleePointSet flee = Child("FarmerFleePoints", null, new Vector3(-6f, 0f, -10f)).AddComponent<FleePointSet>();
            flee.m_fleePoints = new Transform[] {
                Child("FleePointWest", flee.transform, Vector3.zero).AddComponent<FleePoint>().transform,
                Child("FleePointSouth", flee.transform, Vector3.zero).AddComponent<FleePoint>().transform };
            flee.m_fleePoints[0].position = new Vector3(-16f, 0f, -16f);
            flee.m_fleePoints[1].position = new Vector3(-2f, 0f, -16f);
            World.Enemy("Farmer", new Vector3(-6f, 0f, -8.5f), FarmerTree(), e =>
            {
                Face(e, 0f);
                Voice(e, "Farmer");
                Sight(e, 8f);
                e.AddComponent<BTEnemyAnimHelper>();
                e.GetComponent<BTEnemyAnimation>().m_hammeringSounds = new AudioClip[] { AudioClip.Create("Hammer knock", 0.3f) };
                e.GetComponent<BTEnemyCore>().m_fleePointSet = flee;
            });
            GameObject prefab = World.Enemy("AlarmGuard", Vector3.zero, GuardTree(), e =>
            {
                e.transform.SetParent(s_prefabs, false);
                Voice(e, "AlarmGuard");
                Sight(e, 8f);
                e.GetComponent<BTEnemyCore>().m_weaponPrefab = s_pistol.gameObject;
            });
            GameObject.FindGameObjectWithTag(Tags.centralSystems).GetComponent<AlarmSystem>().m_spawnedEnemyPrefab = prefab;
        }

        // The worker walks his round: guard, hoe, shoot the chicken, throw a rock, call out; a crow circles above.
        static void Worker()
        {
            GameObject chicken = Child("Chicken", null, new Vector3(-20f, 0f, -21f));
            chicken.tag = "Animal";
            CapsuleCollider body = chicken.AddComponent<CapsuleCollider>();
            body.center = new Vector3(0f, 0.3f, 0f);
            body.height = 0.6f;
            body.radius = 0.2f;
            chicken.AddComponent<Animator>();
            chicken.AddComponent<Animal>();

            WaypointSet guard = Waypoint("WorkerGuard", new Vector3(-14f, 0f, -18f), 180f, eAIActivity.Guard, 1f);
            guard.m_faceActivityTarget = eAIFacing.WaypointOrientation;
            WaypointSet hoe = Waypoint("WorkerHoe", new Vector3(-17f, 0f, -18f), 0f, eAIActivity.Hoe, 1f);
            WaypointSet shoot = Waypoint("WorkerShoot", new Vector3(-17f, 0f, -21f), -90f, eAIActivity.Shoot, 1f);
            shoot.m_activityTarget = chicken;
            shoot.m_alwaysDamageTarget = true;
            shoot.m_shootUntilTargetDead = true;
            shoot.m_faceActivityTarget = eAIFacing.ActivityTarget;
            WaypointSet toss = Waypoint("WorkerToss", new Vector3(-14f, 0f, -21f), -90f, eAIActivity.RockThrow, 1f);
            toss.m_faceActivityTarget = eAIFacing.WaypointOrientation;
            WaypointSet call = Waypoint("WorkerCall", new Vector3(-12.5f, 0f, -19.5f), 180f, eAIActivity.ConversationAttractTalk, 1f);
            call.m_conversationDialog = new AudioClip[] { AudioClip.Create("Fresh water at the well!", 1f), AudioClip.Create("Come and help with the harvest!", 1f) };
            call.m_conversationLineDelayMin = 0.2f;
            call.m_conversationLineDelayMax = 0.4f;
            Route(guard, hoe, shoot, toss, call, guard);

            World.Enemy("Worker", new Vector3(-14f, 0f, -16.5f), WorkerTree(), e =>
            {
                Voice(e, "Worker");
                Sight(e, 1f);
                BTEnemyCore core = e.GetComponent<BTEnemyCore>();
                core.m_waypoint = new Transform[] { guard.transform };
                core.m_weaponPrefab = s_pistol.gameObject;
                core.m_weaponAttachJoint = HumanBodyBones.RightHand;
                // Three looks: one is kept at random, the others go.
                CharacterModelSwapper swapper = e.GetComponent<CharacterModelSwapper>();
                List<GameObject> models = new List<GameObject>(swapper.m_meshList);
                List<EmotesSet> emotes = new List<EmotesSet>(swapper.m_emotesSetList);
                for (int i = 1; i < 3; i++)
                {
                    GameObject model = UnityEngine.Object.Instantiate(models[0], Vector3.zero, Quaternion.identity);
                    model.name = "Model" + i;
                    model.transform.SetParent(e.transform, false);
                    models.Add(model);
                    emotes.Add(model.GetComponent<EmotesSet>());
                }
                swapper.m_meshList = models.ToArray();
                swapper.m_emotesSetList = emotes.ToArray();
            });

            WaypointSet b1 = Waypoint("CrowA", new Vector3(-15f, 5f, -17f), 0f, eAIActivity.None, 0f);
            WaypointSet b2 = Waypoint("CrowB", new Vector3(-18f, 5f, -21f), 0f, eAIActivity.None, 0f);
            WaypointSet b3 = Waypoint("CrowC", new Vector3(-12f, 5f, -21f), 0f, eAIActivity.None, 0f);
            Route(b1, b2, b3, b1);
            GameObject crow = new GameObject("Crow");
            crow.SetActive(false);
            crow.transform.position = new Vector3(-13f, 5f, -15f);
            crow.AddComponent<Animator>();
            FlyingAnimal flying = crow.AddComponent<FlyingAnimal>();
            flying.m_myFirstWaypoint = b1;
            flying.m_flightSpeed = 3f;
            flying.m_turnMaxSpeed = 3f;
            flying.m_turnAcceleration = 3f;
            flying.m_closeEnoughToWaypoint = 0.8f;
            crow.SetActive(true);
        }

        // The sentry at his post, a body behind him, his alarm box; the camp gate's level script sends him round.
        static void Sentry()
        {
            GameObject corpse = World.Enemy("DeadGuard", new Vector3(-10f, 0f, 19f), new Sequence(new IsEnemyAlert(), new BTPatrol()), e =>
            {
                Idle(e, "DeadGuard");
                e.GetComponent<BTEnemyCore>().m_health = 0f;
            });
            WaypointSet look = Waypoint("SentryLook", new Vector3(-10f, 0f, 15f), 0f, eAIActivity.Guard, -1f);
            look.m_activityTarget = corpse;
            look.m_faceActivityTarget = eAIFacing.ActivityTarget;
            GameObject sentry = World.Enemy("Sentry", new Vector3(-10f, 0f, 12f), GuardTree(), e =>
            {
                Face(e, 90f);
                Voice(e, "Sentry");
                Sight(e, 6f);
                e.GetComponent<BTEnemyCore>().m_weaponPrefab = s_pistol.gameObject;
            });
            Alarm("SentryAlarmBox", new Vector3(-13f, 0f, 14f));

            WaypointChanger round = Child("SentryRound", null, new Vector3(-10f, 0f, 13f)).AddComponent<WaypointChanger>();
            round.gameObject.tag = "WayPoint";
            round.m_myEnemyCore = new BTEnemyCore[] { sentry.GetComponent<BTEnemyCore>() };
            round.m_newWaypoint = look;
            LevelScript gate = Script("CampGate", new Vector3(-3f, 0f, 3f));
            BoxCollider volume = gate.gameObject.AddComponent<BoxCollider>();
            volume.isTrigger = true;
            volume.center = new Vector3(0f, 1f, 0f);
            volume.size = new Vector3(1f, 2f, 1.5f);
            gate.m_eventToTrigger = new WaypointChanger[] { round };
        }

        // The talker: friendly, placed by the level's friendly set at its goal location, which holds the map of its
        // quarter; he talks (lines, that map, choices). Who follows the player is Alex (WorldStory.cs).
        static void Talker()
        {
            MapPickup map = Item<MapPickup>("QuarterMap", eInventoryName.FreedomTownMapAlexArea);
            map.m_mapSprite = Placeholders.Blank<Sprite>("QuarterMap");
            map.m_sprite = map.m_mapSprite;
            map.m_highlightQuadrant = eMapQuadrants.UpperLeft;
            LevelSpawnLocationSet friendly = Child("TalkerSet", null, new Vector3(-2f, 0f, 4f)).AddComponent<LevelSpawnLocationSet>();
            EntitySpawnLocation place = Child("TalkerPlace", friendly.transform, Vector3.zero).AddComponent<EntitySpawnLocation>();
            place.tag = Tags.levelSpawnSet;
            Face(place.gameObject, 180f);
            place.m_setQuadrantMap = map;

            GameObject talker = World.Enemy("Talker", new Vector3(-2f, 0f, 5f), TalkerTree(), e =>
            {
                Voice(e, "Talker");
                Sight(e, 2f);
                BTEnemySight sight = e.GetComponent<BTEnemySight>();
                sight.m_seePlayerAsEnemy = false;
                sight.m_doInvestigation = false;
                BehaviorTree conversation = e.AddComponent<BehaviorTree>();
                conversation.SetRoot(ConversationTree());
                BTVoiceManager voice = e.AddComponent<BTVoiceManager>();
                voice.m_canBeTalkedTo = true;
                voice.m_npcName = "Theresa";
                voice.m_npcNameEnum = NPCName.Theresa;
                voice.m_myHeadSprite = Placeholders.Blank<Sprite>("TheresaHead");
                voice.m_conversationBT = conversation;
                voice.m_distanceToStopTalking = 2f;
            });
            friendly.m_myGoalNPC = talker.GetComponent<BTEnemyCore>();
            friendly.m_goalObjectLocation = new Transform[] { place.transform };
            LevelSpawnController spawner = GameObject.FindGameObjectWithTag(Tags.levelSpawnController).GetComponent<LevelSpawnController>();
            spawner.m_friendlyNPCSets = new LevelSpawnLocationSet[] { friendly };
            spawner.m_minFriendlySpawns = 1;
            spawner.m_maxFriendlySpawns = 1;
        }

        // Far off, too far to run (optimised away): labourers kept or removed by an enemy spawner at the level's
        // start, and a hermit.
        static void Outskirts()
        {
            EnemySpawnController spawner = Child("LabourSpawner", null, new Vector3(-70f, 0f, -18f)).AddComponent<EnemySpawnController>();
            spawner.tag = "Spawner";
            spawner.m_enemyCountToSpawnMin = 1;
            spawner.m_enemyCountToSpawnMax = 1;
            EnemySpawnController night = Child("NightShiftSpawner", null, new Vector3(-70f, 0f, -22f)).AddComponent<EnemySpawnController>();
            night.tag = "Spawner";
            night.m_activeOnMedium = false;
            Transform[] labourers = new Transform[2];
            for (int i = 0; i < labourers.Length; i++)
                labourers[i] = World.Enemy("Labourer" + i, new Vector3(-70f - 2f * i, 0f, -18f), new BTAIActivity { m_paramAIActivity = eAIActivity.Pray }, e => Idle(e, "Labourer")).transform;
            spawner.m_enemyList = labourers;
            night.m_enemyList = new Transform[] { World.Enemy("NightShift", new Vector3(-70f, 0f, -22f), new BTAIActivity { m_paramAIActivity = eAIActivity.WorkTired }, e => Idle(e, "NightShift")).transform };

            World.Enemy("Hermit", new Vector3(-70f, 0f, -10f), new Selector(Seq(AbortType.LowerPriority, new IsDoingAIActivity(), new BTAIActivity()), new BTPatrol()), e => Idle(e, "Hermit"));
        }

        // The PA: its tree on CentralSystems' voice manager, special lines, and the level script that turns it on.
        static void PA()
        {
            GameObject central = GameObject.FindGameObjectWithTag(Tags.centralSystems);
            BehaviorTree tree = central.AddComponent<BehaviorTree>();
            tree.SetRoot(new Selector(
                Seq(AbortType.Both, new PAVIsAlarmOn(),
                    new BTPAVDisplayText { m_textToDisplay = "ALERT - INTRUDER IN THE CAMP", m_doDefaultDuration = false, m_behaviorDurationTime = 2f },
                    new BTPAVBasicPlayer { m_coreDialog = Clips("All guards, an intruder is loose in the camp.", "Stay in your homes until the all clear."), m_delayBtwnCoreDlgMin = 1f, m_delayBtwnCoreDlgMax = 1.5f, m_dontPausePADialog = true }),
                new BTPAVAddLinesToGlobalDialog { m_runOnceOnly = true, m_coreDialog = Clips("The harvest feeds us all.", "Prayer meeting at sundown.") },
                new BTPAVBasicPlayer { m_useGlobalDialogLines = true, m_clearPreviousDialogLines = false, m_includeSpecialDialogLines = true, m_delayBeforeFirstDialog = true, m_delayBtwnCoreDlgMin = 4f, m_delayBtwnCoreDlgMax = 4f }));
            SpecialDialogSet special = central.AddComponent<SpecialDialogSet>();
            special.m_linesFallback = Clips("A special word from the preachers.");
            BTVoiceManager voice = central.GetComponent<BTVoiceManager>();
            voice.m_conversationBT = tree;
            voice.m_startDisabled = true;
            voice.m_staticBurstClip = AudioClip.Create("Static burst", 0.5f);
            voice.m_doSpecialDialog = true;
            voice.specialDialogSets = new SpecialDialogSet[] { special };
            voice.m_delayFirstSpecialDialogMinutesMin = 0.05f;
            voice.m_delayFirstSpecialDialogMinutesMax = 0.05f;
            LevelScript on = Script("PAOn", Vector3.zero);
            on.m_triggerAtLevelStart = true;
            on.m_changePASystem = EChangeEntity.TurnOn;
        }

        // The watchman: stick-up, alerted, investigating (the IsEnemyAlert + BTStandInvestigate), cowering in
        // chaos, else guarding and looking about.
        static Task WatchmanTree()
        {
            return new Selector(
                Seq(AbortType.Both, new IsEnemyAlert(), new IsPlayerIAimingAtMe(), new BTAIActivity { m_paramAIActivity = eAIActivity.HandsUp, m_facePlayer = true, m_setArmsUpState = true }),
                Seq(AbortType.Both, new IsEnemyAlert(), new IsPlayerInSight(), new BTAIActivity { m_paramAIActivity = eAIActivity.Alerted, m_facePlayer = true, m_emoteToPlayToStart = eEmoteType.PlayerSeen }),
                Seq(AbortType.Both, new IsEnemyAlert(), new IsInvestigating(), new BTStandInvestigate { m_emoteToPlayToStart = eEmoteType.Investigate, m_emoteChaseWaitEnd = eEmoteType.InvestigateEnd }),
                Seq(AbortType.Both, new IsReactingToChaos(), new BTAIActivity { m_paramAIActivity = eAIActivity.CoweringFromChaos }),
                new BTAIActivity { m_paramAIActivity = eAIActivity.Guard, m_doLookAround = true });
        }

        // A guard: shoots a shootable player, raises the alarm over a body or what he investigates and chases it,
        // else does his activities and patrols.
        static Task GuardTree()
        {
            return new Selector(
                Seq(AbortType.LowerPriority, new IsEnemyAlert(), new IsPlayerShootable(), new HasNoGun { m_invert = true }, new BTShoot()),
                Seq(AbortType.LowerPriority, new IsDeadBodyInSight { m_onlyIfKilledByPlayer = false }, new BTSetOffAlarm(), new BTChase { m_chaseDeadBody = true, m_chaseWaitAtLastSeenTime = 1f }),
                Seq(AbortType.LowerPriority, new IsEnemyAlert(), new IsInvestigating(), new BTSetOffAlarm(), new BTChase { m_emoteToPlayToStart = eEmoteType.AngryShouting }),
                Seq(AbortType.LowerPriority, new IsDoingAIActivity(), new BTAIActivity()),
                new BTPatrol());
        }

        // The farmer: captive, forced to flee, fleeing the player he sees (he has no gun), else hammering.
        static Task FarmerTree()
        {
            return new Selector(
                Seq(AbortType.LowerPriority, new IsCaptured(), new BTAIActivity { m_paramAIActivity = eAIActivity.Upset }),
                Seq(AbortType.LowerPriority, new DoForcedFlee(), new BTFlee()),
                Seq(AbortType.LowerPriority, new IsPlayerInSight(), new HasNoGun(), new BTFlee { m_emoteToPlayToStart = eEmoteType.PlayerSeen }),
                new BTAIActivity { m_paramAIActivity = eAIActivity.Hammering });
        }

        // The worker: the waypoint's shooting, the waypoint's other activities, else walking the round.
        static Task WorkerTree()
        {
            return new Selector(
                Seq(AbortType.LowerPriority, new IsDoingActivityShoot(), new BTShoot { m_useWaypointTarget = true }),
                Seq(AbortType.LowerPriority, new IsDoingAIActivity(), new BTAIActivity()),
                new BTPatrol { m_patrolSpeed = 4f });
        }

        // The talker's own tree: the activity a talk gives him, else his place.
        static Task TalkerTree()
        {
            return new Selector(
                Seq(AbortType.LowerPriority, new IsDoingAIActivity(), new BTAIActivity()),
                new BTPatrol());
        }

        // The talker's conversation: refused to a murderer; the first talk (lines, a map, an objective, a game event)
        // that he ends himself; a line when talked to again; ended for one who holds (or once held) him up; else the
        // choices.
        static Task ConversationTree()
        {
            BTVConvChoice choices = new BTVConvChoice
            {
                m_bankAChoice = eConvChoice.AskAboutGuards,
                m_bankADialog = Clips("The guards change at dawn."),
                m_bankBChoice = eConvChoice.AskAboutLeaving,
                m_chooseBForever = true,
                m_bankBDialog = Clips("Nobody leaves without the preachers' blessing."),
            };
            return new Selector(
                Seq(AbortType.LowerPriority, new IsInConversation(), new IsPlayerMorality { m_isPlayerBigtimeMurderer = true }, new BTVStopTalking()),
                Seq(AbortType.LowerPriority, new IsInConversation(), new BTVIsConversationState { m_checkConversationState = eConversationState.FirstTime },
                    new IsPreacherMorality(), new IsSpecialGameEventStatus(), new IsSpecialNPCStatus(),
                    new BTPAVBasicPlayer { m_playOnPA = false, m_startDialog = Clips("Keep your voice down, stranger."), m_coreDialog = Clips("I can show you where she is."), m_endWhenAllDialogPlayed = true, m_delayBtwnCoreDlgMin = 0.2f, m_delayBtwnCoreDlgMax = 0.2f },
                    new BTHandleMapMarkup { m_heresAMapLine = Clips("Here, take this map.")[0], m_alexGeneralLocationLine = Clips("She is somewhere in the fields.")[0], m_alexSpecificLocationLine = Clips("She is in the barn.")[0] },
                    new BTSetObjectiveState { m_secondaryObjToSet = eSubObjectives.KeeAnneObjective, m_newState = eSetObjectiveState.Completed },
                    new BTSetGameEvent { m_keeAnneSpecialEnding = eLogicState.True },
                    new BTVStopTalking()),
                Seq(AbortType.LowerPriority, new IsInConversation(), new BTVIsConversationState { m_checkConversationState = eConversationState.TalkAgain },
                    new BTPAVBasicPlayer { m_playOnPA = false, m_coreDialog = Clips("What else do you want to know?"), m_playOneLineOnly = true, m_delayBtwnCoreDlgMin = 0.2f, m_delayBtwnCoreDlgMax = 0.2f }),
                Seq(AbortType.LowerPriority, new IsInConversation(), new Selector(new BTVIsInStickUp(), new BTVPlayerStuckMeUp()), new BTVStopTalking()),
                new Sequence(new IsInConversation(), choices));
        }

        internal static Sequence Seq(AbortType abort, params Task[] children)
        {
            Sequence sequence = new Sequence(children);
            sequence.abortType = abort;
            return sequence;
        }

        // The controller's states that carry behaviours, curves or events: guarding, hoeing, throwing, hammering,
        // shooting (the "Shot" curve fires once a second).
        static void Controller(GameObject enemy)
        {
            Animator animator = enemy.GetComponent<Animator>();
            animator.AddBoolState("Guarding", "BaseLayer.Guarding");
            animator.AddStateBehaviour("BaseLayer.Guarding", new IntermittentIdle { m_numberOfIntermittentAnims = 2, m_minDelayIntermittentAnim = 0.5f, m_maxDelayIntermittentAnim = 1f, m_emoteToPlay = eEmoteType.Praying });
            animator.AddBoolState("Hoeing", "BaseLayer.Hoeing");
            animator.AddStateBehaviour("BaseLayer.Hoeing", new Hoeing { m_propToUsePrefab = s_hoe, m_boneToAttachTo = HumanBodyBones.RightHand });
            animator.AddStateBehaviour("BaseLayer.Hoeing", new AnimationRandomizeSpeed { minSpeed = 0.8f, maxSpeed = 1.2f });
            animator.AddBoolState("Toss", "BaseLayer.Toss");
            animator.AddStateBehaviour("BaseLayer.Toss", new ThrowObject { m_thrownObject = s_rock, m_thrownObjectVelocity = 4f, m_boneToAttachTo = HumanBodyBones.RightHand, m_throwTime = 0.3f });
            animator.AddBoolState("Hammering", "BaseLayer.Hammering");
            animator.AddStateEvent("BaseLayer.Hammering", 0.5f, "HammerSound", "");
            animator.AddBoolState("PlayerInShootingRangePistol", "BaseLayer.PistolShoot");
            animator.AddStateCurve("BaseLayer.PistolShoot", "Shot", t => t < 0.2f ? 1f : 0f);
        }

        // The enemy's voice (emote clips on each look) and the controller of its animator.
        static void Voice(GameObject enemy, string who)
        {
            Controller(enemy);
            foreach (EmotesSet set in enemy.GetComponentsInChildren<EmotesSet>(true))
            {
                set.m_playerSeenClips = Clips(who + ": There you are!");
                set.m_investigateClips = Clips(who + ": What was that?");
                set.m_investigateEndClips = Clips(who + ": Must have been nothing.");
                set.m_angryShoutingClips = Clips(who + ": Stop right there!");
                set.m_prayingClips = Clips(who + ": Lord, keep us.");
                set.m_conversationClips = Clips(who + ": Good day.");
                set.m_tookDamageSounds = Clips(who + ": Argh!");
            }
        }

        // An enemy that watches nothing: its sight sphere only as large as its body.
        static void Idle(GameObject enemy, string who)
        {
            Voice(enemy, who);
            Sight(enemy, 0.5f);
        }

        // The sight sphere only as far as the enemy needs to see or hear (the detection range is 7 m).
        static void Sight(GameObject enemy, float radius)
        {
            enemy.GetComponent<SphereCollider>().radius = radius;
        }

        // Voice lines half a second long; the subtitle shows the line (the term reads as itself).
        internal static AudioClip[] Clips(params string[] lines)
        {
            return Array.ConvertAll(lines, line => AudioClip.Create(line, 0.5f));
        }

        static void Face(GameObject go, float yaw)
        {
            go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        }

        static WaypointSet Waypoint(string name, Vector3 position, float yaw, eAIActivity activity, float delay)
        {
            GameObject go = Child(name, null, position);
            go.tag = "WayPoint";
            Face(go, yaw);
            go.AddComponent<UniqueSaveID>().m_uniqueID = s_nextID++;
            WaypointSet waypoint = go.AddComponent<WaypointSet>();
            waypoint.m_waypointActivity = activity;
            waypoint.m_waypointDelay = delay;
            return waypoint;
        }

        static void Route(params WaypointSet[] waypoints)
        {
            for (int i = 0; i + 1 < waypoints.Length; i++) waypoints[i].m_nextWaypoints = new Transform[] { waypoints[i + 1].transform };
        }

        // An alarm box the guards run to: a solid box, a trigger sphere that tells enemies and the player it is
        // near, a light that shows its state.
        static AlarmBox Alarm(string name, Vector3 position)
        {
            GameObject go = Child(name, null, position);
            go.tag = "UsableObject";
            go.AddComponent<UniqueSaveID>().m_uniqueID = s_nextID++;
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.5f, 0f);
            box.size = new Vector3(0.6f, 1f, 0.3f);
            SphereCollider near = go.AddComponent<SphereCollider>();
            near.isTrigger = true;
            near.radius = 2.2f;
            go.AddComponent<MeshRenderer>();
            go.AddComponent<AudioSource>().clip = AudioClip.Create(name + "Sound", 1f);
            AlarmBox alarm = go.AddComponent<AlarmBox>();
            alarm.m_lightMesh = Child("Light", go.transform, new Vector3(0f, 1.5f, 0f)).AddComponent<MeshRenderer>();
            alarm.m_lightMesh.gameObject.AddComponent<ItemGlow>();
            alarm.m_lightFunctionalColor = Color.green;
            alarm.m_lightAlarmSetOffColor = Color.red;
            alarm.m_lightDestroyedColor = Color.gray;
            alarm.m_lightAlarmSuspendedColor = Color.yellow;
            return alarm;
        }

        // An enemy's pistol: the muzzle line with its flash light, and the shot sound.
        static GunInHand Gun(string name)
        {
            GameObject go = Child(name, s_prefabs, Vector3.zero);
            go.AddComponent<AudioSource>().clip = AudioClip.Create("Pistol shot", 0.3f);
            GameObject muzzle = Child("Muzzle", go.transform, new Vector3(0f, 0f, 0.3f));
            muzzle.AddComponent<LineRenderer>();
            muzzle.AddComponent<Light>();
            GunInHand gun = go.AddComponent<GunInHand>();
            gun.m_gunType = eGunType.Pistol;
            gun.m_shotRandomAngle = 1f;
            gun.m_gunDamage = 10f;
            return gun;
        }

        static LevelScript Script(string name, Vector3 position)
        {
            GameObject go = Child(name, null, position);
            go.tag = Tags.levelScript;
            return go.AddComponent<LevelScript>();
        }
    }
}
