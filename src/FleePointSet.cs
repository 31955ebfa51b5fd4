/*
 * Holds a group's flee points and draws them as editor gizmos: red lines from the set to each
 * point, and, when selected, cyan arrows from each Enemy-tagged BTEnemyCore referencing this set.
 */
using UnityEngine;

public class FleePointSet : MonoBehaviour
{
	public Transform[]	m_fleePoints;

	public void DrawGizmosToFleePoints()
	{
		Gizmos.color = Color.red;
		for( int i=0; i<m_fleePoints.Length; i++ )
		{
			if( m_fleePoints[i] != null )
			{
				Gizmos.DrawLine( this.transform.position, m_fleePoints[i].position );
				Vector3 v = m_fleePoints[i].position - transform.position ;
				// Each sphere sits 0.3 units back from its point toward the set.
				Gizmos.DrawWireSphere( m_fleePoints[i].position - ( v.normalized * 0.3f ), 0.1f );
			}
		}
	}

	void OnDrawGizmosSelected()
	{
		DrawGizmosToFleePoints();

		// Let's also display the attached enemies as arrows to their flee points...
		Gizmos.color = Color.cyan;
		GameObject[] enemyGameObjects = GameObject.FindGameObjectsWithTag( "Enemy" );
		foreach( GameObject enemyGameObject in enemyGameObjects )
		{
			BTEnemyCore enemyCore = enemyGameObject.GetComponent<BTEnemyCore>();
			if( enemyCore != null )
			{
				if( enemyCore.m_fleePointSet == this )
				{
					MyGizmoHelper.DrawLineArrow( enemyCore.transform.position, this.transform.position );
				}
			}
		}
	}
}
