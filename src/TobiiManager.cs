/*
 * Gathers eye-tracker checks in one place: whether gaze features may run, and where the player is
 * looking. IsEnabled combines the saved setting, a debug switch, the device connection and a
 * recent gaze sample. Each Do method then adds its own feature setting, and aiming also waits
 * until the camera input is idle. GazePointClose compares an object's viewport position with the
 * gaze point to decide whether the player is looking near it.
 */
using UnityEngine;
using Tobii.Gaming;

public class TobiiManager : MonoBehaviour {
    private SavedSettings m_savedSettings;
    private GameInput m_gameInput;
    private DebugCheats m_debugCheats;
    private Camera m_cameraMain;

    private void Awake()
    {
        Debug.Log("Game is running on supported platform for Tobii.");

        // SavedSettings and DebugCheats come from the object tagged GameController, which must
        // exist when this Awake runs.
        GameObject gameController = GameObject.FindGameObjectWithTag(Tags.gameController);
        m_savedSettings = gameController.GetComponent<SavedSettings>();
        m_debugCheats = gameController.GetComponent<DebugCheats>();

        m_gameInput = GameInput.GetGameInput();
        m_cameraMain = Camera.main;
    }

    public bool IsTobiiBuild()
    {
        return !m_debugCheats.m_disableTobii;
    }

    public bool TobiiConnected()
    {
        return TobiiAPI.IsConnected;
    }

    public bool IsEnabled()
    {
        bool ret = false;
        if (m_savedSettings.m_tobiiOn && IsTobiiBuild())
        {
            if (TobiiAPI.IsConnected)
            {
                // A gaze sample that is not recent counts as disabled, so every feature switches
                // off while no fresh sample arrives.
                if (TobiiAPI.GetGazePoint().IsRecent())
                {
                    ret = true;
                }
            }
        }
        return ret;
    }

    public bool DoTobiiAiming()
    {
        // Any non-zero camera input on either axis turns gaze aiming off.
        return IsEnabled() && m_savedSettings.m_tobiiAiming
            && 0.0f == m_gameInput.m_actionSet.moveCamera.Vector.x
            && 0.0f == m_gameInput.m_actionSet.moveCamera.Vector.y
            ;
    }
    public bool DoTobiiUsableObjectsGlow()
    {
        return IsEnabled() && m_savedSettings.m_tobiiUseableGlow;
    }
    public bool DoTobiiLookAround()
    {
        return IsEnabled() && m_savedSettings.m_tobiiLookAround;
    }

    public bool DoTobiiSightCones()
    {
        return IsEnabled() && m_savedSettings.m_tobiiSightCones;
    }

    public bool DoTobiiCeilings()
    {
        return IsEnabled() && m_savedSettings.m_tobiiCeilings;
    }
    public bool DoTobiiCleanUI()
    {
        return IsEnabled() && m_savedSettings.m_tobiiCleanUI;
    }

    public bool IsValid()
    {
        return TobiiAPI.GetGazePoint().IsValid;
    }

    public bool IsRecent()
    {
        return TobiiAPI.GetGazePoint().IsRecent();
    }
    
    public Vector2 GetGazePointGUI()
    {
        return TobiiAPI.GetGazePoint().GUI;
    }
    public Vector2 GetGazePointScreen()
    {
        return TobiiAPI.GetGazePoint().Screen;
    }
    public Vector2 GetGazePointViewport()
    {
        return TobiiAPI.GetGazePoint().Viewport;
    }

    // Check the position of objects against the gazepoint
    // typically we want to check if it's close enough to highlight or show something

    public bool GazePointClose( Vector3 position, Renderer theRenderer )
    {
        bool ret = false;
        if (IsEnabled() && IsRecent() && theRenderer.isVisible)
        {
            // Viewport coordinates run 0 to 1 across the screen; converting to Vector2 drops the
            // depth.
            Vector2 objectPosition = m_cameraMain.WorldToViewportPoint( position );
            Vector2 gazeDelta = TobiiAPI.GetGazePoint().Viewport - objectPosition;
            // A squared distance under 0.025 means within about 0.158 viewport units: an offset of
            // 0.1 on both axes gives 0.02, which counts as close.
            if ( gazeDelta.sqrMagnitude < 0.025f )
            {
                ret = true;
            }
        }
        return ret;
    }
}
