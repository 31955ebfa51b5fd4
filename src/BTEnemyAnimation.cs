/*
 * Drives an enemy's Animator from its NavMeshAgent and feeds the animator's root motion back into
 * the agent. Each Update, while the enemy core reports alert and mobile, it turns either a look-at
 * point or the agent's desired velocity into speed and turn-rate parameters. If the heading is
 * already within the dead zone, it snaps the heading to the target instead. OnAnimatorMove,
 * reached through the helper, then sets the agent velocity and the transform rotation from the
 * animator. A look-at point other than DEF.RESET_POSITION overrides steering. Setting a
 * destination clears it, and it is the only value saved.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class BTEnemyAnimation : MonoBehaviour, ISaveDataContainer
{
	public float m_deadZone = 5f;

	/// <summary>
	/// Dead zone converted to radians in Awake, because FindAngle returns radians.
	/// </summary>
	private float m_deadZoneAdjusted;

	public float m_speedDampTime = 0.1f;

	public float m_angularSpeedDampTime = 0.7f;

	public float m_angleResponseTime = 0.6f;

	/// <summary>
	/// Starts at the sentinel so the first destination request is pushed to the agent.
	/// </summary>
	private Vector3 m_lastNavMeshDestination = DEF.RESET_POSITION;

	public AudioClip[] m_hammeringSounds;

	private NavMeshAgent m_navMeshAgent;

	private Animator m_animator;

	private HashIDs m_hash;

	private BTEnemyCore m_enemyCore;

	private PPClock m_clock;

	private Vector3 mv_lookAtPosition;

	private void Awake()
	{
		m_navMeshAgent = GetComponent<NavMeshAgent>();
		GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");
		m_hash = centralSystems.GetComponent<HashIDs>();
		m_clock = centralSystems.GetComponent<PPClock>();
		m_enemyCore = GetComponent<BTEnemyCore>();
		// Rotation comes from the animator's root rotation in OnAnimatorMove instead.
		m_navMeshAgent.updateRotation = false;
		m_deadZoneAdjusted = m_deadZone;
		m_deadZoneAdjusted *= Mathf.Deg2Rad;
		mv_lookAtPosition = DEF.RESET_POSITION;
	}

	private void Start()
	{
		m_animator = CharacterModelSwapper.SetupCharacter(base.gameObject);
		m_animator.SetLayerWeight(1, 1f);
		m_animator.SetLayerWeight(2, 1f);
	}

	private void NavAnimSetSpeedAndAngle()
	{
		float speed;
		float angle;
		if (mv_lookAtPosition != DEF.RESET_POSITION)
		{
			speed = 0f;
			// Flattening the target to the enemy's height keeps the angle a pure horizontal turn
			// and stops LookAt from tilting the body.
			mv_lookAtPosition.y = base.transform.position.y;
			angle = FindAngle(base.transform.forward, mv_lookAtPosition - base.transform.position, base.transform.up);
			if (Mathf.Abs(angle) < m_deadZoneAdjusted)
			{
				base.transform.LookAt(mv_lookAtPosition);
				angle = 0f;
			}
		}
		else
		{
			// Only the part of desired velocity along forward counts, so a target straight to the
			// side gives speed 0 and the enemy turns before walking.
			speed = Vector3.Project(m_navMeshAgent.desiredVelocity, base.transform.forward).magnitude;
			angle = FindAngle(base.transform.forward, m_navMeshAgent.desiredVelocity, base.transform.up);
			if (Mathf.Abs(angle) < m_deadZoneAdjusted)
			{
				base.transform.LookAt(base.transform.position + m_navMeshAgent.desiredVelocity);
				angle = 0f;
			}
		}
		SetAnimatorGoals(speed, angle);
	}

	public void SetAnimatorGoals(float speed, float angle)
	{
		// E.g. an angle of 0.3 rad with a response time of 0.6 gives a target turn rate of 0.5.
		float angularSpeed = angle / m_angleResponseTime;
		m_animator.SetFloat(m_hash.speedFloat, speed, m_speedDampTime, m_clock.deltaTime);
		// Outside the locomotion state the turn rate is not fed to the animator. The transform is
		// rotated directly, clamped to ±0.6 degrees per call.
		if (m_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == m_hash.locomotionState)
		{
			m_animator.SetFloat(m_hash.angularSpeedFloat, angularSpeed, m_angularSpeedDampTime, m_clock.deltaTime);
			return;
		}
		float degrees = Mathf.Clamp(angularSpeed, -0.6f, 0.6f);
		base.transform.RotateAround(base.transform.position, base.transform.up, degrees);
	}

	public Vector3 GetLookAtPosition()
	{
		return mv_lookAtPosition;
	}

	public void SetLookAt(Vector3 newLookAt)
	{
		mv_lookAtPosition = newLookAt;
	}

	public void ResetLookAt()
	{
		mv_lookAtPosition = DEF.RESET_POSITION;
	}

	private float FindAngle(Vector3 fromVector, Vector3 toVector, Vector3 upVector)
	{
		// A zero target, such as a stopped agent, yields no turn.
		if (toVector == Vector3.zero)
		{
			return 0f;
		}
		float angle = Vector3.Angle(fromVector, toVector);
		Vector3 cross = Vector3.Cross(fromVector, toVector);
		// The sign comes from the cross product against up, so turning toward the right is
		// positive.
		angle *= Mathf.Sign(Vector3.Dot(cross, upVector));
		return angle * Mathf.Deg2Rad;
	}

	public void SetNavMeshAgentDestination(Vector3 newDestination)
	{
		ResetLookAt();
		m_navMeshAgent.enabled = true;
		m_navMeshAgent.isStopped = false;
		// Re-sending an unchanged destination is skipped. Call ResetLastNavMeshDestination to
		// force the next one through.
		if (!(m_lastNavMeshDestination == newDestination))
		{
			m_navMeshAgent.destination = newDestination;
			m_lastNavMeshDestination = newDestination;
		}
	}

	public void ResetLastNavMeshDestination()
	{
		m_lastNavMeshDestination = DEF.RESET_POSITION;
	}

	public void PlaySound()
	{
		if (m_hammeringSounds.Length != 0)
		{
			// Picks one of the hammering clips at random.
			AudioClip clip = m_hammeringSounds[RandomPP.Range(0, m_hammeringSounds.Length)];
			m_enemyCore.PlayAudioClipOnMe(clip, 1f, 128);
		}
	}

	private void Update()
	{
		if (m_enemyCore.IsAlertAndMobile())
		{
			NavAnimSetSpeedAndAngle();
		}
	}

	public void OnAnimatorMove()
	{
		// Skipping zero delta time avoids dividing by zero.
		if (m_clock.deltaTime > 0f)
		{
			// Displacement over time, e.g. 0.05 over 0.02 s gives 2.5 per second.
			m_navMeshAgent.velocity = m_animator.deltaPosition / m_clock.deltaTime;
		}
		base.transform.rotation = m_animator.rootRotation;
	}

	public T GetSaveData<T>()
	{
		return Serializer.singleton.GetSerializedData<T>(CreateSaveData(), false);
	}

	protected EnemyAnimationSaveData CreateSaveData()
	{
		return new EnemyAnimationSaveData(mv_lookAtPosition);
	}

	public void RestoreFromSave<T>(T data)
	{
		EnemyAnimationSaveData enemyAnimationSaveData = Serializer.singleton.GetDeserializedData<EnemyAnimationSaveData, T>(data);
		// Null means the data did not convert, so the look-at is left unchanged.
		if (enemyAnimationSaveData == null)
		{
			Debug.LogError("EnemyCore.RestoreFromSave: Error, save data passed in cannot cast to EnemyCoreSaveData.  Cannot restore. ");
			return;
		}
		try
		{
			mv_lookAtPosition = enemyAnimationSaveData.m_lookAtPosition.CreateVector3();
		}
		catch (NullReferenceException ex)
		{
			Debug.LogError("EnemyCore.RestoreFromSave: Error, tried to restore but some data was null. " + ex.Message);
		}
	}
}
