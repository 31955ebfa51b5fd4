/*
 * Central list of tag and layer name strings, so lookups such as FindGameObjectWithTag share one
 * spelling. The class holds only constants; nothing in it runs.
 */
using UnityEngine;

public class Tags : MonoBehaviour
{
    /// <summary>
    /// Each value must match an entry in the project's tag list exactly, since
    /// FindGameObjectWithTag throws for a tag that is not defined.
    /// </summary>
    public const string mainCamera = "MainCamera";
    public const string player = "Player";
    public const string gameController = "GameController";
    public const string alarmLight = "AlarmLight";
    public const string enemy = "Enemy";
    public const string mainLight = "MainLight";
    public const string fader = "Fader";
    public const string wayPoint = "WayPoint";
    public const string siren = "Siren";
    public const string ceiling = "Ceiling";
    public const string soundEvent = "SoundEvent";
    public const string centralSystems = "CentralSystems";
    public const string HUD = "HUD";
    public const string levelScript = "Script";
    public const string spawner = "Spawner";
    public const string usableObject = "UsableObject";
    public const string UISystem = "UISystem";
    public const string levelSpawnController = "LevelSpawnController";
    public const string levelSpawnSet = "LevelSpawnSet";
    public const string superimposedText = "SuperimposedText";
    public const string alarmSpawn = "AlarmSpawn";
    public const string savedObject = "SavedObject";
    public const string animal = "Animal";

    /// <summary>
    /// These are layer names, not tags, for layer lookups such as LayerMask.NameToLayer.
    /// </summary>
    public const string ceilingsLayer = "Ceilings";
    public const string terrainLayer = "Terrain";
    public const string waterLayer = "Water";
    public const string buildingsLayer = "Building";
}
