/*
 * Holds one inventory entry (object, quantity and equipped flag) and converts it to and from
 * InventoryObjectSlotSaveData. That save form stores the object as an index into the central
 * prefab list plus its name, so restoring looks the object up by index and checks the name.
 */
using UnityEngine;

public class InventoryObjectSlot
{
	public InventoryObject 		m_object;
	public int 					m_slotQuantity; // quantity of this object and/or ammo.
	public bool					m_equipped;
	
	public InventoryObjectSlot()
	{
	}

	public InventoryObjectSlot( InventoryObject theObject, int quantity, bool equipped )
	{
		m_object 		= theObject;
		m_slotQuantity 	= quantity;
		m_equipped 		= equipped;
	}

	public InventoryObjectSlotSaveData CreateSaveData()
	{
		return new InventoryObjectSlotSaveData( m_object, m_slotQuantity, m_equipped );
	}

	public void RestoreFromSave( InventoryObjectSlotSaveData saveData )
	{
		// An index of -1 gives null. A name mismatch is only logged, and quantity and equipped
		// state are restored either way.
		m_object = InventoryObjectSlotSaveData.GetInventoryObject( saveData.m_inventoryIndex );
		
		if (m_object == null)
		{
			Debug.LogError( "PlayerInventory.InventoryObjectSlot.RestoreFromSave: Error, inventory object restored as null.  Slot " + saveData.m_inventoryIndex );
		}
		else if (m_object.name != saveData.m_objectName)
		{
			Debug.LogError( "PlayerInventory.InventoryObjectSlot.RestoreFromSave: Error, inventory object's name is wrong, loaded wrong item.  Wanted " + saveData.m_objectName + ", got " + m_object.name );
		}

		m_slotQuantity 		= saveData.m_slotQuantity;
		m_equipped 			= saveData.m_equipped;
	}
}
