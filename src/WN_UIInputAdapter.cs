using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using InControl;

/// <summary>
/// Bridges InControl actions to the Unity EventSystem: tracks whether mouse or keyboard/controller
/// was used last, keeps a current selectable, and opens and closes panels.
/// </summary>
public class WN_UIInputAdapter : MonoBehaviour
{
    const float STICK_SENSITIVITY = 0.9f;

    /// <summary>
    /// Menu action set. m_move combines the four directions, so the direction bindings also drive
    /// EventSystem navigation.
    /// </summary>
    public class InputModuleActions : PlayerActionSet
    {
        public PlayerAction m_submit;
        public PlayerAction m_cancel;
        public PlayerAction m_left;
        public PlayerAction m_right;
        public PlayerAction m_up;
        public PlayerAction m_down;
        public PlayerTwoAxisAction m_move;
        public PlayerAction m_cheatButton1;
        public PlayerAction m_cheatButton2;
        public PlayerAction m_touchpad;

        public InputModuleActions()
        {
            m_submit = CreatePlayerAction("Submit");
            m_cancel = CreatePlayerAction("Cancel");
            m_left = CreatePlayerAction("Move Left");
            m_right = CreatePlayerAction("Move Right");
            m_up = CreatePlayerAction("Move Up");
            m_down = CreatePlayerAction("Move Down");
            m_cheatButton1 = CreatePlayerAction("Cheat 1");
            m_cheatButton2 = CreatePlayerAction("Cheat 2");
            // Argument order is negative X, positive X, negative Y, positive Y.
            m_move = CreateTwoAxisPlayerAction(m_left, m_right, m_down, m_up);
            m_touchpad = CreatePlayerAction("Touchpad");
        }
    }

    // ------------------------------------- Public members
    public Canvas m_currentUICanvas;
    public UIPanel m_currentUIPanel;
    public UISimpleDisplayScreen m_currentSimpleDisplay;
    protected UnityEngine.UI.Selectable m_currentSelectable;

    [Tooltip("Enable this checkbox during runtime to see what is selected in the UI.")]
    public bool m_DebuggingSelection = false;
    public string m_DebugDeviceName = string.Empty;
    public bool m_DebugToConsole = false;
    public GameObject m_selectedGameObject = null;

    public InControlInputModule m_inputModule;
    public InputModuleActions m_actions;

    // ------------------------------------- Protected and private variables
    protected EventSystem m_eventSystem;
    protected WN_UIInputHandler m_inputHandler;
    protected HUDManager m_hudManager;
    private GameInput m_gameInput;

    void Awake()
    {
        m_gameInput = GameInput.GetGameInput();
        GameObject centralSystemsGameObject = GameObject.FindGameObjectWithTag("CentralSystems");
        m_hudManager = HUDManager.GetHudManager();

        m_eventSystem = centralSystemsGameObject.GetComponent<EventSystem>();
        m_inputHandler = new WN_UIInputHandler();
        // Actions are created in Awake because Start hooks them into the input module.
        CreateActions();
    }

    void Start()
    {
        // Cache a reference to the InControlInputModule
        m_inputModule = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<InControl.InControlInputModule>();
        if (m_inputModule != null)
        {
            // Set up hooks to module action
            m_inputModule.SubmitAction = m_actions.m_submit;
            m_inputModule.CancelAction = m_actions.m_cancel;
            m_inputModule.MoveAction = m_actions.m_move;
        }
        else
        {
            Debug.LogError("InControl module not found when WN_UIInputAdapter.cs initialized!");
        }
    } // Start    

    void Update()
    {
        //-------------- Handle Mouse entities if they are moving
        HandleMouseActivity();

        //-------------- Keyboard or Controller  
        if (m_inputHandler.GetCurrentControllerType() == WN_UIInputHandler.e_inputType.INPUT_TYPE_KEYBOARDORCONTROLLER)
        {
            // Unselect the old thing, selected thing, if the pointer is over something else.
            // Turns off the green sprites on buttons in Steam Big Picture
            ExecuteEvents.Execute(m_eventSystem.currentSelectedGameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);

            if (m_eventSystem.currentSelectedGameObject != null)
            {
                m_currentSelectable = m_eventSystem.currentSelectedGameObject.GetComponent<UnityEngine.UI.Selectable>();
            }

        }
        //-------------- Mouse
        else if (m_inputHandler.GetCurrentControllerType() == WN_UIInputHandler.e_inputType.INPUT_TYPE_MOUSE)
        {
            // Check if any of the mouse over items should be selected
            List<RaycastResult> listOfButtons = GetListOfButtonsUnderMouse();
            foreach (RaycastResult buttonHit in listOfButtons)
            {
                // Only objects whose name contains "btn" are selected on hover, and nothing is
                // while a dialog box is open.
                if (buttonHit.gameObject.name.Contains("btn") && BasicDialogBoxManager.activeDialogBox == null)
                {
                    UnityEngine.UI.Selectable hoveredSelectable = buttonHit.gameObject.GetComponent<UnityEngine.UI.Selectable>();
                    if (hoveredSelectable != null)
                    {
                        m_currentSelectable = hoveredSelectable;
                        m_currentSelectable.Select();
                    }
                }
            }
        }

        // Cancel is polled every frame, whatever the input type.
        HandleCancel();
    }

    /// <summary>
    /// Checks if a UI Button should be submitted with the current input type
    /// </summary>
    public void HandleSubmit()
    {
        // See if our current access item needs clicking.
        if (m_currentSelectable == null)
        {
            // Try setting to the initial access item of the current panel
            if (m_currentUIPanel != null && m_currentUIPanel.m_initialElement != null)
            {
                m_currentSelectable = m_currentUIPanel.m_initialElement;
                if (m_currentSelectable != null)
                {
                    m_currentSelectable.Select();
                }
            }
        }
        else
        {
            // At least we have an item, fake a click to it.  This is better than calling onClick since it doesn't cause a highlight of the item.
            OnClick();
        }
    } // HandleSubmit

    /// <summary>
    /// Checks if a UI Panel should cancel with the current input type
    /// </summary>
    public void HandleCancel()
    {
        if (m_actions.m_cancel.WasPressed)
        {
            OnCancel();
        }
    } // HandleCancel

    /// <summary>
    /// Called if a dropdown was changed for Steam Big Picture.
    /// </summary>
    public void OnDropdownChanged(int index)
    {
        // Reselects the dropdown after its value changes so navigation keeps focus on it.
        if (m_currentSelectable is Dropdown)
        {
            m_currentSelectable.Select();
        }
    }

    /// <summary>
    /// UI and gameplay input are exclusive: enabling one disables the other.
    /// </summary>
    public void EnableUIInput()
    {
        m_actions.Enabled = true;
        m_gameInput.DisableGameInput();
    }

    public void DisableUIInput()
    {
        m_actions.Enabled = false;
        m_gameInput.EnableGameInput();
    }

    private void CreateActions()
    {
        m_actions = new InputModuleActions();

        // Since we opted to use controller buttons, only use those button bindings
        if (m_gameInput.SwapActionAndCancelButtons())
        {
            m_actions.m_submit.AddDefaultBinding(InControl.InputControlType.Action2);
            m_actions.m_cancel.AddDefaultBinding(InControl.InputControlType.Action1);
        }
        else
        {
            m_actions.m_submit.AddDefaultBinding(InControl.InputControlType.Action1);
            m_actions.m_cancel.AddDefaultBinding(InControl.InputControlType.Action2);
        }

        // Submit Options
        m_actions.m_submit.AddDefaultBinding(Key.Space);
        m_actions.m_submit.AddDefaultBinding(Key.Return);

        // Cancel Options
        m_actions.m_cancel.AddDefaultBinding(InControl.InputControlType.Options);
        m_actions.m_cancel.AddDefaultBinding(Key.Escape);
        m_actions.m_cancel.AddDefaultBinding(InControl.InputControlType.Start);
        m_actions.m_cancel.AddDefaultBinding(InControl.InputControlType.View);
        m_actions.m_cancel.AddDefaultBinding(InControl.InputControlType.Menu);
        m_actions.m_cancel.AddDefaultBinding(InControl.InputControlType.Plus);

        // Basic directions
        m_actions.m_up.AddDefaultBinding(InControl.InputControlType.LeftStickUp);
        m_actions.m_up.AddDefaultBinding(InControl.InputControlType.DPadUp);
        m_actions.m_up.AddDefaultBinding(Key.UpArrow);
        m_actions.m_up.AddDefaultBinding(Key.W);

        m_actions.m_down.AddDefaultBinding(InControl.InputControlType.LeftStickDown);
        m_actions.m_down.AddDefaultBinding(InControl.InputControlType.DPadDown);
        m_actions.m_down.AddDefaultBinding(Key.DownArrow);
        m_actions.m_down.AddDefaultBinding(Key.S);

        m_actions.m_left.AddDefaultBinding(InControl.InputControlType.LeftStickLeft);
        m_actions.m_left.AddDefaultBinding(InControl.InputControlType.DPadLeft);
        m_actions.m_left.AddDefaultBinding(Key.LeftArrow);
        m_actions.m_left.AddDefaultBinding(Key.A);

        m_actions.m_right.AddDefaultBinding(InControl.InputControlType.LeftStickRight);
        m_actions.m_right.AddDefaultBinding(InControl.InputControlType.DPadRight);
        m_actions.m_right.AddDefaultBinding(Key.RightArrow);
        m_actions.m_right.AddDefaultBinding(Key.D);

        // Cheat buttons
        m_actions.m_cheatButton1.AddDefaultBinding(InControl.InputControlType.LeftBumper);
        m_actions.m_cheatButton2.AddDefaultBinding(InControl.InputControlType.RightBumper);
    }

    void OnDestroy()
    {
        DestroyActions();
    }

    private void DestroyActions()
    {
        // Releases the action set from InControl so it no longer receives input after this object
        // is gone.
        m_actions.Destroy();
    }

    public bool IsUsingKeyboardOrController()
    {
        return m_inputHandler.GetCurrentControllerType() == WN_UIInputHandler.e_inputType.INPUT_TYPE_KEYBOARDORCONTROLLER;
    }

    /// <summary>
    /// Cleans up the previous panel or simple display, then initializes the one on the canvas.
    /// Passing allowCleanup as false keeps the old backgrounds visible.
    /// </summary>
    public void SetCurrentCanvas(Canvas canvas, bool allowCleanup = true)
    {
        // Clean up things for the last one
        if (m_currentUIPanel != null && m_currentUIPanel != canvas.GetComponent<UIPanel>() && allowCleanup)
        {
            m_currentUIPanel.PanelCleanUp();
        }
        else if (m_currentSimpleDisplay != null && m_currentSimpleDisplay != canvas.GetComponent<UISimpleDisplayScreen>() && allowCleanup)
        {
            m_currentSimpleDisplay.PanelCleanUp();
        }

        // set the current canvas
        m_currentUICanvas = canvas;
        m_currentUIPanel = canvas.GetComponent<UIPanel>();
        m_currentSimpleDisplay = canvas.GetComponent<UISimpleDisplayScreen>();
        if (m_currentUIPanel != null)
        {
            m_currentUIPanel.PanelInitialize();
            // The initial element is tracked even when PanelInitialize selected the in-game
            // element instead.
            m_currentSelectable = m_currentUIPanel.m_initialElement;
        }
        else if (m_currentSimpleDisplay != null)
        {
            m_currentSimpleDisplay.PanelInitialize();
            // Simple displays have no selection, so submit falls back to the panel's initial
            // element only if one exists.
            m_currentSelectable = null;
        }
        else
        {
            // if no directory, then mouse activity will be the only thing working
            m_currentSelectable = null;
        }
    } // SetCurrentCanvas

    protected void HandleMouseActivity()
    {
        // Check if stick should do anything
        bool hasControllerMoved = m_inputModule.MoveAction.HasChanged;

        m_inputHandler.UpdateInput(hasControllerMoved);

        if (m_inputHandler.GetCurrentControllerType() == WN_UIInputHandler.e_inputType.INPUT_TYPE_KEYBOARDORCONTROLLER)
        {
            // Disable the mouse now
            m_inputModule.allowMouseInput = false;
            m_inputModule.focusOnMouseHover = false;
            Cursor.visible = false;

            // If keyboard or controller
            // Is there anything currently selected
            if (hasControllerMoved)
            {
                // The selection is restored only when the EventSystem has lost it, for example
                // after the mouse cleared it.
                if (m_eventSystem.currentSelectedGameObject == null)
                {
                    // Should we replace the selectable with the UI panel initial element
                    if (m_currentSelectable == null && m_currentUIPanel != null)
                    {
                        m_currentSelectable = m_currentUIPanel.m_initialElement;
                    }

                    if (m_currentSelectable != null)
                    {
                        m_currentSelectable.Select();
                    }
                }
            }
        }
        else
        {
            // Mouse
            m_inputModule.allowMouseInput = m_actions.Enabled;
            m_inputModule.focusOnMouseHover = m_actions.Enabled;
            // The cursor also stays visible while any inventory is open, even when UI actions are
            // disabled.
            Cursor.visible = m_actions.Enabled || m_hudManager.AnyInventoryOpen();
        }
    }

    protected System.Collections.Generic.List<RaycastResult> GetListOfButtonsUnderMouse()
    {
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.position = Input.mousePosition;
        // Returns every UI hit under the cursor, not only buttons; the caller filters by name.
        EventSystem.current.RaycastAll(pointerData, raycastResults);
        return raycastResults;
    } // GetListOfButtonsUnderMouse

    public void OnCancel()
    {
        if (m_currentUIPanel != null)
        {
            m_currentUIPanel.HandleCancel();
        }
    } // OnCancel

    ///<summary>
    /// This should be called when the player pressed the SELECT button on the controller
    ///</summary>
    public void OnClick()
    {
        // Get current game object selected to fake a click event
        if (EventSystem.current.currentSelectedGameObject != null)
        {
            WN_Button button = EventSystem.current.currentSelectedGameObject.GetComponent<WN_Button>();
            if (button != null)
            {
                // Invokes the button's event directly instead of sending a click, so no press
                // highlight is shown.
                button.m_OnSubmit.Invoke();
                m_currentSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<UnityEngine.UI.Selectable>();
            }
            else
            {
                Debug.Log("Soft Warning:  No WN_Button action defined for '" + EventSystem.current.currentSelectedGameObject.name + "'");
            }
        }
        else
        {
            // With nothing selected this reselects the tracked element and does not submit it.
            m_currentSelectable.Select();
        }

    } // OnClick

    public WN_UIInputHandler.e_inputType GetControllerType()
    {
        return m_inputHandler.GetCurrentControllerType();
    }
}
