/*
 * Usable item that, when used, asks the player's current trunk to give out the sack contents. It
 * logs an error when there is no trunk.
 */
using UnityEngine;

public class PlayerInventorySackPickup : UseableInventoryObject
{
	public override bool UseInventoryObject( bool usedOnPickup = false, bool suppressUseText = false, bool forceEquip = false )
	{
		GameObject player = GameObject.FindGameObjectWithTag( "Player" );
		PlayerCore playerCore = player.GetComponent<PlayerCore>();
		
		if( playerCore.m_currentTrunk != null )
		{
			playerCore.m_currentTrunk.GivePlayerSackContents();
		}
		else
		{
			Debug.LogError ("Picked up a sack but no player trunk?" );
		}
		
		// Base use text and sound run even when no trunk was found.
		base.UseInventoryObject( usedOnPickup, suppressUseText, false );
		
		return false;
	}
	
	public override bool IsEquipable()
	{
		return false;
	}
}
