using UnityEngine;
using System.Collections.Generic;

// Largely just some variables from BTEnemyCore

[System.Serializable]
public class EnemyCoreSaveData
{
	/// <summary>
	/// Serializable snapshot of an enemy's state; scene references are stored as unique save IDs,
	/// so a save holds only plain values and ints.
	/// </summary>
	public eAIActivity m_currentIdleActivity;	

	// For DoAI()
	public eAIActivity m_doAIActivity;
	public float m_doAIActivityDuration;
	public bool m_doAIActivityFacePlayer;

	public Float3 m_startPosition;
	public Float3 m_startLookAt;

	// Waypoints
	public int m_savedCurrentWaypointUniqueID;
	public int m_setWaypointUniqueID;
	
	public bool m_isCaptured; 	 				// If the thing spawning us is in captured status, we need to set that flag on load

	public bool m_deleteThisNPCWhenOutOfRange;

	public float m_optimizationOffTime;

	// Used by WatchDeadBody
	public int m_whoWatchesMyDeadBodyID;

	// Used by BTSubdued
	public BTEnemyCore.eEnemySubdued m_subduedState;
	public bool m_killedByPlayer; 		// Player killed me in subdue?
	public float m_subdueRecoverTime;

	public float m_subdueNoWakeupTime; 

	public float m_currentHealth;
	
	public List<int>	m_waypointIDs;

	public bool 	m_doStartLeash;			// Should we walk to our leash point?

	// For first setting our StartPos (in case StartPos was difference from WaypointSetTransform)
	public int 		m_firstWaypointID;
	public bool 	m_didReplacementCheck;
	
	//--------------------------------------------------------------
	public EnemyCoreSaveData() { }
	
	//--------------------------------------------------------------
	public EnemyCoreSaveData( eAIActivity currentIdleActivity, eAIActivity doAIActivity, float doAIActivityDuration, bool doAIActivityFacePlayer,
		Vector3 startPosition, Vector3 startLookAt, WaypointSet savedCurrentWaypoint, Transform setWaypoint,
		bool isCaptured, bool deleteThisNPCWhenOutOfRange, float optimizationOffTime, BTEnemyCore whoWatchesMyDeadBody, BTEnemyCore.eEnemySubdued subduedState, 
		bool killedByPlayer, float subdueRecoverTime, float subdueNoWakeupTime, float currentHealth, Transform[] waypointTransforms, Transform firstWaypointTransform, 
		bool didReplacementCheck, bool doStartLeash )
	{
		m_currentIdleActivity = currentIdleActivity;

		m_doAIActivity = doAIActivity;
		m_doAIActivityDuration = doAIActivityDuration;
		m_doAIActivityFacePlayer = doAIActivityFacePlayer;

		m_startPosition = new Float3( startPosition );
		m_startLookAt = new Float3( startLookAt );
	
		// Waypoint set and transform are turned into unique save IDs here; the load side must map
		// these IDs back to objects.
		m_savedCurrentWaypointUniqueID	= UniqueSaveIDManager.GetUniequeSaveIDFromMonoBehavior( savedCurrentWaypoint );
		m_setWaypointUniqueID			= UniqueSaveIDManager.GetUniequeSaveIDFromTransform( setWaypoint );
		
		m_isCaptured = isCaptured;
		m_deleteThisNPCWhenOutOfRange = deleteThisNPCWhenOutOfRange;

		m_optimizationOffTime = optimizationOffTime;

		m_whoWatchesMyDeadBodyID = UniqueSaveIDManager.GetUniequeSaveIDFromMonoBehavior( whoWatchesMyDeadBody );

		m_subduedState				= subduedState;
		m_killedByPlayer			= killedByPlayer;
		m_subdueRecoverTime 		= subdueRecoverTime;
		
		m_subdueNoWakeupTime		= subdueNoWakeupTime;
		
		m_currentHealth				= currentHealth;
		
		// Remember waypoints, can be MULTIPLE!
		m_waypointIDs = new List<int>();
		WaypointSet checker;
		int uniqueID;
		// One ID per input slot, in the same order, so the list length always equals
		// waypointTransforms.Length; a null array throws here.
		for( int i = 0; i < waypointTransforms.Length; ++i )
		{
			// A null slot, or one without a resolvable WaypointSet, still adds an entry of -1,
			// keeping positions aligned with the source array.
			uniqueID = -1;

			if( waypointTransforms[i] != null )
			{
				// Get the WaypointSet
				checker = waypointTransforms[i].GetComponent<WaypointSet>();
				uniqueID = UniqueSaveIDManager.GetUniequeSaveIDFromMonoBehavior( checker );
			}

			// Entry, will be minus 1 if we're a dud
			m_waypointIDs.Add( uniqueID );
		}
		
		// -1 means no first waypoint; it stays -1 when firstWaypointTransform is null.
		m_firstWaypointID = -1;

		if( firstWaypointTransform != null )
		{
			WaypointSet firstWaypointCheck = firstWaypointTransform.GetComponent<WaypointSet>();
			m_firstWaypointID = UniqueSaveIDManager.GetUniequeSaveIDFromMonoBehavior( firstWaypointCheck );
		}

		m_doStartLeash = doStartLeash;
		m_didReplacementCheck = didReplacementCheck;
	}
}
