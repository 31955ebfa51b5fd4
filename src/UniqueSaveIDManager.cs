using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on CentralSystems with the tags whose objects SaveLoad saves, and keeps the static registry
/// of unique save IDs to game objects (UniqueSaveID registers in Awake, leaves in OnDestroy; PPClock
/// clears it for each scene). -1 (UniqueSaveID.UNASSIGNED_ID) stands for "no ID".
/// </summary>
public class UniqueSaveIDManager : MonoBehaviour
{
    public List<string> m_tagsToSave;

    private static Dictionary<int, GameObject> m_objectsByID = new Dictionary<int, GameObject>();

    public static void StoreReference(int uniqueID, GameObject gameObj)
    {
        m_objectsByID[uniqueID] = gameObj;
    }

    public static void RemoveReference(int uniqueID)
    {
        m_objectsByID.Remove(uniqueID);
    }

    public static bool Contains(int uniqueID)
    {
        return m_objectsByID.ContainsKey(uniqueID);
    }

    public static void ClearDictionary()
    {
        m_objectsByID.Clear();
    }

    /// <summary>
    /// null when no object is stored under the ID.
    /// </summary>
    public static GameObject GetGameObjectByID(int uniqueID)
    {
        GameObject found;
        m_objectsByID.TryGetValue(uniqueID, out found);
        return found;
    }

    public static int GetUniqueSaveID(GameObject gameObj)
    {
        if (gameObj == null)
        {
            return UniqueSaveID.UNASSIGNED_ID;
        }
        UniqueSaveID uniqueSaveID = gameObj.GetComponent<UniqueSaveID>();
        return (uniqueSaveID != null) ? uniqueSaveID.m_uniqueID : UniqueSaveID.UNASSIGNED_ID;
    }

    public static int GetUniequeSaveIDFromMonoBehavior(MonoBehaviour behaviour)
    {
        return (behaviour != null) ? GetUniqueSaveID(behaviour.gameObject) : UniqueSaveID.UNASSIGNED_ID;
    }

    public static int GetUniequeSaveIDFromTransform(Transform trans)
    {
        return (trans != null) ? GetUniqueSaveID(trans.gameObject) : UniqueSaveID.UNASSIGNED_ID;
    }
}
