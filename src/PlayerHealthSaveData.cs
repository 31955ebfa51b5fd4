/*
 * Plain serializable record of PlayerHealth's starting and current health, death-animation flag
 * and remaining capture count. The parameterless constructor leaves every field at its default.
 */
using UnityEngine;

#region Save Data

[System.Serializable]
public class PlayerHealthSaveData
{
	// data
	public float 			m_healthStarting;
	public float 			m_healthCurrent;
	public bool				m_playerDoDeathAnimation;
	public int				m_capturePlayerCount;

	// constructors
	public PlayerHealthSaveData()
	{
	}

	public PlayerHealthSaveData(float healthStarting, float healthCurrent, bool playerDoDeathAnimation, int capturePlayerCount)
	{
		m_healthStarting = healthStarting;
		m_healthCurrent = healthCurrent;
		m_playerDoDeathAnimation = playerDoDeathAnimation;
		m_capturePlayerCount = capturePlayerCount;
	}
}

#endregion
