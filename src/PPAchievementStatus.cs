/*
 * Holds the runtime state of one PPAchievement, whether it has fired and its progress count, and
 * copies both to and from PPAchievementStatusSaveData.
 */
using UnityEngine;


public class PPAchievementStatus
{
	public PPAchievement	m_achData;
	public bool				mv_fired;
	public int				mv_currentCount;
	public PPAchievementStatus( PPAchievement myData )
	{
		m_achData = myData;
		mv_fired = false;
		mv_currentCount = 0;
	}

    public PPAchievementStatusSaveData CreateSaveData()
    {
        return new PPAchievementStatusSaveData(mv_fired, mv_currentCount);
    }

    public void RestoreFromSave(PPAchievementStatusSaveData saveData)
    {
        mv_fired = saveData.m_fired;
        mv_currentCount = saveData.m_currentCount;
    }
}
