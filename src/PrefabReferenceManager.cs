/*
 * Component holding InventoryObject references assigned in the Inspector.
 */
using UnityEngine;


public class PrefabReferenceManager : MonoBehaviour
{
    public InventoryObject[] intentoryObjects;
}
