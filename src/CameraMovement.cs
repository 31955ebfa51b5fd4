using UnityEngine;

// Upper level camera manager for different fixed camera positions and movement between them along set path
public class CameraMovement : MonoBehaviour {
	public float m_cameraSmooth = 4.0f;
	public float m_zoomCameraPercentage = 0.5f;
	public float m_cameraMovementOffsetDist = 0.6f;
	public float m_swingCameraHorizontal = 10.0f;
	public float m_swingCameraVertical = 10.0f;
	public float m_cameraSwingSmooth = 2.0f;
	public float m_cameraOffsetSmooth = 2.0f;
	private bool m_cameraSwingOnMoveCameraReset = true;

	// This is the camera offset relative to the player at the time of the camera's creation 
	// Also, some specific nodes may have their own camera to track different events
	// This is needed in order to offset the relative offset when zoomed
	private Vector3 m_relCameraPos; 					// This is the current relative camera magnitude
	public float m_relCameraPosMag;
	private Vector3 m_relCameraPosFull; 				// Default relative camera mag when unzoomed
	private float m_relCameraPosMagFull;
	private Vector3 m_relCameraPosZoom; 					// Relative camera mag when zoomed
	private float m_relCameraPosMagZoom; 

	// Camera swing on horizontal and vertical directional movements
	private Vector3 mv_currentCameraSwing;
	private Vector3 mv_currentCameraOffset;
	private Transform m_playerTransform;
	private Animator m_playerAnimator;
	private PlayerMovement m_playerMovement;
	private Quaternion m_rotationDefault;
	private Quaternion m_rotationZoomed;
	private Quaternion m_rotationCurrent;

	// Camera zoom between default and zoomed distance
	private bool m_cameraZoomed;							// This holds whether the camera is zoomed in toward the player or not
	private HUDManager m_hudManager;

	// Camera node movement along determined path
	private GameObject m_followFacingObject;
	public CameraMovementNode m_cameraNodeToFollow;
	private CameraMovementNode m_currentNode;

	// Zoom rotation node
	public CameraMovementNode m_zoomRotationNode;			// This node sets the facing rotation of the camera after zooming in

	private GameInput m_gameInput;
	private HashIDs m_hash;

	// Debug tools
	private DebugCheats m_debugCheats;

	// Logic center
	private PPClock m_clock;

	// Settings
	private SavedSettings m_savedSettings;

	// Free camera mode
	public float m_freeCameraSensitivityTurn = 0.0004f;
	public float m_freeCameraSensitivityPitch = 0.0008f;
	public float m_freeCameraMaxTurnDamping = 0.6f;
	public float m_freeCameraSmooth = 4.0f;
	private bool mv_keepCameraDetatched;
	[HideInInspector] public bool mv_detachedCamera;

	// Tobii
	protected TobiiManager m_tobiiManager;
	private float m_tobiiHorizontal;
	private float m_tobiiVertical;
	private float m_lastTobiiInputTime;

	// Auto zoom on conversations
	public float m_minZoomPauseBeforeAutoZoom = 5.0f;

	// Other
	private int m_ceilingLayerMask;
	private bool m_cameraAutoZoomed;
	private float m_lastTimeInConversation;
	private float m_lastPlayerZoomTime;

	/***** Initialization *****/


	void Awake() {
		m_hudManager = HUDManager.GetHudManager ();
		m_playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		m_playerAnimator = m_playerTransform.GetComponent<Animator>();
		m_playerMovement = m_playerTransform.gameObject.GetComponent<PlayerMovement>();
		m_rotationDefault = transform.rotation;
		if (m_zoomRotationNode != null) {
			m_rotationZoomed = m_zoomRotationNode.transform.rotation;
		} else {
			m_rotationZoomed = m_rotationDefault;
		}
		m_rotationCurrent = m_rotationDefault;
		m_relCameraPosFull = transform.position - m_playerTransform.position;
		// Magnitudes are shortened by 0.5 so the ceiling raycast from the camera stops just before
		// reaching the player.
		m_relCameraPosMagFull = m_relCameraPosFull.magnitude - 0.5f;
		if (m_zoomRotationNode != null) {
			m_relCameraPosZoom = m_zoomRotationNode.transform.position - m_playerTransform.position;
		} else {
			// Without a zoom node the zoomed offset is a straight scale of the default, e.g. an
			// offset of (0, 6, -8) at 0.5 becomes (0, 3, -4).
			m_relCameraPosZoom = m_relCameraPosFull * m_zoomCameraPercentage;
		}
		m_relCameraPosMagZoom = m_relCameraPosZoom.magnitude - 0.5f;
		m_relCameraPos = m_relCameraPosFull;
		m_relCameraPosMag = m_relCameraPosMagFull;

		// The debug node path always starts from the inspector-assigned node; FollowNodesCamera
		// advances this copy and leaves the field alone.
		m_currentNode = m_cameraNodeToFollow;
		m_gameInput = GameInput.GetGameInput ();

		// Logic center
		GameObject centralSystemsObject = GameObject.FindGameObjectWithTag("CentralSystems");
		m_clock = centralSystemsObject.GetComponent<PPClock>();
		m_hash = centralSystemsObject.GetComponent<HashIDs>();
		m_tobiiManager = centralSystemsObject.GetComponent<TobiiManager>();

		// Other
		m_ceilingLayerMask = LayerMask.GetMask("Ceilings");
	}


	void Start() {
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		m_debugCheats = gameController.GetComponent<DebugCheats>();
		m_savedSettings = gameController.GetComponent<SavedSettings>();
	}


	/***** Update *****/


	void Update() {
		// Manual zoom is ignored while the inventory is open and, unless the debug cheat allows
		// it, while in aim mode.
		if (m_gameInput.m_actionSet.zoomCamera.WasPressed && !m_hudManager.InventoryIsActive()) { // Is currently set to secondary attack button click
			if (!m_gameInput.m_aimMode || m_debugCheats.m_debugAllowCameraToStayZoomed) {
				PlayerZoomCamera();
			}
		}

		UpdateAutoZoom ();

		// Free-look rotation runs in Update, so it is applied once per rendered frame rather than
		// per physics step.
		if (mv_detachedCamera && Input.GetButton("Aim")) {
			HandleFreeCameraRotation ();
		}
	}


	void FixedUpdate() {
		// Only one camera mode runs per step. The detached camera wins over the debug node path,
		// which wins over following the player.
		if (mv_detachedCamera) {
			DetatchedCamera();
		} else if (m_debugCheats.m_cameraFollowNodes) { // Debugging
			FollowNodesCamera();
		} else if (!mv_keepCameraDetatched) {
			FollowPlayerCamera();
		}
	}


	/***** Detatched camera *****/


	public void ToggleDetachedCamera(bool keepCameraDetatched = false) {
		mv_keepCameraDetatched = keepCameraDetatched;
		// Each call flips the mode, so calls must come in pairs to return to the previous state.
		mv_detachedCamera = !mv_detachedCamera;
	}


	/***** Auto zoom conversation camera zoom *****/


	public void PlayerConversationAutoZoom() {
		// Auto zoom only starts when no zoom is active and the player has not zoomed by hand
		// within m_minZoomPauseBeforeAutoZoom seconds, so a manual choice is not overridden.
		if (m_savedSettings.m_doAutoZoom && !m_cameraZoomed && m_clock.time - m_lastPlayerZoomTime > m_minZoomPauseBeforeAutoZoom) {
			m_lastTimeInConversation = m_clock.time;
			m_cameraAutoZoomed = true;
			ZoomCamera ();
		}
	}

	public void PlayerConversationEndAutoZoom() {
		// Only undoes a zoom that auto zoom began, so a zoom the player chose is kept when a
		// conversation ends.
		if (m_cameraAutoZoomed) {
			m_cameraAutoZoomed = false;
			UnzoomCamera ();
		}
	}


	/***** Camera zooming *****/


	void PlayerZoomCamera() {
		m_lastPlayerZoomTime = m_clock.time;
		ZoomCamera();
	}


	/// <summary>
	/// This is a toggle. Calling it while zoomed unzooms, and any unzoom also clears the auto-zoom
	/// flag.
	/// </summary>
	void ZoomCamera() {
		if (m_cameraZoomed) {
			m_relCameraPos = m_relCameraPosFull;
			m_relCameraPosMag = m_relCameraPosMagFull;
			m_rotationCurrent = m_rotationDefault;
			m_cameraZoomed = false;
			m_cameraAutoZoomed = false;
		} else {
			m_relCameraPos = m_relCameraPosZoom;
			m_relCameraPosMag = m_relCameraPosMagZoom;
			m_rotationCurrent = m_rotationZoomed;
			m_cameraZoomed = true;
		}
		Debug.Log ("Camera Zoom " + m_relCameraPosMag);
	}

	public void UnzoomCamera() {
		// The debug cheat can keep the camera zoomed even when a conversation ends.
		if (m_cameraZoomed && !m_debugCheats.m_debugAllowCameraToStayZoomed) {
			ZoomCamera();
		}
	}
		
	void UpdateAutoZoom() {
		// Auto zoom ends 5 seconds after the last SetConversationAvailableTime or conversation
		// start. Callers must refresh the time to keep it zoomed.
		if (m_cameraAutoZoomed && m_clock.time - m_lastTimeInConversation > 5.0f) {
			PlayerConversationEndAutoZoom ();
		}
	}

	public void SetConversationAvailableTime() {
		m_lastTimeInConversation = m_clock.time;
	}

	// Debug - Keep camera at current position and direction until either this function is called again
	public void ToggleCameraFollowNodes() {
		// Current node is the center of the animated transition between default and zoomed distance
		if (m_currentNode != null) {
			m_debugCheats.m_cameraFollowNodes = !m_debugCheats.m_cameraFollowNodes;
			if (m_debugCheats.m_cameraFollowNodes) {
				transform.position = m_currentNode.transform.position;
				transform.rotation = m_currentNode.transform.rotation;
			}
		}
	}


	/***** Camera movements *****/


	// Move along node path to current node you are pointed at
	void FollowNodesCamera() {
		if (m_currentNode != null) {										// Follow player camera if no animated camera to show node path motion
			// A helper object carries the travel heading separately from the camera facing, so the
			// camera can look one way while curving toward the next node.
			if (m_followFacingObject == null) {
				m_followFacingObject = new GameObject();
				m_followFacingObject.transform.rotation = transform.rotation;
				m_followFacingObject.transform.position = transform.position;
			}

			// Turn camera towards zoom position
			Vector3 newForward = Vector3.RotateTowards(transform.forward, m_currentNode.transform.forward, m_currentNode.m_cameraTurnSpeed * m_clock.deltaTime, 0.0F);
			transform.rotation = Quaternion.LookRotation(newForward);

			// Move towards next point
			Vector3 targetDirection = m_currentNode.transform.position - transform.position;
			Vector3 facingDirection = Vector3.RotateTowards(m_followFacingObject.transform.forward, targetDirection, m_currentNode.m_turnSpeed * m_clock.deltaTime, 0.0F);
			m_followFacingObject.transform.rotation = Quaternion.LookRotation( facingDirection );
			// Movement speed is not scaled by deltaTime, so this is a fixed distance per physics
			// step.
			transform.position = transform.position + m_followFacingObject.transform.forward * m_currentNode.m_movementSpeed;
			m_followFacingObject.transform.position = transform.position;

			// Set next position in path to animate towards if close to current one
			if ((transform.position - m_currentNode.transform.position).sqrMagnitude < (0.5f * 0.5f)) {
				m_currentNode = m_currentNode.m_nextNode;
			}
		}
	}


	void FollowPlayerCamera() {
		// Move camera position to new position behind player based on current zoom
		Vector3 newCameraPos = m_relCameraPos;

		// Move camera in different direction depending on player movement direction, only when moving
		Vector3 cameraMovementOffset = new Vector3 (0, 0, 0);
		float playerSpeed = m_playerAnimator.GetFloat (m_hash.speedFloat);
		// The camera leads the player's facing in proportion to animator speed, only on the
		// horizontal plane.
		Vector3 playerMovementVect = m_playerTransform.forward * playerSpeed * m_cameraMovementOffsetDist;
		cameraMovementOffset.x += playerMovementVect.x;
		cameraMovementOffset.z += playerMovementVect.z;

		// Smooth damping on movements of this movement offset
		float cameraOffsetSmooth = m_cameraOffsetSmooth;
		// Standing still uses the general smoothing, so the lead offset settles back at that rate.
		if (playerSpeed == 0) { // If still
			cameraOffsetSmooth = m_cameraSmooth;
		}
		if (!m_debugCheats.m_swingCameraHold) {
			mv_currentCameraOffset = Vector3.Lerp (mv_currentCameraOffset, cameraMovementOffset, cameraOffsetSmooth * m_clock.deltaTime);
		}
		newCameraPos.x += mv_currentCameraOffset.x;
		newCameraPos.z += mv_currentCameraOffset.z;

		if (!m_hudManager.InventoryIsActive()) {
			float cameraSwingHInput = 0;
			float cameraSwingVInput = 0;
			// While the controller aim button is held, swinging is blocked until the stick has
			// returned to centre.
			if (!m_gameInput.ControllerAimingButtonDown()) { // Disallow camera swinging with this input when controller is in aim mode
				float moveCameraHInput = m_gameInput.m_actionSet.moveCamera.Vector.x;
				float moveCameraVInput = m_gameInput.m_actionSet.moveCamera.Vector.y;

				// Use the eye tracker's gaze when there is no camera input
				if (moveCameraHInput == 0 && moveCameraVInput == 0 && m_tobiiManager.DoTobiiLookAround()) {
					float edgeMarginHorizontal = 0.05f; // Percentage of edges of the screen to check for user visually searching past edge
					float edgeMarginVertical = .1f; // Percentage of edges of the screen to check for user visually searching past edge
					float screenEdgePercentHorizontal = 0.3f; // Percentage of screen from edge that will force direction toward edge (after some delay)
					float screenEdgePercentVertical = 0.3f; // Percentage of screen from edge that will force direction toward edge (after some delay)
					float tobiiMaxSpeed = 0.5f;
					// Gaze adds 0.5/30 per step, so about 60 steps at an edge take the value from
					// 0 to the clamp of 1.
					float tobiiMovementSpeed = tobiiMaxSpeed / 30.0f;

					if (m_tobiiManager.IsRecent ()) { // Check for gaze at edge of screen
						float edgeCheckX = Screen.width * edgeMarginHorizontal;
						float edgeCheckY = Screen.height * edgeMarginVertical;

						Vector2 tobiiScreenPos = m_tobiiManager.GetGazePointScreen ();
						bool userSearchingAtEdge = false;
						if (tobiiScreenPos.x < edgeCheckX) { // Look at left side of screen check
							m_tobiiHorizontal += -tobiiMovementSpeed;
							userSearchingAtEdge = true;
						} if (tobiiScreenPos.x > Screen.width - edgeCheckX) { // Look at right side of screen check
							m_tobiiHorizontal += tobiiMovementSpeed;
							userSearchingAtEdge = true;
						} if (tobiiScreenPos.y < edgeCheckY) { // Look at top of screen check
							// Screen y grows from the top here, so gazing at the top swings the
							// view upward and the bottom swings it down.
							m_tobiiVertical += tobiiMovementSpeed;
							userSearchingAtEdge = true;
						} if (tobiiScreenPos.y > Screen.height - edgeCheckY) { // Look at bottom of screen check
							m_tobiiVertical += -tobiiMovementSpeed;
							userSearchingAtEdge = true;
						}

						{ // Clamp vals
							m_tobiiVertical = Mathf.Clamp(m_tobiiVertical, -1, 1);
							m_tobiiHorizontal = Mathf.Clamp(m_tobiiHorizontal, -1, 1);
						}

						if (userSearchingAtEdge) {
							m_lastTobiiInputTime = m_clock.time;
						}

						float screenEdgeCheckWidth = Screen.width * screenEdgePercentHorizontal;
						float screenEdgeCheckHeight = Screen.height * screenEdgePercentVertical;
						// Gaze inside the outer 30% in the direction already moving keeps the
						// swing held, without pushing it further.
						if ((tobiiScreenPos.x < screenEdgeCheckWidth && m_tobiiHorizontal < 0) ||
							(tobiiScreenPos.x > Screen.width - screenEdgeCheckWidth && m_tobiiHorizontal > 0) ||
							(tobiiScreenPos.y < screenEdgeCheckHeight && m_tobiiVertical > 0) ||
							(tobiiScreenPos.y > Screen.height - screenEdgeCheckHeight && m_tobiiVertical < 0)) {
								m_lastTobiiInputTime = m_clock.time;
						}
					}

					// Turn down speed of previous motion toward screen edge - after a bit, just bring the camera back to default pos
					float brakingTime = 2.0f;
					// Dividing by 2 seconds means a full swing of 1 brakes back to 0 in about 2
					// seconds.
					float deccelTime = m_clock.deltaTime / brakingTime;
					// Input timestamps equal the clock time only in the step they were set, so any
					// step without edge gaze starts braking.
					if (m_lastTobiiInputTime != m_clock.time) {
						if (m_tobiiHorizontal > 0) {
							m_tobiiHorizontal -= deccelTime;
							if (m_tobiiHorizontal < 0) {
								m_tobiiHorizontal = 0;
							}
						} else {
							m_tobiiHorizontal += deccelTime;
							if (m_tobiiHorizontal > 0) {
								m_tobiiHorizontal = 0;
							}
						}

						if (m_tobiiVertical > 0) {
							m_tobiiVertical -= deccelTime;
							if (m_tobiiVertical < 0) {
								m_tobiiVertical = 0;
							}
						} else {
							m_tobiiVertical += deccelTime;
							if (m_tobiiVertical > 0) {
								m_tobiiVertical = 0;
							}
						}
					}

					moveCameraHInput = m_tobiiHorizontal;
					moveCameraVInput = m_tobiiVertical;
				}

				// Centred input re-arms swinging after an aim release.
				if (moveCameraHInput == 0 && moveCameraVInput == 0) {
					m_cameraSwingOnMoveCameraReset = true;
				}

				// Only use the input once it has been released since the last aiming
				if (m_cameraSwingOnMoveCameraReset) {
					cameraSwingHInput = moveCameraHInput;
					cameraSwingVInput = moveCameraVInput;
				}
			} else { // If aiming, don't use controller movements until the input is released
				m_cameraSwingOnMoveCameraReset = false;
			}

			// Don't move with zoom distance as far as normal
			if (m_cameraZoomed) {
				// When zoomed, the swing is halved, so a full stick moves 5 rather than 10 units
				// at default settings.
				float zoomDampingFactor = 0.5f;
				cameraSwingHInput *= zoomDampingFactor;
				cameraSwingVInput *= zoomDampingFactor;
			}

			// Camera movement direction depending on input from the right joystick
			Vector3 cameraSwingOffset = new Vector3 ();
			cameraSwingOffset.x = cameraSwingHInput * m_swingCameraHorizontal;
			cameraSwingOffset.y = 0;
			cameraSwingOffset.z = -cameraSwingVInput * m_swingCameraVertical;
			float cameraSwingSmooth = m_cameraSwingSmooth;
			// With no swing input, return uses the general smoothing rate.
			if (cameraSwingHInput == 0 && cameraSwingVInput == 0) { // If camera has come to a stop
				cameraSwingSmooth = m_cameraSmooth;
			}
			// The debug hold freezes both the lead offset and the swing at their current values.
			if (!m_debugCheats.m_swingCameraHold) {
				mv_currentCameraSwing = Vector3.Lerp (mv_currentCameraSwing, cameraSwingOffset, cameraSwingSmooth * m_clock.deltaTime);
			}
			newCameraPos.x += mv_currentCameraSwing.x;
			newCameraPos.z += mv_currentCameraSwing.z;
		}

		// Transform camera position to this new position
		Vector3 playerTransformPosition = m_playerTransform.position;
		Vector3 newPos = playerTransformPosition + newCameraPos;
		// Called only to flag ceilings that block the view; the returned value is not used.
		ViewingPosCheck (newPos);

		// Lerping by rate times deltaTime closes a fixed share of the gap each step, e.g. 4 × 0.02
		// = 8%.
		transform.position = Vector3.Lerp (transform.position, newPos, m_cameraSmooth * m_clock.deltaTime);

		// Keep camera facing correct direction
		transform.rotation = Quaternion.Lerp (transform.rotation, m_rotationCurrent, m_cameraSmooth * m_clock.deltaTime); // Smooth modifier is a constant
	}


	void HandleFreeCameraRotation() {
		// Dampen camera rotation toward up and down directions
		Vector3 currentRot = transform.eulerAngles;
		float yRotCheck = currentRot.x;
		// Euler pitch comes back in 0..360. Values of 270 and above are upward pitches and are
		// folded into a positive range for damping.
		if (yRotCheck >= 270) {
			yRotCheck = -(yRotCheck - 360);
		}
		// Yaw is scaled down near straight up or down. At pitch 90 with damping 0.6 the factor is
		// 0.6; level pitch gives 1.
		float camDampenFactor = Mathf.Abs (1.0f - (yRotCheck / 90.0f) * (1.0f - m_freeCameraMaxTurnDamping));

		float inputRotX = Input.GetAxis ("MouseX") * m_freeCameraSensitivityTurn;
		float inputRotY = Input.GetAxis ("MouseY") * m_freeCameraSensitivityPitch;
		Vector3 newRot = new Vector3 (-inputRotY, inputRotX * camDampenFactor, 0);

		// Check to limit within range of values
		if (currentRot.x < 150.0f && currentRot.x + newRot.x > 90.0f) {
			newRot.x = 90.0f - currentRot.x;
		} else if (currentRot.x > 200.0f && currentRot.x + newRot.x < 270.0f) {
			newRot.x = (currentRot.x) - 270.0f;
		}

		transform.Rotate (newRot);

		// Prevent roll rotation or stupid angles
		Vector3 newAngles = transform.eulerAngles;
		if (newAngles.x > 90.0f && newAngles.x < 150.0f) {
			newAngles.x = 90.0f;
		} else if (newAngles.x < 270.0f && newAngles.x > 200.0f) {
			newAngles.x = 270.0f;
		}
		// Zeroing roll after Rotate removes the tilt that mixed yaw and pitch rotations build up.
		newAngles.z = 0;
		transform.eulerAngles = newAngles;
	}

	void DetatchedCamera() {
		// Attempt to follow controls like normal, without energy requirement
		Vector3 newPos = transform.position;

		float inputHNum = m_gameInput.m_actionSet.MovePlayerCombinedX();
		float inputVNum = -m_gameInput.m_actionSet.MovePlayerCombinedY();
		float inputKHNum = m_gameInput.m_actionSet.strafeUp;
		float inputKVNum = m_gameInput.m_actionSet.strafeDown;
		// The up input minus the down input gives vertical flight, with no movement when both are
		// pressed.
		float flyV = inputKHNum + -inputKVNum;

		float moveMultiplier = 1.5f;
		// Sprint raises free flight speed from 1.5 to 4 units per step of full input, before
		// smoothing.
		if (m_gameInput.m_actionSet.sprint.IsPressed) {
			moveMultiplier = 4.0f;
		}
		newPos += inputVNum*transform.forward*moveMultiplier; // Move forward in camera rotation direction
		newPos += inputHNum*transform.right*moveMultiplier;
		newPos += flyV*transform.up*moveMultiplier;

		Vector3 newPosFinal = newPos;

		transform.position = Vector3.Lerp (transform.position, newPosFinal, m_freeCameraSmooth * m_clock.deltaTime); // Smooth modifier is a constant
	}

	bool ViewingPosCheck(Vector3 checkPos) {
		RaycastHit hit;
		// If a default position is too close to a wall, have it reposition itself to be closer in the direction of the player
		if( Physics.Raycast( checkPos, m_playerTransform.position-checkPos, out hit, m_relCameraPosMag, m_ceilingLayerMask ) ) {
			if (hit.transform != m_playerTransform) {
				// Ignore ceilings intersections with special components and unzoom when behind objects from player
				// This is needed because some objects are ceilings that are too close to the player not to block view
				// Unzoom is inactive due to goal of ceiling only being to hide the player
				CeilingObject ceilingComponent = null;
				if (hit.transform.tag == "Ceiling") {
					ceilingComponent = hit.transform.GetComponent<CeilingObject>();
				}
				if (ceilingComponent != null) { // This is a ceiling object that needs to be considered
					// Each ceiling is flagged at most once per clock tick, which also bounds the
					// recursion.
					if (ceilingComponent.mv_lastTimeCameraHit != m_clock.time) { // Don't run this function if this has already been called
						ceilingComponent.SetCameraHit(true);
						// Restarting just past the hit lets the next raycast find ceilings stacked
						// further toward the player.
						Vector3 newCheckPos = hit.point - (transform.up*0.1f); // Push forward away from the object
						ViewingPosCheck(newCheckPos); // Ignore results, just needed to flag the ceiling object as camera hit - Should really only do this once per frame
					}
				} else {
					// Anything on the ceiling layer without a tagged CeilingObject stops the
					// search and reports a blocked view.
					return false;
				}
			}
		}
		return true;
	}
}
