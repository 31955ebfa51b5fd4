/*
 * Marks a point in the level where the player or an NPC can be placed, and ties that point to a
 * level script and to map items. LocationUsed fires the linked script. Then, depending on
 * originalPlayerSpawn, it either hands the map items to the FindableCoreManager, or adds an
 * insertion marker on the HUD and records this location's name on the LevelSpawnController. Both
 * components are read from the one object tagged LevelSpawnController. MoveNPCToSpawnPosition
 * fires the same script for an NPC. When selected in the editor, it draws arrows from every spawn
 * set that lists it.
 */
using UnityEngine;

public class EntitySpawnLocation : MonoBehaviour 
{
  /// <summary>
  /// Optional script fired by both LocationUsed and MoveNPCToSpawnPosition; when set, the selection
  /// gizmo also draws a green arrow to it.
  /// </summary>
  public LevelScript        m_scriptToTrigger;
  public InventoryObject    m_setQuadrantMap;
  public InventoryObject    m_setSpecificMap;
  public string             m_locationName;
  /// <summary>
  /// Turned into the spawn name through PPStrings only when this is the original player spawn.
  /// </summary>
  public eInsertionLocation m_locationNameEnum;

  [Header ("Teleported NPCs")]
  public WaypointSet        m_waypointForNPC;
  public InteractiveCage    m_cageForNPC;

  /// <summary>
  /// The two branches are exclusive: a normal use changes map items and leaves the HUD alone, while
  /// the original spawn only adds the marker and sets the spawn name. The trigger script fires in
  /// both cases.
  /// </summary>
  public void LocationUsed(PPStrings strings, bool originalPlayerSpawn = false)
  {
    GameObject spawnControllerObject = GameObject.FindGameObjectWithTag("LevelSpawnController");
    // Fetched before the branch, so the tagged controller object is looked up on every call,
    // including original-spawn calls that never use it.
    FindableCoreManager fcm = spawnControllerObject.GetComponent<FindableCoreManager>();
    if (m_scriptToTrigger != null)
    {
      m_scriptToTrigger.RequestSetOffTrigger();
    }

    //Sets map stuff
    if (!originalPlayerSpawn)
    {
      // Each map item is set on its own, so a location can change the quadrant map, the specific
      // map, both, or neither.
      if (m_setQuadrantMap != null)
      {
        fcm.SetMapQuadrantObject(m_setQuadrantMap);
      }
      if (m_setSpecificMap != null)
      {
        fcm.SetMapSpecificObject(m_setSpecificMap);
      }
    }

    //Sets the level spawn so that where the player starts is desired.
    if (originalPlayerSpawn)
    {
      HUDManager hudManager = HUDManager.GetHudManager();
      hudManager.AddMapMarker(gameObject, strings.INSERTION, hudManager.m_insertionMarkerColor, true, eMapMarkerSize.small);
      LevelSpawnController levelSpawn = spawnControllerObject.GetComponent<LevelSpawnController>();
      // Written onto the controller so the level's spawn logic knows which named insertion point
      // the player starts at.
      levelSpawn.m_playerSpawnLocationName = strings.GetInsertionLocationString(m_locationNameEnum);
    }
  }

  public void MoveNPCToSpawnPosition(BTEnemyCore npcToMove)
  {
    if (m_scriptToTrigger != null)
    {
      m_scriptToTrigger.RequestSetOffTrigger();
    }

    // The script fires before the NPC moves, so anything it sets up exists by the time the NPC
    // reaches its new start position.
    npcToMove.MoveToNewStartPosition(transform);
  }

  void OnDrawGizmos()
  {
  }
  void OnDrawGizmosSelected()
  {
    DrawGizmoArrows();
  }

  /// <summary>
  /// Scans every LevelSpawnSet-tagged object and draws a white arrow from the set to this location
  /// for each array slot that holds it. A location listed twice, or in several arrays, gets one
  /// arrow per entry.
  /// </summary>
  public void DrawGizmoArrows()
  { 
    Gizmos.color = Color.white;

    GameObject[] gameObjectsTriggers = GameObject.FindGameObjectsWithTag("LevelSpawnSet");
    LevelSpawnLocationSet levelSpawnLocationSet;
    foreach (GameObject curGameObject in gameObjectsTriggers)
    {
      levelSpawnLocationSet = curGameObject.GetComponent<LevelSpawnLocationSet>();
      if (levelSpawnLocationSet != null)
      {
        for (int spawnLoop = 0; spawnLoop < levelSpawnLocationSet.m_playerSpawnLocation.Length; spawnLoop++)
        {
          if (levelSpawnLocationSet.m_playerSpawnLocation[spawnLoop] == transform)
          {
            DrawLineToMe(levelSpawnLocationSet.transform.position);
          }
        }

        for (int objectLoop = 0; objectLoop < levelSpawnLocationSet.m_goalObjectLocation.Length; objectLoop++)
        {
          if (levelSpawnLocationSet.m_goalObjectLocation[objectLoop] == transform)
          {
            DrawLineToMe(levelSpawnLocationSet.transform.position);
          }
        }

        for (int isaacdarkrebeccadarkloop = 0; isaacdarkrebeccadarkloop < levelSpawnLocationSet.m_goalObjectIsaacDarkRebeccaDarkLocation.Length; isaacdarkrebeccadarkloop++)
        {
          if (levelSpawnLocationSet.m_goalObjectIsaacDarkRebeccaDarkLocation[isaacdarkrebeccadarkloop] == transform)
          {
            DrawLineToMe(levelSpawnLocationSet.transform.position);
          }
        }

        for (int isaacdarkrebeccalightloop = 0; isaacdarkrebeccalightloop < levelSpawnLocationSet.m_goalObjectIsaacDarkRebeccaLightLocation.Length; isaacdarkrebeccalightloop++)
        {
          if (levelSpawnLocationSet.m_goalObjectIsaacDarkRebeccaLightLocation[isaacdarkrebeccalightloop] == transform)
          {
            DrawLineToMe(levelSpawnLocationSet.transform.position);
          }
        }

        for (int isaaclightrebeccadarkloop = 0; isaaclightrebeccadarkloop < levelSpawnLocationSet.m_goalObjectIsaacLightRebeccaDarkLocation.Length; isaaclightrebeccadarkloop++)
        {
          if (levelSpawnLocationSet.m_goalObjectIsaacLightRebeccaDarkLocation[isaaclightrebeccadarkloop] == transform)
          {
            DrawLineToMe(levelSpawnLocationSet.transform.position);
          }
        }

        for (int isaaclightrebeccalightloop = 0; isaaclightrebeccalightloop < levelSpawnLocationSet.m_goalObjectIsaacLightRebeccaLightLocation.Length; isaaclightrebeccalightloop++)
        {
          if (levelSpawnLocationSet.m_goalObjectIsaacLightRebeccaLightLocation[isaaclightrebeccalightloop] == transform)
          {
            DrawLineToMe(levelSpawnLocationSet.transform.position);
          }
        }

        // Unlike the other arrays, this one is compared with this component itself rather than its
        // transform.
        for (int objectLoop = 0; objectLoop < levelSpawnLocationSet.m_isaacRebeccaObjectLocations.Length; objectLoop++)
        {
          if (levelSpawnLocationSet.m_isaacRebeccaObjectLocations[objectLoop] == this)
          {
            DrawLineToMe(levelSpawnLocationSet.transform.position);
          }
        }
      }
    }

    if (m_scriptToTrigger != null)
    {
      Gizmos.color = Color.green;
      MyGizmoHelper.DrawLineArrow(transform.position, m_scriptToTrigger.transform.position);
    }
  }

  /// <summary>
  /// Arrows always point from the referencing object toward this location.
  /// </summary>
  void DrawLineToMe(Vector3 startPosition)
  {
    MyGizmoHelper.DrawLineArrow(startPosition, transform.position);
  }
}
