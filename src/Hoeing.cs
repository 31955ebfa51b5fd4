using UnityEngine;

/// <summary>
/// Spawns a prop on a bone while this animator state runs and destroys it on exit.
/// </summary>
public class Hoeing : StateMachineBehaviour 
{
	public GameObject m_propToUsePrefab;
	public HumanBodyBones m_boneToAttachTo;
	public Vector3 m_propAttachPositionOffset;
	public Vector3 m_propAttachRotation;
	/// <summary>
	/// A state machine behaviour may be shared, so a second entry before exit would overwrite this
	/// and orphan the first prop.
	/// </summary>
	private GameObject m_bodyProp;

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		if(m_propToUsePrefab != null)
		{
			Transform bone = animator.GetBoneTransform(m_boneToAttachTo);
			Vector3 propAttachPosition = bone.transform.position + m_propAttachPositionOffset.z * bone.forward + m_propAttachPositionOffset.y*bone.up +m_propAttachPositionOffset.x*bone.right;
			m_bodyProp = GameObject.Instantiate (m_propToUsePrefab, propAttachPosition, bone.transform.rotation) as GameObject;
			m_bodyProp.transform.parent = bone;
			m_bodyProp.transform.RotateAround(m_bodyProp.transform.position, m_bodyProp.transform.up,m_propAttachRotation.y);
			m_bodyProp.transform.RotateAround(m_bodyProp.transform.position, m_bodyProp.transform.right,m_propAttachRotation.x);
			m_bodyProp.transform.RotateAround(m_bodyProp.transform.position, m_bodyProp.transform.forward,m_propAttachRotation.z);
		}
	}

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		if(m_bodyProp != null)
		{
			Destroy(m_bodyProp);
			m_bodyProp = null;
		}
	}
}
