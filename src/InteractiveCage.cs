using System;
using UnityEngine;

/// <summary>
/// Player-usable cage that can hold one BTEnemyCore; its open state, enabled state and captured AI
/// are saved and restored through ISaveDataContainer.
/// </summary>
public class InteractiveCage : UsableObject, ISaveDataContainer {
	[Header("INTERACTIVE CAGE")]
	public bool m_enabledAtStart = true;
	public bool m_startOpen = false;
	public BTEnemyCore m_capturedAI = null;	// Captured at start unless loading from a save

	[Header("Lid Setup")]
	public Transform m_lidObject;
	public float m_lidRotationDegrees = 0;
	public float m_lidRotationTime = 1.0f;
	public float m_delayBeforeRotation = 0.0f;
	public bool m_audioOnOpen;
	public eRotationAxis m_lidRotationAxis;
	bool m_audioDisabled = false;
	float mv_lidRotationDoneTime = 0.0f;
	float mv_lidRotationStartTime = 0.0f;
	bool mv_lidRotated = false;
	bool mv_closingLid = false;
	bool mv_lidMovedFully = false;
	public AudioClip m_preOpenSound;
	public AudioClip m_openSound;
	public AudioClip m_closeSound;

	public eUsageAnimation m_closeAnimation; // When the cage is closed, what animation the player does
	bool mv_cageOpen = false;	// Opened or closed by player usage
	bool mv_enabled = false;
	BTEnemyCore mv_currentCapturedAI = null;	// For any captured AI, we store them here.
	bool mv_hasPlayerCaptured = false;	// If true, the player has been captured and should be standing in the middle of this cage.
	float mv_laterTimeToCloseCage = -1;

	AudioSource m_audioSource;
	float m_audioVolume;

	// System References
	DebugCheats m_debugCheats;
	PPAchievementsManager m_achievementsManager;
	CentralManager m_centralManager;
	protected override void Awake() {
		// Get System References
		GameObject gcOb3 = GameObject.FindGameObjectWithTag("GameController");
		m_debugCheats = gcOb3.GetComponent<DebugCheats>();
		GameObject centralSystemsOb = GameObject.FindGameObjectWithTag("CentralSystems");
		m_achievementsManager = centralSystemsOb.GetComponent<PPAchievementsManager>();
		m_centralManager = centralSystemsOb.GetComponent<CentralManager>();

		// Setup Vars
		mv_cageOpen = false;
		mv_closingLid = false;
		mv_enabled = m_enabledAtStart;
		mv_laterTimeToCloseCage = -1;

		m_audioSource = GetComponent<AudioSource>();
		m_audioVolume = m_audioSource.volume;
		base.Awake();
	}

	/// <summary>
	/// Marks the AI captured without moving it, so it should already be standing inside the cage.
	/// </summary>
	public void StartWithCapturedAI(BTEnemyCore capturedAI) {
		mv_currentCapturedAI = capturedAI;
		mv_currentCapturedAI.SetCaptured(true);
	}

	/// <summary>
	/// Lid starts as settled so OpenCloseCage accepts the start-open request. Save loading skips
	/// both steps because RestoreFromSave sets the state instead.
	/// </summary>
	void Start() {
		// On start up, check and see if the lid is closed (it should be)
		mv_lidMovedFully = true;

		if (!m_debugCheats.LoadingFromASave()) {
			if (m_startOpen) {
				// Opening at start is silent. FinishOpeningLid turns audio back on once the lid
				// settles.
				m_audioDisabled = true;
				UseObject();
			}
			if (m_capturedAI != null) {
				StartWithCapturedAI(m_capturedAI);
			}
		}
	}

	/// <summary>
	/// Before the start time (during an opening delay) neither branch runs. From the done time
	/// onward FinishOpeningLid runs, which ends both opening and closing moves.
	/// </summary>
	protected override void Update() {
		base.Update();
		
		// Handle moving the lid over time if it hasn't fully moved
		if (!mv_lidMovedFully) {
			// Not done with the lid or after it's done, just rotate to the end position
			if (mv_lidRotationDoneTime > m_clock.time && m_clock.time >= mv_lidRotationStartTime) {
				RotateCageDoor();
			}
			else if (m_clock.time >= mv_lidRotationDoneTime) {
				FinishOpeningLid();
			}
		}

		// Should we close the cage later?
		if (mv_laterTimeToCloseCage != -1 && m_clock.time > mv_laterTimeToCloseCage) {
			mv_laterTimeToCloseCage = -1;
			OpenCloseCage(false);
		}
	}

	bool HasCapturedAI() {
		return mv_currentCapturedAI != null;
	}

	/// <summary>
	/// Runs after every lid move, both open and close. Only an open cage releases its AI, and any
	/// captured player is freed either way.
	/// </summary>
	void FinishOpeningLid() {
		mv_lidMovedFully = true;
		m_audioDisabled = false;

		// Let the player stuff fall through freely again
        Physics.IgnoreCollision(m_playerMovement.GetComponent<Collider>(), m_lidObject.GetComponent<Collider>(), false);

		// If we had a captured AI, we should free them now
		// A cage that is opening only to take in a stashed body (close pending) keeps it
		if (mv_cageOpen && mv_currentCapturedAI != null && mv_laterTimeToCloseCage == -1) {
			// Are we freeing a living person?
			if (!mv_currentCapturedAI.IsUnconsciousOrDead()) {
				// Check if we freed scooter!
				BTVoiceManager vm = mv_currentCapturedAI.GetComponent<BTVoiceManager>();
				if (vm != null && vm.m_npcNameEnum == NPCName.Scooter) {
					m_achievementsManager.AchievementTypeCompleted(eAchievementStats.ScooterFreedFromCage);
				}
				else {
					m_achievementsManager.RecordNPCFreedFromCage();
				}
			}

			mv_currentCapturedAI.SetCaptured(false);
			mv_currentCapturedAI = null;
		}

		FreePlayer();
	}

	/// <summary>
	/// Turns the lid by this frame's share of the total angle. For example, 90 degrees over 1 s at
	/// a 0.02 s delta gives 1.8 degrees per frame, so the end angle is the sum of frame steps.
	/// rotateToEnd applies the whole angle in one call.
	/// </summary>
	void RotateCageDoor(bool rotateToEnd = false) {
		// Since we do time calculations here, let's validate we have a lid object to rotate
		if (m_lidObject != null) {
			float rotateDegrees = (m_clock.deltaTime / m_lidRotationTime) * m_lidRotationDegrees;
			if (rotateToEnd)
				rotateDegrees = m_lidRotationDegrees;

			if (mv_closingLid)
				rotateDegrees = -rotateDegrees;

			Vector3 direction = m_lidObject.right;
			switch (m_lidRotationAxis) {
				case eRotationAxis.ForwardZ:
					direction = m_lidObject.forward;
					break;
				case eRotationAxis.UpY:
					direction = m_lidObject.up;
					break;
			}
            m_lidObject.RotateAround(m_lidObject.position, direction, rotateDegrees);
		}

		// Must happen after rotate regardless if the object was valid or not.
		if (!mv_lidRotated) {
			mv_lidRotated = true;

			// Start any rotation sound only the first time
			if (!rotateToEnd) {
				if (!mv_closingLid) {
					PlayMyAudio(m_openSound);
				}
				else {
					PlayMyAudio(m_closeSound);
				}
			}
		}
	}

	void PlayMyAudio(AudioClip clipToPlay) {
		if (!m_audioDisabled && clipToPlay) {
			m_audioSource.clip = clipToPlay;
			m_centralManager.PlayAudioOnSource(m_audioSource, m_audioVolume, eAudioType.SFX);
		}
	}

	public override void EnableObject () {
		mv_enabled = true;
	}

    /// <summary>
    /// Requests made while the lid is still moving are dropped. The delay applies only to opening:
    /// closing rotates at once, while a delayed open plays the pre-open sound and lets Update start
    /// the rotation.
    /// </summary>
    public void OpenCloseCage(bool doOpen) {
		// Only do rotations if the lid is fully closed/open right now
		if (mv_lidMovedFully) {
			mv_lidRotationStartTime = m_clock.time;
			if (doOpen) {
				mv_lidRotationStartTime += m_delayBeforeRotation;
			}
			mv_lidRotationDoneTime = mv_lidRotationStartTime + m_lidRotationTime;

			mv_closingLid = !doOpen;
			mv_lidRotated = false;
			if (m_delayBeforeRotation == 0 || !doOpen) {
				RotateCageDoor();
			}
			else if (!m_audioDisabled) {
				PlayMyAudio(m_preOpenSound);
			}

            // Set before the move finishes, so UseObject toggles on the intended state even
            // mid-animation.
            mv_cageOpen = doOpen;
			mv_lidMovedFully = false;

			// Make sure the player stuff falls through the bottom of the cage
			Physics.IgnoreCollision(m_playerMovement.GetComponent<Collider>(), m_lidObject.GetComponent<Collider>());
		}
    }

	/// <summary>
	/// Schedules the close just after the current opening ends. The extra 0.1 s makes sure the lid
	/// has settled, otherwise OpenCloseCage would ignore it. For example, with time 10, delay 0.5
	/// and rotation 1, the close happens at 11.6.
	/// </summary>
	void CloseCageLater() {
		mv_laterTimeToCloseCage = m_clock.time + m_delayBeforeRotation + m_lidRotationTime + 0.1f;
	}

    /// <summary>
    /// When carrying a body, the open/close prompt is hidden. With an occupant, the priority order
    /// is: body-already-carried notice, retrieve an unconscious or dead occupant, then talk. An
    /// empty cage offers stashing a carried body.
    /// </summary>
    public override void GetUseType(out ePlayerInteractTypeUse curPlayerInteractUse, out ePlayerInteractTypeNonLethal curPlayerInteractNonLethal, out ePlayerInteractTypeThird curPlayerInteractThird ,out ePlayerInteractTypeLethal curPlayerInteractLethal) {
        curPlayerInteractUse = ePlayerInteractTypeUse.none;
        curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.none;
		curPlayerInteractThird = ePlayerInteractTypeThird.none;
        curPlayerInteractLethal = ePlayerInteractTypeLethal.none;
		if (mv_enabled) {
			// Skip player interaction for opening/closing cage if we're carrying a body.  Since the player would force us to drop the body in order to use it)
			if (!m_playerMovement.CarryingBody()) {
				if (mv_cageOpen == false) {
					curPlayerInteractUse = ePlayerInteractTypeUse.CageBreakOut;
				}
				else {
					curPlayerInteractUse = ePlayerInteractTypeUse.CageClose;
				}
			}

			// Non-lethal interactions
			if (HasCapturedAI()) {
				BTVoiceManager vm = mv_currentCapturedAI.GetComponent<BTVoiceManager>();
				bool hasTalkScript = vm != null && vm.CanBeTalkedToRightNow();

				if (m_playerMovement.CarryingBody()) {
					// Let the player know if they can't talk cause they already have a body in trunk
					curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.TrunkHasBodyAlready;
				}
				else if (mv_currentCapturedAI.IsUnconsciousOrDead()) {
					curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.RetrieveBody;
				}
				else if (hasTalkScript) {
					curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.Talk;
				}
			}
			else if (m_playerMovement.CarryingBody()) {
				curPlayerInteractNonLethal = ePlayerInteractTypeNonLethal.StashBody;
			}
		}
    }

	public void PutPlayerInCage() {
		mv_hasPlayerCaptured = true;
	}

	public void FreePlayer() {
		if (mv_hasPlayerCaptured) {
			mv_hasPlayerCaptured = false;

			// Allow free movement again
			m_playerHealth.FreePlayer();
		}
	}

	// Users animation is affected if the player is captured and sitting in the middle of us
	public override eUsageAnimation GetUsageAnimation() {
		eUsageAnimation result;
		if (mv_hasPlayerCaptured) {
			result = eUsageAnimation.StandingNoOrient;
		}
		else if (mv_cageOpen == false) {
			result = m_closeAnimation;
		}
		else {
			result = base.GetUsageAnimation();
		}
		return result;
	}

    // Returns if the usage was used successfully
    public override bool UseObject() {
        bool usedObject = false;
		if (mv_cageOpen == false) {
			OpenCloseCage(true);
            usedObject = true;
		}
		else {
			OpenCloseCage(false);
            usedObject = true;
		}
        base.UseObject();
        return usedObject;
    }

    // Returns if the "secondary" usage was used successfully
    public override bool UseObjectSecondary() { 
		bool usedObject = false;
		if (HasCapturedAI()) {
			if (mv_currentCapturedAI.IsUnconsciousOrDead()) {
				// Drop the sitting body onto the player
				m_playerMovement.PickupBody(mv_currentCapturedAI);
				// Cleared before opening, so FinishOpeningLid will not also release this body.
				mv_currentCapturedAI = null;
				usedObject = true;

				if (mv_cageOpen == false) {
					OpenCloseCage(true);
				}
			}
			else {
				m_playerCore.TalkToEnemy(mv_currentCapturedAI);
			}
		}
		else if (m_playerMovement.CarryingBody()) {
			// Stashes the carried body at the cage centre as the new occupant.
			mv_currentCapturedAI = m_playerMovement.RemoveCarriedBody();
			mv_currentCapturedAI.transform.position = transform.position;
			mv_currentCapturedAI.SetCaptured(true);
			mv_currentCapturedAI.PlayerDrop(1.0f);
			usedObject = true;

			// An open cage just closes. A closed one must open first to let the body in, then
			// closes again through CloseCageLater.
			if (mv_cageOpen == true) {
				OpenCloseCage(false);
			}
			else {
				// We need to put them in at least to close the door
				OpenCloseCage(true);
				CloseCageLater();
			}
		}
        base.UseObject();
		return usedObject;
    }

	// Use this for initialization (allows overriding things)
	protected override void InitAdditionalOptimizations() {
		// Override this and init your optimizations in here
	}

	// Do any additional object per frame optimizations in here
	protected override void PerformAdditionalOptimizations() {
		// Override this and do your optimizations in here
	}

	void OnDrawGizmosSelected() {
		if (m_capturedAI != null) {
			MyGizmoHelper.DrawLineArrow(transform.position, m_capturedAI.transform.position);
		}
		if (m_scriptToTrigger != null) {
			MyGizmoHelper.DrawLineArrow(transform.position, m_scriptToTrigger.transform.position);
		}
	}

	public T GetSaveData<T> () {
		return Serializer.singleton.GetSerializedData<T>(CreateSaveData(), false);
	}

	protected InteractiveCageSaveData CreateSaveData() {
		// The captured AI is stored by unique save ID. The restore side reads -1 as no occupant.
		return new InteractiveCageSaveData(mv_cageOpen, mv_enabled, mv_currentCapturedAI);
	}
	
	public void RestoreFromSave<T> (T data) {
		InteractiveCageSaveData convertedData = Serializer.singleton.GetDeserializedData<InteractiveCageSaveData, T>(data);
		if (convertedData == null) {
			Debug.Log("SearchTrunk.RestoreFromSave: Error, save data passed in cannot cast to SearchTrunkSaveData.  Cannot restore. ");
		}
		else {
			try {
				mv_cageOpen = convertedData.m_cageOpen;
				
				// Only an open cage is turned, by the full angle in one step, starting from the
				// closed pose placed in the scene.
				if (mv_cageOpen) {
					RotateCageDoor(true);
				}
				mv_enabled = convertedData.m_enabled;
				
				if (convertedData.m_currentCapturedAIUniqueID != -1) {
					GameObject capturedAIObject = UniqueSaveIDManager.GetGameObjectByID(convertedData.m_currentCapturedAIUniqueID);
					mv_currentCapturedAI = capturedAIObject.GetComponent<BTEnemyCore>();
				}
				else {
					mv_currentCapturedAI = null;
				}
			}
			catch (NullReferenceException _ex) {	// Catch for when debug cheats bypasses the normal save file name system (this would run before everything is ready if no name was there)
				Debug.Log("SearchTrunk.RestoreFromSave: Error, tried to restore but some data was null. " + _ex.Message);
			}
		}
	}

}

/// <summary>
/// Serializable snapshot of a cage. A captured AI ID of -1 means the cage is empty.
/// </summary>
[Serializable]
public class InteractiveCageSaveData {
	public bool m_cageOpen;
	public bool m_enabled;
	public int m_currentCapturedAIUniqueID;

	public InteractiveCageSaveData() { }

	public InteractiveCageSaveData(bool cageOpen, bool currentlyEnabled, BTEnemyCore capturedAI) {
		m_cageOpen = cageOpen;
		m_enabled = currentlyEnabled;
		m_currentCapturedAIUniqueID = UniqueSaveIDManager.GetUniequeSaveIDFromMonoBehavior(capturedAI);
	}
}
