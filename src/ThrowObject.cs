/*
 * A set time after an animator state is entered, this spawns a copy of a rigidbody prefab at a
 * bone and launches it. The spawn point is the bone position plus an offset along the bone's own
 * axes. The copy is then turned about its up, right and forward axes in that order. The throw
 * direction is the animator's forward, pitched up and then yawed by a random amount within the
 * left-right range.
 */
using UnityEngine;

public class ThrowObject : StateMachineBehaviour
{
	public Rigidbody m_thrownObject;

	public float m_thrownObjectVelocity = 15f;

	public float m_thrownObjectAngleUp = 5f;

	public float m_thrownObjectRandomLeftRight = 5f;

	public HumanBodyBones m_boneToAttachTo;

	public Vector3 m_propAttachPositionOffset;

	public Vector3 m_propAttachRotation;

	public float m_throwTime = 0.5f;

	private float mv_timeToThrow;

	private PPClock m_clock;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		m_clock = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<PPClock>();
		mv_timeToThrow = m_clock.time + m_throwTime;
	}

	private void ThrowObjectNow(Animator animator)
	{
		if (m_thrownObject == null)
		{
			return;
		}
		Transform boneTransform = animator.GetBoneTransform(m_boneToAttachTo);
		// Offset z runs along the bone's forward, y along its up and x along its right.
		Vector3 spawnPosition = boneTransform.transform.position + m_propAttachPositionOffset.z * boneTransform.forward + m_propAttachPositionOffset.y * boneTransform.up + m_propAttachPositionOffset.x * boneTransform.right;
		Rigidbody rigidbody = Object.Instantiate(m_thrownObject, spawnPosition, boneTransform.transform.rotation);
		rigidbody.transform.RotateAround(rigidbody.transform.position, rigidbody.transform.up, m_propAttachRotation.y);
		rigidbody.transform.RotateAround(rigidbody.transform.position, rigidbody.transform.right, m_propAttachRotation.x);
		rigidbody.transform.RotateAround(rigidbody.transform.position, rigidbody.transform.forward, m_propAttachRotation.z);
		// A negative angle about the right axis tilts forward upward.
		Vector3 throwDirection = Quaternion.AngleAxis(-m_thrownObjectAngleUp, animator.transform.right) * animator.transform.forward;
		throwDirection = Quaternion.AngleAxis(RandomPP.Range(-m_thrownObjectRandomLeftRight, m_thrownObjectRandomLeftRight), animator.transform.up) * throwDirection;
		rigidbody.velocity = throwDirection * m_thrownObjectVelocity;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (mv_timeToThrow < m_clock.time)
		{
			ThrowObjectNow(animator);
			// Pushing the time far ahead limits this to one throw per entry. OnStateEnter sets a
			// fresh time.
			mv_timeToThrow += 10000f;
		}
	}
}
