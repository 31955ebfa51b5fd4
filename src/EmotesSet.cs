/*
 * Holds the audio clips a character variant plays in each situation, plus volumes for damage and
 * subdued sounds; CharacterModelSwapper.GetEmotesSet returns the set matching the chosen variant
 * index.
 */
using UnityEngine;

public class EmotesSet : MonoBehaviour {

	public AudioClip[] m_generalDeathClips;
	public AudioClip[] m_tookDamageSounds;
	public AudioClip[] m_shovedSounds;

	public AudioClip[] m_subduedLethalClips;
	public AudioClip[] m_subduedNonLethalClips;

	public AudioClip[] m_investigateClips;
	public AudioClip[] m_investigateEndClips;

	public AudioClip[] m_playerSeenClips;

	public AudioClip[] m_subdueRecoverClips;

	public AudioClip[] m_prayingClips;

	public AudioClip[] m_angryShoutingClips;

	public AudioClip[] m_conversationClips;

	public float m_tookDamageSoundVolume = 1.0f;

	public float m_subduedSoundVolume = 0.50f;

}
