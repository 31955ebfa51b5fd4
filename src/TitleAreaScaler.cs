/*
 * Shrinks or enlarges the viewports of the main camera and of the listed cameras, keeping them
 * centred, when Page Down or Page Up is pressed. Awake builds the list with the tagged main camera
 * first and skips any listed camera equal to it, so none is scaled twice. Each press multiplies
 * every viewport's width and height by one step factor. mv_currentScale tracks the running
 * product, which stops shrinking at m_minimumScale and enlarging at 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitleAreaScaler : MonoBehaviour
{
    public Camera[] m_camerasToAffect;
    public float m_scalePerChange = 0.01f;
    public float m_minimumScale = 0.6f;

    float mv_currentScale;
    List<Camera> mv_camerasList;
    void Awake()
    {
        mv_currentScale = 1.0f;

        mv_camerasList = new List<Camera>();
        GameObject goMainCameraObject = GameObject.FindGameObjectWithTag("MainCamera");
        Camera mainCamera = null;
        if (goMainCameraObject)
        {
            mainCamera = goMainCameraObject.GetComponent<Camera>();
            mv_camerasList.Add(mainCamera);
        }
        for (int ix = 0; ix < m_camerasToAffect.Length; ix++)
        {
            if (m_camerasToAffect[ix] != mainCamera)
            {
                mv_camerasList.Add(m_camerasToAffect[ix]);
            }
        }
    }

	void SetCameraScale(Camera cam, float scaleFactor)
	{
		Rect rect = cam.rect;
		rect.width *= scaleFactor;
		rect.height *= scaleFactor;
		// The offset is recomputed from the new size, not the old offset, so the viewport stays
		// centred. For example, a width of 0.8 gives an x of 0.1.
		rect.x = (1.0f - rect.width) / 2.0f;
		rect.y = (1.0f - rect.height) / 2.0f;
		cam.rect = rect;
	}

    void Update()
    {
        float newScale = 1.0f;
        if (Input.GetKeyDown(KeyCode.PageDown))
        {
            if(mv_currentScale > m_minimumScale)
            {
                // Steps multiply, so they do not cancel exactly: 0.99 × 1.01 = 0.9999. The limit
                // is checked before the step, so the scale can end just below m_minimumScale; from
                // 0.605, one 1% step gives about 0.599.
                mv_currentScale *= (1.0f - m_scalePerChange);
                newScale = (1.0f - m_scalePerChange);

                foreach(Camera cam in mv_camerasList)
                {
                    SetCameraScale(cam, newScale);
                }
                Debug.Log("title Area shrink screen " + mv_currentScale );                    
            }
        }
        else if (Input.GetKeyDown(KeyCode.PageUp))
        {
            // Enlarging is allowed while the scale is below 1, so the last step can take it
            // slightly above 1. For example, 0.9999 × 1.01 is about 1.0099.
            if (mv_currentScale < 1.0f)
            {
                mv_currentScale *= (1.0f + m_scalePerChange);
                newScale = (1.0f + m_scalePerChange);
                foreach (Camera cam in mv_camerasList)
                {
                    SetCameraScale(cam, newScale);
                }
                Debug.Log("title Area enlarge screen " + mv_currentScale );                    
            }
        }
    }
}
