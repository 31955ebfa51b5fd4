using UnityEngine;

/// <summary>
/// Marker attribute with no members.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
    //Just a tag for the below script
}

public class UniqueSaveID : MonoBehaviour
{
    public const int UNASSIGNED_ID = -1;
    /// <summary>
    /// Spawned objects all register under this shared value, unlike unassigned ones, which are
    /// never registered.
    /// </summary>
    public const int SPAWNED_ID = -2; // meaning I was instantiated after the scene began

    [ReadOnly]
    public int m_uniqueID = UNASSIGNED_ID;

    // Use this for initialization
    void Awake()
    {
        // Only objects holding an ID at Awake are registered; an ID set later through SetUniqueID
        // is not registered here.
        if(m_uniqueID != UNASSIGNED_ID)
        { 
            UniqueSaveIDManager.StoreReference(m_uniqueID, gameObject);
        }
    }

    void OnDestroy()
    {
        // Called with whatever ID the object holds at destruction, including -1 and -2.
        UniqueSaveIDManager.RemoveReference(m_uniqueID);
    }

    public void SetUniqueID(int newID)
    {
        m_uniqueID = newID;
    }

    void OnDrawGizmos()
    {
    }
}
