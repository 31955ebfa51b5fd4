/*
 * Inspector data for one achievement: stat type, required count, character, name and description.
 */
using UnityEngine;

public class PPAchievement : MonoBehaviour {

	public eAchievementStats		m_statType;
	public int						m_count;
	public NPCName					m_characterName;
	public string					m_name;
	public string					m_description;
	
}
