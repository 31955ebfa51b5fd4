/*
 * Gathers the run's state from components on the objects tagged GameController, CentralSystems,
 * Player and LevelSpawnController and copies it into private fields, and the getters hand it back
 * unchanged. Call CreateSaveData only while all four tagged objects are in the scene: a missing
 * one makes FindGameObjectWithTag return null, and the next GetComponent throws. BinaryFormatter
 * writes the private fields, so nothing here needs to be public.
 */
using System;
using UnityEngine;

/// <summary>
/// The run's settings at the moment of saving, which SaveLoad.ProcessMetaData puts back before the
/// level is rebuilt.
/// </summary>
[Serializable]
public class SaveMetaData
{
    private int m_seed;
    private float m_time;
    private eDifficultyLevels m_difficulty;
    private bool m_startedInTutorial;
    private eNarrativeScenario m_narrativeScenario;
    private int m_endingsAchievedCount;
    private int m_startingSpawnLocationIndex;
    private int m_lastSpawnSaveId;
    private ePlayerGender m_gender;
    private ePlayerSkinShade m_skinShade;
    /// <summary>
    /// Written inside this object's stream, so on load its types must also pass SaveDataBinder.
    /// </summary>
    private PPObjectManagerSaveData m_ppObjectManagerSaveData;

    /// <summary>
    /// The spawn save id is taken from the caller and not looked up.
    /// </summary>
    public void CreateSaveData(PPObjectManager ppObjectManager, int lastSpawnSaveId)
    {
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        DebugCheats debugCheats = gameController.GetComponent<DebugCheats>();
        PlayerCharSetup playerCharSetup = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCharSetup>();
        LevelSpawnController levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<LevelSpawnController>();

        m_seed = debugCheats.GetStoredRandomSeed();
        m_time = centralSystems.GetComponent<PPClock>().time;
        m_difficulty = centralSystems.GetComponent<DifficultyLevelManager>().mv_currentDifficultyLevel;
        m_startedInTutorial = levelSpawnController.mv_startedGameInTutorial;
        // Only the scenario worked out from the preacher moralities is kept, not the moralities
        // themselves.
        m_narrativeScenario = centralSystems.GetComponent<MoralitySystem>().GetScenarioFromPreacherMoralities();
        m_endingsAchievedCount = gameController.GetComponent<SavedSettings>().m_endingsAchievedCount;
        m_startingSpawnLocationIndex = debugCheats.m_spawnSetUsedLastTime;
        m_lastSpawnSaveId = lastSpawnSaveId;
        m_gender = playerCharSetup.mv_gender;
        m_skinShade = playerCharSetup.mv_skinShade;
        // The object manager builds its own part of the meta data.
        m_ppObjectManagerSaveData = ppObjectManager.CreateSaveMetaData();
    }

    public int GetSeed() { return m_seed; }
    public float GetTime() { return m_time; }
    public eDifficultyLevels GetDifficulty() { return m_difficulty; }
    public bool GetStartedInTutorial() { return m_startedInTutorial; }
    public eNarrativeScenario GetNarrativeScenario() { return m_narrativeScenario; }
    public int GetEndingsAchievedCount() { return m_endingsAchievedCount; }
    public int GetStartingSpawnLocationIndex() { return m_startingSpawnLocationIndex; }
    public int GetLastSpawnSaveId() { return m_lastSpawnSaveId; }
    public ePlayerGender GetGender() { return m_gender; }
    public ePlayerSkinShade GetSkinShade() { return m_skinShade; }
    public PPObjectManagerSaveData GetPPObjectManagerSaveData() { return m_ppObjectManagerSaveData; }
}
