using UnityEngine;
using System;
using Random = UnityEngine.Random;

// Lets central inventory objects know which set they belong to

public class InventoryObjectSet : MonoBehaviour
{
	public eInventoryName	m_setName;
	
	public InventoryObject[] m_inventoryObjects;
	
	public bool	m_shuffleThisList;
}
