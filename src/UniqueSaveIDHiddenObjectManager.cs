using UnityEngine;
using System.Collections.Generic;

public class UniqueSaveIDHiddenObjectManager : MonoBehaviour
{
    // any objects that are unique ids and under something hidden forever that need to be saved!
    public List<Transform> m_hiddenObjectsWithUniqueSaveIDs;
}
