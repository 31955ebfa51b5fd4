// The story's part of scene 1: the Steam manager, the achievements the game counts, the replay sets unlocked
// by endings, props that only stand for one pairing of the preachers' moralities, Alex and the cage he is
// found in, the way out, and level scripts (the first chapter title at level start, the countdown warning).
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Samples;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class World
{
    // In the order of SteamAchievementPlatform's ids, which the index of each entry is.
    static readonly (eAchievementStats stat, int count, NPCName who)[] s_achievements = {
        (eAchievementStats.CharacterMet, 1, NPCName.Alex), (eAchievementStats.CharacterMet, 1, NPCName.Isaac),
        (eAchievementStats.CharacterMet, 1, NPCName.Rebecca), (eAchievementStats.CharacterMet, 1, NPCName.Billie),
        (eAchievementStats.CharacterQuestComplete, 1, NPCName.Billie), (eAchievementStats.CharacterMet, 1, NPCName.Charles),
        (eAchievementStats.CharacterQuestComplete, 1, NPCName.Charles), (eAchievementStats.CharacterMet, 1, NPCName.KeeAnne),
        (eAchievementStats.CharacterQuestComplete, 1, NPCName.KeeAnne), (eAchievementStats.CharacterMet, 1, NPCName.Scooter),
        (eAchievementStats.ScooterFreedFromCage, 1, NPCName.Scooter), (eAchievementStats.CharacterMet, 1, NPCName.Theresa),
        (eAchievementStats.CharacterQuestComplete, 1, NPCName.Theresa), (eAchievementStats.LocationsReached, 1, NPCName.none),
        (eAchievementStats.LocationsReached, 1, NPCName.none), (eAchievementStats.LocationsReached, 1, NPCName.none),
        (eAchievementStats.LocationsReached, 1, NPCName.none), (eAchievementStats.LocationsReached, 1, NPCName.none),
        (eAchievementStats.EnduranceAchievement, 1, NPCName.none), (eAchievementStats.FinishedGameCount, 1, NPCName.none),
        (eAchievementStats.FinishedGameCount, 5, NPCName.none), (eAchievementStats.FinishedAllScenarios, 1, NPCName.none),
        (eAchievementStats.FinishedPacifist, 1, NPCName.none), (eAchievementStats.FinishedNotDetected, 1, NPCName.none),
        (eAchievementStats.FinishedQuick, 1, NPCName.none), (eAchievementStats.FinishedHard, 1, NPCName.none),
        (eAchievementStats.FinishedImpossible, 1, NPCName.none), (eAchievementStats.FinishedNoGuns, 1, NPCName.none),
        (eAchievementStats.GamesStarted, 3, NPCName.none), (eAchievementStats.MapUpgrades, 1, NPCName.none),
        (eAchievementStats.CollectorPinsTotal, 10, NPCName.none), (eAchievementStats.NotesPickedUp, 5, NPCName.none),
        (eAchievementStats.NotesPickedUp, 20, NPCName.none), (eAchievementStats.WoreCostumes, 3, NPCName.none),
        (eAchievementStats.FiredGuns, 3, NPCName.none), (eAchievementStats.Takedowns, 1, NPCName.none),
        (eAchievementStats.Takedowns, 25, NPCName.none), (eAchievementStats.RocksDistraction, 1, NPCName.none),
        (eAchievementStats.RocksDistraction, 25, NPCName.none), (eAchievementStats.SearchInStickUp, 1, NPCName.none),
        (eAchievementStats.SearchInStickUp, 10, NPCName.none), (eAchievementStats.Captured, 1, NPCName.none),
        (eAchievementStats.Captured, 3, NPCName.none), (eAchievementStats.HidBody, 1, NPCName.none),
        (eAchievementStats.HidBody, 10, NPCName.none), (eAchievementStats.AlarmSetOffs, 10, NPCName.none),
        (eAchievementStats.AlarmDestroys, 1, NPCName.none), (eAchievementStats.NPCFreedFromCage, 3, NPCName.none) };

    static partial void Story(Transform player, GameObject gameController)
    {
        // The Steamworks plug-in's manager object, which reports the client set up.
        new GameObject("SteamManager").AddComponent<SteamManager>();

        // The ending songs and the credits music, as long as songs are.
        MusicManager music = gameController.GetComponent<MusicManager>();
        music.m_creditsMusic = AudioClip.Create("CreditsMusic", 240f);
        music.m_endingSongBothDarkPositive = Song(eEndingSongEnum.BothDarkPositive);
        music.m_endingSongBothDarkNegative = Song(eEndingSongEnum.BothDarkNegative);
        music.m_endingSongIDarkRLightPositive = Song(eEndingSongEnum.IsaacDarkRebeccaLightPositive);
        music.m_endingSongIDarkRLightNegative = Song(eEndingSongEnum.IsaacDarkRebeccaLightNegative);
        music.m_endingSongILightRDarkPositive = Song(eEndingSongEnum.IsaacLightRebeccaDarkPositive);
        music.m_endingSongILightRDarkNegative = Song(eEndingSongEnum.IsaacLightRebeccaDarkNegative);
        music.m_endingSongBothLightPositive = Song(eEndingSongEnum.BothLightPositive);
        music.m_endingSongBothLightNegative = Song(eEndingSongEnum.BothLightNegative);

        GameObject central = GameObject.FindGameObjectWithTag(Tags.centralSystems);
        GameObject achievements = new GameObject("Achievements");
        PPAchievement[] list = new PPAchievement[s_achievements.Length];
        for (int i = 0; i < list.Length; i++)
        {
            list[i] = new GameObject("Achievement" + i + "_" + s_achievements[i].stat).AddComponent<PPAchievement>();
            list[i].transform.SetParent(achievements.transform, false);
            list[i].m_statType = s_achievements[i].stat;
            list[i].m_count = s_achievements[i].count;
            list[i].m_characterName = s_achievements[i].who;
            list[i].m_name = list[i].name;
        }
        central.GetComponent<PPAchievementsManager>().m_achievementsList = list;

        // Morality props near the spawn point; the level start destroys those of the other pairings.
        MoralitySystem morality = central.GetComponent<MoralitySystem>();
        morality.m_objectsForDarkMorality = Props("ChurchBannerBothDark", player, 0);
        morality.m_objectsForLightMorality = Props("GardenBothLight", player, 1);
        morality.m_objectsForMixed = Props("SplitCongregationMixed", player, 2);
        morality.m_objectsForIsaacDarkRebeccaLight = Props("IsaacDarkRebeccaLightSign", player, 3);
        morality.m_objectsForIsaacLightRebeccaDark = Props("IsaacLightRebeccaDarkSign", player, 4);
        morality.m_objectsForIsaacDarkMorality = Props("IsaacDarkSermon", player, 5);
        morality.m_objectsForIsaacLightMorality = Props("IsaacLightSermon", player, 6);
        morality.m_objectsForRebeccaDarkMorality = Props("RebeccaDarkSermon", player, 7);
        morality.m_objectsForRebeccaLightMorality = Props("RebeccaLightSermon", player, 8);

        // Replay sets, unlocked one per ending reached; what they add sits under an inactive root as prefabs do.
        GameObject prefabs = new GameObject("StoryPrefabs");
        prefabs.SetActive(false);
        ReplayManager replay = GameObject.FindGameObjectWithTag(Tags.levelSpawnController).GetComponent<ReplayManager>();
        replay.m_replaySets = new ReplaySet[3];
        for (int i = 0; i < replay.m_replaySets.Length; i++)
            replay.m_replaySets[i] = new GameObject("ReplaySet" + i).AddComponent<ReplaySet>();
        replay.m_replaySets[0].m_friendlyCharacterAdded = NPCName.Billie;
        replay.m_replaySets[0].m_friendlyCharacterAddedSprite = Placeholders.Blank<Sprite>("BillieHead");
        replay.m_replaySets[0].m_inventoryObjectsAdded = new InventoryObject[] { Item<CostumePickup>("ClothingGuardRed", eInventoryName.ClothingGuardRed) };
        replay.m_replaySets[1].m_newAlarmEnemy = new GameObject("AlarmEnemyShotgun");
        replay.m_replaySets[1].m_newAlarmEnemy.transform.SetParent(prefabs.transform, false);
        replay.m_replaySets[1].m_newAlarmEnemySprite = Placeholders.Blank<Sprite>("AlarmEnemyShotgun");
        replay.m_replaySets[1].m_newAlarmEnemySpriteColor = Color.white;
        replay.m_replaySets[2].m_friendlyCharacterAdded = NPCName.Charles;
        replay.m_replaySets[2].m_friendlyCharacterAddedSprite = Placeholders.Blank<Sprite>("CharlesHead");

        // Alex, where F7 (warp to Alex) takes the player: his captors' cage, hidden till the player gets there,
        // closes on him then; the player in its reach opens it. The spawn set F8 uses is the way out (the boat),
        // within rescue range of Alex.
        LevelSpawnController spawner = GameObject.FindGameObjectWithTag(Tags.levelSpawnController).GetComponent<LevelSpawnController>();
        Vector3 alexPosition = player.position + new Vector3(-20f, 0f, 0f);
        spawner.m_NPCAlex = Alex(alexPosition);
        GameObject cage = new GameObject("AlexCage");
        cage.SetActive(false);
        cage.transform.position = alexPosition;
        cage.AddComponent<AudioSource>();
        SphereCollider reach = cage.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 2.2f;
        cage.AddComponent<UniqueSaveID>().m_uniqueID = 5001;
        InteractiveCage interactiveCage = cage.AddComponent<InteractiveCage>();
        interactiveCage.m_requireLineOfSight = false;
        interactiveCage.m_capturedAI = spawner.m_NPCAlex;
        interactiveCage.m_lidObject = new GameObject("Lid").transform;
        interactiveCage.m_lidObject.SetParent(cage.transform, false);
        interactiveCage.m_lidObject.gameObject.AddComponent<BoxCollider>();
        LevelScript alexFound = Script("AlexFound", alexPosition, true, 5002);
        alexFound.m_objectsToShow = new GameObject[] { cage };

        GameObject boatSet = new GameObject("BoatSpawnSet");
        boatSet.tag = Tags.levelSpawnSet;
        LevelSpawnLocationSet boat = boatSet.AddComponent<LevelSpawnLocationSet>();
        GameObject boatStart = new GameObject("BoatPlayerStart");
        boatStart.tag = Tags.levelSpawnSet;
        boatStart.transform.SetParent(boatSet.transform, false);
        boatStart.transform.position = alexPosition + new Vector3(0f, 0f, 6f);
        boatStart.AddComponent<EntitySpawnLocation>();
        boat.m_playerSpawnLocation = new Transform[] { boatStart.transform };
        spawner.m_debugSecondarySpawnSet = boat;
        LevelScript exit = Script("ExitByBoat", boatStart.transform.position, true, 5003);
        exit.m_triggerEndingText = true;
        exit.m_triggerMultipleTimes = true;

        // The first chapter title, at level start.
        LevelScript chapterOne = Script("ChapterTitleGameStart", player.position + new Vector3(0f, 0f, -30f), false, 5004);
        chapterOne.m_triggerAtLevelStart = true;
        chapterOne.m_doChapterTitle = true;
        chapterOne.m_chapterTitle = eChapterTitles.GameStart;

        // The PA warns once the countdown to the preachers' last act has begun.
        LevelScript countdown = Script("ApocalypseCountdownWarning", player.position + new Vector3(0f, 0f, -32f), false, 5005);
        countdown.m_triggerOnApocalypseCountdownStart = true;
        countdown.m_textToDisplay = "The PA crackles: Everyone to the church.---There is not much time left.";
        // And what the preachers do when the countdown runs out (MoralitySystem picks it from their moralities).
        string[] lastActs = { "Isaac and Rebecca call everyone to the last service.", "Isaac calls everyone to the last service.",
            "Rebecca sets the church alight.", "Isaac and Rebecca tell everyone to fight until the end." };
        for (int i = 0; i < lastActs.Length; i++)
        {
            LevelScript lastAct = Script("LastAct" + (eApocalypseState)(i + 1), player.position + new Vector3(2f * i, 0f, -34f), false, 5006 + i);
            lastAct.m_triggerOnApocalyseState = (eApocalypseState)(i + 1);
            lastAct.m_textToDisplay = lastActs[i];
        }
    }

    static AudioClip Song(eEndingSongEnum song)
    {
        return AudioClip.Create("EndingSong" + song, 200f);
    }

    static Transform[] Props(string name, Transform player, int slot)
    {
        GameObject prop = new GameObject(name);
        prop.transform.position = player.position + new Vector3(-12f, 0f, 3f * slot);
        return new Transform[] { prop.transform };
    }

    // A level script with its box volume (a trigger the player's body enters).
    static LevelScript Script(string name, Vector3 position, bool volume, int id)
    {
        GameObject go = new GameObject(name);
        go.tag = Tags.levelScript;
        go.transform.position = position;
        go.AddComponent<UniqueSaveID>().m_uniqueID = id;
        if (volume)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4f, 3f, 4f);
        }
        return go.AddComponent<LevelScript>();
    }

    // Alex as the story needs him: the enemy core that reports his state; friendly, and the one the player can ask
    // to follow: talked to, he offers to, and then follows.
    static BTEnemyCore Alex(Vector3 position)
    {
        GameObject alex = Enemy("Alex", position, new Selector(EnemyWorld.Seq(AbortType.LowerPriority, new IsFollowing(), new BTFollow()), new BTPatrol()), e =>
        {
            e.GetComponent<BTEnemyCore>().m_speicalNPCType = eSpecialNPCType.Alex;
            e.GetComponent<SphereCollider>().radius = 2f;
            BTEnemySight sight = e.GetComponent<BTEnemySight>();
            sight.m_seePlayerAsEnemy = false;
            sight.m_doInvestigation = false;
            BehaviorTree conversation = e.AddComponent<BehaviorTree>();
            conversation.SetRoot(new Sequence(new IsInConversation(),
                new BTPAVBasicPlayer { m_playOnPA = false, m_coreDialog = EnemyWorld.Clips("You came for me!"), m_endWhenAllDialogPlayed = true, m_delayBtwnCoreDlgMin = 0.2f, m_delayBtwnCoreDlgMax = 0.2f },
                new BTVChangeAIState { m_enableFollowOption = true }, new BTVStopTalking()));
            FollowDialogSet follow = e.AddComponent<FollowDialogSet>();
            follow.m_startFollowClips = EnemyWorld.Clips("Lead the way.");
            follow.m_pauseFollowClips = EnemyWorld.Clips("I will wait here.");
            follow.m_whileFollowingClips = EnemyWorld.Clips("Keep your head down.");
            follow.m_whileFollowingApocalypseClips = EnemyWorld.Clips("Run!");
            BTVoiceManager voice = e.AddComponent<BTVoiceManager>();
            voice.m_canBeTalkedTo = true;
            voice.m_npcNameEnum = NPCName.Alex;
            voice.m_conversationBT = conversation;
            voice.m_followDialog = follow;
        });
        return alex.GetComponent<BTEnemyCore>();
    }

    /// <summary>The achievements test screen, a scene of its own (no path of the game loads it; the host's
    /// `--scene AchievementTest` plays it): a row of buttons, each awarding one achievement id through the Steam
    /// platform, and the texts it reports on. The screen is the UI system the buttons look up (it has no UI
    /// controller, so a selection plays no sound).</summary>
    public static void AchievementTestScene()
    {
        new GameObject("SteamManager").AddComponent<SteamManager>();
        GameObject system = new GameObject("EventSystem");
        EventSystem events = system.AddComponent<EventSystem>();
        GameObject screen = new GameObject("AchievementTest");
        screen.tag = Tags.UISystem;
        screen.AddComponent<RectTransform>();
        screen.AddComponent<Canvas>();
        AchievementTest test = screen.AddComponent<AchievementTest>();
        test.m_eventSystem = events;
        test.m_inputModule = system.AddComponent<InControlInputModule>();
        test.m_loginState = TestText("LoginState", screen, 0);
        test.m_txtSelectedObject = TestText("SelectedObject", screen, 1);
        test.m_txtSubmitPressed = TestText("SubmitPressed", screen, 2);
        test.m_txtControllerConnected = TestText("ControllerConnected", screen, 3);
        int[] ids = { 0, 19, 35 };
        for (int i = 0; i < ids.Length; i++)
        {
            int id = ids[i];
            Button button = TestText("btnAward" + id, screen, 5 + i).gameObject.AddComponent<Button>();
            button.GetComponent<Text>().text = "Award " + id;
            button.gameObject.AddComponent<WN_Button>().m_OnSubmit.AddListener(() => test.AwardSelectedAchievement(id));
            if (i == 0) test.m_initialSelectedButton = button;
        }
    }

    static Text TestText(string name, GameObject screen, int row)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(screen.transform, false);
        go.transform.localPosition = new Vector3(0f, -60f * row, 0f);
        return go.AddComponent<Text>();
    }
}
