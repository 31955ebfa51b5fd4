/*
 * Hides its GameObject on the first Update when m_hideAtStart is set, and in the editor draws
 * arrows from each level script that lists this object to be shown or hidden.
 */
using UnityEngine;

public class HideShowObject : MonoBehaviour 
{
  public bool m_hideAtStart;
  /// <summary>
  /// Keeps the hide to a single time, so once a level script reactivates the object, Update does
  /// not switch it off again.
  /// </summary>
  private bool m_didHiding;

  void Update()
  {
    if (m_hideAtStart && !m_didHiding)
    {
      m_didHiding = true;
      gameObject.SetActive(false);
    }
  }

  void OnDrawGizmosSelected()
  {
    // Each match in either array draws one arrow, so an object listed in both arrays of one script
    // gets two arrows.
    GameObject[] gameObjectsTriggers = GameObject.FindGameObjectsWithTag("Script");
    LevelScript levelScript;
    foreach (GameObject curGameObject in gameObjectsTriggers)
    {
      levelScript = curGameObject.GetComponent<LevelScript>();
      if (levelScript != null)
      {
        for (int objectLoop = 0; objectLoop < levelScript.m_objectsToShow.Length; objectLoop++)
        {
          if (levelScript.m_objectsToShow[objectLoop] == gameObject)
          {
            MyGizmoHelper.DrawLineArrow(levelScript.transform.position, transform.position);
          }
        }

        for (int objectLoop = 0; objectLoop < levelScript.m_objectsToHide.Length; objectLoop++)
        {
          if (levelScript.m_objectsToHide[objectLoop] == gameObject)
          {
            MyGizmoHelper.DrawLineArrow(levelScript.transform.position, transform.position);
          }
        }
      }
    }
  }
}
