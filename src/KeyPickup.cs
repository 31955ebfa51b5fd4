/*
 * Adds one public integer field to the base inventory data.
 */
using UnityEngine;

public class KeyPickup : InventoryObject
{
	public int m_whatDoorDoIOpenTemp;
}
