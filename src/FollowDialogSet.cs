/*
 * Holds clips for starting, pausing and ongoing following, with min and max delays between
 * intermittent lines for normal and apocalypse states.
 */
using UnityEngine;

public class FollowDialogSet : MonoBehaviour
{
	public AudioClip[]	m_startFollowClips;
	public AudioClip[]	m_pauseFollowClips;
	public AudioClip[]	m_whileFollowingClips;
	public AudioClip[]	m_whileFollowingApocalypseClips;

	public float	m_intermitentDialogDelayMin = 6.0f;
	public float	m_intermitentDialogDelayMax = 10.0f;

	public float	m_intermitentDialogApocalypseDelayMin = 6.0f;
	public float	m_intermitentDialogApocalypseDelayMax = 10.0f;
}
