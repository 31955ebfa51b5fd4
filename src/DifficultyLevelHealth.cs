/*
 * Picks a health value from the four inspector fields according to the difficulty level currently
 * set on the DifficultyLevelManager. That manager is looked up on the object tagged
 * "CentralSystems" on every call.
 */
using UnityEngine;

public class DifficultyLevelHealth : MonoBehaviour {

    public float m_healthEasy = 40.0f;
    public float m_healthMedium = 30.0f;
    public float m_healthHard = 20.0f;
    public float m_healthImpossible = 10.0f;

    public float GetHealth()
    {

        DifficultyLevelManager manager = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<DifficultyLevelManager>();

        // Stays 0 when the level matches none of the four cases, so an unhandled level returns
        // zero health after logging.
        float health = 0.0f;

        switch (manager.mv_currentDifficultyLevel)
        {
            case eDifficultyLevels.Easy:
                health = m_healthEasy;
                break;
            case eDifficultyLevels.Medium:
                health = m_healthMedium;
                break;
            case eDifficultyLevels.Hard:
                health = m_healthHard;
                break;
            case eDifficultyLevels.Impossible:
                health = m_healthImpossible;
                break;
            default:
                Debug.Log("Unimplemented Health Level!");
                break;
        }

        return health;
    }
}
