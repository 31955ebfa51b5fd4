/*
 * TriggerEvent points a list of enemy cores at a new waypoint. While the object is selected, the
 * editor draws lines from it: blue to each enemy, green to the new waypoint, and white from every
 * Script-tagged LevelScript that lists it.
 */
using UnityEngine;

public class WaypointChanger : MonoBehaviour 
{
	public BTEnemyCore[] m_myEnemyCore;
	public WaypointSet m_newWaypoint;

	public void TriggerEvent () {
		for(int i = 0; i < m_myEnemyCore.Length; ++i)
		{
			// Null entries are skipped, and so are enemies whose own object or any parent is
			// inactive.
			if(m_myEnemyCore[i] != null && m_myEnemyCore[i].gameObject.activeInHierarchy)
			{
				m_myEnemyCore[i].ChangeToWaypoint(m_newWaypoint);
			}
		}
	}

	/// <summary>
	/// This could totally be some kind of public static method...
	/// </summary>
	private void GizmoLineBallMaker(Vector3 positionStart, Vector3 positionEnd)
	{
		Gizmos.DrawLine (positionStart, positionEnd);
		Vector3 lineVector = positionEnd - positionStart;
		// The ball is centred 0.3 units short of the end, with a radius of 0.1. For example, on a
		// 2-unit line it sits 1.7 units from the start.
		Gizmos.DrawWireSphere (positionEnd - lineVector.normalized * 0.3f , 0.1f);
	}

	public void DrawMyGizmos()
	{
		// For our enemies
		Gizmos.color = Color.blue;
		for(int i = 0; i < m_myEnemyCore.Length; ++i)
		{
			GizmoLineBallMaker(transform.position, m_myEnemyCore[i].transform.position);
		}
		
		// For our new waypoint!
		Gizmos.color = Color.green;
		if(m_newWaypoint != null)
		{
			GizmoLineBallMaker(transform.position, m_newWaypoint.transform.position);
		}
		
		// Finds us again :(
		Gizmos.color = Color.white;
		// The scene is scanned on every gizmo draw to find the scripts that trigger this changer.
		GameObject[] levelScriptsGoArray = GameObject.FindGameObjectsWithTag("Script");
		LevelScript curLevelScript;
		foreach(GameObject levelScriptsGo in levelScriptsGoArray)
		{
			curLevelScript = levelScriptsGo.GetComponent<LevelScript>();
			if(curLevelScript != null)
			{
				for(int i = 0; i < curLevelScript.m_eventToTrigger.Length; ++i)
				{
					// Matching is by reference to this component.
					if(curLevelScript.m_eventToTrigger[i] == this)
					{
						GizmoLineBallMaker(curLevelScript.transform.position, transform.position);
					}
				}
			}
		}
	}

	private void OnDrawGizmosSelected()
	{
		DrawMyGizmos();
	}
}
