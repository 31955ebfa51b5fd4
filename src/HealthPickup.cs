/*
 * Inventory item that heals the player by the amount from m_healthRestoredObj. It then runs the
 * base use text and sound, and it cannot be equipped.
 */
using UnityEngine;

public class HealthPickup : UseableInventoryObject
{
	public DifficultyLevelHealth m_healthRestoredObj;
	
	public override bool UseInventoryObject( bool usedOnPickup = false, bool suppressUseText = false, bool forceEquip = false )
	{
		GameObject player = GameObject.FindGameObjectWithTag( "Player" );
		PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
		
		playerHealth.GainHealth( m_healthRestoredObj.GetHealth() );
		
		// Equipping is always forced off, and false is returned whatever the base returns.
		base.UseInventoryObject( usedOnPickup, suppressUseText, false );
		
		return false;
	}
	
	public override bool IsEquipable()
	{
		return false;
	}
}
