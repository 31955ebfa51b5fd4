/*
 * Drives a one-shot camera path from a debug cheat value and prunes the listed camera path
 * objects. Awake runs the trigger once; with no path requested it destroys every listed object
 * except ones equal to the m_debugKeepSet entry. Update retries each frame and then resets the
 * cheat to -1, so a request is acted on only once.
 */
using UnityEngine;

public class CameraFollowPath : MonoBehaviour
{
    public Animator m_cameraPathAnimator;
    public int m_debugKeepSet = -1;

    DebugCheats m_debugCheats;

    public GameObject[] m_cameraPathObjectsToActivate;

    void  Awake()
    {
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        m_debugCheats = gameController.GetComponent<DebugCheats>();

    	TriggerCameraPath();
	}

	void Update()
	{
        TriggerCameraPath(true);
        m_debugCheats.m_doCameraPath = -1;
	}

	void TriggerCameraPath(bool secondTime = false)
    {
        int whichNumber = -1;

		// Camera Trigger
		if (m_cameraPathAnimator != null && m_debugCheats.m_doCameraPath != -1 && !m_cameraPathAnimator.enabled)
		{
            m_cameraPathAnimator.enabled = true;
            // Cheat values are 1-based: m_doCameraPath 3 selects index 2 and sets the Animator
            // bool DoCameraPath3.
            whichNumber = m_debugCheats.m_doCameraPath - 1;
            int whoHash = Animator.StringToHash("DoCameraPath" + m_debugCheats.m_doCameraPath);
            m_cameraPathAnimator.SetBool(whoHash, true);
		}

		// Update's call stops here unless it just started a path, so objects are pruned only at
		// Awake or on a new trigger.
		if (secondTime && whichNumber < 0)
			return;


		for (int i = 0; i < m_cameraPathObjectsToActivate.Length; i++)
        {
            if ((whichNumber < 0) || ((i != whichNumber) && (i != m_debugKeepSet) &&
									  (m_cameraPathObjectsToActivate[i] != null) &&
									  (m_cameraPathObjectsToActivate[i] != m_cameraPathObjectsToActivate[whichNumber])))
            {
                if (m_debugKeepSet == -1 || m_cameraPathObjectsToActivate[m_debugKeepSet] != m_cameraPathObjectsToActivate[i])
                {
                    Destroy(m_cameraPathObjectsToActivate[i]);

                }
            }
        }

    }
}
