/*
 * When this point is selected in the editor, finds each Spawner-tagged object whose FleePointSet
 * lists this transform and draws that set's lines, once per matching entry.
 */
using UnityEngine;

public class FleePoint : MonoBehaviour
{
	void OnDrawGizmos()
	{
	}

	void OnDrawGizmosSelected()
	{
		GameObject[] spawnerGameObjects = GameObject.FindGameObjectsWithTag( "Spawner" );
		foreach( GameObject spawnerGameObject in spawnerGameObjects )
		{
			FleePointSet fleePointSet = spawnerGameObject.GetComponent<FleePointSet>();
			if( fleePointSet != null )
			{
				for( int i=0; i<fleePointSet.m_fleePoints.Length; i++ )
				{
					if( fleePointSet.m_fleePoints[i] == this.transform )
					{
						fleePointSet.DrawGizmosToFleePoints();
					}
				}
			}
		}
	}
}
