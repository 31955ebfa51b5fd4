/*
 * Decides which content is blocked based on how many endings the player has reached. Each
 * ReplaySet at an index at or beyond that count has its items, note sets and friendly NPC blocked.
 * The alarm enemy comes from the last unlocked set that defines one. Start looks up the
 * GameController and CentralSystems components and applies the saved count unless loading from a
 * save. GetNextReplayInfo builds the UI rows for the newest unlocked set.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReplayManager : MonoBehaviour
{
    /// <summary>
    /// Set i becomes unlocked once the ending count exceeds i, so set 0 is unlocked after one
    /// ending.
    /// </summary>
    public ReplaySet[] m_replaySets;

    private List<InventoryObject> m_blockedItems;
    private List<NPCName> m_blockedFriendlyNPCs;
    private List<InventoryObjectSet> m_blockedInventoryObjectSets;
    private GameObject m_currentAlarmEnemy;

    private SavedSettings m_savedSettings;

    private DebugCheats m_debugCheats;

    /// <summary>
    /// Lets InitializeData run from both Start and SetEndingsAchievedCount, in either order, while
    /// creating the lists only once.
    /// </summary>
    private bool m_initialized = false;

    private PPStrings m_strings;

	// Use this for initialization
	void Start ()
    {
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        // Throws a NullReferenceException if no object is tagged GameController.
        m_debugCheats = gameController.GetComponent<DebugCheats>();
        m_savedSettings = gameController.GetComponent<SavedSettings>();

        InitializeData();

        // Find & store strings object
        GameObject cSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        m_strings = cSystems.GetComponent<PPStrings>();

        m_currentAlarmEnemy = null;

        // When loading from a save, Start skips this, and the block lists stay empty until
        // SetEndingsAchievedCount is called.
        if (!m_debugCheats.LoadingFromASave())
        {
            SetEndingsAchievedCount(m_savedSettings.m_endingsAchievedCount);
        }
	}

    private void InitializeData()
    {
        if (!m_initialized)
        {
            m_blockedItems = new List<InventoryObject>();
            m_blockedFriendlyNPCs = new List<NPCName>();
            m_blockedInventoryObjectSets = new List<InventoryObjectSet>();

            m_initialized = true;
        }
    }

    public void SetEndingsAchievedCount(int endingsAchievedCountReal)
    {
        int endingsAchievedCount = endingsAchievedCountReal;
        // The debug override fully replaces the real count.
        if (m_debugCheats != null && m_debugCheats.m_doDebugReplayUnlockLevels)
        {
            endingsAchievedCount = m_debugCheats.m_debugReplayUnlockLevel;
        }

        Debug.Log("%%%%%%%%%%%%%%%%%%%%% Ending achieved count set to " + endingsAchievedCount);

        // Allows this method to be called before Start has run.
        InitializeData();

        // Clearing first makes each call a full rebuild, so repeated calls do not pile up
        // duplicates.
        m_blockedItems.Clear();
        m_blockedFriendlyNPCs.Clear();
        m_blockedInventoryObjectSets.Clear();
        m_currentAlarmEnemy = null;
        

        // Example with 4 sets: a count of 1 blocks sets 1, 2 and 3, and a count of 0 blocks all of
        // them. A count of 4 or more skips the loop, so nothing is blocked.
        for (int i = endingsAchievedCount; i < m_replaySets.Length; i++)
        {
            for (int j = 0; j < m_replaySets[i].m_inventoryObjectsAdded.Length; j++)
            {
                m_blockedItems.Add(m_replaySets[i].m_inventoryObjectsAdded[j]);
            }

            for (int j=0; j < m_replaySets[i].m_inventoryObjectSetsAdded.Length; j++)
            {
                m_blockedInventoryObjectSets.Add(m_replaySets[i].m_inventoryObjectSetsAdded[j]);
            }

            // The enum's default value means no NPC, so it is never added to the block list.
            if(m_replaySets[i].m_friendlyCharacterAdded != default(NPCName))
            {
                m_blockedFriendlyNPCs.Add(m_replaySets[i].m_friendlyCharacterAdded);
            }
        }

        // Use the alarm enemy from the latest unlocked replay set that defines one
        for (int i = 0; i < m_replaySets.Length; i++)
        {
            // Later non-null entries overwrite earlier ones. With a count of 3, set 2's enemy wins
            // if it has one, otherwise set 1's, then set 0's. A count of 0 leaves the enemy null.
            if (i < endingsAchievedCount)
            {
                if (m_replaySets[i].m_newAlarmEnemy != null)
                {
                    m_currentAlarmEnemy = m_replaySets[i].m_newAlarmEnemy;
                }
                    
            }
            else
            {
                break; // No matter what is after this, we don't care because it isn't the latest one
            }
        }
    }

    public bool ObjectBlocked(InventoryObject objectToCheck)
    {
        InventoryObject checkObject = objectToCheck;

        // An object with a secondary object is judged by whether the secondary is blocked, not the
        // object itself.
        InventoryObject secondary = objectToCheck.SecondaryObject();
        if(secondary != null)
        {
            checkObject = secondary;
        }

        return (m_blockedItems.Contains(checkObject));
    }

    public bool ObjectSetBlocked(InventoryObjectSet objectSetToCheck)
    {
        return (m_blockedInventoryObjectSets.Contains(objectSetToCheck));
    }

    public bool FriendlyNPCBlocked(NPCName npcNameToCheck)
    {
        return (m_blockedFriendlyNPCs.Contains(npcNameToCheck));
    }

    public GameObject GetCurrentAlarmEnemy()
    {
        return m_currentAlarmEnemy;
    }

    public bool MoreReplayUnlocksAvailable()
    {
        // With N endings achieved, the next set to show is index N-1; a count of 0 gives -1, for
        // which no replay info is produced.
        int latestReplayLevelUnlocked = m_savedSettings.m_endingsAchievedCount - 1; // Off by one

        // Example with 3 sets: a count of 3 gives 2, which is true, and a count of 4 gives 3,
        // which is false. A count of 0 gives -1, which is also true.
        return (latestReplayLevelUnlocked < m_replaySets.Length);
    }

    /// <summary>
    /// Appends one entry to each of the three lists per row, keeping them parallel. It never clears
    /// them, so the caller must pass empty lists to avoid stale rows.
    /// </summary>
    public void GetNextReplayInfo(ref List<string> unlockStrings, ref List<Sprite> unlockSprites, ref List<Color> unlockSpritesColor)
    {
        int latestReplayLevelUnlocked = m_savedSettings.m_endingsAchievedCount - 1; // Off by one

        // Covers both ends: a count of 0 and a count beyond the last set both add nothing.
        if (latestReplayLevelUnlocked >= 0 && latestReplayLevelUnlocked < m_replaySets.Length)
        {
            string spriteDescription;
            string totalUnlockString;

            // The friendly NPC row comes first and is always drawn in white.
            if (m_replaySets[latestReplayLevelUnlocked].m_friendlyCharacterAdded != default(NPCName))
            {
                spriteDescription = m_strings.GetNPCNameString(m_replaySets[latestReplayLevelUnlocked].m_friendlyCharacterAdded);
                spriteDescription = spriteDescription.ToUpper();

                totalUnlockString = m_strings.GetString("replay_friendlyCharacterToMeet") + " " + spriteDescription;

                unlockStrings.Add(totalUnlockString);
                unlockSprites.Add(m_replaySets[latestReplayLevelUnlocked].m_friendlyCharacterAddedSprite);
                unlockSpritesColor.Add(Color.white);
            }
            for (int i = 0; i < m_replaySets[latestReplayLevelUnlocked].m_inventoryObjectsAdded.Length; i++)
            {
                spriteDescription = m_strings.GetInventoryObjectNameString(m_replaySets[latestReplayLevelUnlocked].m_inventoryObjectsAdded[i].m_objectNameEnum);
                spriteDescription = spriteDescription.ToUpper();

                totalUnlockString = m_strings.GetString("replay_inventoryObjectToFind") + " " + spriteDescription;

                unlockStrings.Add(totalUnlockString);
                unlockSprites.Add(m_replaySets[latestReplayLevelUnlocked].m_inventoryObjectsAdded[i].m_sprite);
                unlockSpritesColor.Add(m_replaySets[latestReplayLevelUnlocked].m_inventoryObjectsAdded[i].m_spriteColor);
            }
            for (int i=0; i < m_replaySets[latestReplayLevelUnlocked].m_inventoryObjectSetsAdded.Length; i++)
            {
                spriteDescription = m_strings.GetInventoryObjectNameString(m_replaySets[latestReplayLevelUnlocked].m_inventoryObjectSetsAdded[i].m_setName);
                spriteDescription = spriteDescription.ToUpper();

                // For note sets, the set name precedes the phrase, unlike the other rows.
                totalUnlockString = spriteDescription + " " + m_strings.GetString("replay_newNoteCollection");

                unlockStrings.Add(totalUnlockString);

                // Throws if a set's m_inventoryObjects is empty.
                InventoryObject objectForImage = m_replaySets[latestReplayLevelUnlocked].m_inventoryObjectSetsAdded[i].m_inventoryObjects[0]; // Use first object as image
                unlockSprites.Add(objectForImage.m_sprite);
                unlockSpritesColor.Add(objectForImage.m_spriteColor);
            }

            // The alarm enemy row, when present, is always added last.
            if (m_replaySets[latestReplayLevelUnlocked].m_newAlarmEnemy != null)
            {
                totalUnlockString = m_strings.GetString("replay_newAlarmGuardType");
                unlockStrings.Add(totalUnlockString);
                unlockSprites.Add(m_replaySets[latestReplayLevelUnlocked].m_newAlarmEnemySprite);
                unlockSpritesColor.Add(m_replaySets[latestReplayLevelUnlocked].m_newAlarmEnemySpriteColor);
            }
        }
    }

}
