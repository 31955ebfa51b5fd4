// Stand-in for UnityEngine's audio types (the engine is not here): AudioSource keeps its settings and whether its clip is playing; no sound.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

	public class AudioClip : Object
	{
		internal float m_length;

		public float length { get { return m_length; } }
		public bool LoadAudioData() { return true; }

		/// <summary>The host's side: a silent clip of the given length in seconds (new AudioClip() is 0 seconds long).</summary>
		public static AudioClip Create(string name, float length) { return new AudioClip { name = name, m_length = length }; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;

		/// <summary>Back to the engine's default (Engine.Reset).</summary>
		internal static void Reset() { volume = 1f; }
	}

	public class AudioSource : Behaviour
	{
		const int Frequency = 44100;
		internal bool m_playing;
		internal float m_startTime;
		internal float m_offset;

		public AudioClip clip { get; set; }
		public bool bypassEffects { get; set; }
		public bool bypassListenerEffects { get; set; }
		public bool bypassReverbZones { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool loop { get; set; }
		public float maxDistance { get; set; } = 500f;
		public float minDistance { get; set; } = 1f;
		public bool mute { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get { return null; } }
		public float panStereo { get; set; }
		public float pitch { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float reverbZoneMix { get; set; } = 1f;
		public AudioRolloffMode rolloffMode { get; set; }
		public float spatialBlend { get; set; }
		public bool spatialize { get; set; }
		public float spread { get; set; }
		public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
		public float volume { get; set; } = 1f;

		// Audio runs in real time: the clip plays for its length in unscaled time.
		static float Now { get { return Time.unscaledTime; } }
		float Elapsed { get { return Now - m_startTime; } }

		public bool isPlaying
		{
			get { return m_playing && isActiveAndEnabled && clip != null && (loop || Elapsed < clip.length); }
		}

		// From the time set while stopped (0 after Stop).
		public void Play()
		{
			if (clip == null || !isActiveAndEnabled) return;
			m_playing = true;
			m_startTime = Now - m_offset;
			m_offset = 0f;
		}

		public void Stop() { m_playing = false; m_offset = 0f; }

		// One-shots overlap whatever plays and do not change isPlaying.
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public float time
		{
			get
			{
				if (!isPlaying) return m_offset;
				float length = clip.length;
				return loop && length > 0f ? Elapsed % length : Elapsed;
			}
			set
			{
				if (isPlaying) m_startTime = Now - value;
				else m_offset = value;
			}
		}

		public int timeSamples { get { return (int)(time * Frequency); } set { time = value / (float)Frequency; } }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}
