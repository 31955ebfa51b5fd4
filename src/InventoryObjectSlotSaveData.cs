/*
 * Serializable snapshot of an inventory slot. It stores the object as its position, matched by
 * name, in the PrefabReferenceManager list on the object tagged CentralSystems, so the object can
 * be looked up again on load. GetInventoryIndex and GetInventoryObject are the two directions of
 * that mapping, with -1 meaning no object.
 */
using System;
using UnityEngine;

#region Save Data
[System.Serializable]
public class InventoryObjectSlotSaveData
{
	// data
	public int m_inventoryIndex;
	public int m_slotQuantity; // quantity of this object and/or ammo.
	public bool m_equipped;
	public string m_objectName;

	public InventoryObjectSlotSaveData( InventoryObject inventoryObj, int quantity, bool equipped )
	{
		m_inventoryIndex = GetInventoryIndex( inventoryObj );
		if (m_inventoryIndex == -1)
		{
			// A null inventoryObj reaches this line after GetInventoryIndex returns -1, so
			// its name is only read when it is not null.
			Debug.LogError( "PlayerInventory.InventoryObjectSlotSaveData: Error, could not find " + (inventoryObj != null ? inventoryObj.name : "null") + " in CentralSystemsController inventory list." );
			// The early return leaves quantity at 0, equipped false and the name null, with the
			// index at -1.
			return;
		}

		m_slotQuantity 	= quantity;
		m_objectName = inventoryObj.name;
		m_equipped 		= equipped;
	}

	public static int GetInventoryIndex( InventoryObject inventoryObj )
	{
		// the index is the position in the array, matched by name
		if (inventoryObj != null)
		{
			GameObject go = GameObject.FindGameObjectWithTag( "CentralSystems" );
			PrefabReferenceManager reference = go.GetComponent<PrefabReferenceManager>();
			InventoryObject[] inventoryObjects = reference.intentoryObjects;
			// Returns the first non-null entry whose name matches, so duplicate names resolve to
			// the lowest index.
			for (int index = 0; index < inventoryObjects.Length; ++index)
			{
				if (inventoryObjects[index] == null)
					continue;

				InventoryObject invObj = inventoryObjects[index];
				if (invObj.name == inventoryObj.name)
				{
					return index;
				}
			}
			
			Debug.LogError( "PlayerInventory.InventoryObjectSlot.GetInventoryIndex: Error, could not find inventory object " + inventoryObj.name );
		}
		else
		{
			Debug.LogWarning( "Trying to find an index on a null object in GetInventoryIndex!" );
		}
		
		return -1;
	}

	public static InventoryObject GetInventoryObject( int index )
	{
		GameObject go = GameObject.FindGameObjectWithTag( "CentralSystems" );
		PrefabReferenceManager reference = go.GetComponent<PrefabReferenceManager>();
		InventoryObject[] inventoryObjects = reference.intentoryObjects;

		// The constructor uses -1 for an unfound or null object, and that value returns null
		// without logging; other out-of-range values are logged.
		if (index == -1)
		{
			return null;
		}

		if (index < 0 || index >= inventoryObjects.Length)
		{
			Debug.LogError( "PlayerInventory.GetInventoryObject: Error, index out of range: " + index );
			return null;
		}

		return inventoryObjects[index];
	}
}

#endregion
