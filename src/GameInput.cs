/*
 * Wraps an InControl action set for gameplay input and answers which kind of device the player is
 * using. Awake builds and enables the action set and looks up the clock, saved settings and debug
 * cheats through tagged objects. Start applies default bindings, lets SavedSettings restore its
 * bindings, then records the current stick and mouse positions. FixedUpdate timestamps any stick
 * or mouse change, and IsUsingAController compares those timestamps. The button-swap queries feed
 * the default and swappable bindings, so the action set's layout follows the same rule everywhere.
 */
using System;
using UnityEngine;
using InControl;


public class GameInput : MonoBehaviour
{

	[HideInInspector]
	public WN_PlayerActionSet m_actionSet;
    [HideInInspector]
    public bool m_aimMode = false;
    [HideInInspector]
    public float m_lastTimeInAimMode = 0.0f;
    [HideInInspector]
    public bool m_aimingController = false;
    [HideInInspector]
    public Vector3 m_analogAimPos;
    [HideInInspector]
    public Vector3 m_analogAimPosShooting;
    [HideInInspector]
    public float m_timeLastMouseMovement;
    [HideInInspector]
    public float m_timeLastStickMovement;
    /// <summary>
    /// Last seen stick and mouse values; FixedUpdate uses them only to detect a change since the
    /// previous step.
    /// </summary>
    Vector2 m_previousStick1Position;
    Vector2 m_previousStick2Position;
    Vector3 m_previousMousePosition;

    PPClock m_clock;
    protected SavedSettings m_savedSettings;

    DebugCheats m_debugCheats;
    protected const string PLAYERPREFS_BINDINGS = "PLAYERPREFS_BINDINGS";

    void Awake() {

        // Built in Awake rather than Start, so the action set exists before Start applies bindings
        // to it.
        m_actionSet = new WN_PlayerActionSet();
        m_actionSet.Enabled = true;
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
        m_clock = centralSystems.GetComponent<PPClock>();

        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        m_savedSettings = gameController.GetComponent<SavedSettings>();
        m_debugCheats = gameController.GetComponent<DebugCheats>();
    }

    void Start()
    {
        // Defaults are set first and SavedSettings restores afterwards, so whatever it restores is
        // applied after the defaults.
        GameInputSetDefaultBindings();
        m_savedSettings.RestoreBindings();

        // Seeded with the current values so the first FixedUpdate does not count the starting
        // position as movement.
        m_previousStick1Position = m_actionSet.movePlayerStick.Vector;
        m_previousStick2Position = m_actionSet.moveCamera.Vector;
        m_previousMousePosition = Input.mousePosition;
    }

    void FixedUpdate() {
        // A change on either stick stamps the time, and both previous values are refreshed
        // together so the next step compares against this one.
        if(m_previousStick1Position != m_actionSet.movePlayerStick.Vector || m_previousStick2Position != m_actionSet.moveCamera.Vector) {
            m_timeLastStickMovement = m_clock.unscaledTime;
            m_previousStick1Position = m_actionSet.movePlayerStick.Vector;
            m_previousStick2Position = m_actionSet.moveCamera.Vector;
        }
        if(m_previousMousePosition != Input.mousePosition) {
            m_timeLastMouseMovement = m_clock.unscaledTime;
            m_previousMousePosition = Input.mousePosition;
        }
    }

    public void EnableGameInput()
    {
        m_actionSet.Enabled = true;
    }

    public void DisableGameInput()
    {
        m_actionSet.Enabled = false;
    }

	void OnDestroy()
	{
		// The reference is cleared after Destroy, so any later use of m_actionSet on this
		// component fails rather than reaching a destroyed set.
		m_actionSet.Destroy();
		m_actionSet = null;
	}

    public static GameInput GetGameInput()
    {
        // Searches by tag on every call, so callers that need it often may want to keep the
        // result.
        return GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<GameInput>();
    }

    /// <summary>
    /// Returns the name of the first keyboard binding, or an empty string if none exists. With
    /// bindings [gamepad, keyboard] the loop stops at i = 1; with none, i ends at Count.
    /// </summary>
    public string GetKeyboardBinding(PlayerAction theAction)
    {
        int i = 0;
        for (; i < theAction.Bindings.Count; i++)
        {
            if (theAction.Bindings[i].DeviceClass == InputDeviceClass.Keyboard)
            {
                break;
            }
        }
        string theBinding = String.Empty;
        if (i < theAction.Bindings.Count)
        {
            theBinding = theAction.Bindings[i].Name;
        }
        return theBinding;
    }

    public bool ActionCancelSwapInput(bool mainMenuButtons = false) {
        // Swapping applies in gameplay only when the traditional view-and-sprint setting is off,
        // but always for main menu buttons. Example: Switch test on, traditional on gives false in
        // gameplay and true with mainMenuButtons.
        return SwapActionAndCancelButtons() && (mainMenuButtons || !m_savedSettings.m_traditionalViewAndSprintButtons);
    }

    protected void GameInputSetDefaultBindings() {
        m_actionSet.SetDefaultBindings(ActionCancelSwapInput());
    }

    public void ResetBindingsToDefault() {
        // Clears first so defaults don't pile onto existing bindings; unlike Start, saved bindings
        // are not restored afterwards.
        m_actionSet.ClearAllBindings();
        m_actionSet.SetDefaultBindings(ActionCancelSwapInput());
    }

    public void UpdateSwitchSwappableButtons() {
        m_actionSet.SetupSwitchSwappableButtons(ActionCancelSwapInput());
    }

    public bool ControllerAimingButtonDown () {
        return m_actionSet.controllerAim.IsPressed;
    }

    public bool UsingAMouse()
    {
        return !IsUsingAController();
    }

    public bool InAimMode()
    {
        return m_aimMode;
    }


    public bool IsUsingAController()
    {
        // Both timestamps start at 0, so with a device attached and no movement yet, the tie
        // counts as a controller; a mouse move after the last stick move switches back.
        return (m_debugCheats != null && m_debugCheats.m_testSwitchButtons) || (InputManager.Devices.Count > 0 && m_timeLastMouseMovement <= m_timeLastStickMovement);
    }

    public bool IsPS4JapaneseTerritory()
    {
        // Returns false, so SwapActionAndCancelButtons depends only on the Switch test flag.
        return false;
    }

    public bool SwapActionAndCancelButtons() {
        return IsUsingASwitchController() || IsPS4JapaneseTerritory();
    }

    public bool IsUsingASwitchController() {
        return (m_debugCheats != null && m_debugCheats.m_testSwitchButtons);
    }

    public bool IsUsingAnXboxController() {
        // Looks only at the first device, and any name without "PlayStation" counts as Xbox; with
        // no devices it returns false.
        if (InputManager.Devices.Count > 0) {
            string theName = InputManager.Devices[0].Name;
            return !theName.Contains("PlayStation");
        }
        return false;
    }
}
