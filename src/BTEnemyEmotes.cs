/*
 * Plays random voice clips for an enemy, drawing each clip array and most volumes from the emote
 * set that Start takes from the CharacterModelSwapper and sending playback through BTEnemyCore.
 * Awake caches the enemy core, the shared PPClock on the object tagged CentralSystems, and the
 * player core. Start must have run before PlayEmote or PlayDamageSound is called. Damage sounds
 * skip the cooldown check but still update the shared last-emote time, so a damage sound holds
 * back ordinary emotes for m_minTimeBetweenEmotes seconds.
 */
using UnityEngine;

public class BTEnemyEmotes : MonoBehaviour 
{
	public float		m_emotesSoundVolume						= 0.75f;
	public float		m_minTimeBetweenEmotes					= 3.0f;
	public float		m_minTimeBetweenPlayerSeen				= 5.0f;

	public AudioClip[]	m_investigateClips						= null;
	public AudioClip[]	m_investigateEndClips					= null;
	public AudioClip[]	m_playerSeenClips						= null;
	public AudioClip[]	m_prayingClips							= null;
	public AudioClip[]	m_angryShoutingClips					= null;
	public AudioClip[]	m_conversationClips						= null;

	/// <summary>
	/// Shared cooldown stamp in clock time. Because it starts at 0 and the check is strict, with a
	/// 3 second gap no emote plays until the clock passes 3.
	/// </summary>
	private float		mv_lastEmoteTime														= 0.0f;
	/// <summary>
	/// Separate cooldown for PlayerSeen only, checked on top of the general one.
	/// </summary>
	private float		mv_lastPlayerSeenEmoteTime												= 0.0f;

	private BTEnemyCore		m_enemyCore															= null;
	private PPClock			m_clock																= null;
	private	PlayerCore		m_playerCore														= null;
	private EmotesSet		m_currentEmoteSet													= null;

	void Awake()
	{
		m_enemyCore = gameObject.GetComponent< BTEnemyCore >() ;
		m_clock		= GameObject.FindGameObjectWithTag( "CentralSystems" ).GetComponent< PPClock >() ;

		GameObject  go = GameObject.FindGameObjectWithTag( "Player" );
		m_playerCore = go.GetComponent< PlayerCore >();
	}

	void Start() 
	{
		CharacterModelSwapper	modelSwap														= GetComponent< CharacterModelSwapper >();
		// The set is read once here, so a later model swap is not picked up by this component.
		m_currentEmoteSet				= modelSwap.GetEmotesSet();
	}

	/// <summary>
	/// Unlike PlayEmote, there is no cooldown or conversation check, and it passes 64 where emotes
	/// pass 128.
	/// </summary>
	public void PlayDamageSound( eDamageSoundType damageSoundToPlay, float delay )
	{
		AudioClip[] clipsToUse										= null;
		float		volumeToUse										= 1.0f;

		switch( damageSoundToPlay )
		{
		case eDamageSoundType.Death:
		{
			clipsToUse 								= m_currentEmoteSet.m_generalDeathClips;
			volumeToUse 							= 1.0f;
		}
		break;
		case eDamageSoundType.TookDamage:
		{
			clipsToUse 								= m_currentEmoteSet.m_tookDamageSounds;
			volumeToUse 							= m_currentEmoteSet.m_tookDamageSoundVolume;
		}
		break;
		case eDamageSoundType.LethalTakedown:
		{
			clipsToUse 								= m_currentEmoteSet.m_subduedLethalClips;
			volumeToUse 							= m_currentEmoteSet.m_subduedSoundVolume;
		}
		break;
		case eDamageSoundType.NonLethalTakedown:
		{
			clipsToUse 								= m_currentEmoteSet.m_subduedNonLethalClips;
			volumeToUse 							= m_currentEmoteSet.m_subduedSoundVolume;
		}
		break;
		case eDamageSoundType.Shoving:
		{
			clipsToUse 								= m_currentEmoteSet.m_shovedSounds;
			volumeToUse 							= m_currentEmoteSet.m_tookDamageSoundVolume;
		}
		break;
		}

		// An enum value not in the switch leaves clipsToUse null, so nothing plays.
		if( clipsToUse != null && clipsToUse.Length > 0 )
		{
			int		randomIndex 					= RandomPP.Range( 0, clipsToUse.Length );
			mv_lastEmoteTime = m_clock.time;
			m_enemyCore.PlayAudioClipOnMeDelayed( clipsToUse[randomIndex], delay, volumeToUse, 64 );
		}
	}

	public void PlayEmote( eEmoteType emoteToPlay, bool dontPlayWhilePlayerInConversation = false )
	{
		AudioClip[]	clipsToUse										= null;

		if( m_currentEmoteSet == null )
		{
			Debug.LogWarning( "What the fuckity fuck the emote set is null." );
			return;
		}

		// Checked before the switch, so no cooldown stamp changes when the emote is skipped.
		if( dontPlayWhilePlayerInConversation )
		{
			if( m_playerCore.PlayerInConversation() )
			{
				return;
			}
		}

		switch( emoteToPlay )
		{
		case eEmoteType.SubdueRecover:
		{
			clipsToUse 								= m_currentEmoteSet.m_subdueRecoverClips;
		}
		break;
		case eEmoteType.Investigate:
		{
			clipsToUse 								= m_currentEmoteSet.m_investigateClips;
		}
		break;
		case eEmoteType.InvestigateEnd:
		{
			clipsToUse 								= m_currentEmoteSet.m_investigateEndClips;
		}
		break;
		case eEmoteType.PlayerSeen:
		{
			// This stamp updates even if the general cooldown below then blocks playback. For
			// example, if the last emote was at 9 and PlayerSeen fires at 10, nothing plays, yet
			// the next PlayerSeen must wait until after 15.
			if( mv_lastPlayerSeenEmoteTime + m_minTimeBetweenPlayerSeen < m_clock.time )
			{
				clipsToUse 							= m_currentEmoteSet.m_playerSeenClips;
				mv_lastPlayerSeenEmoteTime			= m_clock.time;
			}
		}
		break;
		case eEmoteType.AngryShouting:
		{
			clipsToUse 								= m_currentEmoteSet.m_angryShoutingClips;
		}
		break;
		case eEmoteType.Praying:
		{
			clipsToUse 								= m_currentEmoteSet.m_prayingClips;
		}
		break;
		case eEmoteType.Conversation:
		{
			clipsToUse 								= m_currentEmoteSet.m_conversationClips;
		}
		break;
		}

		if( clipsToUse != null && clipsToUse.Length > 0 )
		{
			if( mv_lastEmoteTime + m_minTimeBetweenEmotes < m_clock.time )
			{
				int		randomIndex 				= RandomPP.Range( 0, clipsToUse.Length );
				mv_lastEmoteTime = m_clock.time;
				m_enemyCore.PlayAudioClipOnMe( clipsToUse[randomIndex], m_emotesSoundVolume, 128 );
			}
		}
	}
}
