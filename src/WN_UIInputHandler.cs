/*
 * Decides whether the mouse or the keyboard and controller are driving the UI by timestamping the
 * latest activity of each. WN_UIInputAdapter calls UpdateInput once per frame, passing whether its
 * move action changed, then reads the result through GetCurrentControllerType.
 */
using UnityEngine;
using InControl;

public class WN_UIInputHandler
{
    public enum e_inputType
    {
        INPUT_TYPE_NONE = 0,
        INPUT_TYPE_MOUSE = 1,
        INPUT_TYPE_KEYBOARDORCONTROLLER = 2,
    };

    // Public members
    public InControl.InControlInputModule m_inputModule;

    // Private Members
    protected Vector3 m_lastKnownMousePosition = Vector3.zero;
    /// <summary>
    /// Both timestamps start at zero, so until the mouse is seen away from the origin, the tie
    /// resolves to keyboard or controller.
    /// </summary>
    protected float m_lastTimestampMouse = 0f;
    protected float m_lastTimestampStick = 0f;
    /// <summary>
    /// Holds INPUT_TYPE_NONE, the enum's zero value, until the first UpdateInput call.
    /// </summary>
    protected WN_UIInputHandler.e_inputType m_currentInputType;

    public void UpdateInput(bool hasControllerMoved)
    {
        //----------- Check the mouse position
        if (m_lastKnownMousePosition != Input.mousePosition)
        {
            m_lastKnownMousePosition = Input.mousePosition;
            // Only a change in mouse position counts as mouse activity; clicks alone do not update
            // this timestamp.
            m_lastTimestampMouse = Time.realtimeSinceStartup;
        }

        //----------- Check for Keyboard or Controller
        if (hasControllerMoved)
        {
            m_lastTimestampStick = Time.realtimeSinceStartup;
        }


        //----------- Determining input type
        if (m_lastTimestampStick >= m_lastTimestampMouse)
        {
            // The greater-or-equal comparison sends ties to keyboard or controller, so mouse mode
            // needs mouse movement strictly later than the last stick change.
            m_currentInputType = e_inputType.INPUT_TYPE_KEYBOARDORCONTROLLER;
        }
        else
            m_currentInputType = e_inputType.INPUT_TYPE_MOUSE;
    } // UpdateInput

    /// <summary>
    /// Return current controller as string based for debugging
    /// </summary>
    /// <returns></returns>
    public string GetCurrentControllerTypeAsString()
    {
        string controllerName = string.Empty;
        switch (m_currentInputType)
        {
            case e_inputType.INPUT_TYPE_KEYBOARDORCONTROLLER:
                controllerName = "Keyboard or Controller";
                break;
            case e_inputType.INPUT_TYPE_MOUSE:
                controllerName = "Mouse";
                break;
            default:
            // Any value not listed above is also reported as "None".
            case e_inputType.INPUT_TYPE_NONE:
                controllerName = "None";
                break;
        }
        return controllerName;
    } // GetCurrentControllerTypeAsString

    /// <summary>
    /// Return current controller
    /// </summary>
    /// <returns></returns>
    public e_inputType GetCurrentControllerType()
    {
        return m_currentInputType;
    } // GetCurrentControllerType
}
