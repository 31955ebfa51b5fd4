/*
 * Serializable pair of fired flag and progress count for one achievement status.
 */
using UnityEngine;

[System.Serializable()]
public class PPAchievementStatusSaveData
{
    public bool m_fired;
    public int m_currentCount;

    public PPAchievementStatusSaveData (bool fired, int currentCount)
    {
        this.m_fired = fired;
        this.m_currentCount = currentCount;
    }
}
