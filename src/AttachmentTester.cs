using UnityEngine;

/// <summary>
/// Attaches a prop (such as a hoe) to one of the character's bones.  Not supported
/// by any other class at this time so it is mostly a glorified tester.
/// </summary>
public class AttachmentTester : MonoBehaviour 
{
	public bool m_doThisAttachment = true;
	public GameObject m_propToUsePrefab;
	public HumanBodyBones m_boneToAttachTo;
	public Vector3 m_propAttachPositionOffset;
	public Vector3 m_propAttachRotation;
	private GameObject m_bodyProp;
	private Animator m_animator;
	
	// Use this for initialization
	private void Start () 
	{
		m_animator = CharacterModelSwapper.SetupCharacter(gameObject);
		SetUpAttachments();
	}
	
	/// <summary>
	/// The offset is taken along the bone's own axes, then the prop is turned about its up, right
	/// and forward axes in that order, in degrees. Changing the order changes the final
	/// orientation.
	/// </summary>
	public void SetUpAttachments()
	{
		// Add our new prop at our desired x, y, z offset AND we plan for us to be able to alter the orientation from there as well
		if(m_doThisAttachment && m_propToUsePrefab != null)
		{
			Transform bone = m_animator.GetBoneTransform(m_boneToAttachTo);
			Vector3 propAttachPosition = bone.transform.position + m_propAttachPositionOffset.z * bone.forward + m_propAttachPositionOffset.y*bone.up +m_propAttachPositionOffset.x*bone.right;
			m_bodyProp = GameObject.Instantiate (m_propToUsePrefab, propAttachPosition, bone.transform.rotation) as GameObject;
			// Parenting to the bone makes the prop follow the animation.
			m_bodyProp.transform.parent = bone;
			m_bodyProp.transform.RotateAround(m_bodyProp.transform.position, m_bodyProp.transform.up,m_propAttachRotation.y);
			m_bodyProp.transform.RotateAround(m_bodyProp.transform.position, m_bodyProp.transform.right,m_propAttachRotation.x);
			m_bodyProp.transform.RotateAround(m_bodyProp.transform.position, m_bodyProp.transform.forward,m_propAttachRotation.z);
		}
	}
}
