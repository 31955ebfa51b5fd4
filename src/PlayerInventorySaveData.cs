/*
 * Captures the player's inventory, map and objective state as a serializable snapshot built from
 * live game objects. The constructor that takes arguments turns inventory slots into
 * InventoryObjectSlotSaveData through each slot's CreateSaveData. It turns map pickups into
 * indices through InventoryObjectSlotSaveData.GetInventoryIndex and map marker GUIs into
 * MapMarkerGUISaveData. Enums and scalars are copied directly, while the three int arrays are kept
 * as references to the caller's arrays.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PlayerInventorySaveData
{
    /// <summary>
    /// Holds the ECostumeType value cast to int.
    /// </summary>
    public int m_playerInCostume;
    public int[] m_gunAmmoCurrent;
    public float m_gunCooldownTime;
    public int[] m_specialObjectCount;
    public List <InventoryObjectSlotSaveData> m_currentNoteSaveDatas;
    public List<InventoryObjectSlotSaveData> m_currentUseableSaveDatas;
    public int[] m_chloroformUseCount;

    public int m_currentMapIndex;
    public int m_currentMapUpperLeftIndex;
    public int m_currentMapUpperRightIndex;
    public int m_currentMapLowerLeftIndex;
    public int m_currentMapLowerRightIndex;
    public eMapQuadrants m_currentMapHighlightQuadrant;
    public List<MapMarkerGUISaveData> m_mapMarkerGUISaveDatas;

    public eMainObjectives m_currentMainObjective;

    public int m_friendlyMapMarkersAddedCount;

    public List<eSubObjectives> m_subObjectives;

    public bool m_addedSecondNPCObjective;


    /// <summary>
    /// Leaves every field at its default, so the lists and arrays stay null until something assigns
    /// them.
    /// </summary>
    public PlayerInventorySaveData()
    {

    }

    public PlayerInventorySaveData(ECostumeType playerInCostume, int[] gunAmmoCurrent, float gunCooldownTime, int[] specialObjectCount,
        List<InventoryObjectSlot> currentNotes, List<InventoryObjectSlot> currentUseable, int[] chloroformUseCount,
        MapPickup currentMap, MapPickup currentMapUpperLeft, MapPickup currentMapUpperRight, MapPickup currentMapLowerLeft, MapPickup currentMapLowerRight,
        List <MapMarkerGUI> mapMarkerGUIs, eMapQuadrants currentMapHighlightQuadrant, eMainObjectives currentMainObjective,  
        List <eSubObjectives> subObjectives, bool addedSecondNPCObjective, int friendlyMapMarkersAddedCount)
    {
        m_playerInCostume = (int)playerInCostume;
        // Arrays are reference types, so this field shares the caller's array, and later writes to
        // that array change the saved data too; the same holds for the special object and
        // chloroform counts.
        m_gunAmmoCurrent = gunAmmoCurrent;
        m_gunCooldownTime = gunCooldownTime;
        m_specialObjectCount = specialObjectCount;
       
        m_currentNoteSaveDatas = new List<InventoryObjectSlotSaveData>();
        // Each slot becomes one entry in the same order, and a null list here throws
        // NullReferenceException.
        foreach (InventoryObjectSlot objectSlot in currentNotes)
        {
            m_currentNoteSaveDatas.Add(objectSlot.CreateSaveData());
        }

        m_currentUseableSaveDatas = new List<InventoryObjectSlotSaveData>();
        foreach (InventoryObjectSlot objectSlot in currentUseable)
        {
            m_currentUseableSaveDatas.Add(objectSlot.CreateSaveData());
        }

        m_chloroformUseCount = chloroformUseCount;

        // Each map pickup is stored as an inventory index rather than as the object itself.
        m_currentMapIndex = InventoryObjectSlotSaveData.GetInventoryIndex(currentMap);
        m_currentMapUpperLeftIndex = InventoryObjectSlotSaveData.GetInventoryIndex(currentMapUpperLeft);
        m_currentMapUpperRightIndex = InventoryObjectSlotSaveData.GetInventoryIndex(currentMapUpperRight);
        m_currentMapLowerLeftIndex = InventoryObjectSlotSaveData.GetInventoryIndex(currentMapLowerLeft);
        m_currentMapLowerRightIndex = InventoryObjectSlotSaveData.GetInventoryIndex(currentMapLowerRight);
        m_mapMarkerGUISaveDatas = new List<MapMarkerGUISaveData>();
        foreach (MapMarkerGUI markerGUI in mapMarkerGUIs)
        {
            UniqueSaveID saveID = markerGUI.m_trackedObjectInWorld.GetComponent<UniqueSaveID>();
            // Markers whose tracked object has no UniqueSaveID are skipped, so three markers with
            // one untagged object save only two entries.
            if(saveID != null)
            {
                MapMarkerGUISaveData data = new MapMarkerGUISaveData(markerGUI.m_markerText.text, markerGUI.m_trackedObjectInWorld, markerGUI.m_markerImage.color, markerGUI.m_markerSize, markerGUI.m_objectPositionOffset);
                m_mapMarkerGUISaveDatas.Add(data); 
            }           
        }
        m_currentMapHighlightQuadrant = currentMapHighlightQuadrant;

        m_currentMainObjective = currentMainObjective;
        m_friendlyMapMarkersAddedCount = friendlyMapMarkersAddedCount;
        
        m_subObjectives = new List<eSubObjectives>();
        // Copies element by element, so later edits to the caller's list leave this one unchanged.
        foreach(eSubObjectives subObj in subObjectives)
        {
            m_subObjectives.Add(subObj);
        }

        m_addedSecondNPCObjective = addedSecondNPCObjective;
    }
}
