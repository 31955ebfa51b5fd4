/*
 * Turns the alarm clock item into a physical distraction. Using it spawns the dropped rigidbody
 * prefab at the player's position and rotation, stops it colliding with the player, then runs the
 * base use.
 */
using UnityEngine;

public class AlarmClockPickup : UseableInventoryObject
{
	public Rigidbody m_droppedDistractionObj;

	public override bool IsEquipable()
	{
		return false;
	}

	public override bool UseInventoryObject( bool usedOnPickup = false, bool suppressUseText = false, bool forceEquip = false )
	{
		GameObject player = GameObject.FindGameObjectWithTag( "Player" );

		Rigidbody alarmClock = (Rigidbody)Instantiate( m_droppedDistractionObj, player.transform.position, player.transform.rotation );

		Physics.IgnoreCollision( alarmClock.GetComponent<Collider>(), player.GetComponent<Collider>() );

		// doesnt not be used, disappears the moment you pick it up
		base.UseInventoryObject( usedOnPickup, suppressUseText );

		return true;
	}
}
