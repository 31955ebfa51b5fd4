/*
 * Schedules and plays background music on one AudioSource, picking track pools from the preachers'
 * morality and switching to conclusive pools once story conditions are met. StartMusic raises a
 * request that Update honours when the source is idle. StartOrRestartMusic then builds a shuffled
 * track list and sets m_delayUntilMusic, an absolute time on the PPClock. Update plays the next
 * track when that time passes, reschedules after the clip length plus a random gap, and runs
 * fade-outs. Ending songs and credits music are played directly on the same source.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// Random gap in seconds added after each track, or after a held dialog line, before the next
    /// track starts.
    /// </summary>
    public float m_delayBetweenMusicMin = 60;
    public float m_delayBetweenMusicMax = 90;

    /// <summary>
    /// Random wait in seconds, measured on the PPClock, from StartOrRestartMusic until the first
    /// track.
    /// </summary>
    public float m_delayUntilFirstMusicMin = 5;
    public float m_delayUntilFirstMusicMax = 15;

    /// <summary>
    /// Absolute PPClock time at which the next track plays; -1 means nothing is scheduled, and
    /// Update skips playback.
    /// </summary>
    private float m_delayUntilMusic = -1.0f;
    /// <summary>
    /// Starts false, so MusicOn stays false and Update plays nothing until something sets it true,
    /// such as DebugSetMusicOn.
    /// </summary>
    [HideInInspector]
    public bool m_debugMusicOnCurrently = false;
    
    /// <summary>
    /// Base level for in-game tracks before SetMusicAudioSourceVolume scales it by the saved music
    /// setting; the ending and credits volumes are applied as they are.
    /// </summary>
    public float m_ingameMusicVolume = 0.1f;
    public float m_endingSongVolume = 1.0f;
    public float m_creditsMusicVolume = 1.0f;

    /// <summary>
    /// Six pools: explore or conclusive, crossed with neutral (mixed preachers), negative (both
    /// dark) and positive (both light), picked in SetupMusicTracks.
    /// </summary>
    public AudioClip[] m_exploreNeutralTracks;
    public AudioClip[] m_exploreNegativeTracks;
    public AudioClip[] m_explorePositiveTracks;
    public AudioClip[] m_conclusiveNeutralTracks;
    public AudioClip[] m_conclusiveNegativeTracks;
    public AudioClip[] m_conclusivePositiveTracks;

    public AudioClip m_creditsMusic;

    /// <summary>
    /// One clip per ending song variant, chosen by GetEndingSong; GetEndingSongName takes titles
    /// from PPStrings rather than these name fields.
    /// </summary>
    public AudioClip m_endingSongBothDarkPositive;
    public string m_endingSongBothDarkPositiveName;
    public AudioClip m_endingSongBothDarkNegative;
    public string m_endingSongBothDarkNegativeName;
    public AudioClip m_endingSongIDarkRLightPositive;
    public string m_endingSongIDarkRLightPositiveName;
    public AudioClip m_endingSongIDarkRLightNegative;
    public string m_endingSongIDarkRLightNegativeName;
    public AudioClip m_endingSongILightRDarkPositive;
    public string m_endingSongILightRDarkPositiveName;
    public AudioClip m_endingSongILightRDarkNegative;
    public string m_endingSongILightRDarkNegativeName;
    public AudioClip m_endingSongBothLightPositive;
    public string m_endingSongBothLightPositiveName;
    public AudioClip m_endingSongBothLightNegative;
    public string m_endingSongBothLightNegativeName;
    /////////////////////////

    private List<AudioClip> m_currentMusicTracks = null;
    /// <summary>
    /// Index of the last track played; PlayNextTrack increments it before use, and a value at or
    /// past Count forces a rebuild.
    /// </summary>
    private int m_currentMusicTrackIndex = -1;

    private AudioSource m_audioSource;
    private DebugCheats m_debugCheats = null;
    private SavedSettings m_savedSettings;
    /// <summary>
    /// Set by StartMusic and cleared by StartOrRestartMusic; Update acts on it only when the
    /// AudioSource is not playing.
    /// </summary>
    private bool m_musicShouldStartOrRestart = false;

    public float m_musicFadeOutTime = 1.0f;

    /// <summary>
    /// Latches true once the player is a big-time murderer, the camp second state is true or either
    /// preacher is dead; nothing here clears it.
    /// </summary>
    private bool mv_preacherSongBlocked = false;
    /// <summary>
    /// Once true, SetupMusicTracks picks conclusive pools; this class never resets it.
    /// </summary>
    private bool mv_conclusiveState = false;

    private MoralitySystem m_moralitySystem;
    private BTVoiceManager m_paVoiceManager;
    private PPClock m_clock;
    private PPStrings m_strings;

    private bool m_doMusicFadeOut = false;

    void Awake()
    {
        // AudioSource, DebugCheats and SavedSettings must sit on the same GameObject as this
        // component.
        m_audioSource = GetComponent < AudioSource >  ();
		m_debugCheats = GetComponent < DebugCheats >  ();
        m_savedSettings = GetComponent<SavedSettings>();
        m_delayUntilMusic = (-1.0f);
        m_musicShouldStartOrRestart = false;
        // Central system references are fetched here and again in LevelResetComplete, because
        // Update reads m_moralitySystem and m_clock every frame.
        SetupLevelConnections();

    }

    // Use this for initialization
    void Start()
    {
        // Applies the saved master volume to the global AudioListener at startup.
        SetMasterVolume(m_savedSettings.m_masterVolume);
        if (!MusicOn())
            m_audioSource.Stop();
        // The track list is created here, and Update reads its Count, so Update relies on Start
        // having run first.
        m_currentMusicTracks = new List<AudioClip>();
    }

    /// <summary>
    /// Call after a level reset so the cached central system components point at the current
    /// CentralSystems object.
    /// </summary>
    public void LevelResetComplete()
    {
        SetupLevelConnections();
    }

    private void SetupLevelConnections()
    {
        // Needs an object tagged CentralSystems carrying the four components below; without one,
        // FindGameObjectWithTag returns null and the GetComponent calls throw.
        GameObject centralSystems = GameObject.FindGameObjectWithTag("CentralSystems");

        m_paVoiceManager = centralSystems.GetComponent<BTVoiceManager>();
        m_moralitySystem = centralSystems.GetComponent<MoralitySystem>();
        m_clock = centralSystems.GetComponent<PPClock>();
        m_strings = centralSystems.GetComponent<PPStrings>();
    }

    private void Update()
    {
        if (MusicOn() && m_delayUntilMusic != (- 1.0f))
        {
            // An empty list is rebuilt before PlayNextTrack can index it.
            if (m_currentMusicTracks.Count == 0)
            {
                SetupMusicTracks();
            }
            if (m_delayUntilMusic < m_clock.time)
            {
                PlayNextTrack();
            }
        }

        if (m_doMusicFadeOut)
        {
            // Moves a fixed fraction of the remaining volume each frame, so the fade is
            // exponential: with a fade time of 1 and a 0.02 s frame, the volume drops 2% per frame
            // until it reaches 0.001, where StopMusic ends the fade.
            float lerpT = 1.0f / m_musicFadeOutTime * m_clock.unscaledDeltaTime;
            float lerpedVolume = Mathf.Lerp(m_audioSource.volume, 0, lerpT);
            m_audioSource.volume = lerpedVolume;
            if (m_audioSource.volume <= 0.001f)
            {
                StopMusic();
            }
        }


        // A pending start waits until the current clip has finished, so this path never cuts off a
        // playing track.
        if (m_musicShouldStartOrRestart && (!m_audioSource.isPlaying))
        {
            StartOrRestartMusic();
        }


        if (!mv_preacherSongBlocked)
        {
            if (m_moralitySystem.IsPlayerBigtimeMurderer()||
                m_moralitySystem.mv_triggerCampSecondState == eLogicState.True ||
                m_moralitySystem.IsEitherPreacherDead())
            {
                mv_preacherSongBlocked = true;
            }
        }

        // Any of three morality conditions moves the music into the conclusive state; the check
        // repeats every frame until one holds.
        if (!mv_conclusiveState)
        {
            //check morality system for awakenings
            if (m_moralitySystem.AlexReached())
            {
                PutInConclusiveState();
            }
            else if (m_moralitySystem.IsPlayerBigtimeMurderer())
            {
                PutInConclusiveState();
            }
            else if(m_moralitySystem.mv_triggerCampSecondState
                == eLogicState.True)
            {
                PutInConclusiveState();
            }
        }
    }

    public string GetEndingSongName(eEndingSongEnum songIndex)
    {
        String stringName = m_strings.GetEndingSongString(songIndex);
        
        return stringName;
    }

    /// <summary>
    /// Maps each ending variant to its clip; a value outside the eight cases falls back to the
    /// both-light positive song.
    /// </summary>
    public AudioClip GetEndingSong(eEndingSongEnum songIndex)
    {
        AudioClip playingSong = m_endingSongBothLightPositive;
        switch (songIndex)
        {
            case eEndingSongEnum.BothDarkPositive:
                playingSong = m_endingSongBothDarkPositive;
                break;
            case eEndingSongEnum.BothDarkNegative:
                playingSong = m_endingSongBothDarkNegative;
                break;
            case eEndingSongEnum.IsaacDarkRebeccaLightPositive:
                playingSong = m_endingSongIDarkRLightPositive;
                break;
            case eEndingSongEnum.IsaacDarkRebeccaLightNegative:
                playingSong = m_endingSongIDarkRLightNegative;
                break;
            case eEndingSongEnum.IsaacLightRebeccaDarkPositive:
                playingSong = m_endingSongILightRDarkPositive;
                break;
            case eEndingSongEnum.IsaacLightRebeccaDarkNegative:
                playingSong = m_endingSongILightRDarkNegative;
                break;
            case eEndingSongEnum.BothLightPositive:
                playingSong = m_endingSongBothLightPositive;
                break;
            case eEndingSongEnum.BothLightNegative:
                playingSong = m_endingSongBothLightNegative;
                break;
        }

        return playingSong;
    }

    /// <summary>
    /// Replaces whatever is playing and ignores MusicOn, at m_endingSongVolume without scaling by
    /// the music setting.
    /// </summary>
    public void PlayEndingSong(eEndingSongEnum songIndex)
    {
        AudioClip playingSong = GetEndingSong(songIndex);

        m_audioSource.clip = playingSong;
        m_audioSource.volume = m_endingSongVolume;
        m_audioSource.Play();
    }

    public void PlayCreditsMusic()
    {
        // Does nothing while the source is playing or when no credits clip is set, so it cannot
        // interrupt another clip.
        if (!m_audioSource.isPlaying && m_creditsMusic != null)
        {
            m_audioSource.clip = m_creditsMusic;
            m_audioSource.volume = m_creditsMusicVolume;
            m_audioSource.Play();
        }
    }

    public void PutInConclusiveState()
    {
        if(!mv_conclusiveState)
        {
            // Pushes the index to Count so the next PlayNextTrack steps past the end and rebuilds
            // from conclusive pools: with 4 tracks, the index becomes 4, the next call makes it 5,
            // and the list is rebuilt with index 0. The current track keeps playing.
            m_currentMusicTrackIndex = m_currentMusicTracks.Count ;
            mv_conclusiveState = true;
        }
    }

    public bool MusicOn()
    {
        // Both the saved setting and the debug flag must be true.
        return m_savedSettings.m_musicOn && m_debugMusicOnCurrently;
    }

    public void SetMasterVolume(
        float volume)
    {
        
        DebugCheats.Log("Setting volume OLD " + AudioListener.volume + " NEW " + volume);
        // Writes both the saved setting and the global AudioListener volume, which scales every
        // sound, not only music.
        m_savedSettings.m_masterVolume = volume;
        AudioListener.volume = volume;
    }

    public float GetMasterVolume()
    {
        // Reads the live AudioListener value, while the getters below return saved settings.
        return AudioListener.volume;
    }

    public float GetMusicVolume()
    {
        return m_savedSettings.m_musicVolume;
    }

    public float GetSFXVolume()
    {
        return m_savedSettings.m_sfxVolume;
    }

    public float GetPAVoicesVolume()
    {
        return m_savedSettings.m_paVolume;
    }

    public float GetConversationVolume()
    {
        return m_savedSettings.m_conversationVolume;
    }


    //DEBUG CHEATS
    public void PlayMusicNow()
    {
        // Plays a track at once, skipping the scheduled wait.
        PlayNextTrack();
    }

    private void PlayNextTrack()
    {
        // When a special PA line flagged as music is queued and not yet cleared, this call yields
        // to it. It marks the line cleared and reschedules after the line's length plus a gap: at
        // time 100, with an 8 s line and a 60–90 gap, the next attempt lands between 168 and 198,
        // and that attempt plays a track.
        if (m_paVoiceManager.mv_specialLineOfDialog != null && m_paVoiceManager.mv_specialDialogIsMusic && !m_paVoiceManager.mv_specialDialogMusicClearedToPlay)
        {
            //there is a special line of dialog queued and flagged as music
            //just wait for it
            m_paVoiceManager.mv_specialDialogMusicClearedToPlay = true;
            m_delayUntilMusic = m_clock.time + m_paVoiceManager.mv_specialLineOfDialog.length + RandomPP.Range(m_delayBetweenMusicMin, m_delayBetweenMusicMax);
        }
        else
        {//play next for real
            m_currentMusicTrackIndex++;
            // Past the end, the list is rebuilt and reshuffled from the current pools, and
            // playback restarts at index 0.
            if (m_currentMusicTrackIndex >= m_currentMusicTracks.Count)
            {
                SetupMusicTracks();
                m_currentMusicTrackIndex = 0;
            }
            m_audioSource.clip = m_currentMusicTracks[m_currentMusicTrackIndex];
            SetMusicAudioSourceVolume();
            m_audioSource.Play();
            // Next start is after this clip ends plus a random gap: at time 200 with a 120 s clip,
            // it falls between 380 and 410 with the default gap.
            m_delayUntilMusic = m_clock.time + m_audioSource.clip.length + RandomPP.Range(m_delayBetweenMusicMin, m_delayBetweenMusicMax);
        }
    }

    public void SetMusicAudioSourceVolume()
    {
        // Scales the base level by the saved music setting relative to its default: 0.1 × (0.5 /
        // 1.0) gives 0.05. Each new track calls this, which also restores the volume after a
        // fade-out.
        m_audioSource.volume = m_ingameMusicVolume * (m_savedSettings.m_musicVolume / m_savedSettings.m_defaultMusicVolume);
    }

    private void SetupMusicTracks()
    {
        // Rebuilt from scratch each time from preacher morality and mv_conclusiveState; if no case
        // matches, the list stays empty and only a log line is written.
        m_currentMusicTracks.Clear();

        if (m_moralitySystem.BothPreachersDark())
        {
            if (mv_conclusiveState)
                AddArrayToMusic(m_conclusiveNegativeTracks);
            else
                AddArrayToMusic(m_exploreNegativeTracks);
        }
        else if (m_moralitySystem.BothPreachersLight())
        {
            if (mv_conclusiveState)
                AddArrayToMusic(m_conclusivePositiveTracks);
            else
                AddArrayToMusic(m_explorePositiveTracks);
        }
        else if (m_moralitySystem.PreachersMixed())
        {
            if (mv_conclusiveState)
                AddArrayToMusic(m_conclusiveNeutralTracks);
            else
                AddArrayToMusic(m_exploreNeutralTracks);
        }
        else
        {
            Debug.Log("Unanticipated morality case in music setup!");
        }
    }

    public void SettingsSetMusicOnOff(bool setItOn)
    {
        if (setItOn)
            SettingsMenuSetMusicOn();
        else
            SettingsMenuSetMusicOff();
    }

    public void SettingsMenuSetMusicOn()
    {
        //starting has to wait for next go-around        
        m_savedSettings.m_musicOn = true;

        Debug.Log("Settings Music is On");
    }

    public void SettingsMenuSetMusicOff()
    {
        //stopping ok to do immediately
        if (m_savedSettings.m_musicOn)
        {
            m_savedSettings.m_musicOn = false;
            m_audioSource.Stop();
        }
        Debug.Log("Debug Music is Off");
    }

    public void DebugSetMusicOn()
    {
        //starting has to wait for next go-around        
        m_debugMusicOnCurrently = true;

        Debug.Log("Debug Music is On");
    }

    public void DebugSetMusicOff()
    {
        //stopping ok to do immediately
        if (m_debugMusicOnCurrently)
        {
            m_debugMusicOnCurrently = false;
            m_audioSource.Stop();
        }
        Debug.Log("Debug Music is Off");
    }

    public void DebugToggleMusicOnOff()
    {
        if (m_debugMusicOnCurrently)
            DebugSetMusicOff();
        else
            DebugSetMusicOn();
    }

    //GAME LOGIC
    public void GameLogicStopNextMusicTrack()
    {
        // Clears the debug flag without stopping the source, so the current clip plays to its end
        // but Update schedules nothing further.
        m_debugMusicOnCurrently = false;
    }

    public void StartMusic()
    {
        m_musicShouldStartOrRestart = true;
    }

    public void StopMusic()
    {
        // Immediate stop that also ends any fade in progress.
        m_audioSource.Stop();
        m_doMusicFadeOut = false;
    }

    public void FadeOutMusic()
    {
        // Update performs the fade over m_musicFadeOutTime and calls StopMusic when the volume is
        // near zero.
        m_doMusicFadeOut = true;
    }

    public void StartOrRestartMusic()
    {
        // Rebuilds the list and schedules the first track 5–15 s ahead with the defaults, instead
        // of playing at once.
        SetupMusicTracks();
        m_delayUntilMusic = m_clock.time + RandomPP.Range(m_delayUntilFirstMusicMin, m_delayUntilFirstMusicMax);
        m_musicShouldStartOrRestart = false;

    }

    public void AddArrayToMusic(AudioClip[] arrayOfClips)
    {
        // Appends, so a caller wanting a fresh list must clear it first, as SetupMusicTracks does.
        for (int i = 0; i < arrayOfClips.Length; i++)
        {
            m_currentMusicTracks.Add(arrayOfClips[i]);
        }

        //dont shuffle in demonstration mode
        if (!m_debugCheats.m_debugDemoMode)
        {
            // The whole list is shuffled, including earlier entries; in demo mode the tracks keep
            // their inspector order.
            RandomPP.ShuffleDialogLinesList(m_currentMusicTracks);
        }
    }
}
