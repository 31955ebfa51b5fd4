/*
 * Lets the player rebind keyboard keys for each game action, using the InControl input library.
 * PanelInitialize reads the shared GameInput, writes each action's current key into its label,
 * gathers the Button on each label, builds the blocked-key list and shows the keyboard rows.
 * Clicking a label runs a ListenForBinding handler, which goes through InputClicked: it sets the
 * listen options, starts listening on that action and locks the rest of the UI. When a key
 * arrives, OnBindingFoundBlockKeys unlocks the UI and accepts or rejects it, and an accepted key
 * triggers OnBindingAdded, which refreshes every label. m_waitingForBinding is true only between
 * those two points, and it stops the Escape handlers from leaving the panel while a key is
 * awaited.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using InControl;

public class MenuPanelPCControls : UIPanel
{

	/// <summary>
	/// Exactly one of these two return buttons is active, chosen in PanelInitialize by whether a
	/// game is in progress.
	/// </summary>
	public Button m_returnToMainMenu;
	public Button m_returnToInGameMenu;
	public Button m_resetToDefaults;
	public Button m_showGamepad;
	/// <summary>
	/// Hidden each time the panel opens and when the keyboard side is hidden, and shown only to
	/// explain a rejected key.
	/// </summary>
	public Text m_informationDisplay;

	/// <summary>
	/// Each label's GameObject must also carry the Button that starts listening, and its parent is
	/// the row that HideShowAllKeyboard toggles.
	/// </summary>
	public Text m_moveUp;
	public Text m_moveDown;
	public Text m_moveLeft;
	public Text m_moveRight;
	public Text m_sprint;
	public Text m_visionMode;
	public Text m_moveTowardCursor;
	public Text m_swingCameraUp;
	public Text m_swingCameraDown;
	public Text m_swingCameraLeft;
	public Text m_swingCameraRight;
	public Text m_zoomCamera;
	public Text m_actionGeneral;
	public Text m_nonLethalAction;
	public Text m_lethalAction;
	public Text m_throwRock;
	public Text m_gearInventory;
	public Text m_notesInventory;
	public Text m_map;
	
	private GameInput m_gameInput;

	/// <summary>
	/// True from InputClicked until OnBindingFoundBlockKeys runs, so Escape during that window
	/// cancels the rebind instead of leaving the menu.
	/// </summary>
	private bool m_waitingForBinding;
	/// <summary>
	/// Filled in PanelInitialize in the same order as the labels, and used by HideShowAllKeyboard,
	/// DisableAll and EnableAll, so none of those may run before it is built.
	/// </summary>
	private List<Button> m_buttonList;

	/// <summary>
	/// Keys a player may not bind, matched against each found binding in OnBindingFoundBlockKeys.
	/// </summary>
	private List<BindingSource> m_blockedBindings;

	public override void PanelInitialize ()
	{
		//Setup up our PlayerActions
		m_gameInput = GameInput.GetGameInput();

		//Setup our key buttons
		SetupButtonsOnScreen();

		// The stored previous selection is reselected after the base setup and then cleared, so it
		// is used only once.
		base.PanelInitialize();

		//hack to make sure right button is selected
		if (m_myUIController.m_previousSelection != null) {
			m_myUIController.m_previousSelection.Select ();
			m_myUIController.m_previousSelection = null;
		}

		//either show go back to main menu, or show go back to game's pause menu.
		//these are mutually exclusive
		if (m_centralManager.InMiddleOfGame())
		{
			m_returnToMainMenu.gameObject.SetActive(false);
			m_returnToInGameMenu.gameObject.SetActive (true);
		}
		else
		{
			m_returnToMainMenu.gameObject.SetActive(true);
			m_returnToInGameMenu.gameObject.SetActive (false);
		}

		// Hides any rejection message left over from a previous visit.
		m_informationDisplay.gameObject.SetActive (false);

		m_buttonList = new List<Button>();
		m_buttonList.Add (m_moveUp.GetComponent<Button> ());
		m_buttonList.Add (m_moveDown.GetComponent<Button> ());
		m_buttonList.Add (m_moveLeft.GetComponent<Button>());
		m_buttonList.Add (m_moveRight.GetComponent<Button>());
		m_buttonList.Add (m_sprint.GetComponent<Button>());
		m_buttonList.Add (m_visionMode.GetComponent<Button>());
		m_buttonList.Add (m_moveTowardCursor.GetComponent<Button>());
		m_buttonList.Add (m_swingCameraUp.GetComponent<Button>());
		m_buttonList.Add (m_swingCameraDown.GetComponent<Button>());
		m_buttonList.Add (m_swingCameraLeft.GetComponent<Button>());
		m_buttonList.Add (m_swingCameraRight.GetComponent<Button>());
		m_buttonList.Add (m_zoomCamera.GetComponent<Button>());
		m_buttonList.Add (m_actionGeneral.GetComponent<Button>());
		m_buttonList.Add (m_nonLethalAction.GetComponent<Button>());
		m_buttonList.Add (m_lethalAction.GetComponent<Button>());
		m_buttonList.Add (m_throwRock.GetComponent<Button>());
		m_buttonList.Add (m_gearInventory.GetComponent<Button>());
		m_buttonList.Add (m_notesInventory.GetComponent<Button>());
		m_buttonList.Add (m_map.GetComponent<Button>());

		// Must run before any rebind can start, because OnBindingFoundBlockKeys searches this
		// list.
		SetupBlockedBindings ();

		// Runs last because it walks m_buttonList, which is only built above.
		HideShowAllKeyboard(true);
	}

	/// <summary>
	/// An action with no bindings gets an empty label; otherwise GameInput supplies the keyboard
	/// binding's display text.
	/// </summary>
	public void ShowBinding(Text placeToShow, PlayerAction theAction)
	{
		if (theAction.Bindings.Count > 0)
		{
			placeToShow.text = m_gameInput.GetKeyboardBinding(theAction);
		}
		else
		{
			placeToShow.text = string.Empty;
		}
	}

	/// <summary>
	/// Rewrites all 19 labels from the live bindings, and is called on open, after a reset and
	/// after every accepted key.
	/// </summary>
	public void SetupButtonsOnScreen()
	{
		ShowBinding (m_moveUp, m_gameInput.m_actionSet.movePlayerUpKey);
		ShowBinding (m_moveDown, m_gameInput.m_actionSet.movePlayerDownKey);
		ShowBinding (m_moveLeft, m_gameInput.m_actionSet.movePlayerLeftKey);
		ShowBinding (m_moveRight, m_gameInput.m_actionSet.movePlayerRightKey);
		ShowBinding (m_sprint, m_gameInput.m_actionSet.sprint);
		ShowBinding (m_visionMode, m_gameInput.m_actionSet.visionMode);
		ShowBinding (m_moveTowardCursor, m_gameInput.m_actionSet.movePlayerTowardMouse);
		ShowBinding (m_swingCameraUp, m_gameInput.m_actionSet.moveCameraUp);
		ShowBinding (m_swingCameraDown, m_gameInput.m_actionSet.moveCameraDown);
		ShowBinding (m_swingCameraLeft, m_gameInput.m_actionSet.moveCameraLeft);
		ShowBinding (m_swingCameraRight, m_gameInput.m_actionSet.moveCameraRight);
		ShowBinding (m_zoomCamera, m_gameInput.m_actionSet.zoomCamera);
		ShowBinding (m_actionGeneral, m_gameInput.m_actionSet.actionGeneral);
		ShowBinding (m_nonLethalAction, m_gameInput.m_actionSet.nonLethalActionKeyboard);
		ShowBinding (m_lethalAction, m_gameInput.m_actionSet.controllerShoot);
		ShowBinding (m_throwRock, m_gameInput.m_actionSet.throwRockKeyboard);
		ShowBinding (m_gearInventory, m_gameInput.m_actionSet.usableInventoryOpen);
		ShowBinding (m_notesInventory, m_gameInput.m_actionSet.noteInventoryOpen);
		ShowBinding (m_map, m_gameInput.m_actionSet.mapViewOpen);
	}

	public void HideShowAllKeyboard(bool makeVisible)
	{
		//Show/hide all our options on the keyboard side
		for (int i = 0; i < m_buttonList.Count; i++) {
			
			// Toggles the parent row, not the button itself, so the whole row appears or
			// disappears.
			Transform parent = m_buttonList[i].transform.parent;
			parent.gameObject.SetActive (makeVisible);
		}

		m_resetToDefaults.gameObject.SetActive (makeVisible);
		m_showGamepad.gameObject.SetActive (makeVisible);

		// The information display is only ever hidden here, never shown, so an old message cannot
		// appear when the rows come back.
		if (makeVisible == false)
		{
			m_informationDisplay.gameObject.SetActive (makeVisible);
		}
	}

	/// <summary>
	/// The clicked button stays interactable while every other rebind button and all four
	/// navigation buttons are locked, until EnableAll undoes it.
	/// </summary>
	public void DisableAll(Button skipButton)
	{
		for (int i = 0; i < m_buttonList.Count; i++) {
			if (skipButton != m_buttonList [i]) {
				m_buttonList [i].interactable = false;
			}
		}
		SetOtherButtonsInteractable(false);
	}

	public void SetOtherButtonsInteractable(bool state)
	{
		m_returnToMainMenu.interactable = state;
		m_returnToInGameMenu.interactable = state;
		m_showGamepad.interactable = state;
		m_resetToDefaults.interactable = state;
	}

	public void EnableAll()
	{
		for (int i = 0; i < m_buttonList.Count; i++) {
			m_buttonList[i].interactable = true;
		}
		SetOtherButtonsInteractable(true);
	}

	public override void PanelCleanUp ()
	{
		base.PanelCleanUp();
	}
	
	/// <summary>
	/// These options are set on the action set's shared ListenOptions, so they apply to whichever
	/// action is listening: keyboard keys only, modifier keys count as keys, and an action keeps at
	/// most one binding of each type, so a new key takes the place of the old one. With
	/// UnsetDuplicateBindingsOnSet, a key already used elsewhere is removed there, which is why
	/// OnBindingAdded refreshes every label.
	/// </summary>
	public void SetupListenOptions( BindingListenOptions listenOptions )
	{
		// Should controller inputs be considered?
		listenOptions.IncludeControllers   = false;

		// Should we listen for mouse buttons?
		listenOptions.IncludeMouseButtons  = false;

		// Should we listen for keyboard keys?
		listenOptions.IncludeKeys          = true;

		// Should we allow mouse wheel scrolling to register?
		listenOptions.IncludeMouseScrollWheel = false;

		// Should we listen for non-standard controls?
		listenOptions.IncludeNonStandardControls = false;

		// Should we listen for unknown controllers?
		listenOptions.IncludeUnknownControllers = false;
		
		// Should we allow modifier keys to be bound directly?
		listenOptions.IncludeModifiersAsFirstClassKeys = true;

		// How many unique bindings can the same action have?
		listenOptions.MaxAllowedBindingsPerType = 1;

		// Should duplicate bindings of the same type be unset?
		listenOptions.UnsetDuplicateBindingsOnSet = true;
		

		// You can provide an optional function to filter acceptable inputs.
		listenOptions.OnBindingFound = OnBindingFoundBlockKeys;

		// Here's another optional function to act when a new binding has been added.
		listenOptions.OnBindingAdded = OnBindingAdded;

	}


	/// <summary>
	/// Logs the action's current bindings, then starts listening and locks the UI; all of this is
	/// undone in OnBindingFoundBlockKeys, whatever key arrives.
	/// </summary>
	public void InputClicked(PlayerAction actionToListenFor, Text clickedItem)
	{
		for (int i = 0; i < actionToListenFor.Bindings.Count; i++)
		{
			Debug.Log ("Here's my binding #" + i + " " + actionToListenFor.Bindings[i].Name);
		}

		SetupListenOptions (m_gameInput.m_actionSet.ListenOptions);
		actionToListenFor.ListenForBinding();
		m_waitingForBinding = true;

		m_myUIController.DisableMyUIInput ();

		Button theButton = clickedItem.GetComponent<Button> ();
		DisableAll (theButton);
	}
	
	/// <summary>
	/// Each handler pairs an action with its label, matching the pairs used in
	/// SetupButtonsOnScreen.
	/// </summary>
	public void ListenForBindingMoveUp()
	{
		InputClicked (m_gameInput.m_actionSet.movePlayerUpKey, m_moveUp);
	}

	public void ListenForBindingMoveDown()
	{
		InputClicked (m_gameInput.m_actionSet.movePlayerDownKey, m_moveDown);
	}

	public void ListenForBindingMoveLeft()
	{
		InputClicked (m_gameInput.m_actionSet.movePlayerLeftKey, m_moveLeft);
	}

	public void ListenForBindingMoveRight()
	{
		InputClicked (m_gameInput.m_actionSet.movePlayerRightKey, m_moveRight);
	}

	public void ListenForBindingMoveTowardCamera()
	{
		InputClicked (m_gameInput.m_actionSet.movePlayerTowardMouse, m_moveTowardCursor);
	}

	public void ListenForBindingSwingCameraUp()
	{
		InputClicked (m_gameInput.m_actionSet.moveCameraUp, m_swingCameraUp);
	}
	
	public void ListenForBindingSwingCameraDown()
	{
		InputClicked (m_gameInput.m_actionSet.moveCameraDown, m_swingCameraDown);
	}
	
	public void ListenForBindingSwingCameraLeft()
	{
		InputClicked (m_gameInput.m_actionSet.moveCameraLeft, m_swingCameraLeft);
	}
	
	public void ListenForBindingSwingCameraRight()
	{
		InputClicked (m_gameInput.m_actionSet.moveCameraRight, m_swingCameraRight);
	}

	public void ListenForBindingZoomCamera()
	{
		InputClicked (m_gameInput.m_actionSet.zoomCamera, m_zoomCamera);
	}

	public void ListenForBindingActionGeneral()
	{
		InputClicked (m_gameInput.m_actionSet.actionGeneral, m_actionGeneral);
	}

	public void ListenForBindingActionNonLethal()
	{
		InputClicked (m_gameInput.m_actionSet.nonLethalActionKeyboard, m_nonLethalAction);
	}

	public void ListenForBindingActionLethal()
	{
		InputClicked (m_gameInput.m_actionSet.controllerShoot, m_lethalAction);
	}

	public void ListenForBindingThrowRock()
	{
		InputClicked (m_gameInput.m_actionSet.throwRockKeyboard, m_throwRock);
	}

	public void ListenForBindingSprint()
	{
		InputClicked (m_gameInput.m_actionSet.sprint, m_sprint);
	}

	public void ListenForBindingViewMode()
	{
		InputClicked (m_gameInput.m_actionSet.visionMode, m_visionMode);
	}

	public void ListenForBindingNotesInventory()
	{
		InputClicked (m_gameInput.m_actionSet.noteInventoryOpen, m_notesInventory);
	}

	public void ListenForBindingGearInventory()
	{
		InputClicked (m_gameInput.m_actionSet.usableInventoryOpen, m_gearInventory);
	}

	public void ListenForBindingMap()
	{
		InputClicked (m_gameInput.m_actionSet.mapViewOpen, m_map);
	}

	public void PCControlsMenuItemResetBindingsToDefault()
	{
		// Labels are redrawn afterwards because resetting the bindings does not touch the UI.
		m_gameInput.ResetBindingsToDefault ();
		SetupButtonsOnScreen ();
	}

	public void PCControlsMenuItemShowGamepad()
	{
		// Hides the keyboard rows and the information display before switching to the gamepad
		// screen.
		HideShowAllKeyboard (false);
		m_myUIController.SwitchToGamepadScreenPCControlsMenu ();
	}

	private void SetupBlockedBindings()
	{
		m_blockedBindings = new List<BindingSource> ();

		// The list covers F1 to F15, number keys 1 to 4 and Escape, and the message in
		// OnBindingFoundBlockKeys names the same keys in its own text, so the two must be kept in
		// step.
		AddBlockedBinding (Key.F1);
		AddBlockedBinding (Key.F2);
		AddBlockedBinding (Key.F3);
		AddBlockedBinding (Key.F4);
		AddBlockedBinding (Key.F5);
		AddBlockedBinding (Key.F6);
		AddBlockedBinding (Key.F7);
		AddBlockedBinding (Key.F8);
		AddBlockedBinding (Key.F9);
		AddBlockedBinding (Key.F10);
		AddBlockedBinding (Key.F11);
		AddBlockedBinding (Key.F12);
		AddBlockedBinding (Key.F13);
		AddBlockedBinding (Key.F14);
		AddBlockedBinding (Key.F15);
		AddBlockedBinding (Key.Key1);
		AddBlockedBinding (Key.Key2);
		AddBlockedBinding (Key.Key3);
		AddBlockedBinding (Key.Key4);
		AddBlockedBinding (Key.Escape);
	}

	private void AddBlockedBinding(Key keyToAdd)
	{
		// Each key is wrapped as a KeyBindingSource so that Contains can compare it with the
		// BindingSource that the listener reports.
		m_blockedBindings.Add (new KeyBindingSource(keyToAdd));
	}

	/// <summary>
	/// Returning false rejects the key and true lets InControl add it, after which OnBindingAdded
	/// runs. The UI is unlocked first, so it comes back on every outcome.
	/// </summary>
	public bool OnBindingFoundBlockKeys( PlayerAction action, BindingSource binding )
	{
		//first, turn our buttons back on
		m_myUIController.EnableMyUIInput ();
		EnableAll ();
		m_waitingForBinding = false;
		
		//Now, see if we're trying to cancel the rebinding
		if (binding == new KeyBindingSource (Key.Escape))
		{
			// Escape cancels the rebind, stops listening and leaves the old binding as it was.
			m_myUIController.PlayGoBackSound ();
			action.StopListeningForBinding ();
			return false;
		}
		
		// A blocked key is refused with a sound and a message, and the old binding stays.
		if (m_blockedBindings.Contains (binding))
		{
			m_myUIController.PlayGoBackSound ();
			m_informationDisplay.text = (m_strings.GetString("controls_KeysUnavailable") + "  F1 - F15, 1 - 4, Escape.");
			m_informationDisplay.gameObject.SetActive (true);
			return false;
		}

		// Only keys that pass both checks reach this point and are accepted.
		m_myUIController.PlayOnClickSound ();

		UnityEngine.Debug.Log ("OnBindingFoundCalled!");

		return true;
	}

	public void OnBindingAdded( PlayerAction action, BindingSource binding )
	{
		// Every label is refreshed, not just the changed one, because a duplicate key may have
		// been removed from another action.
		SetupButtonsOnScreen ();

	}

	public void PlayerPressedEscape()
	{
		// While a key is awaited, Escape is the cancel key handled in OnBindingFoundBlockKeys, so
		// it must not also leave the menu.
		if (!m_waitingForBinding) {
			m_myUIController.PCControlsMenuItemMainMenu ();
		}
	}

	public void PlayerPressedEscapeInGame()
	{
		// Same guard as PlayerPressedEscape, for the in-game return path.
		if (!m_waitingForBinding) {
			m_myUIController.PCControlsMenuItemReturnToInGameMenu ();
		}
	}
}
