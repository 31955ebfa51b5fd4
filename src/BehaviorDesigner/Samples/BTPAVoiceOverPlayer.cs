/*
 * Behavior Designer tasks that drive spoken dialog and related AI state. BTPAVBasicPlayer plays
 * clips either over the alarm system's PA or through the enemy's own voice. It builds a play list
 * from core clips and clips picked by preacher morality, and times each next line on the PPClock
 * as clip length plus a random delay. It ends when its lifetime expires or when all lines have
 * played, depending on its flags. The other tasks check the alarm, show HUD text for a set time,
 * or apply inspector-chosen state changes to the voice manager, sight and player inventory. The
 * voice manager's current voice end time is shared by every player task on the object, and so are
 * its line list and index when global lines are used.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using BehaviorDesigner.Runtime.Tasks;
using Action = BehaviorDesigner.Runtime.Tasks.Action;

namespace BehaviorDesigner.Samples
{
	/// <summary>
	/// Lifecycle: OnAwake caches components and picks a local or shared line list. OnStart plays or
	/// schedules the first line. OnUpdate builds the list lazily while the index is -1, then plays
	/// one line each time m_coreDialogPlaytime passes. OnEnd may play a concluding clip.
	/// </summary>
	[TaskCategory("WN PA Voice")]
	[TaskDescription("Voice Over from PA Default Case")]
	public class BTPAVBasicPlayer : Action
    {
        /// <summary>
        /// When false, the built list is shuffled both after it is built and every time playback
        /// wraps back to the start.
        /// </summary>
        public bool m_playDialogInOrder;
        public bool m_playOneLineOnly;
        public bool m_endWhenAllDialogPlayed;
        public bool m_changeConvStateWhenAllDialogPlayed;
        /// <summary>
        /// Seconds of PPClock time counted from OnStart. -1 disables the limit.
        /// </summary>
        public float m_playerLifetime = -1f;

        public bool m_triggerScriptOnStart;
        public bool m_triggerScriptOnEnd;

        public bool m_playOnPA = true;
        public bool m_clearPreviousDialogLines = true;

        /// <summary>
        /// Only consulted when m_playOnPA is true; it lets PA lines keep playing while the alarm
        /// system reports PA dialog as paused.
        /// </summary>
        public bool m_dontPausePADialog ;

        /// <summary>
        /// Each gap between lines is a random value in [min, max], multiplied by the morality delay
        /// modifier when m_useDelayModifier is set.
        /// </summary>
        public float m_delayBtwnCoreDlgMin = 5f;
        public float m_delayBtwnCoreDlgMax = 10f;
        

        public bool m_includeSpecialDialogLines;

        /// <summary>
        /// Only used when m_startDialog is empty; otherwise the start clip's own delay sets the
        /// first gap.
        /// </summary>
        public bool m_delayBeforeFirstDialog;

        public AudioClip[] m_startDialog;

        /// <summary>
        /// When true, the list and the current index live on BTVoiceManager, so every task using
        /// global lines on this object advances the same sequence.
        /// </summary>
        public bool m_useGlobalDialogLines ;
        public bool m_addDialogOnceOnly ;
        /// <summary>
        /// Never reset in this class, so with m_addDialogOnceOnly the list is filled at most once
        /// for this task instance, however often it restarts.
        /// </summary>
        bool m_dialogAlreadyAdded = false ;
        public AudioClip[] m_coreDialog;
        public bool m_useDelayModifier ;
        public AudioClip[] m_lightMoralityDialog;
         public bool m_triggerScriptLightEnd;
        public AudioClip[] m_darkMoralityDialog;
        public bool m_triggerScriptDarkEnd;
        public AudioClip[] m_mixedMoralityDialog;
        public bool m_triggerScriptMixedEnd;
      

        /// <summary>
        /// The paired arrays below are added independently of the single-preacher arrays. For
        /// example, Isaac Light with Rebecca Dark adds the Isaac-light/Rebecca-dark, Isaac-light
        /// and Rebecca-dark arrays together.
        /// </summary>
        public AudioClip[] m_isaacDarkRebeccaLightDialog;
        public AudioClip[] m_isaacLightRebeccaDarkDialog;
        public AudioClip[] m_isaacLightMoralityDialog;
        public AudioClip[] m_isaacDarkMoralityDialog;

        public AudioClip[] m_rebeccaLightMoralityDialog;
        public AudioClip[] m_rebeccaDarkMoralityDialog;

        public AudioClip[] m_concludingDialog;

        [HideInInspector]
        public DebugCheats m_debugCheats ;

        /// <summary>
        /// Enables per-line logging, and only for the non-PA voice path.
        /// </summary>
        static bool debugPAVNBasicPlayer = true ;

        // Member variables
        float m_playerLifetimeTimer ;
        /// <summary>
        /// Set true only in OnAwake; the lifetime and all-played exits clear it so OnEnd skips the
        /// concluding clip.
        /// </summary>
        bool m_playConcludingDialog = true;
        /// <summary>
        /// Clock time after which the next line may start.
        /// </summary>
        float m_coreDialogPlaytime ; //Time we play

        /// <summary>
        /// -1 marks that the local list has not been built yet. OnUpdate uses this to call
        /// SetUpRandomVoices.
        /// </summary>
        int mv_localCurrentVoice = -1;


        AlarmSystem m_alarmSystem ;
        MoralitySystem m_moralitySystem ;
        BTVoiceManager m_voiceManager ;
        PPClock m_clock;
        PlayerCore m_playerCore ;
        BTEnemyCore m_enemyCore ;

        /// <summary>
        /// Set when the index runs past the list end (or after one line with m_playOneLineOnly);
        /// acted on at the next timed check in OnUpdate.
        /// </summary>
        bool mv_allDialogPlayedWeShouldExit = false;
        List<AudioClip> mv_myDialogLinesInPlayOrder;


		/// <summary>
		/// Requires GameObjects tagged "CentralSystems" and "Player" to exist; their components are
		/// dereferenced directly.
		/// </summary>
		public override void OnAwake()
		{
            m_alarmSystem = GetComponent<AlarmSystem>();
            GameObject centralSystemsGo = GameObject.FindGameObjectWithTag("CentralSystems");
            m_moralitySystem = centralSystemsGo.GetComponent<MoralitySystem>();
            m_clock = centralSystemsGo.GetComponent<PPClock>();
            m_enemyCore = GetComponent<BTEnemyCore>() ;

            m_voiceManager = GetComponent<BTVoiceManager>();
            GameObject playerGo = GameObject.FindGameObjectWithTag("Player");
            m_playerCore = playerGo.GetComponent<PlayerCore>();

            mv_allDialogPlayedWeShouldExit = false;
            mv_localCurrentVoice = -1;

            if (m_useGlobalDialogLines)
            {
                // The manager's list is used by reference, so clearing, adding and shuffling below
                // change the shared list.
                mv_myDialogLinesInPlayOrder = m_voiceManager.mv_dialogLinesInPlayOrder;
            }
            else

            {
                mv_myDialogLinesInPlayOrder = new List<AudioClip>();
            }

            m_playConcludingDialog = true;
		}

		public override void OnStart()
		{
            // m_debugCheats is looked up on every start and is read unconditionally in OnUpdate,
            // so a "GameController" object must exist.
            GameObject controllerGo = GameObject.FindGameObjectWithTag("GameController");
            m_debugCheats = controllerGo.GetComponent<DebugCheats>();

            mv_allDialogPlayedWeShouldExit = false;
            mv_localCurrentVoice = -1;

            if (m_playerLifetime != -1)
            {
                // Example: lifetime 30 at clock 100 gives a deadline of 130.
                m_playerLifetimeTimer = m_playerLifetime + m_clock.time;

            }
            else
            {
                m_playerLifetimeTimer = -1;

            }

            float delayModifier = 1f;
            if (m_useDelayModifier)
            {
                delayModifier = m_moralitySystem.GetDialogDelayModifier();
            }

            
            //---------------
            if (m_startDialog.Length > 0)
            {
                 //Choose randomly
                AudioClip _clipToPlay = m_startDialog[RandomPP.Range(0, m_startDialog.Length)];

                // PlayVoice sets m_coreDialogPlaytime to this clip's end plus the scaled delay,
                // which schedules the first core line.
                PlayVoice(_clipToPlay, RandomPP.Range(m_delayBtwnCoreDlgMin, m_delayBtwnCoreDlgMax) * delayModifier);
            }
            else
            {
                // Taking the later of the manager's voice end time and now keeps the first line
                // from starting over a voice that is still playing.
                m_coreDialogPlaytime = Mathf.Max(m_voiceManager.mv_currentVoiceEndTime, m_clock.time);
                if (m_delayBeforeFirstDialog)
                {
                    m_coreDialogPlaytime += RandomPP.Range(m_delayBtwnCoreDlgMin, m_delayBtwnCoreDlgMax) * delayModifier;
                }
            }

            TriggerStartingScripts();
            
		}

        void SetUpRandomVoices()
        {
            // Runs every time unless m_addDialogOnceOnly is set, in which case only the first call
            // fills the list.
            if (!m_addDialogOnceOnly || (!m_dialogAlreadyAdded))
            {
                m_dialogAlreadyAdded = true;

                if (m_clearPreviousDialogLines)
                {
                    m_voiceManager.ClearDialogLines(mv_myDialogLinesInPlayOrder);
                }

                //Make a list of all voice lines
                //Put the arrays into the list
                m_voiceManager.AddArrayToDialogLines(mv_myDialogLinesInPlayOrder, m_coreDialog);

                // Null arrays are skipped; an empty array adds nothing. Several conditions can
                // hold at once, so clips from more than one array are appended in this order.
                if (m_lightMoralityDialog != null && m_moralitySystem.BothPreachersLight())
                {
                    m_voiceManager.AddArrayToDialogLines(mv_myDialogLinesInPlayOrder, m_lightMoralityDialog);
                }

                if (m_darkMoralityDialog != null && m_moralitySystem.BothPreachersDark())
                {
                    m_voiceManager.AddArrayToDialogLines(mv_myDialogLinesInPlayOrder, m_darkMoralityDialog);
                }

                if (m_mixedMoralityDialog != null && m_moralitySystem.PreachersMixed())
                {
                    m_voiceManager.AddArrayToDialogLines(mv_myDialogLinesInPlayOrder, m_mixedMoralityDialog);
                }

                if (m_isaacDarkRebeccaLightDialog != null && m_moralitySystem.mv_moralityIsaac == ePreacherMorality.Dark && m_moralitySystem.mv_moralityRebecca == ePreacherMorality.Light)
                {
                    m_voiceManager.AddArrayToDialogLines(mv_myDialogLinesInPlayOrder, m_isaacDarkRebeccaLightDialog);
                }

                if (m_isaacLightRebeccaDarkDialog != null && m_moralitySystem.mv_moralityIsaac == ePreacherMorality.Light && m_moralitySystem.mv_moralityRebecca == ePreacherMorality.Dark)
                {
                    m_voiceManager.AddArrayToDialogLines(mv_myDialogLinesInPlayOrder, m_isaacLightRebeccaDarkDialog);
                }

                if (m_isaacLightMoralityDialog != null && m_moralitySystem.mv_moralityIsaac == ePreacherMorality.Light)
                {
                    m_voiceManager.AddArrayToDialogLines(mv_myDialogLinesInPlayOrder, m_isaacLightMoralityDialog);
                }

                if (m_isaacDarkMoralityDialog != null && m_moralitySystem.mv_moralityIsaac == ePreacherMorality.Dark)
                {
                    m_voiceManager.AddArrayToDialogLines(mv_myDialogLinesInPlayOrder, m_isaacDarkMoralityDialog);
                }

                if (m_rebeccaLightMoralityDialog != null && m_moralitySystem.mv_moralityRebecca == ePreacherMorality.Light)
                {
                    m_voiceManager.AddArrayToDialogLines(mv_myDialogLinesInPlayOrder, m_rebeccaLightMoralityDialog);
                }

                if (m_rebeccaDarkMoralityDialog != null && m_moralitySystem.mv_moralityRebecca == ePreacherMorality.Dark)
                {
                    m_voiceManager.AddArrayToDialogLines(mv_myDialogLinesInPlayOrder, m_rebeccaDarkMoralityDialog);
                }

                // Shuffling after all arrays are added mixes morality lines in with core lines.
                if (!m_playDialogInOrder)
                {
                    RandomPP.ShuffleDialogLinesList(mv_myDialogLinesInPlayOrder);
                }
            }
        }

        bool HaveAnyDialogToPlay()
        {
            // Reads Length on each listed array until one is non-empty, so those arrays must be
            // non-null when the list is empty; the paired Isaac/Rebecca arrays are not consulted
            // here.
            return mv_myDialogLinesInPlayOrder.Count > 0
                    || m_coreDialog.Length > 0
                  || m_lightMoralityDialog.Length > 0
                  || m_darkMoralityDialog.Length > 0
                  || m_mixedMoralityDialog.Length > 0
                  || m_isaacLightMoralityDialog.Length > 0
                  || m_isaacDarkMoralityDialog.Length > 0
                  || m_rebeccaLightMoralityDialog.Length > 0
                  || m_rebeccaDarkMoralityDialog.Length > 0;

        }

        /// <summary>
        /// Reads the shared manager index or the local one, matching where the list lives.
        /// </summary>
        int CurrentVoice()
        {
            if (m_useGlobalDialogLines)
            {
                return m_voiceManager.mv_currentVoiceIndex;
            }
            else
            {
                return mv_localCurrentVoice; 
            }
        }

        void SetCurrentVoice(int newIndex)
        {
            if (m_useGlobalDialogLines)
            {
                 m_voiceManager.mv_currentVoiceIndex = newIndex;
            }
            else
            {
                 mv_localCurrentVoice = newIndex; 
            }
        }

        void IncrementCurrentVoice()
        {
            if (m_useGlobalDialogLines)
            {
                 m_voiceManager.mv_currentVoiceIndex ++ ;
            }
            else
            {
                 mv_localCurrentVoice ++ ; 
            }
        }

		public override TaskStatus OnUpdate()
		{

            // For the non-PA voice, a skip press zeroes the wait and marks the current voice
            // finished, so the timed branch below plays the next line in this same update.
            if (!m_playOnPA)
            {
                if (m_playerCore.m_skipDialogPressed)
                {
                    m_playerCore.ClearSkipDialogButtonPresses();
                    m_coreDialogPlaytime = 0;
                    m_voiceManager.mv_currentVoiceEndTime = m_clock.time; 
                }
            }

            if ( HaveAnyDialogToPlay())
            {
                // Example: with 3 lines, playing index 2 leaves the index at 3, and this branch
                // then either flags the end or wraps back to 0.
                if (CurrentVoice() >= mv_myDialogLinesInPlayOrder.Count)
                {
                    if (m_endWhenAllDialogPlayed || m_changeConvStateWhenAllDialogPlayed)
                    {
                        mv_allDialogPlayedWeShouldExit = true;
                    }
                    else
                    {
                        if (!m_playDialogInOrder)
                        {
                            RandomPP.ShuffleDialogLinesList(mv_myDialogLinesInPlayOrder);
                        }
                        SetCurrentVoice(0) ;
                    }
                }
                else if (CurrentVoice() == -1)
                {
                    SetUpRandomVoices();
                    SetCurrentVoice(0);
                }
            }

            // The debug cheat bypasses both the wait and the PA pause, and is consumed at once.
            if ((m_coreDialogPlaytime < m_clock.time && !DialogPaused() ) || m_debugCheats.m_playNextDialogNow)
            {
                m_debugCheats.m_playNextDialogNow = false;

                // The lifetime check comes before every other exit, so an expired player ends even
                // with lines left.
                if (m_playerLifetimeTimer != -1 && m_playerLifetimeTimer < m_clock.time)
                {
                    m_playConcludingDialog = false;
                    TriggerConcludingScripts();
                    return TaskStatus.Success;
                }

                // Ends after the single line has played and a later timed check comes round.
                if (m_playOneLineOnly && mv_allDialogPlayedWeShouldExit)
                {
                    m_playConcludingDialog = false;
                    TriggerConcludingScripts();
                    m_voiceManager.ChangeConversationState(eConversationState.Spoke);
                    return TaskStatus.Success;
                }

                if (m_endWhenAllDialogPlayed && mv_allDialogPlayedWeShouldExit)
                {
                    m_playConcludingDialog = false;
                    TriggerConcludingScripts();
                    m_voiceManager.ChangeConversationState(eConversationState.Spoke);
                    return TaskStatus.Success;
                }

                // Unlike the two exits above, this one neither triggers concluding scripts nor
                // clears m_playConcludingDialog.
                if (m_changeConvStateWhenAllDialogPlayed && mv_allDialogPlayedWeShouldExit)
                {
                    m_voiceManager.ChangeConversationState(eConversationState.Spoke);
                    return TaskStatus.Success;
                }

                float delayModifier = 1f;
                if (m_useDelayModifier)
                {
                    delayModifier = m_moralitySystem.GetDialogDelayModifier();
                }

                // A pending special line on the manager takes priority over core lines. Music
                // waits until it is cleared to play, and the line is consumed by setting it to
                // null.
                if (m_includeSpecialDialogLines && m_voiceManager.mv_specialLineOfDialog != null)
                {
                    if (!m_voiceManager.mv_specialDialogIsMusic || m_voiceManager.mv_specialDialogMusicClearedToPlay)
                    {

                        float newDelay = RandomPP.Range(m_delayBtwnCoreDlgMin, m_delayBtwnCoreDlgMax) * delayModifier;
                        PlayVoice(m_voiceManager.mv_specialLineOfDialog, newDelay, m_voiceManager.mv_specialLineOfDialogTags, m_voiceManager.mv_specialDialogIsMusic);
                        m_voiceManager.mv_specialLineOfDialog = null;
                        return TaskStatus.Running;
                    }
                }

                if (mv_myDialogLinesInPlayOrder.Count > 0)
                {
                    float newDelay = RandomPP.Range(m_delayBtwnCoreDlgMin, m_delayBtwnCoreDlgMax) * delayModifier;

                    // select another piece of core dialog
                    if (debugPAVNBasicPlayer && !m_playOnPA)
                    {
                        Debug.Log("---------------------------  Line count " + mv_myDialogLinesInPlayOrder.Count + " current line " + CurrentVoice() );
                        for (int i = 0; i < mv_myDialogLinesInPlayOrder.Count; i++)
                        {
                            Debug.Log("Line" + i + " " + mv_myDialogLinesInPlayOrder[i].name);
                        }
                    }

                    // Plays the line at the current index, then advances it. Wrapping or ending
                    // happens on the next update, not here.
                    PlayVoice(mv_myDialogLinesInPlayOrder[CurrentVoice()], newDelay); 
                    IncrementCurrentVoice();

                    if (m_playOneLineOnly)
                    {
                        mv_allDialogPlayedWeShouldExit = true;
                    }
                }

            }

            return TaskStatus.Running;
        }

        private bool DialogPaused()
        {
            // Pausing applies only to PA playback and can be overridden per task.
            return m_playOnPA && !m_dontPausePADialog && m_alarmSystem.PADialogPaused();
        }

        void TriggerStartingScripts()
        {
            if (m_triggerScriptOnStart && m_voiceManager.m_scriptDialogTriggered != null)
            {
                m_voiceManager.m_scriptDialogTriggered.RequestSetOffTrigger();
            }
        }

        /// <summary>
        /// A generic end flag or any matching morality flag fires the manager's scripted trigger,
        /// if one is assigned.
        /// </summary>
        void TriggerConcludingScripts()
        {
            bool bothDark = m_moralitySystem.BothPreachersDark();
            bool bothLight = m_moralitySystem.BothPreachersLight();
            bool isMixed = m_moralitySystem.PreachersMixed();

            if (m_triggerScriptOnEnd ||
                (m_triggerScriptDarkEnd && bothDark) ||
                (m_triggerScriptLightEnd && bothLight) ||
                (m_triggerScriptMixedEnd && isMixed))
            {
                if (m_voiceManager.m_scriptDialogTriggered != null)
                {
                    m_voiceManager.m_scriptDialogTriggered.RequestSetOffTrigger();
                }
            }
        }

        /// <summary>
        /// Tags and the music flag are passed only to the PA path; the human voice path ignores
        /// them.
        /// </summary>
        void PlayVoice(AudioClip clipToPlay, float delayUntilNextVoice, String[] clipToPlayTags = null, bool isMusic =false)
        {
            if (m_playOnPA)
            {
                m_alarmSystem.PlayPAVoice(clipToPlay, clipToPlayTags, isMusic);
            }
            else
            {
                PlayHumanVoice(clipToPlay, delayUntilNextVoice);
            }

            // Example: a 4 s clip at clock 50 with a 7 s delay gives end time 54 and next play
            // time 61.
            m_voiceManager.mv_currentVoiceEndTime = m_clock.time + clipToPlay.length;
            m_coreDialogPlaytime = m_voiceManager.mv_currentVoiceEndTime + delayUntilNextVoice;
        }

        void PlayHumanVoice(AudioClip clipToPlay, float delayUntilNextVoice)
        {
            // The enemy voice is played at volume 1; a missing BTEnemyCore is only logged.
            if (clipToPlay != null)
            {
                if (m_enemyCore != null)
                {
                    m_enemyCore.PlayDialogOnMe(clipToPlay, 1f);
                }
                else
                {
                    Debug.LogError("Enemy core is null????");
                }
            }
        }

		public override void OnEnd()
		{
            // Requires m_concludingDialog to be non-null. Passing delay 0 makes the next play time
            // equal to this clip's end.
            if (m_playConcludingDialog && m_concludingDialog.Length > 0)
            {
                AudioClip _clipToTest = m_concludingDialog[RandomPP.Range(0, m_concludingDialog.Length)];

                PlayVoice(_clipToTest,0);
            }

		}

        public override void OnReset()
        {

        }

    }

    /// <summary>
    /// Success when the alarm is on. In dead-body mode the alarm must also have been raised by a
    /// found body; any other case fails.
    /// </summary>
    [TaskCategory("WN PA Voice")]
    [TaskDescription("Is the alarm system going off?  Option for dead bodies")]
    public class PAVIsAlarmOn : Conditional
    {
        public bool m_isDeadBodyAlarm;


        AlarmSystem m_alarmSystem;

        public override void OnAwake()
        {
            m_alarmSystem = GetComponent<AlarmSystem>();
        }

        public override TaskStatus OnUpdate()
        {
            if (m_isDeadBodyAlarm)
            {
                if (m_alarmSystem.AlarmOn() && m_alarmSystem.mv_deadBodyFound)
                {
                    return TaskStatus.Success;
                }

            }
            else if (m_alarmSystem.AlarmOn())
            {
               
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
    }

    /// <summary>
    /// Shows script text as a voice-over placeholder and ends after its duration, then marks the
    /// conversation as spoken.
    /// </summary>
    [TaskCategory("WN Voice")]
	[TaskDescription("Display some text - used in place of a voice over node for testing purposes")]
	public class BTPAVDisplayText : Action
	{
        public bool m_doDefaultDuration = true;
        /// <summary>
        /// Used only when m_doDefaultDuration is false; -1 makes the task run until it is
        /// interrupted.
        /// </summary>
        public float m_behaviorDurationTime = -1f;
        public string m_textToDisplay;

        BTVoiceManager m_voiceManager;
        HUDManager m_hudManager;
        float m_behaviorTimeToEnd;


        public override void OnAwake()
        {
            m_hudManager = HUDManager.GetHudManager();
            m_voiceManager = GetComponent<BTVoiceManager>();
        }

        public override void OnStart()
        {
            // The HUD text is always shown for 10 s, whatever task duration is chosen below.
            m_hudManager.DisplayScriptText(m_textToDisplay, 10, false);

            if (m_doDefaultDuration)
            {
                m_behaviorTimeToEnd = Time.time + 10;
            }
            else if (m_behaviorDurationTime == -1)
            {
                m_behaviorTimeToEnd = -1;
            }
            else
            {
                m_behaviorTimeToEnd = Time.time + m_behaviorDurationTime;
            }
        }

        public override TaskStatus OnUpdate()
        {
            // Uses Unity's Time.time, not the PPClock the voice player uses; -1 never times out.
            if (m_behaviorTimeToEnd != -1 &&    m_behaviorTimeToEnd < Time.time)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            // Writes the state field directly rather than going through ChangeConversationState.
            m_voiceManager.mv_conversationState = eConversationState.Spoke;
            // Replaces the text with an empty string for 0.1 s so the HUD text disappears.
            m_hudManager.DisplayScriptText(string.Empty, .1f, false);           
            m_behaviorTimeToEnd = -1;
        }

       

        public override void OnReset()
		{
			
		}

		public override void OnDrawGizmos()
		{
			
		}
	}


    /// <summary>
    /// Each option has a sentinel (false, count, ignore or unset) meaning "leave unchanged".
    /// Everything is applied once in OnStart, and OnUpdate succeeds on its first call.
    /// </summary>
    [TaskCategory("WN Voice")]
    [TaskDescription("Change various state options on the AI")]
    public class BTVChangeAIState : Action
    {
        public bool m_makeHostile = false;
        public bool m_enableFollowOption = false;
        public eConversationState m_setConversationState = eConversationState.count ;
        public eLogicState mv_setCanReceiveObjects = eLogicState.ignore;
        public eGiveObjectState m_setReceiveObject0State = eGiveObjectState.unset;
        public eGiveObjectState m_setReceiveObject1State = eGiveObjectState.unset; 
        public eGiveObjectState m_setReceiveObject2State = eGiveObjectState.unset;
        public eGiveObjectState m_setGunGiveState = eGiveObjectState.unset;
        public eGiveObjectState m_setJoinCultState = eGiveObjectState.unset;
        public eLogicState m_giveIsaacRebeccaMap = eLogicState.ignore;

        public override void OnStart()
        {
            BTEnemySight _enemySight = GetComponent<BTEnemySight>();
            BTVoiceManager _voiceManager = GetComponent<BTVoiceManager>();
            GameObject playerGo = GameObject.FindGameObjectWithTag("Player");
            PlayerInventory playerInventory = playerGo.GetComponent<PlayerInventory>();

            // BTEnemySight is not null-checked, so it must exist when m_makeHostile is set.
            if (m_makeHostile)
            {
                _enemySight.MakeHostile();

            }

            // Unity's bool conversion on the component skips every voice-manager change when there
            // is none.
            if (_voiceManager)
            {
                if (m_enableFollowOption)
                {
                    _voiceManager.mv_canBeAskedToFollowPlayer = true;
                }

                if (m_setConversationState != eConversationState.count)
                {
                    _voiceManager.ChangeConversationState(m_setConversationState);
                }

                if (mv_setCanReceiveObjects != eLogicState.ignore)
                {
                    _voiceManager.mv_canReceiveObjectsNow = (mv_setCanReceiveObjects == eLogicState.True);
                }

                if (m_setReceiveObject0State != eGiveObjectState.unset)
                {
                    // The first argument picks which of the three receivable object slots (0 to 2)
                    // is changed.
                    _voiceManager.SetDesiredObjectState(0, m_setReceiveObject0State);
                }

                if (m_setReceiveObject1State != eGiveObjectState.unset)
                {
                    _voiceManager.SetDesiredObjectState(1, m_setReceiveObject1State);
                }

                if (m_setReceiveObject2State != eGiveObjectState.unset)
                {
                    _voiceManager.SetDesiredObjectState(2, m_setReceiveObject2State);
                }                
                
                if (m_setGunGiveState !=eGiveObjectState.unset)
                {
                    _voiceManager.mv_gunGiveState = m_setGunGiveState;
                }

                if (m_setJoinCultState != eGiveObjectState.unset)
                {
                    _voiceManager.mv_joinCultState = m_setJoinCultState;
                }
            }

            // The map is only ever given, never taken away, so False has the same effect as ignore.
            if (m_giveIsaacRebeccaMap == eLogicState.True)
            {
               playerInventory.GiveIsaacRebeccaMap();
            }
        }



        public override TaskStatus OnUpdate()
		{
			return TaskStatus.Success;
		}

        public override void OnEnd()
        {
        }

        public override void OnReset()
        {
        }

        public override void OnDrawGizmos()
        {
        }
    }
}
