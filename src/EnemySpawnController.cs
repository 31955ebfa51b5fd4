/*
 * Thins a hand-placed group of enemies at level start. StartSpawner decides, from the difficulty
 * and the min/max settings, how many entries of m_enemyList survive, then shuffles a copy and
 * destroys the rest through the object manager. When the current difficulty is disabled every
 * listed enemy is destroyed, and when loading from a save nothing is touched. The gizmo methods
 * draw the spawner's links to its enemies in the editor.
 */
using UnityEngine;

public class EnemySpawnController : MonoBehaviour {

	public bool m_debugDestroyAll;

	private DifficultyLevelManager m_difficultyLevel;
	private PPObjectManager m_objectManager;
	private DebugCheats m_debugCheats;

	/// <summary>
	/// A max of -1 keeps every listed enemy; a min of -1 means a lower bound of 1.
	/// </summary>
	public int m_enemyCountToSpawnMin = -1 ;
	public int m_enemyCountToSpawnMax = -1 ;

	public bool m_activeOnEasy = true;
	public bool m_activeOnMedium = true;
	public bool m_activeOnHard = true;
	public bool m_activeOnImpossible = true;

	public Transform[] m_enemyList;

	// Use this for initialization
	void Awake()
	{
		GameObject centralSystemsGameObject = GameObject.FindGameObjectWithTag( "CentralSystems" );
		m_difficultyLevel = centralSystemsGameObject.GetComponent<DifficultyLevelManager>();
		m_objectManager = centralSystemsGameObject.GetComponent<PPObjectManager>();
		
		GameObject gameController = GameObject.FindGameObjectWithTag( "GameController" );
		m_debugCheats = gameController.GetComponent<DebugCheats>();
	}

	bool SpawnerActive()
	{
		bool isActive = false;

		// A level with no case, or one whose flag is off, leaves the spawner inactive.
		switch( m_difficultyLevel.mv_currentDifficultyLevel )
		{
		case eDifficultyLevels.Easy:
			if( m_activeOnEasy )
			{
				isActive = true;
			}
			break;
			
			
		case eDifficultyLevels.Medium:
			if( m_activeOnMedium )
			{
				isActive = true;
			}
			break;
			
		case eDifficultyLevels.Hard:
			if( m_activeOnHard )
			{
				isActive = true;
			}
			break;
			
		case eDifficultyLevels.Impossible:
			if( m_activeOnImpossible )
			{
				isActive = true;
			}
			break;
			
		default:
			Debug.Log( "Unimplemented Health Level!" );
			break;
		}
		
		return isActive;
	}

	public void StartSpawner()
	{
		if( !m_debugCheats.LoadingFromASave() )
		{
			if( SpawnerActive() )
			{
				int totalEnemyCountToCreate;
				
				if( m_enemyCountToSpawnMax == -1 )
				{
					totalEnemyCountToCreate = m_enemyList.Length;
				}
				else
				{
					int minEnemyCount;
					if( m_enemyCountToSpawnMin == -1 )
					{
						minEnemyCount = 1;
					}
					else
					{
						minEnemyCount = m_enemyCountToSpawnMin;
					}

					// Keeps the lower bound at or below max, e.g. min 5 with max 3 becomes 3.
					minEnemyCount = Mathf.Min( minEnemyCount, m_enemyCountToSpawnMax );

					// With min -1 and max 3 this calls Range(1, 4); the result is then capped at
					// the list length, so max 3 over two enemies keeps at most two.
					totalEnemyCountToCreate = RandomPP.Range( minEnemyCount, m_enemyCountToSpawnMax + 1 );
					totalEnemyCountToCreate = Mathf.Min( totalEnemyCountToCreate, m_enemyList.Length );
				}
				
				if( m_debugDestroyAll || m_debugCheats.m_deleteAllAI )
				{
					// Debug flags zero the count, so the loop below destroys every listed enemy.
					totalEnemyCountToCreate = 0;
				}
				
				if( m_enemyList.Length > 0 )
				{
					// Shuffling a copy leaves m_enemyList in its authored order.
					Transform[] tempTransformArray = new Transform[ m_enemyList.Length ];
					System.Array.Copy( m_enemyList, tempTransformArray, m_enemyList.Length );
					Shuffle( tempTransformArray );
					
					// Entries at shuffled positions from the count onward are destroyed, so the
					// first count entries survive.
					for( int i=totalEnemyCountToCreate; i < tempTransformArray.Length; i++ )
					{
						m_objectManager.DestroyObject( tempTransformArray[i].gameObject );
					}
				}
			}
			else
			{
				// If we are not active, make sure to destroy all children..
				for( int i=0; i < m_enemyList.Length; i++ )
				{
					m_objectManager.DestroyObject( m_enemyList[i].gameObject );
				}
			}
		}
	}

	void Shuffle( Transform[] transformArray )
	{
		for( int i=0; i < transformArray.Length; i++ )
		{
			Transform newTransform = transformArray[ i ];
			// Swaps each slot with one drawn from itself onward, so earlier slots are settled
			// before later ones are drawn.
			int newIndex = RandomPP.Range( i, transformArray.Length );
			transformArray[ i ] = transformArray[ newIndex ];
			transformArray[ newIndex ] = newTransform;
		}
	}
	
	public void DrawGizmoArrows()
	{
		Gizmos.color = Color.magenta;
		for( int i=0; i<m_enemyList.Length; i++ )
		{
			if( m_enemyList[i] != null )
			{
				Gizmos.DrawLine( this.transform.position, m_enemyList[i].transform.position );
				Vector3 v = m_enemyList[i].transform.position - transform.position ;
				// The sphere sits 0.3 units short of the enemy along the line, marking its
				// direction.
				Gizmos.DrawWireSphere( m_enemyList[i].transform.position - ( v.normalized * 0.3f ), 0.1f );

				BTEnemyCore enemyCore = m_enemyList[i].gameObject.GetComponent<BTEnemyCore>();
				if( enemyCore != null )
				{
					enemyCore.DrawGizmoArrows();
				}
			}
		}
	}
	
	void OnDrawGizmosSelected()
	{
		DrawGizmoArrows();
	}
}
