/*
 * Marks a sound in the world for a limited time: Awake records the time from the PPClock on the
 * CentralSystems object, and Update destroys the GameObject once that clock passes m_lifetime
 * beyond it.
 */
using UnityEngine;

public class SoundEvent : MonoBehaviour
{
	// The heard_during_alarms value from the event table
	public bool m_heardDuringAlarms = false;

	public bool m_isPlayerRock = false;

	[HideInInspector]
	public bool m_achievementCounted = false;

	public float m_lifetime = 1.0f;

	[HideInInspector]
	public GameObject m_creator = null;

	[HideInInspector]
	public Vector3 m_target;

	private PPClock m_clock;
	private float m_whenSpawned;

	void Awake()
	{
		GameObject centralSystemsObj = GameObject.FindGameObjectWithTag( "CentralSystems" );
		m_clock = centralSystemsObj.GetComponent<PPClock>();
		m_whenSpawned = m_clock.time;
		m_target = DEF.RESET_POSITION;
	}

	/// <summary>
	/// Spawned at clock time 10 with the default lifetime of 1, the object is destroyed on the
	/// first Update after time 11.
	/// </summary>
	void Update()
	{
		// Reached the end of my lifetime
		if( m_clock.time - m_whenSpawned > m_lifetime )
		{
			Destroy( this.gameObject );
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere( transform.position, 0.5f );
	}
}
