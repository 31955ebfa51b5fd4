/*
 * Ammo pickup that adds rounds of its gun type to the player's inventory and, if the player lacks
 * that gun, also grants the gun itself. The gun reference also drives display. Pickup text,
 * sprite, secondary object and description defer to or fall back on the gun when this pickup has
 * none of its own, or when the gun is still new to the player.
 */
using UnityEngine;

public class AmmoPickup : UseableInventoryObject
{
	public GunInHand m_gunToGive;
	public int m_ammoCount = 2;

	public override bool IsAmmo()
	{
		return true;
	}

	public override bool UseInventoryObject( bool usedOnPickup = false, bool suppressUseText = false, bool forceEquip = false )
	{
		GameObject player = GameObject.FindGameObjectWithTag( "Player" );

		PlayerInventory inventory = player.GetComponent<PlayerInventory>();

		// Give gun and ammo
		inventory.DeltaAmmo( m_gunToGive.m_gunType, m_ammoCount );

		// If forceEquip is set, the gun is used at once as if just picked up. Otherwise it is
		// added to the inventory, with its pickup text shown unless suppressUseText is set.
		if ( m_gunToGive != null && !inventory.HasObjectAnywhere( m_gunToGive ) )
		{
			if ( forceEquip )
			{
				m_gunToGive.UseInventoryObject( true, suppressUseText, false );
			}
			else
			{
				inventory.PickupObject( m_gunToGive, 1, suppressUseText == false );
			}
		}

		base.UseInventoryObject( usedOnPickup, suppressUseText );

		return false;

	}

	public override string GetPickupText( PPStrings ppStrings )
	{
		string pickupText = ppStrings.GetInventoryObjectNameString( m_objectNameEnum );

		if ( m_gunToGive )
		{
			GameObject player = GameObject.FindGameObjectWithTag( "Player" );
			PlayerInventory playerInventory = player.GetComponent<PlayerInventory>();

			// Only show the gun's name if we don't already have it.
			if ( !playerInventory.HasObjectAnywhere( m_gunToGive ) )
			{
				pickupText = m_gunToGive.GetPickupText( ppStrings );
			}
		}

		return pickupText;
	}

	public override Sprite GetSprite()
	{
		Sprite inventorySprite = m_sprite;

		if ( inventorySprite == null && m_gunToGive )
		{
			inventorySprite = m_gunToGive.m_sprite;
		}

		return inventorySprite;
	}

	public override InventoryObject SecondaryObject()
	{
		return m_gunToGive;
	}

	public override void GetNameAndDescription( ref string name, ref string description, PPStrings ppStrings )
	{
		base.GetNameAndDescription( ref name, ref description, ppStrings );

		// The gun is consulted only when the base call leaves the description empty, and it may
		// then overwrite the name too.
		if ( description == string.Empty && m_gunToGive )
		{
			m_gunToGive.GetNameAndDescription( ref name, ref description, ppStrings );
		}
	}

	public override bool IsEquipable()
	{
		return false;
	}
}
