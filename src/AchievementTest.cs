/*
 * Drives a test screen for achievements. It reads menu input through an InControl action set and
 * keeps a UI selection alive for keyboard and controller use. Submit is forwarded to the selected
 * button's WN_Button.m_OnSubmit event. Awake creates the input handler; Start creates the Steam
 * platform, builds the bindings and hands the move action to the input module. Each Update then
 * handles submit or cancel before refreshing the debug labels. m_lastSelectedUIElement is shared
 * by Start, Update and OnClick so a lost selection can be restored, while InitializePlatform and
 * AwardSelectedAchievement forward straight to the platform object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using InControl;

public class AchievementTest : MonoBehaviour {

	public InControlInputModule m_inputModule;
	public Button m_initialSelectedButton;
	public Text m_loginState;
	public EventSystem m_eventSystem;

	protected BaseAchievementPlatform m_achievementPlatform;
	public Text m_txtSelectedObject;
	public Text m_txtSubmitPressed;
	public Text m_txtControllerConnected;
	protected AchievementTest_ActionSet m_actionSet;

	/// <summary>
	/// Last Selectable known to hold focus; OnClick reselects it when the event system has no
	/// current selection.
	/// </summary>
	protected Selectable m_lastSelectedUIElement = null;
	protected WN_UIInputHandler m_inputHandler;

	public UnityEvent m_cancelAction;

	protected bool m_testNotRun = true;


	private void Awake()
	{
		// Created in Awake so it exists before Start assigns its input module and before the first
		// Update asks for the controller type.
		m_inputHandler = new WN_UIInputHandler();
	}

	// Use this for initialization
	void Start()
	{
		m_achievementPlatform = new SteamAchievementPlatform();

		Debug.Log( Time.realtimeSinceStartup + "/select call 1" ) ;
		m_initialSelectedButton.Select();

		m_txtSelectedObject.text = string.Empty;

		m_actionSet = new AchievementTest_ActionSet();
		Debug.Log( Time.realtimeSinceStartup + "/m_actionSet created=" + m_actionSet ) ;
		// CreateActions replaces m_actionSet with a fresh set and binds it, so the move action
		// read below comes from that newer set.
		CreateActions();

		InControlInputModule inputModule = m_inputModule;
		if ( inputModule != null )
		{
			// Navigation in the InControl module then follows the combined stick, arrow, WASD and
			// d-pad bindings.
			inputModule.MoveAction = m_actionSet.m_move;
			m_inputHandler.m_inputModule = inputModule;

			Debug.Log( "Input module should be initialized now..." );
		}

		if ( m_lastSelectedUIElement == null )
		{
			// Seeds the fallback target with the initial button so OnClick has something to
			// reselect if the event system loses its selection.
			m_lastSelectedUIElement = m_initialSelectedButton;

			Debug.Log( Time.realtimeSinceStartup + "/select call 2" );
			m_lastSelectedUIElement.Select();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// For keyboard or controller input, the selected object gets a pointer exit so the mouse
		// hover look is cleared. When nothing is selected, the last selection is kept as it was.
		if( m_inputHandler.GetCurrentControllerType() == WN_UIInputHandler.e_inputType.INPUT_TYPE_KEYBOARDORCONTROLLER )
		{
			PointerEventData pointerData = new PointerEventData( EventSystem.current );
			ExecuteEvents.Execute( m_eventSystem.currentSelectedGameObject, pointerData, ExecuteEvents.pointerExitHandler );

			if( m_eventSystem.currentSelectedGameObject != null )
			{
				// Only a non-null selection is recorded, so losing focus keeps the previous
				// element as the fallback.
				m_lastSelectedUIElement = m_eventSystem.currentSelectedGameObject.GetComponent< Selectable >();
			}
		}

		if( m_actionSet.m_submit.WasPressed )
		{
			// OnClick reselects the last element when nothing is selected, so it is skipped only when
			// there is neither.
			if( m_eventSystem.currentSelectedGameObject != null || m_lastSelectedUIElement != null )
			{
				OnClick();
			}
		}
		else if( m_actionSet.m_cancel.WasPressed )
		{
			// Cancel is checked only when Submit was not pressed this frame, so pressing both runs
			// only the submit path.
			OnCancel();
		}

		// Runs after input handling so the labels show this frame's selection and submit state.
		OutputDebugInfo();
	}

	protected void OutputDebugInfo()
	{
		m_loginState.text = m_achievementPlatform.IsLoggedIn() ? "Logged in " : "Not logged in";

		if( m_lastSelectedUIElement != null )
		{
			m_txtSelectedObject.text = "Last selected: " + m_lastSelectedUIElement.name + "/Current: " + m_eventSystem.currentSelectedGameObject;
		}
		else
		{
			m_txtSelectedObject.text = "Last selected: NONE/Current: " + m_eventSystem.currentSelectedGameObject;
		}

		m_txtSubmitPressed.text = "Submit pressed?" + m_actionSet.m_submit.IsPressed;
		m_txtControllerConnected.text = "Active device class: " + InputManager.ActiveDevice.Name + "/Controller Type: " + m_inputHandler.GetCurrentControllerTypeAsString();
	}

	public void OnCancel()
	{
		Debug.Log( "OnCancel" );

		// Invoke runs every listener registered on the event; with none registered it does
		// nothing.
		if( m_cancelAction != null )
		{
			m_cancelAction.Invoke();
		}
	}

	public void OnClick()
	{
		Debug.Log( "AchievementTest: OnClick" );

		// A selected object without a WN_Button is only reported as an error, and its Selectable
		// is not recorded.
		if( EventSystem.current.currentSelectedGameObject != null )
		{
			WN_Button wn_button = EventSystem.current.currentSelectedGameObject.GetComponent< WN_Button >();
			if ( wn_button != null )
			{
				Debug.Log( "AchievementTest: invoking '" + wn_button.m_OnSubmit + "'" );
				wn_button.m_OnSubmit.Invoke();

				// Records the submitted element so a later submit with nothing selected reselects
				// it.
				m_lastSelectedUIElement = EventSystem.current.currentSelectedGameObject.GetComponent< Selectable >();
			}
			else
			{
				Debug.LogError( "No WN_Button action defined for '" + EventSystem.current.currentSelectedGameObject.name + "'" );
			}
		}
		else
		{
			Debug.Log( Time.realtimeSinceStartup + "/select call 6" );
			// With nothing selected, submit only restores focus to the remembered element; the
			// next submit then activates it.
			m_lastSelectedUIElement.Select();
		}
	}

	public void InitializePlatform()
	{
		m_achievementPlatform.Initialize();
	}

	public void AwardSelectedAchievement( int internalAchievementID )
	{
		Debug.Log( "AwardSelectedAchievement: " + internalAchievementID );
		m_txtSelectedObject.text += "AwardSelectedAchievement(" + internalAchievementID + ")\n";
		// Passes 100 as the completion value; the platform maps the internal ID to its own
		// achievement name.
		m_achievementPlatform.AwardAchievement( internalAchievementID, 100 );
	}

	// ---------------- Input Management -------------------------

	private void CreateActions()
	{
		// Default bindings: Submit on Action1, Space, Return and left mouse; Cancel on Action2 and
		// Escape; each direction on the left stick, an arrow key, a WASD key and the d-pad.
		m_actionSet = new AchievementTest_ActionSet();

		m_actionSet.m_submit.AddDefaultBinding( InputControlType.Action1 );
		m_actionSet.m_submit.AddDefaultBinding(Key.Space);
		m_actionSet.m_submit.AddDefaultBinding(Key.Return);
		m_actionSet.m_submit.AddDefaultBinding( Mouse.LeftButton );

		m_actionSet.m_cancel.AddDefaultBinding( InputControlType.Action2 );
		m_actionSet.m_cancel.AddDefaultBinding(Key.Escape);

		m_actionSet.m_up.AddDefaultBinding( InputControlType.LeftStickUp );
		m_actionSet.m_up.AddDefaultBinding(Key.UpArrow);
		m_actionSet.m_up.AddDefaultBinding(Key.W);
		m_actionSet.m_up.AddDefaultBinding( InputControlType.DPadUp );

		m_actionSet.m_down.AddDefaultBinding( InputControlType.LeftStickDown );
		m_actionSet.m_down.AddDefaultBinding(Key.DownArrow);
		m_actionSet.m_down.AddDefaultBinding(Key.S);
		m_actionSet.m_down.AddDefaultBinding( InputControlType.DPadDown );

		m_actionSet.m_left.AddDefaultBinding( InputControlType.LeftStickLeft );
		m_actionSet.m_left.AddDefaultBinding(Key.LeftArrow);
		m_actionSet.m_left.AddDefaultBinding(Key.A);
		m_actionSet.m_left.AddDefaultBinding( InputControlType.DPadLeft );

		m_actionSet.m_right.AddDefaultBinding( InputControlType.LeftStickRight );
		m_actionSet.m_right.AddDefaultBinding(Key.RightArrow);
		m_actionSet.m_right.AddDefaultBinding(Key.D);
		m_actionSet.m_right.AddDefaultBinding( InputControlType.DPadRight );
	}

}

/// <summary>
/// Groups the menu actions; m_move combines the four directional actions into one two-axis action
/// used for UI navigation.
/// </summary>
public class AchievementTest_ActionSet : PlayerActionSet
{
	public PlayerAction m_submit;
	public PlayerAction m_cancel;
	public PlayerAction m_left;
	public PlayerAction m_right;
	public PlayerAction m_up;
	public PlayerAction m_down;
	public PlayerTwoAxisAction m_move;

	public AchievementTest_ActionSet()
	{
		m_submit = CreatePlayerAction( "Submit" );
		m_cancel = CreatePlayerAction( "Cancel" );
		m_left = CreatePlayerAction( "Move Left" );
		m_right = CreatePlayerAction( "Move Right" );
		m_up = CreatePlayerAction( "Move Up" );
		m_down = CreatePlayerAction( "Move Down" );
		// InControl takes negative X, positive X, negative Y, positive Y, so left, right, down, up
		// give the usual axis signs.
		m_move = CreateTwoAxisPlayerAction( m_left, m_right, m_down, m_up );
	}
};
