using UnityEngine;
using System;

/// <summary>
/// Finds its collaborators on the objects tagged "CentralSystems" and "GameController"; both must
/// exist in the scene or the lookups throw.
/// </summary>
public class TutorialTextRemindersManager : MonoBehaviour, ISaveDataContainer {

	[HideInInspector]
	public bool mv_tutorialTextOn = true;

	private HUDManager			m_hudManager;
	private DebugCheats			m_debugCheats;
	private SavedSettings   	m_savedSettings;
	private DifficultyLevelManager 	m_difficultyLevel;
	private PPStrings			m_strings;

	// ***Note:  In the levelScript ShowTutorialTextBlock is called to display Tutorial text.  The levelScript
	// is responsible for timing tutorial messages, making sure only one is on the screen at a time, and
	// controlling that we don't get too many tutorial blocks of text up.  

	public float m_tutorialSafeDelay = 5f;				// Delay if player initiates tutorial ahead of time, so we don't instantly get tutorial text.
	public float m_delayBeforeFirstTutorialText = 15f;
	public float m_timeBtwnTutorialText = 10f;
	public float m_timeBtwnTutorialTextSet = 20f;

	public float m_tutorialAimTime = 1f;
	public float m_tutorialSprintTime = 2f;
	public float m_tutorialSightConeTime = 1f;

	public float m_tutorialTextBlockDuration = 15f;

	private TobiiManager		m_tobiiManager;

	/// <summary>
	/// Only CentralSystems components are fetched here; the GameController ones wait until Start,
	/// so nothing that reads m_debugCheats or m_savedSettings may run before Start.
	/// </summary>
	void Awake () {
		m_hudManager = HUDManager.GetHudManager();

		GameObject CentralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
		m_difficultyLevel = CentralSystems.GetComponent<DifficultyLevelManager>();  // Used to determine whether we should bypass or modify our tutorials for a given difficulty level.
		m_strings = CentralSystems.GetComponent<PPStrings>();
		m_tobiiManager = CentralSystems.GetComponent<TobiiManager> ();
	}

	void Start() {
		GameObject GameController = GameObject.FindGameObjectWithTag ("GameController");
		m_debugCheats = GameController.GetComponent<DebugCheats>();
		m_savedSettings = GameController.GetComponent<SavedSettings>();
	}

	public void StartTimer() {
	}

	/// <summary>
	/// Looks the tag up on every call, so callers should cache the result instead of calling this
	/// every frame.
	/// </summary>
	public static TutorialTextRemindersManager GetTutorialTextReminderManager() {
		GameObject CentralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
		TutorialTextRemindersManager theTextRemindersManager = CentralSystems.GetComponent<TutorialTextRemindersManager> ();
		return theTextRemindersManager;
	}

	/// <summary>
	/// Needs Awake to have run first. On a difficulty without sight cones the sight cone tutorial
	/// counts as done, so it is never prompted.
	/// </summary>
	public void SetupTutorialTextRemindersForDifficulty() {
		if (!m_difficultyLevel.DoSightCones()) {
			PlayerHasUsedSightCones ();		// Mark Sight Cone tutorial as done by default if no sight cones.
		}
	}

	/// <summary>
	/// The debug cheat wins over the saved player setting; mv_tutorialTextOn on this class is not
	/// read here.
	/// </summary>
	public bool DoTutorialText() {
		if (m_debugCheats.m_dontDoTutorialText) {
			return false;
		} else {
			return m_savedSettings.m_tutorialTextOn;
		}
	}

	// The view mode prompt is not shown on difficulty levels without sight cones.
	public void LevelScriptDisplayHelpTextPrompt(eHelpTextPrompt displayThisHelpText) {
		bool showPrompt = true;
		if (displayThisHelpText == eHelpTextPrompt.ViewMode) {
			if (!m_difficultyLevel.DoSightCones ()) {
				showPrompt = false;
			}
		}
		if(showPrompt) {
			m_hudManager.SetHelpTextPrompt (displayThisHelpText);
		}
	}

	public bool DoTobiiTutorial() {
		return m_tobiiManager.IsEnabled () && m_savedSettings.m_tobiiTutorialOn;
	}



	/// <summary>
	/// A duration of 0 means the default duration. An enum value with no case leaves textBlock
	/// null.
	/// </summary>
	public void ShowTobiiTutorialTextBlock(eTobiiTutorialTextBlocks blockToShow, float duration = 0f) {
		if (DoTobiiTutorial ()) {
			string textBlock = null;
			float tutorialDuration = duration;
			if (tutorialDuration == 0f) {
				tutorialDuration = m_tutorialTextBlockDuration;
			} 
			switch (blockToShow) {
			case eTobiiTutorialTextBlocks.ExtendedView:
				textBlock = "Tobii Feature - Extended View:  Gaze at the edge of the screen and the game will shift the camera in that direction.";
				break;
			case eTobiiTutorialTextBlocks.RevealBuilding:
				textBlock = "Tobii Feature - Reveal Building at Gaze:  You can see inside a building simply by gazing at its roof.";
				break;
			case eTobiiTutorialTextBlocks.Highlight:
				textBlock = "Tobii Feature - Highlight at Gaze:  Any interactive object will glow when you gaze at it.";
				break;
			case eTobiiTutorialTextBlocks.SightCones:
				textBlock = "Tobii Feature - Reveal Sight Cones at Gaze:  Gazing at the NPC ahead of you will reveal their sight cones.";
				break;
			case eTobiiTutorialTextBlocks.Aim:
				textBlock = "Tobii Feature - Aim at Gaze:  Hold down a controller's left trigger - then you can target an NPC just by gazing at them.";
				break;
			} // switch (blockToShow)
			// Tobii blocks are not recorded as shown, so the same block can appear again on later
			// calls.
			m_hudManager.DisplayScriptText (textBlock, tutorialDuration, true);
		} // if (DoTobiiTutorial ())
	}


	/// <summary>
	/// Each block shows at most once across sessions because its completed flag is saved straight
	/// away. The block enum's int value indexes mv_tutorialBlockCompleted, so that array must be at
	/// least as long as the enum.
	/// </summary>
	public void ShowTutorialTextBlock(eTutorialTextBlocks blockToShow, float duration = 0f) {

		// Show only if the reminders are on and that text block has not yet been shown. If it has been shown, it has already been marked as completed.
		if (DoTutorialText () && !m_savedSettings.mv_tutorialBlockCompleted[(int)blockToShow]) {

			string textBlock = null;
			float tutorialDuration = duration;
			if (tutorialDuration == 0f) {
				tutorialDuration = m_tutorialTextBlockDuration;
			}
			textBlock = m_strings.GetTutorialBlockString(blockToShow);

			m_hudManager.DisplayScriptText(textBlock, tutorialDuration, true);
			// The flag is set and saved right after display, so a block that was queued but never
			// read still counts as shown.
			m_savedSettings.mv_tutorialBlockCompleted [(int)blockToShow] = true;
			m_savedSettings.SaveSettings ();
		}
	}

	void Update () {
	}

	// These functions mark the tutorial for a specific action as completed once the player has performed that action in gameplay.
	public void PlayerHasAimed () {
		// These flags live only in memory until something calls SaveSettings; unlike
		// ShowTutorialTextBlock, none of these setters saves.
		m_savedSettings.m_tutorialCompleted [(int)eTutorialTextSet.Aiming] = true;
	}

	public void PlayerHasSprinted () {
		m_savedSettings.m_tutorialCompleted [(int)eTutorialTextSet.Sprinting] = true;
	}

	public void PlayerHasUsedSightCones () {
		m_savedSettings.m_tutorialCompleted [(int)eTutorialTextSet.SightCones] = true;
	}

	public void PlayerHasLookedAtMap () {
		m_savedSettings.m_tutorialCompleted [(int)eTutorialTextSet.LookingAtMap] = true;
	}

	// This counts only if the player throws rocks, which means they have some rocks.
	public void PlayerHasThrownARock() {
		m_savedSettings.m_tutorialCompleted [(int)eTutorialTextSet.CompRepRocks] = true;
	}

	public void PlayerHasSearchedAChest() {
	}

	public T GetSaveData<T>()
	{
		// Only mv_tutorialTextOn goes into a save game; the per-block completion flags live in
		// SavedSettings instead.
		return Serializer.singleton.GetSerializedData<T>( CreateSaveData(), false );
	}

	protected TutorialTextRemindersManagerSaveData CreateSaveData()
	{
		return new TutorialTextRemindersManagerSaveData( mv_tutorialTextOn );
	}

	public void RestoreFromSave<T>( T data )
	{
		// Returns null when data cannot be read as this save type, and that case is handled below.
		TutorialTextRemindersManagerSaveData savedData = Serializer.singleton.GetDeserializedData<TutorialTextRemindersManagerSaveData,T>( data );
		
		if (savedData == null)
		{
			Debug.Log( "TutorialTextRemindersManager.RestoreFromSave: Error, save data passed in cannot cast to TutorialTextRemindersManagerSaveData.  Cannot restore. " );
			return;
		}

		try
		{
			mv_tutorialTextOn = savedData.m_tutorialTextOn;
		}
		catch( NullReferenceException e )
		{
			Debug.Log( "TutorialTextRemindersManager.RestoreFromSave: Error, tried to restore but some data was null. " + e.Message );
		}
	}
} // public class TutorialTextRemindersManager : MonoBehaviour
