/*
 * Chloroform item that equips itself on use. It first unequips any chloroform the player holds, so
 * only one is active, then equips this one and runs the base use. A missing ChloroformType is
 * logged, but use still proceeds.
 */
using UnityEngine;

public class ChloroformPickup : UseableInventoryObject
{
	public ChloroformType m_chloroformType;

	// Chloroform stats
	[Header("Chloroform Params")]
	public float m_extraStunMultiplier = 2f;
	public int m_numberOfUses = 5;

	public override bool IsChloroform()
	{
		return true;
	}

	public override bool UseInventoryObject( bool usedOnPickup = false, bool suppressUseText = false, bool forceEquip = false )
	{
		if ( m_chloroformType == null )
		{
			Debug.LogError( "No Chloroform type defined!" );
		}

		GameObject player = GameObject.FindGameObjectWithTag( "Player" );

		PlayerInventory playerInventory = player.GetComponent<PlayerInventory>();

		// Make sure we don't have any other chloroform or anything equipped
		playerInventory.UnequipCurrentChloroform();

		// Tell the PlayerInventory to equip this object
		playerInventory.Equip( this );

		base.UseInventoryObject( usedOnPickup, suppressUseText );

		return false;

	}

	/// <summary>
	/// Unequipping has no effect for this type, and base Unequip is not called.
	/// </summary>
	public override void Unequip()
	{
	}

	public override bool IsEquipable()
	{
		return true;
	}

	public override bool EquipAllAtOnce()
	{
		return true;
	}

}
