/*
 * Defines the game's input actions on top of InControl's PlayerActionSet, along with their default
 * keyboard, mouse and controller bindings. The constructor creates every action, then builds
 * two-axis actions from the directional ones, so those must exist first. SetDefaultBindings
 * assigns defaults and calls SetupDefaultBindingsFixed, which calls SetupSwitchSwappableButtons.
 * ClearAllBindings likewise calls ClearBindingsFixed, so the inventory navigation group can be
 * cleared and rebound on its own. Gameplay reads the public action fields, and MovePlayerCombinedX
 * and MovePlayerCombinedY merge stick and keyboard movement into one value per axis.
 */
using UnityEngine;
using InControl;

public class WN_PlayerActionSet : PlayerActionSet
{

	/// <summary>
	/// Every action field is assigned here and nowhere else, so all the binding and clearing
	/// methods depend on this constructor having run.
	/// </summary>
	public WN_PlayerActionSet()
	{
		// player controls things
		movePlayerLeftStick = CreatePlayerAction( "Move Player Left Sitck" );
		movePlayerLeftKey = CreatePlayerAction( "Move Player Left Key" );
		movePlayerRightStick = CreatePlayerAction( "Move Player Right Stick" );
		movePlayerRightKey = CreatePlayerAction( "Move Player Right Key" );
		movePlayerUpStick = CreatePlayerAction( "Move Player Up Stick" );
		movePlayerUpKey = CreatePlayerAction( "Move Player Up Key" );
		movePlayerDownStick = CreatePlayerAction( "Move Player Down Stick" );
		movePlayerDownKey = CreatePlayerAction( "Move Player Down Key" );
		movePlayerTowardMouse = CreatePlayerAction( "Move Player Toward Mouse" );
		// The two-axis actions have no bindings of their own; they read the four directional
		// actions passed in, so rebinding those actions is enough.
		movePlayerStick = CreateTwoAxisPlayerAction( movePlayerLeftStick, movePlayerRightStick, movePlayerUpStick, movePlayerDownStick );
		movePlayerKeyboard = CreateTwoAxisPlayerAction( movePlayerLeftKey, movePlayerRightKey, movePlayerUpKey, movePlayerDownKey );
		strafeUp = CreatePlayerAction( "Strafe Up" );
		strafeDown = CreatePlayerAction( "Strafe Down" );
		moveCameraLeft = CreatePlayerAction( "Move Camera Left" );
		moveCameraRight = CreatePlayerAction( "Move Camera Right" );
		moveCameraUp = CreatePlayerAction( "Move Camera Up" );
		moveCameraDown = CreatePlayerAction( "Move Camera Down" );
		moveCamera = CreateTwoAxisPlayerAction( moveCameraLeft, moveCameraRight, moveCameraUp, moveCameraDown );
		zoomCamera = CreatePlayerAction("Zoom Camera");
		sprint = CreatePlayerAction( "Sprint" );
		visionMode = CreatePlayerAction( "View" );
		actionGeneral = CreatePlayerAction( "Action" );
		nonLethalActionController = CreatePlayerAction( "Non Lethal Action Controller" );
		nonLethalActionKeyboard = CreatePlayerAction( "Non Lethal Action Keyboard" );
		throwRockKeyboard = CreatePlayerAction( "Throw Rock Keyboard" );
		conversationChoice0 = CreatePlayerAction( "Conversation Choice One" );
		conversationChoice1 = CreatePlayerAction( "Conversation Choice Two" );
		conversationChoice2 = CreatePlayerAction( "Conversation Choice Three" );
		conversationChoice3 = CreatePlayerAction( "Conversation Choice Four" );
		searchChoice0 = CreatePlayerAction( "Search Choice One" );
		searchChoice1 = CreatePlayerAction( "Search Choice Two" );
		searchChoice2 = CreatePlayerAction( "Search Choice Three" );
		controllerAim = CreatePlayerAction( "ControllerAim" );
		controllerShoot = CreatePlayerAction( "ControllerShoot" );
		mouseAim = CreatePlayerAction( "MouseAim" );
		mouseShoot = CreatePlayerAction( "MouseShoot" );
		pauseGame = CreatePlayerAction( "Pause Game" );

		usableInventoryOpen = CreatePlayerAction( "Usable Inventory Open" );

		inventoryUp = CreatePlayerAction( "Inventory Up" );
		inventoryDown = CreatePlayerAction( "Inventory Down" );
		inventoryLeft = CreatePlayerAction( "Inventory Left" );
		inventoryRight = CreatePlayerAction( "Inventory Right" );

		inventoryUse = CreatePlayerAction( "Inventory Use" );

		inventoryUpStick = CreatePlayerAction( "Inventory Up Stick" );
		inventoryDownStick = CreatePlayerAction( "Inventory Down Stick" );

		// Horizontal inventory movement reads inventoryLeft and inventoryRight, which hold arrow,
		// WASD and DPad bindings. Vertical movement reads only the stick actions, not inventoryUp
		// or inventoryDown.
		moveInventory = CreateTwoAxisPlayerAction( inventoryLeft, inventoryRight, inventoryUpStick, inventoryDownStick );

		noteInventoryOpen = CreatePlayerAction( "Note Inventory Open" );

		mapViewOpen = CreatePlayerAction( "Map View Open" );

		inventoryClose = CreatePlayerAction( "Inventory Close" );


		// Debug Commands
		dPadDownCommand = CreatePlayerAction( "DPadDown" );
		dPadUpCommand = CreatePlayerAction( "DPadUp" );

	}


	/// <summary>
	/// Clears every single action created in the constructor. The two-axis actions are not listed
	/// because they take their input from these component actions.
	/// </summary>
	public void ClearAllBindings()
	{
		movePlayerLeftKey.ClearBindings();
		movePlayerLeftStick.ClearBindings();
		movePlayerRightKey.ClearBindings();
		movePlayerRightStick.ClearBindings();
		movePlayerUpKey.ClearBindings();
		movePlayerUpStick.ClearBindings();
		movePlayerDownKey.ClearBindings();
		movePlayerDownStick.ClearBindings();
		movePlayerTowardMouse.ClearBindings();

		strafeUp.ClearBindings();
		strafeDown.ClearBindings();

		moveCameraLeft.ClearBindings();
		moveCameraRight.ClearBindings();
		moveCameraUp.ClearBindings();
		moveCameraDown.ClearBindings();

		zoomCamera.ClearBindings();

		sprint.ClearBindings();
		visionMode.ClearBindings();

		conversationChoice0.ClearBindings();
		conversationChoice1.ClearBindings();
		conversationChoice2.ClearBindings();
		conversationChoice3.ClearBindings();

		searchChoice0.ClearBindings();
		searchChoice1.ClearBindings();
		searchChoice2.ClearBindings();

		actionGeneral.ClearBindings();
		throwRockKeyboard.ClearBindings();
		nonLethalActionKeyboard.ClearBindings();
		nonLethalActionController.ClearBindings();

		controllerAim.ClearBindings();
		mouseShoot.ClearBindings();
		controllerShoot.ClearBindings();
		mouseAim.ClearBindings();
		pauseGame.ClearBindings();

		usableInventoryOpen.ClearBindings();
		// The inventory navigation, use and close actions are cleared through the shared helper so
		// they stay in step with SetupDefaultBindingsFixed.
		ClearBindingsFixed();
		noteInventoryOpen.ClearBindings();
		mapViewOpen.ClearBindings();

		dPadDownCommand.ClearBindings();
		dPadUpCommand.ClearBindings();
	}

	/// <summary>
	/// Clears only the inventory navigation, use and close actions. Paired with
	/// SetupDefaultBindingsFixed, this can reset that group without touching the rest.
	/// </summary>
	public void ClearBindingsFixed()
	{
		inventoryUp.ClearBindings();
		inventoryDown.ClearBindings();
		inventoryLeft.ClearBindings();
		inventoryRight.ClearBindings();
		inventoryUpStick.ClearBindings();
		inventoryDownStick.ClearBindings();
		inventoryUse.ClearBindings();
		inventoryClose.ClearBindings();

	}


	/// <summary>
	/// Adds defaults to each action. The flag is only forwarded down to
	/// SetupSwitchSwappableButtons, which decides which face buttons go to sprint and vision mode.
	/// </summary>
	public void SetDefaultBindings( bool doSprintAndVisionSwap )
	{
		movePlayerLeftKey.AddDefaultBinding( Key.A );
		movePlayerLeftStick.AddDefaultBinding( InputControlType.LeftStickLeft );
		movePlayerRightKey.AddDefaultBinding( Key.D );
		movePlayerRightStick.AddDefaultBinding( InputControlType.LeftStickRight );
		movePlayerUpKey.AddDefaultBinding( Key.W );
		movePlayerUpStick.AddDefaultBinding( InputControlType.LeftStickUp );
		movePlayerDownKey.AddDefaultBinding( Key.S );
		movePlayerDownStick.AddDefaultBinding( InputControlType.LeftStickDown );
		// Q is also bound to strafeUp below, so one key press drives both actions, and the reading
		// code decides which applies.
		movePlayerTowardMouse.AddDefaultBinding( Key.Q );
		movePlayerTowardMouse.AddDefaultBinding( Mouse.MiddleButton );

		strafeUp.AddDefaultBinding( Key.Q );
		// E is shared with nonLethalActionKeyboard in the same way.
		strafeDown.AddDefaultBinding( Key.E );

		moveCameraLeft.AddDefaultBinding( Key.LeftArrow );
		moveCameraLeft.AddDefaultBinding( InputControlType.RightStickLeft );
		moveCameraRight.AddDefaultBinding( Key.RightArrow );
		moveCameraRight.AddDefaultBinding( InputControlType.RightStickRight );
		moveCameraUp.AddDefaultBinding( Key.UpArrow );
		moveCameraUp.AddDefaultBinding( InputControlType.RightStickUp );
		moveCameraDown.AddDefaultBinding( Key.DownArrow );
		moveCameraDown.AddDefaultBinding( InputControlType.RightStickDown );

		zoomCamera.AddDefaultBinding( Key.Z );
		zoomCamera.AddDefaultBinding( InputControlType.RightStickButton );

		sprint.AddDefaultBinding( Key.LeftShift );
		sprint.AddDefaultBinding( Key.RightShift );

		visionMode.AddDefaultBinding( Key.LeftControl );
		visionMode.AddDefaultBinding( Key.RightControl );

		// Conversation and search choices share number keys 1 to 3 but use different face button
		// orders. For example, Action4 is conversation choice 1 but search choice 0, and Action3
		// is also actionGeneral.
		conversationChoice0.AddDefaultBinding( Key.Key1 );
		conversationChoice0.AddDefaultBinding( InputControlType.Action3 );
		conversationChoice1.AddDefaultBinding( Key.Key2 );
		conversationChoice1.AddDefaultBinding( InputControlType.Action4 );
		conversationChoice2.AddDefaultBinding( Key.Key3 );
		conversationChoice2.AddDefaultBinding( InputControlType.Action2 );
		conversationChoice3.AddDefaultBinding( Key.Key4 );
		conversationChoice3.AddDefaultBinding( InputControlType.Action1 );

		searchChoice0.AddDefaultBinding( Key.Key1 );
		searchChoice0.AddDefaultBinding( InputControlType.Action4 );
		searchChoice1.AddDefaultBinding( Key.Key2 );
		searchChoice1.AddDefaultBinding( InputControlType.Action2 );
		searchChoice2.AddDefaultBinding( Key.Key3 );
		searchChoice2.AddDefaultBinding( InputControlType.Action1 );

		actionGeneral.AddDefaultBinding( Key.Space );
		actionGeneral.AddDefaultBinding( InputControlType.Action3 );
		throwRockKeyboard.AddDefaultBinding( Key.R );
		nonLethalActionKeyboard.AddDefaultBinding( Key.E );
		nonLethalActionController.AddDefaultBinding( InputControlType.Action4 );

		controllerAim.AddDefaultBinding( InputControlType.LeftTrigger );
		mouseShoot.AddDefaultBinding( Mouse.LeftButton );
		controllerShoot.AddDefaultBinding( InputControlType.RightTrigger );
		// Shooting can also come from the keyboard through F, even though the action is named for
		// the controller.
		controllerShoot.AddDefaultBinding( Key.F );
		mouseAim.AddDefaultBinding( Mouse.RightButton );
		pauseGame.AddDefaultBinding( Key.Escape );
		// Pause options
		pauseGame.AddDefaultBinding( InputControlType.Start );
		// Several platform start-style buttons are bound so one pause action covers different
		// controller layouts.
		pauseGame.AddDefaultBinding( InputControlType.Options );
		pauseGame.AddDefaultBinding( InputControlType.Menu );
		pauseGame.AddDefaultBinding( InputControlType.Plus );

		usableInventoryOpen.AddDefaultBinding( Key.I );
		usableInventoryOpen.AddDefaultBinding( InputControlType.RightBumper );
		
		// Sprint and vision mode get their controller buttons only through this call, since their
		// block above binds only keys.
		SetupDefaultBindingsFixed( doSprintAndVisionSwap );

		inventoryUse.AddDefaultBinding( InputControlType.Action3 );
		inventoryClose.AddDefaultBinding( Key.LeftControl );
		inventoryClose.AddDefaultBinding( Key.RightControl );

		noteInventoryOpen.AddDefaultBinding( Key.N );
		noteInventoryOpen.AddDefaultBinding( InputControlType.LeftBumper );

		mapViewOpen.AddDefaultBinding( Key.M );
		// Like pause, the map action lists several back/select-style buttons so it works across
		// controller layouts.
		mapViewOpen.AddDefaultBinding( InputControlType.View );
		mapViewOpen.AddDefaultBinding( InputControlType.Back );
		mapViewOpen.AddDefaultBinding( InputControlType.TouchPadButton );
		mapViewOpen.AddDefaultBinding( InputControlType.Minus );

		// Debug Commands
		dPadDownCommand.AddDefaultBinding( InputControlType.DPadDown );
		dPadUpCommand.AddDefaultBinding( InputControlType.DPadUp );
	}

	/// <summary>
	/// Inventory up, down, left and right take arrows, DPad and WASD. The stick-only up and down
	/// actions feed moveInventory's vertical axis. This method ends by applying the swappable face
	/// buttons, so calling it alone also re-applies the sprint/vision choice.
	/// </summary>
	public void SetupDefaultBindingsFixed( bool doSprintAndVisionSwap )
	{
		inventoryUp.AddDefaultBinding(Key.UpArrow);
		inventoryUp.AddDefaultBinding(InputControlType.DPadUp);
		inventoryUp.AddDefaultBinding( Key.W );
		inventoryUpStick.AddDefaultBinding( InputControlType.LeftStickUp );
		inventoryUpStick.AddDefaultBinding( InputControlType.RightStickUp );

		inventoryDown.AddDefaultBinding(Key.DownArrow);
		inventoryDown.AddDefaultBinding(InputControlType.DPadDown);
		inventoryDown.AddDefaultBinding( Key.S );
		inventoryDownStick.AddDefaultBinding( InputControlType.LeftStickDown );
		inventoryDownStick.AddDefaultBinding( InputControlType.RightStickDown );

		inventoryLeft.AddDefaultBinding(Key.LeftArrow);
		inventoryLeft.AddDefaultBinding(InputControlType.DPadLeft);
		inventoryLeft.AddDefaultBinding( Key.A );

		inventoryRight.AddDefaultBinding(Key.RightArrow);
		inventoryRight.AddDefaultBinding(InputControlType.DPadRight);
		inventoryRight.AddDefaultBinding( Key.D );

		inventoryUse.AddDefaultBinding( Key.Space );
		inventoryUse.AddDefaultBinding( InputControlType.Action3 );
		inventoryClose.AddDefaultBinding( Key.LeftControl );
		inventoryClose.AddDefaultBinding( Key.RightControl );
		inventoryClose.AddDefaultBinding( Key.Escape );
		inventoryClose.AddDefaultBinding( InputControlType.Start );
		inventoryClose.AddDefaultBinding( InputControlType.Options );
		inventoryClose.AddDefaultBinding( InputControlType.Menu );
		inventoryClose.AddDefaultBinding( InputControlType.Plus );

		SetupSwitchSwappableButtons( doSprintAndVisionSwap );
	}
	/// <summary>
	/// Face buttons Action1 and Action2 are split between two pairs. Sprint and inventoryUse get
	/// one button; visionMode and inventoryClose get the other. Example without the swap: sprint
	/// gets Action1 and loses Action2, while vision gets Action2 and loses Action1. With the swap
	/// the buttons trade places.
	/// </summary>
	public void SetupSwitchSwappableButtons( bool doSprintAndVisionSwap )
	{
		// Account for user configured comfortability for the Switch button layout
		InputControlType sprintButtonBinding, visionModeBinding;
		if ( !doSprintAndVisionSwap )
		{
			sprintButtonBinding = InputControlType.Action1;
			visionModeBinding = InputControlType.Action2;
		}
		else
		{
			sprintButtonBinding = InputControlType.Action2;
			visionModeBinding = InputControlType.Action1;
		}

		// Each action first loses the button the other side now owns, then gains its own. Calling
		// again with the opposite flag moves the buttons instead of leaving one bound to both.
		sprint.RemoveBinding( new DeviceBindingSource( visionModeBinding ) );
		sprint.AddDefaultBinding( sprintButtonBinding );

		visionMode.RemoveBinding( new DeviceBindingSource( sprintButtonBinding ) );
		visionMode.AddDefaultBinding( visionModeBinding );

		inventoryUse.RemoveBinding( new DeviceBindingSource( visionModeBinding ) );
		inventoryUse.AddDefaultBinding( sprintButtonBinding );

		inventoryClose.RemoveBinding( new DeviceBindingSource( sprintButtonBinding ) );
		inventoryClose.AddDefaultBinding( visionModeBinding );

	}

	/// <summary>
	/// The two sources are never added together. If their sum is positive, the larger value wins;
	/// otherwise the smaller does. Example: stick -0.3 and keys 1 sum to 0.7, giving 1. Stick -0.8
	/// and keys 0.5 sum to -0.3, giving -0.8. With both at 0, the sum is not positive, so Min
	/// returns 0.
	/// </summary>
	public float MovePlayerCombinedX()
	{
		return (movePlayerStick.Vector.x + movePlayerKeyboard.Vector.x) > 0 ? Mathf.Max( movePlayerStick.Vector.x, movePlayerKeyboard.Vector.x ) : Mathf.Min( movePlayerStick.Vector.x, movePlayerKeyboard.Vector.x );
	}

	/// <summary>
	/// Same rule as the X axis, applied to the vertical components of the stick and keyboard
	/// movement actions.
	/// </summary>
	public float MovePlayerCombinedY()
	{
		return (movePlayerStick.Vector.y + movePlayerKeyboard.Vector.y) > 0 ? Mathf.Max( movePlayerStick.Vector.y, movePlayerKeyboard.Vector.y ) : Mathf.Min( movePlayerStick.Vector.y, movePlayerKeyboard.Vector.y );
	}

	/// <summary>
	/// Public action handles read by gameplay and UI code. All are assigned in the constructor, and
	/// none are reassigned in this class.
	/// </summary>
	public PlayerAction movePlayerLeftStick;
	public PlayerAction movePlayerLeftKey;
	public PlayerAction movePlayerRightStick;
	public PlayerAction movePlayerRightKey;
	public PlayerAction movePlayerUpStick;
	public PlayerAction movePlayerUpKey;
	public PlayerAction movePlayerDownStick;
	public PlayerAction movePlayerDownKey;
	public PlayerAction movePlayerTowardMouse;
	/// <summary>
	/// These two are built from the directional actions above and are combined per axis by
	/// MovePlayerCombinedX and MovePlayerCombinedY.
	/// </summary>
	public PlayerTwoAxisAction movePlayerStick;
	public PlayerTwoAxisAction movePlayerKeyboard;

	public PlayerAction strafeUp;
	public PlayerAction strafeDown;

	public PlayerAction moveCameraLeft;
	public PlayerAction moveCameraRight;
	public PlayerAction moveCameraUp;
	public PlayerAction moveCameraDown;
	public PlayerTwoAxisAction moveCamera;

	public PlayerAction zoomCamera;

	public PlayerAction sprint;
	public PlayerAction visionMode;
	public PlayerAction actionGeneral;

	public PlayerAction nonLethalActionController;
	public PlayerAction nonLethalActionKeyboard;
	public PlayerAction throwRockKeyboard;

	public PlayerAction conversationChoice0;
	public PlayerAction conversationChoice1;
	public PlayerAction conversationChoice2;
	public PlayerAction conversationChoice3;

	public PlayerAction searchChoice0;
	public PlayerAction searchChoice1;
	public PlayerAction searchChoice2;

	public PlayerAction controllerAim;
	public PlayerAction controllerShoot;
	public PlayerAction mouseAim;
	public PlayerAction mouseShoot;

	public PlayerAction pauseGame;

	public PlayerAction usableInventoryOpen;
	public PlayerAction inventoryUp;
	public PlayerAction inventoryDown;
	public PlayerAction inventoryLeft;
	public PlayerAction inventoryRight;
	public PlayerAction inventoryUpStick;
	public PlayerAction inventoryDownStick;
	public PlayerAction noteInventoryOpen;
	/// <summary>
	/// Built from inventoryLeft, inventoryRight and the two stick actions, so keyboard and DPad
	/// input drive only its horizontal axis.
	/// </summary>
	public PlayerTwoAxisAction moveInventory;
	public PlayerAction mapViewOpen;
	public PlayerAction inventoryUse;
	public PlayerAction inventoryClose;

	public PlayerAction dPadDownCommand;
	public PlayerAction dPadUpCommand;

	static float m_minimumStickInputThreshold = 0.9f;

}
