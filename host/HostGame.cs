// The start of the game outside the engine: what the engine and the project settings did when the game was launched.
using System.IO;
using InControl;
using UnityEngine;

public static class HostGame
{
    /// <summary>Sets the engine up as the project did, loads the loader scene and steps frames until it has
    /// loaded the main scene (scene 1) and that scene has run its first frame; or, given the achievements test
    /// screen's name (AchievementTest), builds that scene instead of the loader.</summary>
    public static void Start(string dataPath, string scene = null)
    {
        Engine.Reset();
        // Script execution order in the project settings: the level spawn controller wakes first.
        Engine.ExecutionOrder[typeof(LevelSpawnController)] = -1000;
        // The UI input adapter takes its frame after the UI controller, so that a cancel that leaves a screen for
        // one that ShowUI opens behind the in-game menu is not taken again by the controller as closing that menu.
        Engine.ExecutionOrder[typeof(WN_UIInputAdapter)] = 1;
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        Engine.RegisterScene(0, "Loader", BuildLoader);
        Engine.RegisterScene(1, "Main", MainScene.Build);
        Engine.RegisterScene(2, "AchievementTest", World.AchievementTestScene);
        Engine.LoadScene(scene == "AchievementTest" ? 2 : 0);
        for (int i = 0; i < 600 && Engine.ActiveSceneIndex == 0 && !Engine.QuitRequested; i++) Engine.Step();
    }

    /// <summary>Scene 0: the loader, with its asset bundle info (no bundles).</summary>
    static void BuildLoader()
    {
        GameObject loader = new GameObject("MainASyncLoader");
        AssetBundleInfo bundles = loader.AddComponent<AssetBundleInfo>();
        bundles.m_useAssetBundles = false;
        MainASyncLoader asyncLoader = loader.AddComponent<MainASyncLoader>();
        asyncLoader.m_assetBundleInfo = bundles;
        asyncLoader.m_IndexOfSceneToLoad = 1;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Step();
    }

    /// <summary>The key is down for one frame, then up for one frame (so that a press right after counts again).</summary>
    public static void Press(KeyCode key)
    {
        Hold(key, 1);
    }

    public static void Hold(KeyCode key, int frames)
    {
        Hold(new[] { key }, frames);
    }

    /// <summary>The keys are held together for the frames (aim and move, say), then released for one frame.</summary>
    public static void Hold(KeyCode[] keys, int frames)
    {
        foreach (KeyCode key in keys) Input.SetKey(key, true);
        Frames(frames);
        foreach (KeyCode key in keys) Input.SetKey(key, false);
        Frames(1);
    }

    /// <summary>A control of the active pad fully pressed for the frames, then released for one frame.</summary>
    public static void Pad(InputControlType control, int frames)
    {
        InputDevice device = InputManager.ActiveDevice;
        device.SetControl(control, 1f);
        Frames(frames);
        device.SetControl(control, 0f);
        Frames(1);
    }
}
