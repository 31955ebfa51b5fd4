using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class BTVoiceManager : MonoBehaviour, ISaveDataContainer
{

	public  bool 	m_canBeTalkedTo;               
	public 	bool  	m_canReceiveObject;      
	public	bool	m_canBeAttackedWhileTalking;

	public  string  m_npcName;                      
	public	NPCName	m_npcNameEnum;
	public	eChapterTitles				m_chapterTitle = eChapterTitles.BillieMet;	
	public 	bool  	m_doChapterTitle;          
	public  Sprite  m_myHeadSprite;

	public 	float	m_distanceToStopTalking = 4f;
#if UNITY_EDITOR
	[ConditionalHide("m_canBeTalkedTo", true)]
#endif
	public	bool	m_alwaysDoIndicator;

#if UNITY_EDITOR
	[ConditionalHide("m_canBeTalkedTo", true)]
#endif
	public BehaviorTree	m_conversationBT;			// behavior tree responsible for the menu options and reactions
#if UNITY_EDITOR
	[ConditionalHide("m_canBeTalkedTo", true)]
#endif
	public bool	m_startDisabled;

#if UNITY_EDITOR
	[ConditionalHide("m_alwaysDoIndicator", true)]
#endif
	public 	LevelScript	m_scriptOnStopTalking;

	public	LevelScript	m_scriptDialogTriggered;

#if UNITY_EDITOR
	[ConditionalHide("m_canReceiveObject", true)]
#endif
	public	InventoryObject[]	m_desiredObject;
#if UNITY_EDITOR
	[ConditionalHide("m_canReceiveObject", true)]
#endif
	public	int 	m_mainObjectiveObjectIndex = -1;
#if UNITY_EDITOR
	[ConditionalHide("m_canReceiveObject", true)]
#endif
	public	int		m_showAlexDesiredObjectIndex = -1;
#if UNITY_EDITOR
	[ConditionalHide("m_canReceiveObject", true)]
#endif
	public	bool	m_desireAllGuns;
#if UNITY_EDITOR
	[ConditionalHide("m_canBeTalkedTo", true)]
#endif
	public	bool	m_disablePlayerSeenWPAfterTalk = false;
	HUDManager		m_hudManager;

	CentralManager	m_centralManager;
    PPClock         m_clock;
    MoralitySystem	m_moralitySystem;
	DebugCheats		m_debugCheats;
	BTEnemyCore		m_enemyCore;
	BTEnemySight	m_enemySight;
	AlarmSystem		m_alarmSystem;
    GameObject      m_player;
	PlayerCore		m_playerCore;
	PlayerInventory	m_playerInventory;
	float			m_distanceToStopTalkingSqr;
	LevelSpawnController	m_levelSpawnController;
	CameraMovement			m_cameraMovement;
	PPStrings				m_strings;
	PPAchievementsManager	m_achievementsManager;

	// main things this voice manager deals with
	bool mv_canBeTalkedToNow;
	[HideInInspector]
	public bool mv_canReceiveObjectsNow;
	[HideInInspector]
	public bool	mv_canBeAskedToFollowPlayer;
	[HideInInspector]
	public bool	mv_followPlayer;
	[HideInInspector]
	public bool	mv_pauseFollowingPlayer;
	[HideInInspector]
	public List<eGiveObjectState>	mv_desiredObjectState;
	[HideInInspector]
	public eGiveObjectState			mv_gunGiveState;
	[HideInInspector]
	public eGiveObjectState			mv_joinCultState;
	int								mv_currentDesiredObject = -1;
	bool							mv_voiceRunning = true;
	[HideInInspector]
	public bool						mv_stopWaypointTalking;
	[HideInInspector]
	public float 					mv_currentVoiceEndTime;
	[HideInInspector]
	public int						mv_currentVoiceIndex = -1;

	// starting to talk
	[HideInInspector]
	public	eConversationState		mv_conversationState;
	[HideInInspector]
	public	bool					mv_currentlyTalkingToPlayer;

	// Stuff for PA
	[Header("Stuff for PA")]
	public	float					m_delayPAVoiceOffObjectNearby = 3f;
	float							mv_PAVoiceOffTime = -1f;
	bool							mv_gameLogicPAVoiceOn = true;
	public	float					m_delayFirstSpecialDialogMinutesMin = 1f;
	public	float					m_delayFirstSpecialDialogMinutesMax = 2f;
	public	float					m_delayBetweenSpecialDialogMinutesMin = 1f;
	public	float					m_delayBetweenSpecialDialogMinutesMax = 2f;
	public	AudioClip				m_staticBurstClip;
	float							mv_delayUntilSpecialDialog = -1f;
	public	bool					m_doSpecialDialog;
	public	SpecialDialogSet[]		specialDialogSets;
	[HideInInspector]
	public	AudioClip				mv_specialLineOfDialog;
	[HideInInspector]
	public	string[]				mv_specialLineOfDialogTags;
	[HideInInspector]
	public	bool					mv_specialDialogIsMusic = false;
	[HideInInspector]
	public	bool					mv_specialDialogMusicClearedToPlay = false;
	[HideInInspector]
	public	List<AudioClip>			mv_dialogLinesInPlayOrder;
	[HideInInspector]
	public	bool[]					mv_convChoiceBankValid;
	int								mv_currentSpecialDialogSet;

	// follow logic
	public	FollowDialogSet			m_followDialog;
	float							m_timeForNextRandomFollowDialog;
	List<AudioClip>					m_currentStartFollowClips;
	List<AudioClip>					m_currentPauseFollowClips;
	List<AudioClip>					m_currentWhileFollowingClips;
	List<AudioClip>					m_currentApocalypseFollowingClips;
	public	bool					m_allowFollowAtStart;

	void Awake()
	{
		GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");

		m_clock = centralSystems.GetComponent<PPClock>();

        m_moralitySystem = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<MoralitySystem>();

		m_cameraMovement = Camera.main.gameObject.GetComponent<CameraMovement>();

		m_strings		 = centralSystems.GetComponent<PPStrings>();
		m_centralManager = centralSystems.GetComponent<CentralManager>();
		m_alarmSystem	= centralSystems.GetComponent<AlarmSystem>();

		m_achievementsManager = centralSystems.GetComponent<PPAchievementsManager>();

		mv_convChoiceBankValid = new bool[6];
		for(int i=0; i<mv_convChoiceBankValid.Length; i++)
		{
			mv_convChoiceBankValid[i] = true;
		}

		mv_currentVoiceEndTime = m_clock.time;

		// set canBeTalk etc-ness
		mv_canBeTalkedToNow = m_canBeTalkedTo;
		mv_canReceiveObjectsNow = m_canReceiveObject;

		// set up desired objects
		for(int i=0; i<m_desiredObject.Length; i++)
		{
			mv_desiredObjectState.Add(eGiveObjectState.NotGiven);
		}
		mv_gunGiveState = eGiveObjectState.NotGiven;
		mv_joinCultState = eGiveObjectState.unset;
		if(m_desiredObject.Length > 0)
		{
			mv_currentDesiredObject = 0;
		}
		else
		{
			mv_currentDesiredObject = -1;
		}


		// follow
		mv_canBeAskedToFollowPlayer = m_allowFollowAtStart;
		mv_followPlayer = false;
		mv_pauseFollowingPlayer = false;

		// player
		m_player = GameObject.FindGameObjectWithTag("Player");
		m_playerCore = m_player.GetComponent<PlayerCore>();
		m_playerInventory = m_player.GetComponent<PlayerInventory>();

		m_enemyCore = GetComponent<BTEnemyCore>();
		m_enemySight = GetComponent<BTEnemySight>();
		m_distanceToStopTalkingSqr = m_distanceToStopTalking*m_distanceToStopTalking;

		mv_currentlyTalkingToPlayer = false;

		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		m_debugCheats = gameController.GetComponent<DebugCheats>();

		m_levelSpawnController = GameObject.FindGameObjectWithTag("LevelSpawnController").GetComponent<LevelSpawnController>();

		m_hudManager = HUDManager.GetHudManager();

		// sanity check
		if(m_conversationBT == null)
		{
			Debug.Log("BTVoiceManager has no behavior Tree! " + gameObject.name + " X " + transform.position.x + " Z " + transform.position.z);
		}
	}

	void Start()
	{
		mv_dialogLinesInPlayOrder = new List<AudioClip>();

        if (!m_startDisabled && m_conversationBT != null)
		{
			EnableVoice();
		}
		else
		{
			DisableVoice();
		}

		if(m_doSpecialDialog)
		{
			mv_delayUntilSpecialDialog = m_clock.time + RandomPP.Range(m_delayFirstSpecialDialogMinutesMin*60f, m_delayFirstSpecialDialogMinutesMax*60f);
		}

		InitializeFollowDialog();
	}

	void Update()
	{
		if(mv_currentlyTalkingToPlayer)
		{
			if((m_player.transform.position - transform.position).sqrMagnitude > m_distanceToStopTalkingSqr)
			{
				StopTalkingNotDead();
			}
			m_cameraMovement.SetConversationAvailableTime();
		}

		if(m_conversationBT != null)
		{
			if(mv_voiceRunning)
			{
				if(m_conversationBT.ExecutionStatus != TaskStatus.Running)
				{
					EnableVoice();
				}
			}
			else if(!mv_voiceRunning && m_conversationBT.ExecutionStatus != TaskStatus.Inactive)
			{
				DisableVoice();
			}

		}

		UpdatePAVoiceOffTimer();

		UpdateSpecialDialogLines();

		UpdateFollowingDialog();

		// handle "out-of-emergency VO"
		if(m_moralitySystem.m_inEndingTitles)
		{
			StopTalking(true, true);
		}
	}

	void UpdateSpecialDialogLines()
	{
		if(m_doSpecialDialog)
		{
			if(mv_currentSpecialDialogSet < specialDialogSets.Length && mv_delayUntilSpecialDialog != -1)
			{
				if(mv_delayUntilSpecialDialog < m_clock.time || m_debugCheats.m_doSpecialDialogNow)
				{
					m_debugCheats.m_doSpecialDialogNow = false;
					string[] lineOfDialogTags;
					AudioClip lineOfDialog = specialDialogSets[mv_currentSpecialDialogSet].GetSpecialLine(m_moralitySystem, out lineOfDialogTags);
					if(lineOfDialog != null)
					{
						mv_specialLineOfDialog = lineOfDialog;
						mv_specialLineOfDialogTags = lineOfDialogTags;
						mv_specialDialogIsMusic = specialDialogSets[mv_currentSpecialDialogSet].m_isMusic;
						mv_delayUntilSpecialDialog = m_clock.time + lineOfDialog.length + RandomPP.Range(m_delayBetweenSpecialDialogMinutesMin*60f, m_delayBetweenSpecialDialogMinutesMax*60f);
					}
					mv_currentSpecialDialogSet++;
				}
			}
		}
	}

	void CheckDesiredObjectsStillValid()
	{
		if(m_showAlexDesiredObjectIndex != -1)
		{
			if(mv_currentDesiredObject == m_showAlexDesiredObjectIndex)
			{
				if(m_playerInventory.HasTargetSpecificMarker())
				{
					SetDesiredObjectState(mv_currentDesiredObject, eGiveObjectState.GivenDiscussed);
				}
			}
		}
	}

	public bool CanReceiveObject(out string objectName, out bool showObjectOnly, out bool joinCultOption)
	{
		bool result = false;
		objectName = string.Empty;
		joinCultOption = false;
		showObjectOnly = false;

		CheckDesiredObjectsStillValid();		// make sure we shouldn't move on the object we requested

		if(mv_canReceiveObjectsNow)
		{
			// special-casing a rule here - they only want the guns when you don't have any guns
			if(m_desireAllGuns && mv_gunGiveState == eGiveObjectState.NotGiven)
			{
				if(!m_playerInventory.HasAnyGun())
				{
					mv_gunGiveState = eGiveObjectState.GivenDiscussed;
					mv_canReceiveObjectsNow = false;	// they would require a ToldPlayerInformation here, so nothing to do after giving them if we can't get the guns
				}
			}

			if(m_desireAllGuns && mv_gunGiveState == eGiveObjectState.NotGiven)
			{
				objectName = m_strings.GUNS;
				result = true;
			}
			else if(mv_joinCultState == eGiveObjectState.NotGiven)
			{
				joinCultOption = true;
				objectName = string.Empty;
				result = true;
			}
			else if(mv_currentDesiredObject != -1 && mv_desiredObjectState[mv_currentDesiredObject] == eGiveObjectState.NotGiven)
			{
				if(m_playerInventory.HasObjectAnywhere(m_desiredObject[mv_currentDesiredObject]))
				{
					InventoryObject actualDesiredObject = m_playerInventory.GetActualInventoryObject(m_desiredObject[mv_currentDesiredObject]);

					objectName = m_strings.GetInventoryObjectNameString(actualDesiredObject.m_objectNameEnum);

					if(actualDesiredObject.IsNote())
					{
						showObjectOnly = true;
					}
					else
					{
						showObjectOnly = false;
					}
					result = true;
				}
			}
		}
		return result;
	}

	public bool ReceiveObject()
	{
		bool result = false;
		if(m_desireAllGuns && mv_gunGiveState == eGiveObjectState.NotGiven)
		{
			m_playerInventory.RemoveAllGuns();

			ChangeConversationState(eConversationState.HasntTalked);

			mv_gunGiveState = eGiveObjectState.Given;
			result = true;
			
			mv_canReceiveObjectsNow = false;
		}
		else if(mv_joinCultState == eGiveObjectState.NotGiven)
		{
			m_moralitySystem.TriggerJoinCultEnding();
			mv_joinCultState = eGiveObjectState.Given;
			result = true;

			// we don't need to note it removed here - that will happen when the zero hour trigger is hit.
		}
		else if(mv_currentDesiredObject != -1 && mv_desiredObjectState[mv_currentDesiredObject] == eGiveObjectState.NotGiven)
		{
			mv_desiredObjectState[mv_currentDesiredObject] = eGiveObjectState.Given;
			if(m_desiredObject[mv_currentDesiredObject].IsNote() == false)
			{
				m_playerInventory.RemoveInventoryObject(m_desiredObject[mv_currentDesiredObject], true);
			}
			result = true;
		}
		return result;
	}

	public void ChangeConversationState(eConversationState setConversationState)
	{
		mv_conversationState = setConversationState;
		if(mv_conversationState == eConversationState.ConversationChoice)
		{
			m_playerCore.SetConversationInputMode(true);
		}
		else
		{
			m_playerCore.SetConversationInputMode(false);
		}
	}

	public void SetDesiredObjectState(int objectIndex, eGiveObjectState newState)
	{
		if(objectIndex < mv_desiredObjectState.Count)
		{
			mv_desiredObjectState[objectIndex] = newState;
			if(newState == eGiveObjectState.GivenDiscussed && objectIndex == mv_currentDesiredObject)
			{
				mv_currentDesiredObject ++;
				if(mv_currentDesiredObject == m_desiredObject.Length)
				{
					mv_currentDesiredObject = -1;
				}
			}
		}
		else
		{
			Debug.LogError("SetDesiredObjectState out of bounds.");
		}
		for(int i=0; i<mv_desiredObjectState.Count; i++)
		{
			Debug.Log("Receive Object State " + i + " " + mv_desiredObjectState[i]);
		}
	}

	public bool IsDesiredObjectState(int objectIndex, eGiveObjectState checkState)
	{
		bool result = false;
		if(objectIndex < mv_desiredObjectState.Count)
		{
			if(mv_desiredObjectState[objectIndex] == checkState)
			{
				// this is one of the main thread things for this NPC
				result = true;
			}
		}
		else
		{
			Debug.LogError("SetDesiredObjectState out of bounds.");
		}
		return result;
	}

	public InventoryObject GetMainObjectiveObject()
	{
		InventoryObject result = null;
		if(m_mainObjectiveObjectIndex != -1 && m_mainObjectiveObjectIndex < m_desiredObject.Length)
		{
			result = m_playerInventory.GetActualInventoryObject(m_desiredObject[m_mainObjectiveObjectIndex]);
		}
		return result;
	}

	public void ClearDialogLines(List<AudioClip> dialogList)
	{
		dialogList.Clear();
	}

	public void AddArrayToDialogLines(List<AudioClip> dialogList, AudioClip[] arrayOfClips)
	{
		int dummyIndex = 0;

		AddArrayToDialogLinesRandomizeOption(dialogList, arrayOfClips, false, ref dummyIndex);
	}

	public void AddArrayToDialogLinesRandomizeOption(List<AudioClip> dialogList, AudioClip[] arrayOfClips, bool randomizeWhileAdding, ref int currentIndex)
	{
		int randomPosition;
		for(int i = 0; i<arrayOfClips.Length; i++)
		{
			if(randomizeWhileAdding == true)
			{
				// insert by random
				randomPosition = RandomPP.Range(0, dialogList.Count);
				dialogList.Insert(randomPosition, arrayOfClips[i]);
				if(randomPosition < currentIndex)
				{
					currentIndex ++;
				}
			}
			else
			{
				dialogList.Add(arrayOfClips[i]);
			}
		}
	}

	public void PlayerWentFarAway()
	{
        if (mv_conversationState == eConversationState.Spoke || mv_conversationState == eConversationState.TalkAgain || mv_conversationState == eConversationState.ConversationChoice)
        {
            ChangeConversationState(eConversationState.Returning);

			// if we are alex, spawn in the join gang gang members
			if(m_enemyCore.m_speicalNPCType == eSpecialNPCType.Alex && !m_enemyCore.IsUnconsciousOrDead() && !m_moralitySystem.HasDoneChapterTitle(eChapterTitles.AlexFollows))
			{
				m_moralitySystem.DoChapterTitle(eChapterTitles.AlexTalkedToAndLeft);
				m_levelSpawnController.DoIsaacRebeccaOurList();
			}
        }
	}

	public void AddMapMarkerForMe(bool bigMarker, bool randomizePosition)
	{
		// these are the kind of guys worth an objective marker - they don't have to lead to anything else for now
		if(m_npcNameEnum != NPCName.none)
		{
			eMapMarkerSize markerSize = eMapMarkerSize.small;
			if(bigMarker)
			{
				markerSize = eMapMarkerSize.big;
			}
			bool addedMarker = m_hudManager.AddMapMarker(gameObject, m_strings.GetNPCNameString(m_npcNameEnum), m_hudManager.m_friendlyMarkerColor, 
				false, markerSize, randomizePosition);
			// gotta count them to pick the right "Little Town" map
			if(addedMarker)
			{
				m_playerInventory.mv_friendlyMapMarkersAddedCount ++;
			}
		}
	}

	public void ObjectiveAchieved()
	{
		m_achievementsManager.CharacterQuestComplete(m_npcNameEnum);
	}

  	public bool CanBeTalkedToRightNow()
	{
		if(!m_enemySight.mv_reactingToChaosNow)
		{
			return mv_canBeTalkedToNow;
		}
		// but not right if there is a zombie reaction going on...?
		return false;
	}

  	public bool CanBeAttackedWhileTalking()
	{
		return m_canBeAttackedWhileTalking;
	}

	public void SetCanBeTalkedToNow( bool setting )
	{
		mv_canBeTalkedToNow = setting;
	}
	
	public void PlayerTalkTo()
	{
		if(CanBeTalkedToRightNow())
		{
			m_centralManager.StopNarrationVoice();

			mv_currentlyTalkingToPlayer = true;

			// if CanbeTalkedToRightNow wouldn't have been true we wouldn't get here.
			SetCanBeTalkedToNow(false);

			if(m_enemyCore.m_speicalNPCType == eSpecialNPCType.Isaac || m_enemyCore.m_speicalNPCType == eSpecialNPCType.Rebecca)
			{
				m_playerCore.SetInSpecialConversation(true);
			}

			if(m_disablePlayerSeenWPAfterTalk)
			{
				m_enemyCore.mv_usePlayerSeenWaypoint = false;
			}

			// do the chapter title if there is one and this is the first talk
			switch (mv_conversationState)
			{
				case eConversationState.HasntTalked:
					ChangeConversationState(eConversationState.FirstTime);
					if(m_doChapterTitle)
					{
						m_moralitySystem.DoChapterTitle(m_chapterTitle);
					}
					m_achievementsManager.CharacterMet(m_npcNameEnum, m_enemyCore.m_speicalNPCType);
					break;
				case eConversationState.FirstTime:
				case eConversationState.Spoke:
				case eConversationState.ConversationChoice:
					ChangeConversationState(eConversationState.TalkAgain);
					break;
			}

			m_enemyCore.ReportTalkedTo();

            m_cameraMovement.PlayerConversationAutoZoom();

			EnableVoice();
			if(m_enemyCore != null)
			{
				m_alarmSystem.ConversationStartHandlePADialog();
			}
			
			// there can be a gap in seeing the player between the player getting their surroundings
			// locked down while talking, through to focussing completely on the conversation choice
			// - make sure they noticed the player maybe
			m_enemySight.SetPlayerInSight(true);

			m_enemyCore.ResetBehaviorTree();
			m_enemyCore.DoAIActivity(eAIActivity.Conversation, -1.0f);

			m_hudManager.ShowConversationHead(m_myHeadSprite);

			AddMapMarkerForMe(false, false);

			// mark off our objective if we have one
			if(m_enemyCore.m_myMeetObjective != eSubObjectives.none)
			{
				m_playerInventory.SetSecondaryObjective(m_enemyCore.m_myMeetObjective, eSetObjectiveState.Completed, null);
			}
		}
	}

	public void TriggerDialog()
	{
		mv_stopWaypointTalking = false;

		m_hudManager.ShowConversationHead(m_myHeadSprite);

		m_centralManager.StopNarrationVoice();

		m_cameraMovement.PlayerConversationAutoZoom();

		EnableVoice();
	}

	public bool LinePlaying()
	{
		return mv_currentVoiceEndTime > m_clock.time;
	}

	public bool IsVoiceActive()
	{
		return m_conversationBT != null && m_conversationBT.isActiveAndEnabled;
	}

	public void StopTalkingNotDead()
	{
        m_cameraMovement.PlayerConversationEndAutoZoom();

		StopTalking(true, false);
	}

	public void StopTalking(bool resetBehavior = true, bool interruptAudio = true)
	{
		if (mv_currentlyTalkingToPlayer && m_scriptOnStopTalking != null)
		{
			m_scriptOnStopTalking.RequestSetOffTrigger();
		}

		mv_currentlyTalkingToPlayer = false;
		m_playerCore.SetInSpecialConversation(false);

		// ALWAYS let these guys be talked to
		SetCanBeTalkedToNow(true);

		DisableVoice();

		// reset to default AI behaviors
		if(m_enemyCore != null)
		{
			if(interruptAudio)
			{
				m_enemyCore.StopDialog();
			}

			m_alarmSystem.ConversationEndHandlePADialog();
			if(resetBehavior)
			{
				m_enemyCore.ResetBehaviorTree();
				m_enemyCore.DoDefaultAIActivity();
			}
		}
		m_hudManager.CloseConversationHead();
	}

	public void DisableVoice()
	{
		if(m_conversationBT)
		{
			m_conversationBT.DisableBehavior(true);
			mv_voiceRunning = false;
		}
	}

	public void EnableVoice()
	{
		if(m_conversationBT)
		{
			m_conversationBT.EnableBehavior();
			mv_voiceRunning = true;
		}
	}

	public void GameLogicEnablePAVoice()
	{
		mv_gameLogicPAVoiceOn = true;
		EnablePAVoice();
	}

	public void GameLogicDisablePAVoice()
	{
		mv_gameLogicPAVoiceOn = false;
		DisablePAVoice();
	}

	public void EnablePAVoice()
	{
		if(m_debugCheats.m_PAVoiceOn && mv_gameLogicPAVoiceOn)
		{
			if (!PAVoiceOffTimerActive())
			{
				EnableVoice();
			}
		}
	}

	public void DisablePAVoice()
	{
        if (LinePlaying())
		{
			m_hudManager.ResetSubtitles();
		}

		m_alarmSystem.StopPAVoice();

		DisableVoice();
	}

	public void TurnOffPAObjectNearby()
	{
		if(mv_PAVoiceOffTime == -1)
		{
			DisablePAVoice();

			if (LinePlaying())
			{
				mv_currentVoiceEndTime = m_clock.time;
				if(m_staticBurstClip != null)
				{
					m_alarmSystem.PlayPAVoice(m_staticBurstClip, null, false);
				}
			}
		}
		mv_PAVoiceOffTime = m_clock.time;
	}

	public bool PAVoiceOffTimerActive()
	{
		return (mv_PAVoiceOffTime != -1) && ((m_clock.time - mv_PAVoiceOffTime) <= m_delayPAVoiceOffObjectNearby);
	}

	void UpdatePAVoiceOffTimer()
	{
		if( (mv_PAVoiceOffTime != -1) && ((m_clock.time - mv_PAVoiceOffTime) > m_delayPAVoiceOffObjectNearby)
                && m_moralitySystem.mv_triggerFinalApocalypse != eLogicState.True)
		{
			mv_PAVoiceOffTime = -1;
			EnablePAVoice();
		}
	}

	public bool HasTalkedToPlayer()
	{
		return !(mv_conversationState == eConversationState.HasntTalked);
	}

	public void ResetConversationState()
	{
		ChangeConversationState(eConversationState.HasntTalked);
	}

	public void UpdateFollowingDialog()
	{
		if(m_enemyCore != null && !m_enemyCore.IsUnconsciousOrDead() && !m_playerCore.PlayerInConversation())
		{
			if(mv_followPlayer && !mv_pauseFollowingPlayer && m_clock.time > m_timeForNextRandomFollowDialog)
			{
				PlayFollowDialog(eFollowDialogType.WhileFollowing);
			}
		}
	}

	void SetupFollowClipSet(List<AudioClip> currentList, AudioClip[] sourceClips)
	{
		if(sourceClips.Length > 0)
		{
			currentList.AddRange(sourceClips);
			RandomPP.ShuffleDialogLinesList(currentList);
		}
	}

	AudioClip GetACurrentFollowClip(List<AudioClip> theList, AudioClip[] sourceClips)
	{
		AudioClip result = null;
		if(theList.Count > 0)
		{
			result = theList[0];
			theList.RemoveAt(0);

			// start the set again on the next use
			if(theList.Count == 0)
			{
				SetupFollowClipSet(theList, sourceClips);
			}
		}
		return result;
	}

	public void InitializeFollowDialog()
	{
		if(m_followDialog != null)
		{
			m_currentStartFollowClips = new List<AudioClip>();
			m_currentPauseFollowClips = new List<AudioClip>();
			m_currentWhileFollowingClips = new List<AudioClip>();
			m_currentApocalypseFollowingClips = new List<AudioClip>();
	
			// Setup start follow clips
			SetupFollowClipSet(m_currentStartFollowClips, m_followDialog.m_startFollowClips);
			// pause
			SetupFollowClipSet(m_currentPauseFollowClips, m_followDialog.m_pauseFollowClips);
			// while following
			SetupFollowClipSet(m_currentWhileFollowingClips, m_followDialog.m_whileFollowingClips);
			// while following in apocalypse
			SetupFollowClipSet(m_currentApocalypseFollowingClips, m_followDialog.m_whileFollowingApocalypseClips);
		}
	}

	public void PlayFollowDialog(eFollowDialogType whichToPlay)
	{
		if(m_followDialog != null)
		{
			AudioClip dialogToPlay = null;
			float intermitentDelay = RandomPP.Range(m_followDialog.m_intermitentDialogDelayMin, m_followDialog.m_intermitentDialogDelayMax);

			switch(whichToPlay)
			{
				case eFollowDialogType.StartFollow:
					dialogToPlay = GetACurrentFollowClip(m_currentStartFollowClips, m_followDialog.m_startFollowClips);
					break;
				case eFollowDialogType.PauseFollow:
					dialogToPlay = GetACurrentFollowClip(m_currentPauseFollowClips, m_followDialog.m_pauseFollowClips);
					break;
				case eFollowDialogType.WhileFollowing:
					if(m_moralitySystem.mv_triggerFinalApocalypse == eLogicState.True)
					{
						dialogToPlay = GetACurrentFollowClip(m_currentApocalypseFollowingClips, m_followDialog.m_whileFollowingApocalypseClips);
						intermitentDelay = RandomPP.Range(m_followDialog.m_intermitentDialogApocalypseDelayMin, m_followDialog.m_intermitentDialogApocalypseDelayMax);
					}
					else
					{
						dialogToPlay = GetACurrentFollowClip(m_currentWhileFollowingClips, m_followDialog.m_whileFollowingClips);
					}
					break;
			}
		
			if(dialogToPlay != null)
			{
				m_enemyCore.PlayDialogOnMe(dialogToPlay);

				// timing out for the next based on this dialog played
				m_timeForNextRandomFollowDialog = m_clock.time + dialogToPlay.length + intermitentDelay;
			}
		}
	}

	void OnDrawGizmosSelected()
	{
        if (m_scriptOnStopTalking)
        {
				MyGizmoHelper.DrawLineArrow(transform.position, m_scriptOnStopTalking.transform.position);
        }
        if (m_scriptDialogTriggered)
        {
			MyGizmoHelper.DrawLineArrow(transform.position, m_scriptDialogTriggered.transform.position);
        }
	}

    public T GetSaveData<T>()
    {
        return Serializer.singleton.GetSerializedData<T>(CreateSaveData());
    }

    protected VoiceManagerSaveData CreateSaveData()
    {
        return new VoiceManagerSaveData(
                       mv_canBeTalkedToNow,
                       mv_canReceiveObjectsNow,
                       mv_canBeAskedToFollowPlayer,
                       mv_followPlayer,
                       mv_pauseFollowingPlayer,
                       mv_desiredObjectState,
                       mv_gunGiveState,
                       mv_joinCultState,
                       mv_currentDesiredObject,
                       mv_stopWaypointTalking,
                       mv_currentVoiceEndTime,
                       mv_conversationState,
                       mv_currentlyTalkingToPlayer,
                       mv_voiceRunning,
                       mv_PAVoiceOffTime,
                       mv_gameLogicPAVoiceOn,
                       mv_convChoiceBankValid
            );
    }

    public void RestoreFromSave<T>(T data)
    {
        VoiceManagerSaveData saveData = Serializer.singleton.GetDeserializedData<VoiceManagerSaveData, T>(data);

        if (saveData == null)
        {
            Debug.Log("EnemyCore.RestoreFromSave: Error, save data passed in cannot cast to EnemyCoreSaveData.  Cannot restore. ");
        }

        try
        {
			mv_canBeTalkedToNow = saveData.m_canBeTalkedToNow;
			mv_canReceiveObjectsNow = saveData.m_canReceiveObjectsNow;
			mv_canBeAskedToFollowPlayer = saveData.m_canBeAskedToFollowPlayer;
			mv_followPlayer = saveData.m_followPlayer;
			mv_pauseFollowingPlayer = saveData.m_pauseFollowingPlayer;
			mv_desiredObjectState = saveData.m_desiredObjectState;
			mv_gunGiveState = saveData.m_gunGiveState;
			mv_joinCultState = saveData.m_joinCultState;
			mv_currentDesiredObject = saveData.m_currentDesiredObject;
			mv_stopWaypointTalking = saveData.m_stopWaypointTalking;
			mv_currentVoiceEndTime = saveData.m_currentVoiceEndTime;
			mv_conversationState = saveData.m_conversationState;
			mv_currentlyTalkingToPlayer = saveData.m_currentlyTalkingToPlayer;
			mv_voiceRunning = saveData.m_voiceRunning;
			mv_PAVoiceOffTime = saveData.m_PAVoiceOfftime;
			mv_gameLogicPAVoiceOn =  saveData.m_gameLogicPAVoiceOn;
			mv_convChoiceBankValid =  saveData.m_convChoiceBankValid;
        }
        catch (System.NullReferenceException e)
        {
            Debug.Log("EnemyCore.RestoreFromSave: Error, tried to restore but some data was null. " + e.Message);
        }
    }
}
