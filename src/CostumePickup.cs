/*
 * Costume item that changes the player's outfit when used. It removes any current costume, marks
 * this one equipped and runs the base use. It then has the inventory put on the prefab with its
 * color, type and name. Unequip reverses this by asking the inventory to remove the costume.
 */
using UnityEngine;

public class CostumePickup : UseableInventoryObject
{
	public GameObject m_costumePrefab;
	public Color m_clothingColor;
	public ECostumeType m_costumeType = ECostumeType.regular;

	public override bool UseInventoryObject( bool usedOnPickup = false, bool suppressUseText = false, bool forceEquip = false )
	{
		GameObject player = GameObject.FindGameObjectWithTag( "Player" );

		PlayerInventory playerInventory = player.GetComponent<PlayerInventory>();

		// Make sure we don't have any other costume or anything equipped
		playerInventory.UnequipCurrentCostume();

		// Tell the PlayerInventory to equip this object
		playerInventory.Equip( this );

		base.UseInventoryObject( usedOnPickup, suppressUseText );

		// Dressing happens only after this item is equipped and the base use has run.
		playerInventory.PutOnCostume( m_costumePrefab, m_clothingColor, m_costumeType, m_objectNameEnum );

		return false;
	}

	public override void Unequip()
	{
		GameObject player = GameObject.FindGameObjectWithTag( "Player" );

		PlayerInventory playerInventory = player.GetComponent<PlayerInventory>();

		playerInventory.RemoveCostume();

	}

	public override bool IsEquipable()
	{
		return true;
	}

	public override bool IsCostume()
	{
		return true;
	}
}
