/*
 * Runs one configurable level event: inspector fields choose what sets it off and which game
 * effects it applies. A trigger can arrive in three ways. The player entering its collider calls
 * DoTrigger at once. A request flag, set by other scripts or seeded at level start, is consumed in
 * Update once CentralManager allows level scripts to run. Game-state conditions are polled every
 * Update. The last two routes go through SetOffTrigger, which may arm a PPClock deadline instead
 * of firing immediately. DoTrigger applies every configured effect in a fixed order, then destroys
 * the object or disables it until the player leaves. mv_enabled and mv_triggerTimer persist
 * through ISaveDataContainer.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Holds the two runtime values of a LevelScript that go through the save system; GetSaveData
/// builds it from the live fields and RestoreFromSave copies it back.
/// </summary>
[System.Serializable]
public class LevelScriptSaveData
{
	/// <summary>
	/// Mirrors LevelScript.mv_enabled, so false means a multi-trigger script was waiting for the
	/// player to leave its collider when saved.
	/// </summary>
	public bool m_enabled;
	/// <summary>
	/// An absolute m_clock.time deadline rather than a remaining duration; 0 means no delayed
	/// trigger was pending.
	/// </summary>
	public float m_triggerTimer;

	public LevelScriptSaveData()
	{
	}

	public LevelScriptSaveData(bool enabled, float triggerTimer)
	{
		m_enabled = enabled;
		m_triggerTimer = triggerTimer;
	}

}

public class LevelScript : MonoBehaviour, ISaveDataContainer  
{
	[Header("TRIGGERING ----------------")]

	public float m_triggerDelay = 0.0f;
	/// <summary>
	/// Copied into the request flag in Awake, so the script fires on the first Update where
	/// CentralManager.mv_levelScriptsGo is true.
	/// </summary>
	public bool m_triggerAtLevelStart = false;
	/// <summary>
	/// Both this and the next flag are checked once in Start; when they match the current
	/// DebugCheats settings the object is destroyed before it can fire.
	/// </summary>
	public bool m_onlyTriggerFirstTime = false;
	public bool m_skipWithTitleCards = false;
	[Tooltip("This basically HIDES this object at level start - so it won't fire.")]
	public bool m_setUnactiveAtStart = false;

	/// <summary>
	/// When true, firing disables the trigger instead of destroying the object, and OnTriggerExit
	/// by the player re-arms it.
	/// </summary>
	public bool m_triggerMultipleTimes = false;
	/// <summary>
	/// Compared with &gt;= against the player's count for m_triggerOnObjSpecialType; with the
	/// default -1, any count of zero or more satisfies it as soon as a type is chosen.
	/// </summary>
	public int m_objSpecialTypeCount = -1;
	public eInvObjectSpecialType m_triggerOnObjSpecialType = eInvObjectSpecialType.None;
	/// <summary>
	/// -1 turns this condition off; otherwise it fires once MoralitySystem.AlarmSetOffCount()
	/// reaches this value, e.g. 2 fires on the second alarm.
	/// </summary>
	public int m_triggerOnAlarmSetOffs = -1;
	public bool m_triggerOnCampSecondState = false;
	public eApocalypseState m_triggerOnApocalyseState = eApocalypseState.none;
	public bool m_triggerOnApocalypseCountdownStart = false;
	public bool m_triggerOnFinalApocalypse = false;
	/// <summary>
	/// -1 turns this off; any other value is used as an index into DebugCheats.m_debugTriggerNumber
	/// and must be within that array.
	/// </summary>
	public int m_triggerOnDebugNumber = -1;

	[Header("DISPLAY TEXT ----------------")]

	public string m_textToDisplay;
	/// <summary>
	/// Only one text source is shown per trigger: a Tobii block when the manager accepts it, else
	/// this block, else m_textToDisplay.
	/// </summary>
	public eTutorialTextBlocks m_tutorialTextToDisplay = eTutorialTextBlocks.none;
	public eTobiiTutorialTextBlocks m_tobiiTutorialTextToDisplay = eTobiiTutorialTextBlocks.none;
	/// <summary>
	/// Shared by every text display in DoTrigger, including the insertion test text and tutorial
	/// blocks.
	/// </summary>
	public float m_textDisplayDuration = 10.0f;
	public bool m_displayInsertionTest = false;
	public bool m_textToDisplayTutorialRelated = false;
	/// <summary>
	/// Still read: a script with this set logs an error each time it shows text, and its text is
	/// suppressed entirely in demo mode.
	/// </summary>
	public bool m_isObjectiveText = false;  // DEPRECATED!
	public bool m_doChapterTitle = false;
	public eChapterTitles m_chapterTitle = eChapterTitles.None;
	public AudioClip m_subtitleTest;

	[Header("OBJECTIVES TEXT ----------------")]

	public eMainObjectives m_mainObjectiveToSet = eMainObjectives.none;
	/// <summary>
	/// Inverted and passed as the show-text argument for both the main objective and the sub
	/// objective change.
	/// </summary>
	public bool m_dontShowObjectiveTextWhenSetting = false;
	public eSubObjectives m_subObjectiveToChange = eSubObjectives.none;
	public eSetObjectiveState m_subObjectiveState = eSetObjectiveState.ignore;
	public bool m_showTopCurrentSubObjective = false;
	public bool m_setObjectiveLocation = false;
	public bool m_removeExistingObjectiveLocation = false;
	public GameObject m_objectiveLocation;
	public string m_objectiveLocationMapText;
	/// <summary>
	/// When true the marker becomes the quadrant size and the large-for-city argument is set;
	/// otherwise a small marker is used.
	/// </summary>
	public bool m_objectiveLocationUseLarge;
	public bool m_clearMapHighlightQuadrant = false;
	

	[Header("ACTIONS ----------------")]

	public bool m_resetLevel = false;
	public bool m_resetToMenu = false;
	public CanvasGroup m_triggerCanvasSet;
	public bool m_triggerEndingText = false;
	public string m_triggerSuperimposedText;
	public string m_titlesText1;
	public string m_titlesText2;
	public string m_titlesText3;
	public string m_titlesText4;
	public bool m_playMusicNow = false;
	public PPAchievement m_achievementToTrigger;


	[Header("PLAYER RELATED -------------------")]

	public bool m_displayFirstInventoryNote = false;
	public SearchTrunk m_stealPlayerInventoryTrunk;
	public EChangeEntity m_playerDoesDeathAnim = EChangeEntity.NoChange;
	public InteractiveCage m_putPlayerInCage;
	public eHelpTextPrompt m_displayHelpText = eHelpTextPrompt.None;
	/// <summary>
	/// Each entry is picked up with its own m_quantity; entries must not be null because the loop
	/// reads that field directly.
	/// </summary>
	public InventoryObject[] m_giveToPlayer;

	[Header("LEVEL RELATED -------------------")]

	public WaypointChanger[] m_eventToTrigger;
	public GameObject[] m_objectsToShow;
	public GameObject[] m_objectsToHide;
	public EChangeEntity m_changePASystem = EChangeEntity.NoChange;
	public EChangeEntity m_changeAlarmSystem = EChangeEntity.NoChange;
	public EChangeEntity m_changeTutorialText = EChangeEntity.NoChange;
	public EChangeEntity m_suppressCapture = EChangeEntity.NoChange;
	public bool m_setTutorialSectionCompleted = false;
	public bool m_destroyOffscreenNPCs = false;
	public UsableObject[] m_objectsToEnable;
	/// <summary>
	/// Only True in this and the next two fields causes an action; False does nothing and does not
	/// undo an earlier state.
	/// </summary>
	public eLogicState m_campSecondState = eLogicState.False;
	public eLogicState m_blockFinalApocalypse = eLogicState.False;
	public eLogicState m_abortFinalApocalypse = eLogicState.False;

	[Header("OTHER SCRIPTS ----------------")]

	public LevelScript[] m_scriptsToTrigger;
	public LevelScript[] m_scriptsToTriggerBigtimeMurder;
	public LevelScript[] m_scriptsToTriggerNotMurderer;

	// PRIVATE VARIABLES -----------
	
	private GameObject m_player;
	private PlayerInventory m_playerInventory;
	private PlayerHealth m_playerHealth;
	private HUDManager m_hudManager;
	private PPStrings m_strings;
	private TutorialTextRemindersManager m_tutorialTextManager;
	private DebugCheats m_debugCheats;
	private SavedSettings m_savedSettings;
	private CentralManager m_centralManager;
	private MoralitySystem m_moralitySystem;
	private LevelSpawnController m_levelSpawnController;
	private PPClock m_clock;
	private PPObjectManager	m_objectManager;
	private MusicManager m_musicManager;
	private PPAchievementsManager m_achievementManager;

	/// <summary>
	/// Pending request flag set by RequestSetOffTrigger or level start, cleared when Update acts on
	/// it.
	/// </summary>
	private bool mv_scriptIsTriggered = false;
	/// <summary>
	/// Delay deadline in clock time; any value above zero takes over Update until the clock reaches
	/// it.
	/// </summary>
	private float mv_triggerTimer = 0.0f;
	/// <summary>
	/// When false, DoTrigger does nothing, so requests and deadlines that fire in that state are
	/// consumed without effect.
	/// </summary>
	private bool mv_enabled = true;

	private  BTVoiceManager m_PAVoiceManager;
	private AlarmSystem m_alarmSystem;

	private UIController m_UIController;


	// Methods ------------------------------

	void  Awake()
	{

		// Every lookup here expects the tagged Player, CentralSystems, LevelSpawnController and
		// UISystem objects to exist and to carry these components.
		m_hudManager = HUDManager.GetHudManager();
		m_tutorialTextManager = TutorialTextRemindersManager.GetTutorialTextReminderManager();
		m_player = GameObject.FindGameObjectWithTag("Player");
		m_playerInventory = m_player.GetComponent<PlayerInventory>();
		m_playerHealth = m_player.GetComponent<PlayerHealth>();
		GameObject gameController = GameObject.FindGameObjectWithTag("CentralSystems");
		m_clock = gameController.GetComponent<PPClock>();
		m_objectManager = gameController.GetComponent<PPObjectManager>();
		m_strings = gameController.GetComponent<PPStrings>();

		m_alarmSystem = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<AlarmSystem>();
		m_centralManager = gameController.GetComponent<CentralManager>();
		m_PAVoiceManager = m_centralManager.GetComponent <BTVoiceManager>();

		// Seeding the flag here, not calling SetOffTrigger, lets level-start scripts wait for
		// CentralManager's go signal and still honour m_triggerDelay.
		mv_scriptIsTriggered = m_triggerAtLevelStart;

		m_moralitySystem = gameController.GetComponent<MoralitySystem>();
		m_achievementManager = gameController.GetComponent<PPAchievementsManager>();

		GameObject levelSpawnSystem = GameObject.FindGameObjectWithTag("LevelSpawnController");
		m_levelSpawnController = levelSpawnSystem.GetComponent<LevelSpawnController>();

		// Starts in the armed state: the box collider is used and the sphere collider is off when
		// both are present.
		EnableTrigger();

		// Once the object is inactive, Unity calls neither Update nor the trigger callbacks, so a
		// request made meanwhile just stays in mv_scriptIsTriggered until it is shown again.
		if (m_setUnactiveAtStart) 
		{
			gameObject.SetActive(false);
		}

		GameObject ui = GameObject.FindGameObjectWithTag("UISystem");
		m_UIController = ui.GetComponentInChildren<UIController>();


	}

	void  Start()
	{
		// These come from the GameController-tagged object, unlike the CentralSystems lookups in
		// Awake, and DoTrigger relies on them being set.
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		m_debugCheats = gameController.GetComponent<DebugCheats>();
		m_savedSettings = gameController.GetComponent<SavedSettings>();
		m_musicManager = gameController.GetComponent<MusicManager>();

		// Example: with m_onlyTriggerFirstTime set on a second playthrough, or
		// m_skipWithTitleCards set while title cards are skipped, the object is removed through
		// the object manager.
		if ((m_onlyTriggerFirstTime && !m_debugCheats.m_isFirstPlayThrough) || (m_skipWithTitleCards && m_debugCheats.m_skipTitlecards))
		{
			m_objectManager.DestroyObject(gameObject);
		}
	}


	/// <summary>
	/// Applies every configured effect in source order, so a reset or menu return near the end
	/// still follows the objective, object and inventory changes made before it.
	/// </summary>
	private void DoTrigger()
	{
		if (mv_enabled)
		{
			// A Tobii block the manager declines falls through to the ordinary tutorial block or
			// plain text instead of showing nothing.
			if ((m_tobiiTutorialTextToDisplay != eTobiiTutorialTextBlocks.none) && m_tutorialTextManager.DoTobiiTutorial())
			{
				m_tutorialTextManager.ShowTobiiTutorialTextBlock(m_tobiiTutorialTextToDisplay, m_textDisplayDuration);
			}
			else if (m_tutorialTextToDisplay != eTutorialTextBlocks.none)
			{
				m_tutorialTextManager.ShowTutorialTextBlock(m_tutorialTextToDisplay, m_textDisplayDuration);
			}
			else if ((m_textToDisplay != null) && (m_textToDisplay != String.Empty))
			{
				// Tutorial-related text only shows while the tutorial manager reports tutorial
				// text is on; other text always passes this test.
				if (!m_textToDisplayTutorialRelated || (m_tutorialTextManager.DoTutorialText()))
				{
					// Text is skipped only when demo mode and the old objective flag are both set.
					if (!m_debugCheats.m_debugDemoMode || !m_isObjectiveText)
					{
						if (m_isObjectiveText)
						{
							Debug.LogError(gameObject.name + "is still using old m_isObjectiveText boolean... don't do that.");
						}
							
						 // Example: "Go left---Then jump" is shown as two lines, "Go left" and
						 // "Then jump".
						 string textToDisplayReplaced = m_textToDisplay.Replace("---", "\n");

						m_hudManager.DisplayScriptText(textToDisplayReplaced, m_textDisplayDuration, m_onlyTriggerFirstTime);
					}
				}
			}

			if (m_doChapterTitle)
			{
				Debug.Log("CHAPTER TITLE triggered by " + gameObject.name + " to be -> " + m_chapterTitle);
				m_moralitySystem.DoChapterTitle(m_chapterTitle);
			}



			if (m_mainObjectiveToSet != eMainObjectives.none)
			{
				Debug.Log("Main Objective set by " + gameObject.name + " to be -> " + m_mainObjectiveToSet);
				m_playerInventory.SetMainObjective(m_mainObjectiveToSet,!m_dontShowObjectiveTextWhenSetting);
			}

			// A sub objective changes only when both an objective and a non-ignore state are
			// chosen; null is passed as the third argument.
			if ((m_subObjectiveToChange != eSubObjectives.none) && (m_subObjectiveState != eSetObjectiveState.ignore))
			{
				m_playerInventory.SetSecondaryObjective(m_subObjectiveToChange, m_subObjectiveState, null, !m_dontShowObjectiveTextWhenSetting);
			}


			if (m_showTopCurrentSubObjective)
			{
				m_playerInventory.DisplayCurrentTopSubObjective();
			}

			if (m_displayInsertionTest)
			{
				string textToDisplay = m_strings.INSERTION + ": " + m_levelSpawnController.m_playerSpawnLocationName;
				m_hudManager.DisplayScriptText(textToDisplay, m_textDisplayDuration, false);
			}

			if (m_setObjectiveLocation)
			{
				// The default small marker with the large-for-city argument off is used unless
				// m_objectiveLocationUseLarge upgrades it.
				eMapMarkerSize markerSize = eMapMarkerSize.small;
				bool useLargeForCity = false;

				if (m_objectiveLocationUseLarge)
				{
					markerSize = eMapMarkerSize.quadrant;
					useLargeForCity = true;
				}

				m_hudManager.AddMapMarker(m_objectiveLocation, 
					m_objectiveLocationMapText,
					null,
					false,
					markerSize,
					useLargeForCity,
					m_removeExistingObjectiveLocation
					);
			}

			if (m_clearMapHighlightQuadrant)
			{
				m_hudManager.m_currentMapHighlightQuadrant = eMapQuadrants.None;
			}



			// Each entry must be non-null; these calls only set the target's request flag and
			// return.
			if (m_scriptsToTrigger.Length > 0)
			{
				for (int i = 0; i < m_scriptsToTrigger.Length; i++)
				{
					m_scriptsToTrigger[i].RequestSetOffTrigger();
				}
			}

			// IsPlayerBigtimeMurderer decides which of these two lists is requested: the first
			// when it returns true, the second when it returns false.
			if ((m_scriptsToTriggerBigtimeMurder.Length > 0) && m_moralitySystem.IsPlayerBigtimeMurderer())
			{
				for (int i = 0; i < m_scriptsToTriggerBigtimeMurder.Length; i++)
				{
					m_scriptsToTriggerBigtimeMurder[i].RequestSetOffTrigger();
				}
			}

			if ((m_scriptsToTriggerNotMurderer.Length > 0) && !m_moralitySystem.IsPlayerBigtimeMurderer())
			{
				for (int i = 0; i < m_scriptsToTriggerNotMurderer.Length; i++)
				{
					m_scriptsToTriggerNotMurderer[i].RequestSetOffTrigger();
				}
			}
			
			
			if (m_stealPlayerInventoryTrunk != null)
			{
				m_playerInventory.MoveInvenotryToSearchTrunk(m_stealPlayerInventoryTrunk);
			}


			// Each entry must be non-null, unlike the show and hide lists below, which skip null
			// slots.
			if (m_objectsToEnable.Length > 0)
			{
				for (int i=0; i<m_objectsToEnable.Length; i++)
				{
					m_objectsToEnable[i].EnableObject();		
				}
			}


			if (m_suppressCapture == EChangeEntity.TurnOn)
			{
				m_moralitySystem.SuppressCapture(true);
			}
			else if (m_suppressCapture == EChangeEntity.TurnOff)
			{
				m_moralitySystem.SuppressCapture(false);
			}


			// TurnOn is ignored while DebugCheats has voices off by default, but TurnOff always
			// applies; NoChange skips both.
			if (m_changePASystem == EChangeEntity.TurnOn)
			{
				if (!m_debugCheats.m_voicesOffByDefault)
				{
					m_PAVoiceManager.GameLogicEnablePAVoice();
					Debug.Log("PA Voice Turned on! from script " + gameObject.name);
				}
			}
			else if (m_changePASystem == EChangeEntity.TurnOff)
			{
				m_PAVoiceManager.GameLogicDisablePAVoice();
				Debug.Log("PA Voice Turned off! from script " + gameObject.name);
			}


			if (m_campSecondState == eLogicState.True)
			{
				m_moralitySystem.TriggerCampSecondState();
			}

			if (m_blockFinalApocalypse == eLogicState.True)
			{
				m_moralitySystem.BlockApocalypse();
			}

			if (m_abortFinalApocalypse == eLogicState.True)
			{
				m_moralitySystem.AbortApocalypse();
			}


			if (m_changeTutorialText == EChangeEntity.TurnOn)
			{
				Debug.Log("Tutorial urned ON! from script " + gameObject.name);
				m_tutorialTextManager.mv_tutorialTextOn = true;
			}
			else if (m_changeTutorialText == EChangeEntity.TurnOff)
			{
				Debug.Log("Tutorial urned OFF! from script " + gameObject.name);
				m_tutorialTextManager.mv_tutorialTextOn = false;
			}

			if (m_destroyOffscreenNPCs)
			{
				m_centralManager.mv_destoryNPCsOffScreen = true;
			}

			// The alarm is set off at the player's current position, not at this object's
			// position.
			if (m_changeAlarmSystem == EChangeEntity.TurnOn)
			{
				Debug.Log("Alarm Turned ON! from script " + gameObject.name);
				m_alarmSystem.SetOffAlarm(m_player.transform.position);
			}
			else if (m_changeAlarmSystem == EChangeEntity.TurnOff)
			{
				Debug.Log("Alarm Turned OFF! from script " + gameObject.name);
				
				m_alarmSystem.ResetAlarmNowFromScript();
			}


			if (m_playerDoesDeathAnim == EChangeEntity.TurnOn)
			{
				m_playerHealth.mv_playerDoDeathAnimation = true;
			}
			else if (m_playerDoesDeathAnim == EChangeEntity.TurnOff)
			{
				m_playerHealth.mv_playerDoDeathAnimation = false;
			}

			if (m_putPlayerInCage != null)
			{
				m_playerHealth.PutThisPlayerInCage(m_putPlayerInCage);
			}

				// WaypointChanger entries are called without a null check; the show and hide loops
				// tolerate empty slots.
				for (int i = 0; i < m_eventToTrigger.Length; i++)
				{
					m_eventToTrigger[i].TriggerEvent();
				}

				for (int i = 0; i < m_objectsToShow.Length; i++)
				{
						if (m_objectsToShow[i] != null)
						{
							m_objectManager.ShowObject(m_objectsToShow[i]);
						}
				}
			
				for (int i = 0; i < m_objectsToHide.Length; i++)
				{
						if (m_objectsToHide[i] != null)
						{
							m_objectManager.HideObject(m_objectsToHide[i]);
						}
				}


			for (int i = 0; i < m_giveToPlayer.Length; i++)
			{
				m_playerInventory.PickupObject(m_giveToPlayer[i],m_giveToPlayer[i].m_quantity);
			}

			if (m_displayFirstInventoryNote && !m_debugCheats.m_debugDemoMode)
			{
				m_hudManager.ShowLevelStartNote();
			}
			
			
			
			// A return to the menu takes precedence, so m_resetLevel has no effect when both are
			// set.
			if (m_resetToMenu)
			{
				m_playerHealth.ResetLevelNowToMainMenu(true);
			}
			else if (m_resetLevel)
			{
				m_playerHealth.ResetLevelNow(true);
			}

			if (m_setTutorialSectionCompleted)
			{
				m_savedSettings.SetTutorialSectionCompleted();
			}

			if (m_playMusicNow)
			{
				m_musicManager.PlayMusicNow();
			}

			if (m_triggerCanvasSet != null)
			{
				m_UIController.DoTitleCanvasSet(m_triggerCanvasSet);
			}
			
			if (m_achievementToTrigger != null)
			{
				m_achievementManager.ScriptAchievement(m_achievementToTrigger);
			}

			if (m_triggerEndingText)
			{
				m_moralitySystem.TriggerPossibleEnding();
			}


			if (m_titlesText1.Length > 0)
			{
				m_UIController.DoTextTitles(m_titlesText1,m_titlesText2,m_titlesText3,m_titlesText4);
			}

			
			if (m_displayHelpText != eHelpTextPrompt.None)
			{
				m_tutorialTextManager.LevelScriptDisplayHelpTextPrompt(m_displayHelpText);
			}

			// Without multi-trigger the object is removed, which also ends its Update polling;
			// otherwise it stays and is merely disabled.
			if (!m_triggerMultipleTimes)
			{
				m_objectManager.DestroyObject(gameObject);
			}
			else
			{
				DisableTrigger();
			}
		}
	}


	/// <summary>
	/// Swaps to the sphere collider only when both colliders exist; with only one, the collider
	/// setup is left alone and just the flag changes.
	/// </summary>
	void DisableTrigger()
	{

		SphereCollider sphereCollider = GetComponent<SphereCollider>();
		BoxCollider boxCollider = GetComponent<BoxCollider>();

		if (boxCollider && sphereCollider)
		{
			sphereCollider.enabled = true;
			boxCollider.enabled = false;
		}

		mv_enabled = false;
	}


	/// <summary>
	/// Inverse of DisableTrigger, so the box collider is the active trigger area while armed.
	/// </summary>
	void EnableTrigger()
	{

		SphereCollider sphereCollider = GetComponent<SphereCollider>();
		BoxCollider boxCollider = GetComponent<BoxCollider>();

		if (boxCollider && sphereCollider)
		{
			sphereCollider.enabled = false;
			boxCollider.enabled = true;
		}

		mv_enabled = true;
	}

	/// <summary>
	/// Example: with a delay of 3 and a clock time of 12.5, the deadline becomes 15.5, and Update
	/// fires DoTrigger on the first frame the clock reaches it.
	/// </summary>
	private void SetOffTrigger()
	{
		if (m_triggerDelay > 0.0f)
		{
			mv_triggerTimer = m_clock.time + m_triggerDelay;
		}
		else
		{
			DoTrigger();
		}
	}

	/// <summary>
	/// Only sets a flag, so several requests in one frame collapse into a single trigger.
	/// </summary>
	public void RequestSetOffTrigger()
	{
		mv_scriptIsTriggered = true;
	}

	void Update()
	{
		// A pending delay timer takes priority over every other condition, so while it is armed no
		// condition is re-checked. It is cleared here once the clock passes it, just before
		// DoTrigger runs.
		if (mv_triggerTimer > 0.0f)
		{
			if (m_clock.time >= mv_triggerTimer)
			{
				mv_triggerTimer = 0.0f;
				DoTrigger();		
			}
		}
		else if (mv_scriptIsTriggered && m_centralManager.mv_levelScriptsGo)
		{
			// Cleared before SetOffTrigger so a delayed trigger is not armed again on the next
			// frame.
			mv_scriptIsTriggered = false;
			SetOffTrigger();
		}
		else if ((m_triggerOnObjSpecialType != eInvObjectSpecialType.None) &&
					(m_playerInventory.mv_specialObjectCount[(int)m_triggerOnObjSpecialType] >= m_objSpecialTypeCount))
		{
			// The polled conditions below do not wait for mv_levelScriptsGo and are re-checked
			// every frame while no deadline is pending; a multi-trigger script that stays disabled
			// keeps calling SetOffTrigger without effect.
			Debug.Log("Level Script SPECIAL trigger type set off!  Script Obj name " + gameObject.name);
			SetOffTrigger();
		}
		else if ((m_triggerOnAlarmSetOffs != -1) && (m_moralitySystem.AlarmSetOffCount() >= m_triggerOnAlarmSetOffs))
		{
			// The first condition that matches wins, so at most one SetOffTrigger call happens per
			// frame.
			SetOffTrigger();
		}
		else if (m_triggerOnCampSecondState && (m_moralitySystem.mv_triggerCampSecondState == eLogicState.True))
		{
			SetOffTrigger();
		}
		else if (m_triggerOnApocalypseCountdownStart && (m_moralitySystem.mv_apocalypseCountdownState == eApocalypseCountdown.Started))
		{
			SetOffTrigger();
		}
		else if (m_triggerOnFinalApocalypse && (m_moralitySystem.mv_triggerFinalApocalypse == eLogicState.True))
		{
			SetOffTrigger();
		}
		else if ((m_triggerOnApocalyseState != eApocalypseState.none) &&
					(m_moralitySystem.mv_triggeredApocalypseState == m_triggerOnApocalyseState))
		{
			SetOffTrigger();
		}
		else if ((m_triggerOnDebugNumber != -1) &&
			(m_debugCheats.m_debugTriggerNumber[m_triggerOnDebugNumber]))
		{
			// Reads DebugCheats' flag at this index directly; the index must be valid for that
			// array.
			SetOffTrigger();
		}
	}




	/// <summary>
	/// Bypasses both m_triggerDelay and mv_levelScriptsGo; only objects that are the tagged player
	/// count.
	/// </summary>
	void  OnTriggerEnter(Collider other)
	{
		if (mv_enabled && (other.gameObject == m_player))
		{
			DoTrigger();
		}
	}


	/// <summary>
	/// Re-arming requires the player to leave while disabled, so a multi-trigger script cannot fire
	/// twice during one stay.
	/// </summary>
	void OnTriggerExit(Collider other)
	{

		if (!mv_enabled && (other.gameObject == m_player))
		{
			EnableTrigger();
		}

	}

	void OnDrawGizmosSelected() 
	{
		DrawGizmoArrows();
	}

	/// <summary>
	/// Draws this script's outgoing links from here to each target, then scans the scene for
	/// objects that point at this script and draws arrows toward it.
	/// </summary>
	public void DrawGizmoArrows() 
	{
		Gizmos.color = Color.green;

		for (int i=0; i<m_scriptsToTrigger.Length; i++)
		{
			if (m_scriptsToTrigger[i] != null)
			{
				MyGizmoHelper.DrawLineArrow(transform.position, m_scriptsToTrigger[i].transform.position);
			}
		}

		
		for (int i=0; i<m_scriptsToTriggerBigtimeMurder.Length; i++)
		{
			if (m_scriptsToTriggerBigtimeMurder[i] != null)
			{
				MyGizmoHelper.DrawLineArrow(transform.position, m_scriptsToTriggerBigtimeMurder[i].transform.position);
			}
		}

		for (int i=0; i<m_scriptsToTriggerNotMurderer.Length; i++)
		{
			if (m_scriptsToTriggerNotMurderer[i] != null)
			{
				MyGizmoHelper.DrawLineArrow(transform.position, m_scriptsToTriggerNotMurderer[i].transform.position);
			}
		}

		Gizmos.color = Color.cyan;

		for (int i=0; i<m_eventToTrigger.Length; i++)
		{
			if (m_eventToTrigger[i] != null)
			{
				MyGizmoHelper.DrawLineArrow(transform.position, m_eventToTrigger[i].transform.position);
			}
		}


		if (m_putPlayerInCage != null)
		{
			MyGizmoHelper.DrawLineArrow(transform.position, m_putPlayerInCage.transform.position);
		}


		if (m_stealPlayerInventoryTrunk != null)
		{
			MyGizmoHelper.DrawLineArrow(transform.position, m_stealPlayerInventoryTrunk.transform.position);
		}

		Gizmos.color = Color.gray;

		for (int i=0; i<m_objectsToShow.Length; i++)
		{
			if (m_objectsToShow[i] != null)
			{
				MyGizmoHelper.DrawLineArrow(transform.position, m_objectsToShow[i].transform.position);
			}
		}

		for (int i=0; i<m_objectsToHide.Length; i++)
		{
			if (m_objectsToHide[i] != null)
			{
				MyGizmoHelper.DrawLineArrow(transform.position, m_objectsToHide[i].transform.position);
			}
		}
	
		Gizmos.color = Color.cyan;

		for (int i=0; i<m_objectsToEnable.Length; i++)
		{
			if (m_objectsToEnable[i] != null)
			{
				MyGizmoHelper.DrawLineArrow(transform.position, m_objectsToEnable[i].transform.position);
			}
		}



		// FindGameObjectsWithTag returns active objects only, so links from inactive scripts or
		// spawn sets are not drawn.
		GameObject[] scripts = GameObject.FindGameObjectsWithTag("Script");

		foreach (GameObject obj in scripts)
		{
			if (obj != gameObject)
			{
				LevelScript script = obj.GetComponent<LevelScript>();

				if (script != null)
				{
					
					Gizmos.color = Color.cyan;
					for (int i=0; i<script.m_scriptsToTrigger.Length; i++)
					{
						if (script.m_scriptsToTrigger[i] == this)
						{
							DrawLineToMe(script.transform.position);
						}
					}

					for (int i=0; i<script.m_scriptsToTriggerBigtimeMurder.Length; i++)
					{
						if (script.m_scriptsToTriggerBigtimeMurder[i] == this)
						{
							DrawLineToMe(script.transform.position);
						}
					}

					for (int i=0; i<script.m_scriptsToTriggerNotMurderer.Length; i++)
					{
						if (script.m_scriptsToTriggerNotMurderer[i] == this)
						{
							DrawLineToMe(script.transform.position);
						}
					}


					Gizmos.color = Color.gray;

					for (int i=0; i<script.m_objectsToShow.Length; i++)
					{
						if (script.m_objectsToShow[i] == gameObject)
						{
							DrawLineToMe(script.transform.position);
						}
					}


					for (int i=0; i<script.m_objectsToHide.Length; i++)
					{
						if (script.m_objectsToHide[i] == gameObject)
						{
							DrawLineToMe(script.transform.position);
						}
					}

				}
			}
		}

		Gizmos.color = Color.cyan;

		// Both spawn set and entity spawn components are checked on every object with this tag.
		GameObject[] spawnSets = GameObject.FindGameObjectsWithTag("LevelSpawnSet");

		foreach (GameObject obj in spawnSets)
		{
			LevelSpawnLocationSet spawnSet = obj.GetComponent<LevelSpawnLocationSet>();

			if (spawnSet != null)
			{
				if (spawnSet.m_scriptToTrigger == this)
				{
					DrawLineToMe(spawnSet.transform.position);
				}
			}

			EntitySpawnLocation entitySpawn = obj.GetComponent<EntitySpawnLocation>();

			if (entitySpawn != null)
			{
				if (entitySpawn.m_scriptToTrigger == this)
				{
					DrawLineToMe(entitySpawn.transform.position);
				}
			}
		}


		GameObject[] controllers = GameObject.FindGameObjectsWithTag("LevelSpawnController");

		foreach (GameObject obj in controllers)
		{
			LevelSpawnController controller = obj.GetComponent<LevelSpawnController>();

			for (int j=0; j<controller.m_scriptToTriggerAtLevelStart.Length; j++)
			{
				if (controller.m_scriptToTriggerAtLevelStart[j] == this)
				{
					DrawLineToMe(controller.transform.position);
				}
			}

			for (int j=0; j<controller.m_scriptsToTriggerFirstTimeTutorial.Length; j++)
			{
				if (controller.m_scriptsToTriggerFirstTimeTutorial[j] == this)
				{
					DrawLineToMe(controller.transform.position);
				}
			}

			for (int j=0; j<controller.m_scriptsToTriggerNOTFirstTimeTutorial.Length; j++)
			{
				if (controller.m_scriptsToTriggerNOTFirstTimeTutorial[j] == this)
				{
					DrawLineToMe(controller.transform.position);
				}
			}
		}




		// Only objects with the WayPoint tag and a WaypointSet component are considered.
		GameObject[] wayPoints = GameObject.FindGameObjectsWithTag("WayPoint");

		foreach (GameObject obj in wayPoints)
		{
			WaypointSet waypointSet = obj.GetComponent<WaypointSet>();
			
			if (waypointSet)
			{
				if (waypointSet.m_scriptToTrigger == this)
				{
					DrawLineToMe(waypointSet.transform.position);
				}
			}
		}



		
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

		foreach (GameObject obj in enemies)
		{
			BTEnemyCore bt = obj.GetComponent<BTEnemyCore>();
			
			if (bt)
			{
				if (bt.m_levelScriptOnDeath == this)
				{
					DrawLineToMe(obj.transform.position);
				}

				if (bt.m_levelScriptOnSubdue == this)
				{
					DrawLineToMe(obj.transform.position);
				}
			
			}

			// These arrows also run from the enemy toward this script, the same direction
			// DrawLineToMe uses.
			BTVoiceManager vo = obj.GetComponent<BTVoiceManager>();
			
			if (vo)
			{
				if (vo.m_scriptOnStopTalking == this)
				{
					MyGizmoHelper.DrawLineArrow(obj.transform.position, transform.position);
				}
				
				if (vo.m_scriptDialogTriggered == this)
				{
					MyGizmoHelper.DrawLineArrow(obj.transform.position, transform.position);
				}

			}
		}



		GameObject[] usableObjects = GameObject.FindGameObjectsWithTag("UsableObject");

		foreach (GameObject obj in usableObjects)
		{
			UsableObject usableObj = obj.GetComponent<UsableObject>();
			
			if (usableObj != null)
			{
				if (usableObj.m_scriptToTrigger == this)
				{
					DrawLineToMe(obj.transform.position);
				}
			}
		}


	}


	private void DrawLineToMe(Vector3 startPosition) 
	{
		MyGizmoHelper.DrawLineArrow(startPosition, transform.position);
	}



	//--------------------------   ISaveDataContainer interface methods

	public T GetSaveData<T>()
	{
		// Only mv_enabled and mv_triggerTimer are captured; the pending request flag is not part
		// of the save.
		return Serializer.singleton.GetSerializedData<T>(CreateSaveData());
	}


	/// <summary>
	/// Builds a fresh snapshot each call, so later changes to the live fields do not alter data
	/// already handed to the serializer.
	/// </summary>
	protected LevelScriptSaveData CreateSaveData()
	{
		return new LevelScriptSaveData(mv_enabled, mv_triggerTimer);
	}


	public void RestoreFromSave<T>(T data)
	{
		// A null result means the data could not be read as LevelScriptSaveData, and the current
		// state is kept.
		LevelScriptSaveData saveData = Serializer.singleton.GetDeserializedData<LevelScriptSaveData, T>(data);
		
		if (saveData == null)
		{
			Debug.Log("LevelScript.RestoreFromSave: Error, save data passed in cannot cast to SearchTrunkSaveData.  Cannot restore. ");
			return;
		}
		
		try
		{
			mv_enabled = saveData.m_enabled;

			// Calling Enable or Disable rather than setting the flag alone also brings the
			// colliders back to the saved armed or disabled layout.
			if (mv_enabled)
			{
				EnableTrigger();
			}
			else
			{
				DisableTrigger();
			}

			// Restored as an absolute clock value, so a non-zero deadline fires in Update once
			// m_clock.time reaches it.
			mv_triggerTimer = saveData.m_triggerTimer;
			
		}
		catch (NullReferenceException e)
		{
			Debug.Log("LevelScript.RestoreFromSave: Error, tried to restore but some data was null. " + e.Message);
		}
	}



}
