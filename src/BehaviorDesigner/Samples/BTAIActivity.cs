/*
 * Keeps an NPC in one looping animation activity (guarding, farming, praying, talking and so on)
 * until a timer, an investigation-age limit or a state change ends it. OnStart takes the activity
 * from the inspector, or from values the BTEnemyCore holds when the inspector activity is None. It
 * also settles what to face, computes an end time on the shared PPClock, prepares look-around
 * points and turns on one animator bool. OnUpdate returns Running while it steers the look-at
 * point, sweeps left and right when guarding under alarm, and plays waypoint dialog. Returning
 * Failure ends the task, and OnEnd clears the core's activity and switches the activity bools off.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace BehaviorDesigner.Samples
{
	[TaskCategory("White Night")]
	[TaskDescription("Do an AI Activity for a certain amount of time (farming, guarding, shooting, etc)")]
	public class BTAIActivity : Action
	{
		/// <summary>
		/// Length in clock seconds when set from the inspector; -1 means this field sets no limit.
		/// It is used only when the enemy core's own duration does not apply.
		/// </summary>
		public float m_activityDuration = -1f;
		/// <summary>
		/// Leaving this at eAIActivity.None hands the activity, facing and duration over to the
		/// BTEnemyCore (see UseEnemyCore).
		/// </summary>
		public eAIActivity m_paramAIActivity;
		/// <summary>
		/// Overrides any facing chosen from the core or waypoint, and takes priority over
		/// m_faceInvestigateTarget.
		/// </summary>
		public bool m_facePlayer;
		/// <summary>
		/// The facing tracks the sight component's personal last sighting and is refreshed every
		/// update unless m_facePlayer is set.
		/// </summary>
		public bool m_faceInvestigateTarget;
		/// <summary>
		/// Turns the sight component's stick-up state on in OnStart and back off in OnEnd.
		/// </summary>
		public bool m_setArmsUpState;
		/// <summary>
		/// The left and right points are computed in OnStart for any activity; the Guard and alarm
		/// conditions are only checked in OnUpdate.
		/// </summary>
		[Tooltip("We do look around only when guarding and only when the alarm is on")]
		public bool m_doLookAround;

		/// <summary>
		/// Measured as clock time minus the time the sight component last set its sighting; on
		/// expiry the sighting is reset and the task fails.
		/// </summary>
		[Tooltip("End the activity if the AI hasn't had an investigation triggered in a long time.  -1 means ignore")]
		public float m_resetAfterInvestigationOld = -1f;
		/// <summary>
		/// Degrees turned about world up on each side of the centre direction, so 70 gives points
		/// 70 degrees to the left and right.
		/// </summary>
		public float m_lookAroundAngle = 70f;
		/// <summary>
		/// Clock seconds between look-around steps.
		/// </summary>
		public float m_delayBetweenLookAround = 5f;
		public eEmoteType m_emoteToPlayToStart;

		/// <summary>
		/// Activity resolved in OnStart for this run; OnUpdate branches on it.
		/// </summary>
		private eAIActivity m_activityToDo;
		/// <summary>
		/// When non-null this wins over m_positionToFace in OnUpdate.
		/// </summary>
		private GameObject m_targetToFace;
		/// <summary>
		/// DEF.RESET_POSITION here means there is no position to face.
		/// </summary>
		private Vector3 m_positionToFace;

		/// <summary>
		/// Fixed in OnStart: the centre is the initial facing point, and left and right sit at the
		/// same distance from the NPC, rotated by the look-around angle.
		/// </summary>
		private Vector3 mv_lookCenterPosition;
		private Vector3 mv_lookLeftPosition;
		private Vector3 mv_lookRightPosition;

		private BTEnemyCore m_enemyCore;
		private BTEnemyAnimation m_enemyAnimation;
		private BTEnemyEmotes m_enemyEmotes;
		private BTEnemySight m_enemySight;
		private AlarmSystem m_alarmSystem;
		private PPClock m_clock;
		private CameraMovement m_cameraMovement;

		/// <summary>
		/// Clock time before which no new dialog clip plays; GetAudioClipToPlay writes it back
		/// through its out parameter.
		/// </summary>
		private float mv_dialogTimer;
		private GameObject m_player;
		private HashIDs m_hashIDs;
		private Animator m_animator;
		/// <summary>
		/// Clock time after which the activity fails, or -1 for no limit.
		/// </summary>
		private float mv_stateTimeToEnd;

		private BTVoiceManager m_voiceManager;

		/// <summary>
		/// Clock time of the next look-around step.
		/// </summary>
		private float m_nextLookAroundTime;
		/// <summary>
		/// The two centre states remember which side the head came from, so the sweep runs
		/// CenterLeft, Right, CenterRight, Left and back to CenterLeft.
		/// </summary>
		private enum eLookAround { Left, CenterLeft, CenterRight, Right };
		private eLookAround m_currentLookAroundFacing;

		public BTAIActivity ()
		{
		}

		/// <summary>
		/// Caches components from this object, from the objects tagged Player and CentralSystems,
		/// and from the main camera, so all of these must exist in the scene when the task wakes.
		/// </summary>
		public override void OnAwake ()
		{
			m_enemyCore = GetComponent<BTEnemyCore> ();
			m_enemyAnimation = GetComponent<BTEnemyAnimation> ();
			m_enemySight = GetComponent<BTEnemySight> ();

			m_player = GameObject.FindGameObjectWithTag ("Player");
			GameObject centralSystems = GameObject.FindGameObjectWithTag ("CentralSystems");
			m_hashIDs = centralSystems.GetComponent<HashIDs> ();
			m_alarmSystem = centralSystems.GetComponent<AlarmSystem> ();
			m_clock = centralSystems.GetComponent<PPClock> ();
			m_cameraMovement = Camera.main.gameObject.GetComponent< CameraMovement> ();

			m_voiceManager = GetComponent<BTVoiceManager> ();
			m_enemyEmotes = GetComponent<BTEnemyEmotes> ();
		}

		/// <summary>
		/// True when the inspector activity is None, so the enemy core drives this run.
		/// </summary>
		private bool UseEnemyCore()
		{
			return m_paramAIActivity == eAIActivity.None;
		}

		public override void OnStart ()
		{
			m_animator = CharacterModelSwapper.SetupCharacter( gameObject );
			m_targetToFace = null;
			// Facing is cleared on every start so that nothing carries over from an earlier run.
			m_positionToFace = DEF.RESET_POSITION;
			m_enemyEmotes.PlayEmote( m_emoteToPlayToStart, false );

			// On the core path, the core's face-player flag is applied first and the saved
			// waypoint's facing setting then overrides it.
			if( UseEnemyCore() ) {
				m_activityToDo = m_enemyCore.mv_doAIActivity;
				if( m_enemyCore.mv_doAIActivityFacePlayer ) {
					m_targetToFace = m_player;
				}
				if( m_enemyCore.mv_savedCurrentWaypoint ) {
					if( m_enemyCore.mv_savedCurrentWaypoint.m_activityTarget && m_enemyCore.mv_savedCurrentWaypoint.m_faceActivityTarget == eAIFacing.ActivityTarget) {
						m_targetToFace = m_enemyCore.mv_savedCurrentWaypoint.m_activityTarget;
					}
					if( m_enemyCore.mv_savedCurrentWaypoint.m_faceActivityTarget == eAIFacing.Player ) {
						m_targetToFace = m_player;
					}
					if( m_enemyCore.mv_savedCurrentWaypoint.m_faceActivityTarget == eAIFacing.WaypointOrientation ) {
						// A point one unit ahead along the waypoint's forward vector; a waypoint
						// at (0,0,0) facing +z gives (0,0,1).
						m_positionToFace = m_enemyCore.mv_savedCurrentWaypoint.transform.position + m_enemyCore.mv_savedCurrentWaypoint.transform.forward;
						m_targetToFace = null;
					}
				}
			} else {
				m_activityToDo = m_paramAIActivity;
			}

			// Duration precedence is the core's duration (only when the core drives and it is not
			// -1), then m_activityDuration, then no limit. Clock 100 with a core duration of 8
			// ends the activity at 108.
			if( UseEnemyCore() && m_enemyCore.mv_doAIActivityDuration != -1f ) {
				mv_stateTimeToEnd = m_clock.time + m_enemyCore.mv_doAIActivityDuration;
			} else if( m_activityDuration != -1f ) {
				mv_stateTimeToEnd = m_clock.time + m_activityDuration;
			} else {
				mv_stateTimeToEnd = -1f;
			}

			// The inspector facing flags are applied after the core and waypoint choices, so they
			// override them.
			if( m_facePlayer ) {
				m_targetToFace = m_player;
			} else if( m_faceInvestigateTarget ) {
				m_targetToFace = null;
				m_positionToFace = m_enemySight.mv_personalLastSighting;
			}

			if( m_doLookAround ) {
				// If nothing chose a point, the animation's current look-at point becomes the
				// centre of the sweep.
				if( m_positionToFace == DEF.RESET_POSITION ) {
					m_positionToFace = m_enemyAnimation.GetLookAtPosition();
				}
				mv_lookCenterPosition = m_positionToFace;
				// Rotation about world up keeps the offset's length and height. A centre 10 units
				// ahead gives left and right points 10 units away, 70 degrees to each side.
				Vector3 centerVector = m_positionToFace - transform.position;
				mv_lookLeftPosition = transform.position + ( Quaternion.AngleAxis( -m_lookAroundAngle, Vector3.up ) * centerVector );
				mv_lookRightPosition = transform.position + ( Quaternion.AngleAxis( m_lookAroundAngle, Vector3.up ) * centerVector );
				m_nextLookAroundTime = m_clock.time + m_delayBetweenLookAround;
				// Starting at CenterLeft makes the first step, after one delay, turn right.
				m_currentLookAroundFacing = eLookAround.CenterLeft;
			}

			// Each case turns on one animator bool. Guard uses the rifle upper-body bool when the
			// NPC has a rifle, and activities without a case, None included, set none.
			// ConversationTalk triggers its dialog once here, and the attract-talk cases zero the
			// dialog timer so their first clip can play on the first update.
			switch( m_activityToDo ) {
			case eAIActivity.Guard:
				if( m_enemyCore.HasRifle() ) {
					m_animator.SetBool( m_hashIDs.rifleUpperBodyBool, true );
				} else {
					m_animator.SetBool( m_hashIDs.guardingBool, true );
				}
				break;
			case eAIActivity.Hoe:
				m_animator.SetBool( m_hashIDs.hoeingBool, true );
				break;
			case eAIActivity.UseBox:
				m_animator.SetBool( m_hashIDs.useBoxBool, true );
				break;
			case eAIActivity.HandsUp:
				m_animator.SetBool( m_hashIDs.handsUpBool, true );
				break;
			case eAIActivity.Preach:
				m_animator.SetBool( m_hashIDs.preachBool, true );
				break;
			case eAIActivity.Pray:
				m_animator.SetBool( m_hashIDs.prayBool, true );
				break;
			case eAIActivity.PrayPraise:
				m_animator.SetBool( m_hashIDs.prayPraiseBool, true );
				break;
			case eAIActivity.Conversation:
				m_animator.SetBool( m_hashIDs.conversationBool, true );
				break;
			case eAIActivity.ConversationUrgent:
				m_animator.SetBool( m_hashIDs.conversationUrgentBool, true );
				break;
			case eAIActivity.Fidget:
				m_animator.SetBool( m_hashIDs.fidgetBool, true );
				break;
			case eAIActivity.Upset:
			case eAIActivity.CapturedTalker:
				m_animator.SetBool( m_hashIDs.upsetBool, true );
				break;
			case eAIActivity.Hammering:
				m_animator.SetBool( m_hashIDs.hammeringBool, true );
				break;
			case eAIActivity.Read:
				m_animator.SetBool( m_hashIDs.readBool, true );
				break;
			case eAIActivity.RockThrow:
				m_animator.SetBool( m_hashIDs.tossBool, true );
				break;
			case eAIActivity.Kneeling:
				m_animator.SetBool( m_hashIDs.kneelingBool, true );
				break;
			case eAIActivity.WorkAtTable:
				m_animator.SetBool( m_hashIDs.workAtTableBool, true );
				break;
			case eAIActivity.Alerted:
				m_animator.SetBool( m_hashIDs.alertedBool, true );
				break;
			case eAIActivity.IntimidatedHeadDown:
				m_animator.SetBool( m_hashIDs.intimidatedHeadDownBool, true );
				break;
			case eAIActivity.ThreatenPistol:
				m_animator.SetBool( m_hashIDs.threatenPistolBool, true );
				break;
			case eAIActivity.WorkTired:
				m_animator.SetBool( m_hashIDs.workTiredBool, true );
				break;
			case eAIActivity.Cowering:
			case eAIActivity.CoweringFromChaos:
				m_animator.SetBool( m_hashIDs.coweringBool, true );
				break;
			case eAIActivity.ConversationTalk:
				m_animator.SetBool( m_hashIDs.conversationBool, true );
				if( m_voiceManager ) {
					m_voiceManager.TriggerDialog();
				}
				break;
			case eAIActivity.ConversationAttractTalk:
				mv_dialogTimer = 0f;
				m_animator.SetBool( m_hashIDs.conversationBool, true );
				break;
			case eAIActivity.ConversationAttractTalkUpset:
				mv_dialogTimer = 0f;
				m_animator.SetBool( m_hashIDs.upsetBool, true );
				break;
			case eAIActivity.RevolutionaryFistRaised:
				m_animator.SetBool( m_hashIDs.revolutionaryFistRaisedBool, true );
				break;
			case eAIActivity.RifleIdleTemp:
				m_animator.SetBool( m_hashIDs.rifleIdleBool, true );
				break;
			}

			if( m_setArmsUpState ) {
				m_enemySight.SetInStickUp( true );
			}
		}

		/// <summary>
		/// The checks run in order and the first Failure wins, so the look-at point is only applied
		/// on frames where the activity continues.
		/// </summary>
		public override TaskStatus OnUpdate ()
		{
			// With an end time of 108 the task fails on the first update where the clock passes
			// 108; when the core drives, ResetAIActivity(null) is called on it first.
			if( mv_stateTimeToEnd != -1f && mv_stateTimeToEnd < m_clock.time ) {
				if( UseEnemyCore() ) {
					m_enemyCore.ResetAIActivity( null );
				}
				return TaskStatus.Failure;
			}
			// With a limit of 30 and the sighting last set at 50, a clock of 81 gives 31 > 30, so
			// the sighting is reset and the task fails.
			if( m_resetAfterInvestigationOld != -1f && m_clock.time - m_enemySight.mv_personalLastSightingTimeLastSet > m_resetAfterInvestigationOld ) {
				m_enemySight.ResetPersonalLastSighting();
				return TaskStatus.Failure;
			}

			// Re-read every frame so the facing follows a sighting that moves.
			if( !m_facePlayer && m_faceInvestigateTarget ) {
				m_targetToFace = null;
				m_positionToFace = m_enemySight.mv_personalLastSighting;
			}

			if( m_doLookAround && m_activityToDo == eAIActivity.Guard ) {
				// With the alarm off the guard snaps back to the centre and restarts the sweep at
				// CenterLeft.
				if( m_alarmSystem.AlarmOn() ) {
					if( m_nextLookAroundTime < m_clock.time ) {

						if( m_currentLookAroundFacing == eLookAround.Left ) {
							m_positionToFace = mv_lookCenterPosition;
							m_currentLookAroundFacing = eLookAround.CenterLeft;
						} else if( m_currentLookAroundFacing == eLookAround.CenterLeft ) {
							m_positionToFace = mv_lookRightPosition;
							m_currentLookAroundFacing = eLookAround.Right;
						} else if( m_currentLookAroundFacing == eLookAround.CenterRight ) {
							m_positionToFace = mv_lookLeftPosition;
							m_currentLookAroundFacing = eLookAround.Left;
						} else if( m_currentLookAroundFacing == eLookAround.Right ) {
							m_positionToFace = mv_lookCenterPosition;
							m_currentLookAroundFacing = eLookAround.CenterRight;
						}
						// The next step is scheduled from the moment this one happened.
						m_nextLookAroundTime = m_clock.time + m_delayBetweenLookAround;
					}
				} else {
					m_positionToFace = mv_lookCenterPosition;
					m_currentLookAroundFacing = eLookAround.CenterLeft;
				}
			}

			// While talking, the camera is told each frame that a conversation is available, and
			// the task ends once the voice manager sets mv_stopWaypointTalking.
			if( m_activityToDo == eAIActivity.ConversationTalk ) {
				m_cameraMovement.SetConversationAvailableTime();
				if( m_voiceManager.mv_stopWaypointTalking ) {
					return TaskStatus.Failure;
				}
			}

			// A captured talker that spots the player uses the core's player-seen waypoint if
			// mv_usePlayerSeenWaypoint is set. Otherwise the saved waypoint is used, and only when
			// the core drives. A clip plays once the clock passes mv_dialogTimer.
			if( m_activityToDo == eAIActivity.ConversationAttractTalk || m_activityToDo == eAIActivity.ConversationAttractTalkUpset || m_activityToDo == eAIActivity.CapturedTalker ) {
				WaypointSet wayToUse = null;
				if( m_activityToDo == eAIActivity.CapturedTalker && m_enemySight.PlayerIsSpotted() && m_enemyCore.mv_usePlayerSeenWaypoint ) {
					wayToUse = m_enemyCore.m_playerSeenWaypoint;
				} else if( UseEnemyCore() && m_enemyCore.mv_savedCurrentWaypoint ) {
					wayToUse = m_enemyCore.mv_savedCurrentWaypoint;
				}
				if( wayToUse && wayToUse.HasDialog( m_enemyCore.IsCaptured() ) ) {
					if( mv_dialogTimer < m_clock.time ) {
						m_enemyCore.PlayDialogOnMe( wayToUse.GetAudioClipToPlay( m_enemyCore.IsCaptured(), out mv_dialogTimer ), 1f );
					}
				}
			}

			// Cowering from chaos lasts only while the sight component still reports it is
			// reacting to chaos.
			if( m_activityToDo == eAIActivity.CoweringFromChaos && !m_enemySight.mv_reactingToChaosNow ) {
				return TaskStatus.Failure;
			}

			// A target object wins over a stored position, and RESET_POSITION means no look-at is
			// set this frame.
			if( m_targetToFace != null ) {
				m_enemyAnimation.SetLookAt( m_targetToFace.transform.position );
			} else if( m_positionToFace != DEF.RESET_POSITION ) {
				m_enemyAnimation.SetLookAt( m_positionToFace );
			}

			return TaskStatus.Running;
		}

		/// <summary>
		/// The core's requested activity is cleared whichever source chose it. The animator bools
		/// are only written when an animator with a controller is active and enabled, and stick-up
		/// is only undone when this task set it.
		/// </summary>
		public override void OnEnd ()
		{
			m_enemyCore.mv_doAIActivity = eAIActivity.None;
			if( m_animator != null && m_animator.runtimeAnimatorController != null && m_animator.isActiveAndEnabled) {
				m_animator.SetBool( m_hashIDs.guardingBool, false );
				m_animator.SetBool( m_hashIDs.rifleUpperBodyBool, false );
				m_animator.SetBool( m_hashIDs.hoeingBool, false );
				m_animator.SetBool( m_hashIDs.useBoxBool, false );
				m_animator.SetBool( m_hashIDs.handsUpBool, false );
				m_animator.SetBool( m_hashIDs.preachBool, false );
				m_animator.SetBool( m_hashIDs.prayBool, false );
				m_animator.SetBool( m_hashIDs.prayPraiseBool, false );
				m_animator.SetBool( m_hashIDs.rifleIdleBool, false );
				m_animator.SetBool( m_hashIDs.conversationBool, false );
				m_animator.SetBool( m_hashIDs.conversationUrgentBool, false );
				m_animator.SetBool( m_hashIDs.coweringBool, false );
				m_animator.SetBool( m_hashIDs.fidgetBool, false );
				m_animator.SetBool( m_hashIDs.upsetBool, false );
				m_animator.SetBool( m_hashIDs.kneelingBool, false );
				m_animator.SetBool( m_hashIDs.workAtTableBool, false );
				m_animator.SetBool( m_hashIDs.alertedBool, false );
				m_animator.SetBool( m_hashIDs.intimidatedHeadDownBool, false );
				m_animator.SetBool( m_hashIDs.threatenPistolBool, false );
				m_animator.SetBool( m_hashIDs.hammeringBool, false );
				m_animator.SetBool( m_hashIDs.readBool, false );
				m_animator.SetBool( m_hashIDs.tossBool, false );
				m_animator.SetBool( m_hashIDs.revolutionaryFistRaisedBool, false );
				m_animator.SetBool( m_hashIDs.workTiredBool, false );
			}
			if( m_setArmsUpState ) {
				m_enemySight.SetInStickUp( false );
			}
		}

		public override void OnReset ()
		{

		}

		public override void OnDrawGizmos ()
		{

		}

	}
}
