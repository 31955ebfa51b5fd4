/*
 * Holds one designer-placed set of spawn points for a level and moves the player, a goal NPC, and
 * the Isaac and Rebecca NPCs onto points chosen at random from it. DoPlayerSpawn teleports the
 * player and shifts a camera that is not detached by the same offset. DoGoalNPC builds its
 * candidates from the plain goal locations plus those matching the current light/dark state of the
 * two preachers. DoIsaacRebecca puts the two NPCs on different locations. When a chosen transform
 * carries an EntitySpawnLocation, that location is told it was used; selecting the set in the
 * editor draws arrows to all its points.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSpawnLocationSet : MonoBehaviour
{
    public Transform[] m_playerSpawnLocation;
    /// <summary>
    /// Default goal NPC. DoGoalNPC uses it when no NPC is requested, and DestroyThisSetGoalNPC
    /// destroys it.
    /// </summary>
    public BTEnemyCore m_myGoalNPC;
    /// <summary>
    /// Always offered as goal candidates. Each of the four arrays below is added only when its
    /// Isaac/Rebecca light/dark combination holds.
    /// </summary>
    public Transform[] m_goalObjectLocation;
    public Transform[] m_goalObjectIsaacDarkRebeccaDarkLocation;
    public Transform[] m_goalObjectIsaacDarkRebeccaLightLocation;
    public Transform[] m_goalObjectIsaacLightRebeccaDarkLocation;
    public Transform[] m_goalObjectIsaacLightRebeccaLightLocation;
    public EntitySpawnLocation[] m_isaacRebeccaObjectLocations;
    public LevelScript m_scriptToTrigger;
    [HideInInspector]
    public int mv_myIndex = 0;

    /// <summary>
    /// Does nothing if playerTransform is missing or no player spawn locations are set. Example:
    /// player at (0,0,0), spawn at (10,0,5) gives an offset of (10,0,5), so a camera at (0,20,-10)
    /// moves to (10,20,-5).
    /// </summary>
    public void DoPlayerSpawn(PPStrings strings, Transform playerTransform, bool originalPlayerSpawn)
    {
        if (playerTransform && m_playerSpawnLocation.Length > 0)
        {
            int index = RandomPP.Range(0, m_playerSpawnLocation.Length);
            var temp = m_playerSpawnLocation[index];

            // The offset must be measured before the player moves, otherwise it would always be
            // zero.
            Vector3 vectorMoved = temp.position - playerTransform.position;

            playerTransform.position = temp.position;
            playerTransform.rotation = temp.rotation;

            // The main camera must carry a CameraMovement component. A detached camera keeps its
            // position.
            CameraMovement camMovement = Camera.main.gameObject.GetComponent<CameraMovement>();
            if (!camMovement.mv_detachedCamera)
            {
                camMovement.transform.position += vectorMoved;
            }
            
            EntitySpawnLocation entitySpawnLocation = temp.gameObject.GetComponent<EntitySpawnLocation>();
            if(entitySpawnLocation != null)
            {
                // Passes originalPlayerSpawn through unchanged to the location.
                entitySpawnLocation.LocationUsed(strings, originalPlayerSpawn);
            }
        }
    }

    public void DestroyThisSetGoalNPC()
    {
        if (m_myGoalNPC != null)
        {
            m_myGoalNPC.DestroyNPC();
        }
    }

    /// <summary>
    /// requestedGoalNPC overrides this set's m_myGoalNPC; with neither, nothing happens. The scene
    /// must contain a GameController-tagged object with DebugCheats and a
    /// LevelSpawnController-tagged object with a LevelSpawnController.
    /// </summary>
    public void DoGoalNPC(MoralitySystem moralitySystem, PPStrings strings, BTEnemyCore requestedGoalNPC = null)
    {
        DebugCheats debugCheats = GameObject.FindGameObjectWithTag("GameController").GetComponent<DebugCheats>();

        BTEnemyCore myNPCToSpawn;
        if (requestedGoalNPC != null)
        {
            myNPCToSpawn = requestedGoalNPC;
        }
        else
        {
            myNPCToSpawn = m_myGoalNPC;
        }
        
        if (myNPCToSpawn != null)
        {
            Transform spawnTransform = null;
            LevelSpawnController levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<LevelSpawnController>();
            // Debug override. The controller's forced Alex transform is used only when the NPC is
            // the controller's Alex, a forced transform is set, debug sets are enabled and this
            // set has at least one plain goal location.
            if (m_goalObjectLocation.Length > 0 && myNPCToSpawn == levelSpawnController.m_NPCAlex && levelSpawnController.m_debugForceAlexSpawn != null && debugCheats.m_useDebugLevelSpawnControllerSets)
            {
                spawnTransform = levelSpawnController.m_debugForceAlexSpawn;

            }
            else
            {
                List<Transform> possibleTransforms = new List<Transform>();

                for (int i = 0; i < m_goalObjectLocation.Length; i++)
                {
                    possibleTransforms.Add(m_goalObjectLocation[i]);
                }

                // The four checks are independent ifs, so every matching combination adds its
                // locations. Example: 2 plain locations plus 3 Isaac-dark/Rebecca-light ones, with
                // Isaac dark and Rebecca light, give 5 candidates, and RandomPP.Range(0, 5) picks
                // the index.
                if (moralitySystem.BothPreachersDark())
                {
                    for (int i = 0; i < m_goalObjectIsaacDarkRebeccaDarkLocation.Length; i++)
                    {
                        possibleTransforms.Add(m_goalObjectIsaacDarkRebeccaDarkLocation[i]);
                    }
                }
                if (moralitySystem.IsaacDark() && moralitySystem.RebeccaLight())
                {
                    for (int i = 0; i < m_goalObjectIsaacDarkRebeccaLightLocation.Length; i++)
                    {
                        possibleTransforms.Add(m_goalObjectIsaacDarkRebeccaLightLocation[i]);
                    }
                }
                if (moralitySystem.IsaacLight() && moralitySystem.RebeccaDark())
                {
                    for (int i = 0; i < m_goalObjectIsaacLightRebeccaDarkLocation.Length; i++)
                    {
                        possibleTransforms.Add(m_goalObjectIsaacLightRebeccaDarkLocation[i]);
                    }
                }
                if (moralitySystem.BothPreachersLight())
                {
                    for (int i = 0; i < m_goalObjectIsaacLightRebeccaLightLocation.Length; i++)
                    {
                        possibleTransforms.Add(m_goalObjectIsaacLightRebeccaLightLocation[i]);
                    }
                }

                // With no candidates spawnTransform stays null and the NPC is not moved.
                if (possibleTransforms.Count > 0)
                {
                    int index = RandomPP.Range(0, possibleTransforms.Count);
                    spawnTransform = possibleTransforms[index];
                }
            }


            if(spawnTransform != null)
            {
                // The NPC is moved first. The location's optional waypoint and cage are then
                // applied, and the location is marked used with false.
                myNPCToSpawn.MoveToNewStartPosition(spawnTransform);

                EntitySpawnLocation entitySpawnLocation = spawnTransform.GetComponent<EntitySpawnLocation>();
                if (entitySpawnLocation != null)
                {
                    if (entitySpawnLocation.m_waypointForNPC != null)
                    {
                        myNPCToSpawn.ChangeBaseWaypoint(entitySpawnLocation.m_waypointForNPC);
                    }

                    if (entitySpawnLocation.m_cageForNPC != null)
                    {
                        entitySpawnLocation.m_cageForNPC.StartWithCapturedAI(myNPCToSpawn);
                    }

                    entitySpawnLocation.LocationUsed(strings, false);
                }
            }
        }
    }

    /// <summary>
    /// Needs at least two locations so the NPCs land on different ones; with 0 or 1 location
    /// neither NPC moves. Example: with 3 locations and Isaac on index 1, the loop redraws until
    /// Rebecca gets 0 or 2.
    /// </summary>
    public void DoIsaacRebecca(BTEnemyCore isaacNPC, BTEnemyCore rebeccaNPC)
    {
        if(m_isaacRebeccaObjectLocations.Length > 1)
        {
            int index = RandomPP.Range(0, m_isaacRebeccaObjectLocations.Length);
            m_isaacRebeccaObjectLocations[index].MoveNPCToSpawnPosition(isaacNPC);

            int index2 = index;
            while(index2 == index)
            {
                index2 = RandomPP.Range(0, m_isaacRebeccaObjectLocations.Length);
            }
            m_isaacRebeccaObjectLocations[index2].MoveNPCToSpawnPosition(rebeccaNPC);
        }
    }

    /// <summary>
    /// Editor callback. For each LevelSpawnController-tagged object, it draws that controller's
    /// gizmos if this set is one of its m_spawnLocationSets or is its m_debugSpawnSet.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        GameObject[] objsFound = GameObject.FindGameObjectsWithTag("LevelSpawnController");
        foreach (GameObject go in objsFound)
        {
            LevelSpawnController controller = go.GetComponent<LevelSpawnController>();
            if (controller != null)
            {
                for (int i = 0; i < controller.m_spawnLocationSets.Length; i++)
                {
                    if (controller.m_spawnLocationSets[i] == this || controller.m_debugSpawnSet == this)
                    {
                        controller.DrawGizmos();
                    }
                }
            }
        }

        DrawGizmoArrows();
    }

    /// <summary>
    /// Colours: magenta for player spawns, red for the goal NPC, green for goal locations of every
    /// morality, yellow for Isaac/Rebecca locations, cyan for the triggered script. Null entries
    /// are skipped, but each array itself must exist.
    /// </summary>
    public void DrawGizmoArrows()
    {
        Gizmos.color = Color.magenta;
        for (int i = 0; i < m_playerSpawnLocation.Length; ++i)
        {
            if (m_playerSpawnLocation[i] != null)
            {
                MyGizmoHelper.DrawLineArrow(transform.position, m_playerSpawnLocation[i].transform.position);
            }
        }

        Gizmos.color = Color.red;
        if (m_myGoalNPC != null)
        {
            MyGizmoHelper.DrawLineArrow(transform.position, m_myGoalNPC.transform.position);
        }

        Gizmos.color = Color.green;
        for (int i = 0; i < m_goalObjectLocation.Length; ++i)
        {
            if (m_goalObjectLocation[i] != null)
            {
                MyGizmoHelper.DrawLineArrow(transform.position, m_goalObjectLocation[i].transform.position);
            }
        }
        for (int i = 0; i < m_goalObjectIsaacDarkRebeccaDarkLocation.Length; ++i)
        {
            if (m_goalObjectIsaacDarkRebeccaDarkLocation[i] != null)
            {
                MyGizmoHelper.DrawLineArrow(transform.position, m_goalObjectIsaacDarkRebeccaDarkLocation[i].transform.position);
            }
        }
        for (int i = 0; i < m_goalObjectIsaacDarkRebeccaLightLocation.Length; ++i)
        {
            if (m_goalObjectIsaacDarkRebeccaLightLocation[i] != null)
            {
                MyGizmoHelper.DrawLineArrow(transform.position, m_goalObjectIsaacDarkRebeccaLightLocation[i].transform.position);
            }
        }
        for (int i = 0; i < m_goalObjectIsaacLightRebeccaDarkLocation.Length; ++i)
        {
            if (m_goalObjectIsaacLightRebeccaDarkLocation[i] != null)
            {
                MyGizmoHelper.DrawLineArrow(transform.position, m_goalObjectIsaacLightRebeccaDarkLocation[i].transform.position);
            }
        }
        for (int i = 0; i < m_goalObjectIsaacLightRebeccaLightLocation.Length; ++i)
        {
            if (m_goalObjectIsaacLightRebeccaLightLocation[i] != null)
            {
                MyGizmoHelper.DrawLineArrow(transform.position, m_goalObjectIsaacLightRebeccaLightLocation[i].transform.position);
            }
        }

        Gizmos.color = Color.yellow;
        for (int i = 0; i < m_isaacRebeccaObjectLocations.Length; ++i)
        {
            if (m_isaacRebeccaObjectLocations[i] != null)
            {
                MyGizmoHelper.DrawLineArrow(transform.position, m_isaacRebeccaObjectLocations[i].transform.position);
            }
        }

        Gizmos.color = Color.cyan;
        if (m_scriptToTrigger != null)
        {
            MyGizmoHelper.DrawLineArrow(transform.position, m_scriptToTrigger.transform.position);
        }
    }
}
