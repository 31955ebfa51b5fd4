using System;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// A class for saving player variables.
/// NOTE: Unity won't flag errors for this if we include Dictionaries,  but you can use a Dictionary in a 
/// MonoBehaviour and make references to that within the save data (see EnemyManager for examples)
/// </summary>


[System.Serializable]

public class PlayerMovementSaveData
{
	// The time in PPTime passed since the user has last used Aim Mode
	public float m_aimModeTime;

	// The time in PPTime passed since the user has last used Sprint
	public float m_sprintTime;

	// The time in PPTime passed since the user has last used Sight Cones
	public float m_sightConesTime;

	/// <summary>
	/// Leaves all three times at 0, as though each mode had just been used.
	/// </summary>
	public PlayerMovementSaveData()
		: base()
	{
	}

	// Constructor that fills all the fields.
	public PlayerMovementSaveData( float aimModeTime, float sprintTime, float sightConesTime )
		: base()
	{
		// Times are stored as given, with no clamping, so a negative or huge value passes straight
		// through.
		m_aimModeTime = aimModeTime;
		m_sprintTime = sprintTime;
		m_sightConesTime = sightConesTime;
	}
}
