using System;
using UnityEngine;


/// <summary>
/// Holds the active difficulty level, answers which aids it enables, and saves and restores it. The
/// level is also mirrored into DebugCheats so that it carries over.
/// </summary>
public class DifficultyLevelManager : MonoBehaviour, ISaveDataContainer
{
    [HideInInspector]
	public eDifficultyLevels mv_currentDifficultyLevel;

    private DebugCheats m_debugCheats;
    public eDifficultyLevels m_defaultDifficultyLevel = eDifficultyLevels.Medium;

	// The detection values are multipliers applied to the enemy detection values.
	public float m_detectionTimeMultEasy = 1.0F;
	public float m_detectionTimeMultMedium = 1.0F;
	public float m_detectionTimeMultHard = 1.0F;
	public float m_detectionTimeMultImpossible = 1.0F;

	public float m_sightConefadeSpeedModifierEasy = 20.0F;

	void Start() 
    {
		// The default is applied first so that each later branch only needs to override it.
		mv_currentDifficultyLevel = m_defaultDifficultyLevel;

		// Handle the debug state first
		m_debugCheats = GameObject.FindGameObjectWithTag("GameController").GetComponent<DebugCheats>();
		// DebugCheats keeps the level between Start calls. When one is stored it takes priority
		// over the inspector default.
		if(m_debugCheats.mv_difficultyLevelIsStored)
		{
           // Keep the player's current difficulty level!
           mv_currentDifficultyLevel = m_debugCheats.mv_storedDifficultylevel;
		}
		else
		{
			// Store whatever we're using.  If debug cheats hasn't been used, this should
			// just keep us on the default level.
			m_debugCheats.StoreDifficultyLevel(mv_currentDifficultyLevel);
		}
		// The debug override runs last, so it wins over both the default and the stored level. It
		// is not written back into DebugCheats.
		if(m_debugCheats.m_doDebugDifficulty)
		{
			mv_currentDifficultyLevel = m_debugCheats.m_debugDifficulty;
		}
	}

    /// <summary>
    /// The new level is stored in DebugCheats as well. Without that, the next Start would go back
    /// to the previously stored level.
    /// </summary>
    public void SetCurrentDifficulty(eDifficultyLevels newLevel)
    {
        mv_currentDifficultyLevel = newLevel;

        m_debugCheats.StoreDifficultyLevel(mv_currentDifficultyLevel);
    }

	public bool DoSpottedIndicators()
	{
		// if they're always shown, show them (but maybe not if the HUD is off)
		// otherwise at Impossible, don't show them, on the other levels do (but don't if the HUD is off)
		return (m_debugCheats.m_alwaysShowSpottedIndicators || mv_currentDifficultyLevel != eDifficultyLevels.Impossible) && !m_debugCheats.m_debugDisableHUD;
	}

	public bool DoSightCones()
	{
		// Sight cones appear only on Easy and Medium, and are hidden whenever the debug HUD switch
		// is off.
		return mv_currentDifficultyLevel != eDifficultyLevels.Impossible && mv_currentDifficultyLevel != eDifficultyLevels.Hard && !m_debugCheats.m_debugDisableHUD;
	}

	public bool DoExtraEnemySight()
	{
		// Every level except Easy gets the extra enemy sight.
		return mv_currentDifficultyLevel != eDifficultyLevels.Easy;
	}

	public bool DoFriendlyNPCMarker()
	{
		return mv_currentDifficultyLevel != eDifficultyLevels.Impossible;
	}

	public bool DoSecondaryFriendlyObjective()
	{
        // Returns false at every difficulty level.
        return false;
	}

	/// <summary>
	/// Requires objects tagged Player and CentralSystems to exist. If either is missing, or lacks
	/// the expected component, this throws. Spawners without an EnemySpawnController are skipped.
	/// </summary>
	public void SetupDifficultyLevelParts()
	{
		// Get the player
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		PlayerHealth health = player.GetComponent<PlayerHealth>();
		health.SetupHealthLevels();

		// Get all the infinite spawning points
		GameObject[] spawners;
		spawners = GameObject.FindGameObjectsWithTag("Spawner");
		EnemySpawnController sc;

        foreach (GameObject spawner in spawners)
		{
			sc = spawner.GetComponent<EnemySpawnController>();
			if (sc != null)
			{
				sc.StartSpawner();
			}
		}

		// Get the tutorial text reminder and set it up
		GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
		TutorialTextRemindersManager textRemindManager = centralSystems.GetComponent<TutorialTextRemindersManager>();
		textRemindManager.SetupTutorialTextRemindersForDifficulty();
	}

	// This returns the detection time modifier.  It will be multiplied by the enemy
	// detection values.  If this returns 1.0F, nothing will change in the detection values.
	public float DetectionTimeModifier()
	{
		// The 1.0 default applies to any enum value that no case handles, which leaves detection
		// unchanged.
		float modifier = 1.0F;
		switch(mv_currentDifficultyLevel)
		{
            case eDifficultyLevels.Easy:
            {
                modifier = m_detectionTimeMultEasy;
                break;
            }
        	case eDifficultyLevels.Medium:
        	{
				modifier = m_detectionTimeMultMedium;
				break;
			}
			case eDifficultyLevels.Hard:
			{
				modifier = m_detectionTimeMultHard;
				break;
			}
			case eDifficultyLevels.Impossible:
			{
				modifier = m_detectionTimeMultImpossible;
				break;
			}
		}
		return modifier;
	}

	public float GetSightConeFadeSpeedModifier()
	{
		// Only Easy changes the fade speed. All other levels return 1.0, which leaves the speed
		// unchanged.
		float fadeSpeedModifier = 1.0F;
		if(mv_currentDifficultyLevel == eDifficultyLevels.Easy)
		{
			fadeSpeedModifier = m_sightConefadeSpeedModifierEasy;
		}
		return fadeSpeedModifier;
	}

	//
	// ISaveDataContainer
	//
	// Handles save and restore of DifficultyLevelManager state
	//
	public T GetSaveData<T>()
	{
		return Serializer.singleton.GetSerializedData<T>(CreateSaveData());
	}

	protected DifficultyLevelManagerSaveData CreateSaveData()
	{
		return new DifficultyLevelManagerSaveData(mv_currentDifficultyLevel);
	}

	public void RestoreFromSave<T>(T data)
	{
		DifficultyLevelManagerSaveData difficultyManagerSaveData = Serializer.singleton.GetDeserializedData<DifficultyLevelManagerSaveData, T>(data);

		// cast is not valid
		if(difficultyManagerSaveData == null)
		{
			Debug.Log("DifficultyLevelManager.RestoreFromSave: Error, save data passed in cannot cast to DifficultyLevelManagerSaveData.  Cannot restore. ");
			return;
		}

		// restore
		try
		{
			// The level is saved as an int, so the cast accepts any stored number, including one
			// that matches no enum member.
			mv_currentDifficultyLevel = (eDifficultyLevels)difficultyManagerSaveData.m_currentDifficultyLevelEnum;
        }
        catch (NullReferenceException ex)
        {
            // If something in our save data is null.  Our serializer is quirky in that 
            // it will never say something was null, because it makes a default instead! 
            // This means it will instantiate things in the save data that aren't there.
            Debug.Log("DifficultyLevelManager.RestoreFromSave: Error, tried to restore but some data was null. " + ex.Message);
		}
	}
}

//
// pod class for save data
//
[System.Serializable]
public class DifficultyLevelManagerSaveData
{
	// current settings
	public int m_currentDifficultyLevelEnum;

	/// <summary>
	/// A parameterless constructor is kept so the serializer can create an empty instance.
	/// </summary>
	public DifficultyLevelManagerSaveData()
	{
	}

	public DifficultyLevelManagerSaveData( eDifficultyLevels mv_currentDifficultyLevel )
	{
		// The enum is stored as its underlying int, so reordering eDifficultyLevels would change
		// what older saves load as.
		m_currentDifficultyLevelEnum = (int)mv_currentDifficultyLevel;
	}
}
