/*
 * When the scene starts, keeps one randomly chosen object from the list and destroys all the
 * others.
 */
using UnityEngine;

public class ObjectRandomizer : MonoBehaviour
{
    public GameObject[] m_objectsToRandomize;

    void Start()
    {
        // With zero or one object, nothing is destroyed.
        if(m_objectsToRandomize.Length > 1)
        {
            int indexToUse = RandomPP.Range(0,m_objectsToRandomize.Length);
            for(int i = 0; i < m_objectsToRandomize.Length; ++i)
            {
                if(i != indexToUse)
                {
                    GameObject.Destroy(m_objectsToRandomize[i]);
                }
            }
        }
    }

    void OnDrawGizmosSelected()
    {   
        // Editor aid: draws an arrow to each listed object and logs a warning for every empty
        // slot.
        for(int i = 0; i < m_objectsToRandomize.Length; ++i)
        {
            if(m_objectsToRandomize[i] != null)
            {
                MyGizmoHelper.DrawLineArrow(transform.position, m_objectsToRandomize[i].transform.position);
            }
            else
            {
                Debug.LogWarning("Object randomizer null object!");
            }
        }
    }
}
