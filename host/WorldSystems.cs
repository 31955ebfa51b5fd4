// The world objects the game's systems and small tools need (time-of-day lights, fonts per language, ceilings,
// the eye-tracking tutorial, ambient sound, debug props), placed near the player's spawn point; and the stand-in
// tools on the PATH.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static partial class World
{
    static partial void Systems(Transform player, GameObject gameController)
    {
        GameObject central = GameObject.FindGameObjectWithTag(Tags.centralSystems);
        GameObject prefabs = new GameObject("SystemsPrefabs");
        prefabs.SetActive(false);

        // Time of day: the sun blends toward the evening light; one directional light per time of day.
        TimeOfDayManager timeOfDay = central.GetComponent<TimeOfDayManager>();
        timeOfDay.m_startingLight = Sun("Sun", null, new Color(1f, 0.95f, 0.85f, 1f), 1f, 50f);
        timeOfDay.m_timeOfDayLights = new Light[] { Sun("EveningLight", prefabs.transform, new Color(1f, 0.5f, 0.2f, 1f), 0.4f, 10f) };
        timeOfDay.m_levelDirectionalLights = new Light[] {
            Sun("DirectionalDay", null, Color.white, 1f, 50f), Sun("DirectionalDusk", null, new Color(1f, 0.6f, 0.3f, 1f), 0.6f, 15f),
            Sun("DirectionalNight", null, new Color(0.3f, 0.35f, 0.6f, 1f), 0.2f, 60f) };

        // Sound: the level's ambient loop, and chickens clucking now and then.
        CentralManager centralManager = central.GetComponent<CentralManager>();
        centralManager.m_ambientAudio.clip = AudioClip.Create("AmbientWind", 30f);
        centralManager.m_ambientAudio.loop = true;
        GameObject chickens = Place("Chickens", player, new Vector3(6f, 0f, 4f));
        chickens.AddComponent<AudioSource>();
        RandomAudioPlayer clucks = chickens.AddComponent<RandomAudioPlayer>();
        clucks.m_soundClips = new AudioClip[] { AudioClip.Create("Cluck1", 1f), AudioClip.Create("Cluck2", 1.5f) };
        clucks.m_disableClips = new AudioClip[] { AudioClip.Create("Squawk", 1f) };

        // Fonts per language for every text of the HUD and the menus.
        FontSet fonts = prefabs.AddComponent<FontSet>();
        fonts.m_fontEnglish = Placeholders.Blank<Font>("FontLatin");
        fonts.m_fontRussian = Placeholders.Blank<Font>("FontCyrillic");
        fonts.m_fontChinese = Placeholders.Blank<Font>("FontChinese");
        fonts.m_fontJapanese = Placeholders.Blank<Font>("FontJapanese");
        FontSizeSet sizes = prefabs.AddComponent<FontSizeSet>();
        sizes.m_fontSizeEnglish = 18;
        sizes.m_fontSizeRussian = 16;
        sizes.m_fontSizeChinese = 20;
        sizes.m_fontSizeJapanese = 20;
        foreach (string tag in new string[] { Tags.HUD, Tags.UISystem })
        {
            GameObject canvas = GameObject.FindGameObjectWithTag(tag);
            FontChanger changer = canvas.GetComponent<FontChanger>();
            changer.m_font1Set = fonts;
            changer.m_font1ChangeObjects = canvas.GetComponentsInChildren<Text>(true);
            changer.m_fontSizeSet1 = sizes;
            changer.m_fontSize1ChangeObjects = changer.m_font1ChangeObjects;
        }

        // A roof over the spawn point: the camera's view of the player hides it. And a shed's roof off to the
        // north-west, which the camera's view passes by: only a gaze at it (eye tracking) hides it.
        Roof("Roof", player, new Vector3(0f, 3.5f, 0f), 8f, prefabs.transform);
        Roof("ShedRoof", player, new Vector3(-5f, 3f, 6f), 4f, prefabs.transform);
        // The eye-tracking tutorial: a few seconds into the level, with eye tracking on, the block on seeing
        // into a building.
        LevelScript tobiiTutorial = Script("TobiiTutorialScript", player.position, false, 6001);
        tobiiTutorial.m_triggerAtLevelStart = true;
        tobiiTutorial.m_triggerDelay = 5f;
        tobiiTutorial.m_tobiiTutorialTextToDisplay = eTobiiTutorialTextBlocks.RevealBuilding;

        // Debug tools: the frame rate on the HUD, the title area scaler, a hoe on a farmer's hand, a body
        // held in its pose, the camera paths (only the first kept) and a node path for the camera.
        GameObject.FindGameObjectWithTag(Tags.HUD).AddComponent<FrameRateDisplay>();
        new GameObject("TitleAreaScaler").AddComponent<TitleAreaScaler>();
        GameObject hoe = new GameObject("Hoe");
        hoe.transform.SetParent(prefabs.transform, false);
        hoe.AddComponent<MeshRenderer>();
        GameObject farmer = Place("Farmer", player, new Vector3(-6f, 0f, 4f));
        Place("Model", farmer.transform, Vector3.zero).AddComponent<Animator>();
        AttachmentTester attachment = farmer.AddComponent<AttachmentTester>();
        attachment.m_propToUsePrefab = hoe;
        attachment.m_boneToAttachTo = HumanBodyBones.RightHand;
        attachment.m_propAttachPositionOffset = new Vector3(0f, 0.1f, 0f);
        GameObject body = Place("CagedBody", player, new Vector3(-6f, 0f, -4f));
        Place("Model", body.transform, Vector3.zero).AddComponent<Animator>();
        body.AddComponent<AnimationProp>().m_whichAnimation = eAnimationProp.DeadCage;
        GameObject paths = new GameObject("CameraPaths");
        CameraFollowPath follow = paths.AddComponent<CameraFollowPath>();
        follow.m_cameraPathAnimator = paths.AddComponent<Animator>();
        follow.m_cameraPathAnimator.enabled = false;
        follow.m_cameraPathObjectsToActivate = new GameObject[] { Place("CameraPath1", paths.transform, Vector3.zero), Place("CameraPath2", paths.transform, Vector3.zero) };
        follow.m_debugKeepSet = 0;
        CameraMovementNode first = Place("CameraNode1", player, new Vector3(0f, 10f, -12f)).AddComponent<CameraMovementNode>();
        first.m_nextNode = Place("CameraNode2", player, new Vector3(10f, 10f, 0f)).AddComponent<CameraMovementNode>();
        first.m_movementSpeed = first.m_nextNode.m_movementSpeed = 0.1f;
        Camera.main.GetComponent<CameraMovement>().m_cameraNodeToFollow = first;
        Place("SuperimposedText", player, new Vector3(0f, 2f, 0f)).AddComponent<SuperimposedTextObject>();

        // The costume the cheat puts on (the first replay set's); every item the world gives is in the prefab
        // references, where the save looks an item up by name and the give-all cheat takes them from.
        CostumePickup costume = Item<CostumePickup>("ClothingGuardRed", eInventoryName.ClothingGuardRed);
        costume.m_costumeType = ECostumeType.better;
        player.GetComponent<PlayerInventory>().m_cheatCostume = costume;
        central.GetComponent<PrefabReferenceManager>().intentoryObjects = new List<InventoryObject>(s_items.Values).ToArray();
    }

    static Light Sun(string name, Transform parent, Color color, float intensity, float pitch)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.rotation = Quaternion.AngleAxis(pitch, Vector3.right);
        Light light = go.AddComponent<Light>();
        light.color = color;
        light.intensity = intensity;
        return light;
    }

    // A ceiling (square, of the side given) that hides while the camera or a gaze hits it, with its fading copy.
    static void Roof(string name, Transform player, Vector3 offset, float side, Transform prefabs)
    {
        GameObject roof = Place(name, player, offset);
        roof.tag = "Ceiling";
        roof.layer = Layer("Ceilings");
        roof.AddComponent<BoxCollider>().size = new Vector3(side, 0.2f, side);
        roof.AddComponent<MeshRenderer>();
        GameObject fader = new GameObject(name + "Fader");
        fader.transform.SetParent(prefabs, false);
        fader.AddComponent<MeshRenderer>();
        roof.AddComponent<CeilingObject>().m_faderCeiling = fader;
    }

    // A new object at the offset from the spawn point (or under the parent, at the offset).
    static GameObject Place(string name, Transform near, Vector3 offset)
    {
        GameObject go = new GameObject(name);
        if (near.GetComponent<PlayerCore>() == null) go.transform.SetParent(near, false);
        else offset += near.position;
        go.transform.localPosition = offset;
        return go;
    }

    static int Layer(string name)
    {
        int mask = LayerMask.GetMask(name);
        int layer = 0;
        while ((mask >>= 1) != 0) layer++;
        return layer;
    }

    /// <summary>Puts the folder of the stand-in `p4` (stubs/p4) first on the PATH, as the developers'
    /// machines had the real client there.</summary>
    public static void PutStandInToolsOnPath()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string tools = Path.Combine(dir.FullName, "stubs", "p4");
            if (!File.Exists(Path.Combine(tools, "p4"))) continue;
            string path = Environment.GetEnvironmentVariable("PATH") ?? "";
            if (!path.StartsWith(tools + Path.PathSeparator)) Environment.SetEnvironmentVariable("PATH", tools + Path.PathSeparator + path);
            return;
        }
    }
}
