/*
 * Holds a character in a chosen pose. Start resolves the two random choices into concrete poses.
 * The first Update then sets the one matching animator bool and never touches it again.
 */
using UnityEngine;

/// <summary>
/// Used to put the character into the animation and keep it there, where it would otherwise be stomped
/// </summary>
public class AnimationProp : MonoBehaviour 
{
	public eAnimationProp m_whichAnimation = eAnimationProp.DeadCage;

	private Animator m_animator;
	private HashIDs m_hashIDs;
	/// <summary>
	/// After Start this never holds RandomDead or RandomDeadMoreOptions, because both are replaced
	/// by a concrete pose.
	/// </summary>
	private eAnimationProp m_chosenAnimation;
	private bool m_animationSetup;

	// Use this for initialization
	private void Start () 
	{
		GameObject centralGo = GameObject.FindGameObjectWithTag("CentralSystems");
		m_hashIDs = centralGo.GetComponent<HashIDs>();
		// SetupCharacter supplies the animator that Update later writes to.
		m_animator = CharacterModelSwapper.SetupCharacter(gameObject);
		m_animationSetup = false;
		
		m_chosenAnimation = m_whichAnimation;
		if(m_chosenAnimation == eAnimationProp.RandomDead)
		{
			// Thirds of the range are used here. For example, a pick of 0.5 passes the 0.3333
			// test, stops at 0.6666 and gives DeadFaceDown.
			float pick = RandomPP.Range (0, 1.0f);
			if(pick < 0.3333)
			{
				m_chosenAnimation = eAnimationProp.DeadCage;
			}
			else if(pick < 0.6666)
			{
				m_chosenAnimation = eAnimationProp.DeadFaceDown;
			}
			else
			{
				m_chosenAnimation = eAnimationProp.DeadFaceUp;
			}
		}
		else if(m_chosenAnimation == eAnimationProp.RandomDeadMoreOptions)
		{
			// Five bands of 0.17 are used here, and the last band takes the remaining 0.15. For
			// example, a pick of 0.7 fails below 0.68, lands under 0.85 and gives LyingDownOnSide.
			float pick = RandomPP.Range (0, 1.0f);
			if(pick < 0.17)
			{
				m_chosenAnimation = eAnimationProp.DeadCage;
			}
			else if(pick < 0.34)
			{
				m_chosenAnimation = eAnimationProp.DeadFaceDown;
			}
			else if(pick < 0.51)
			{
				m_chosenAnimation = eAnimationProp.DeadFaceUp;
			}
			else if(pick < 0.68)
			{
				m_chosenAnimation = eAnimationProp.KneelingHeadDown;
			}
			else if(pick < 0.85)
			{
				m_chosenAnimation = eAnimationProp.LyingDownOnSide;
			}
			else
			{
				m_chosenAnimation = eAnimationProp.LyingDownHandOnBelly;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The flag limits this to the first frame, so later frames leave the animator alone.
		if(!m_animationSetup)
		{
			m_animationSetup = true;
			// Enum values with no case here set no bool, and the character keeps its default
			// animation.
			switch(m_chosenAnimation)
			{
				case eAnimationProp.DeadSpreadEagle:
					m_animator.SetBool(m_hashIDs.propDeadSpreadEagle,true);
					break;
				case eAnimationProp.DeadFaceDown:
					m_animator.SetBool(m_hashIDs.propDeadFaceDown,true);
					break;
				case eAnimationProp.DeadFaceUp:
					m_animator.SetBool(m_hashIDs.propDeadFaceUp,true);
					break;
				case eAnimationProp.DeadCage:
					m_animator.SetBool(m_hashIDs.propDeadCage,true);
					break;
				case eAnimationProp.TiedToPost:
					m_animator.SetBool(m_hashIDs.propTiedToPost,true);
					break;
				case eAnimationProp.TiedToPostStanding:
					m_animator.SetBool(m_hashIDs.propTiedToPostStanding,true);
					break;
				case eAnimationProp.KneelingHeadDown:
					m_animator.SetBool(m_hashIDs.kneelingBool,true);
					break;
				case eAnimationProp.IdleTest:
					m_animator.SetBool(m_hashIDs.animalIdleBool,true);
					break;
				case eAnimationProp.LyingDown:
					m_animator.SetBool(m_hashIDs.lyingDownBool,true);
					break;
				case eAnimationProp.LyingDownHandOnBelly:
					m_animator.SetBool(m_hashIDs.lyingDownHandOnBellyBool,true);
					break;
				case eAnimationProp.LyingDownOnSide:
					m_animator.SetBool(m_hashIDs.lyingDownOnSideBool,true);
					break;
				// Start has already replaced RandomDead by this point, so this branch only logs.
				case eAnimationProp.RandomDead:
					Debug.LogError("This should have been handled above!");
					break;
			}
		}
	}
}
