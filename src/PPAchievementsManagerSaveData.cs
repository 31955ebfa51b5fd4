/*
 * Serializable snapshot of the achievement-tracking counters and flags. The full constructor
 * copies the scalar values and converts the gun and costume enum lists to plain int lists. It also
 * asks each PPAchievementStatus for its own save object, keeping the same order as
 * achievementStatusList.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PPAchievementsManagerSaveData
{
    /// <summary>
    /// Leaves every list field null and the counters at zero or false.
    /// </summary>
    public PPAchievementsManagerSaveData()
    {
    }

    public PPAchievementsManagerSaveData(
        List<PPAchievementStatus> achievementStatusList,
        int notePickupCount,
        int freedFromCageCount,
        bool gunAddedToInventory,
        int alarmBoxesDestroyed,
        bool playerDetected,
        List<eInventoryName> gunsFired,
        List<eInventoryName> cosutmesWorn)
    {
        m_notePickupCount = notePickupCount;
        m_npcFreedFromCageCount = freedFromCageCount;
        m_gunAddedToInventory = gunAddedToInventory;
        m_alarmBoxesDestroyed = alarmBoxesDestroyed;
        m_playerDetected = playerDetected;
        // Enums are stored as their underlying ints, so a member whose value is 3 is saved as 3. A
        // null gunsFired or cosutmesWorn throws at Count.
        m_gunsFired = new List<int>();
        for (int i = 0; i < gunsFired.Count; i++)
        {
            m_gunsFired.Add((int)gunsFired[i]);
        }
        m_costumesWorn = new List<int>();
        for (int i = 0; i < cosutmesWorn.Count; i++)
        {
            m_costumesWorn.Add((int)cosutmesWorn[i]);
        }
        m_achievementStatuses = new List<PPAchievementStatusSaveData>();
        foreach (PPAchievementStatus aStat in achievementStatusList)
        {
            m_achievementStatuses.Add(aStat.CreateSaveData());
        }
    }

    public int m_notePickupCount;
    public int m_npcFreedFromCageCount;
    public bool m_gunAddedToInventory;
    public int m_alarmBoxesDestroyed;
    public bool m_playerDetected;
    public List<PPAchievementStatusSaveData> m_achievementStatuses;
    public List<int> m_gunsFired;
    public List<int> m_costumesWorn;
}
