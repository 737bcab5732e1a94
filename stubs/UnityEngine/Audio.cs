// Stands in for the Unity engine's audio: AudioSource, AudioClip, AudioListener, UnityEngine.Audio mixer (plain holders, no sound).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		AudioClip() { }
		/// <summary>
		/// The channels and stream arguments are ignored here. Unity keeps the channel count in the
		/// clip's channels property.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		public int samples { get; private set; }
		public int frequency { get; private set; } = 44100;
		public float length => frequency > 0 ? (float)samples / frequency : 0f;
		public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
		public bool LoadAudioData() => true;
	}
	public enum AudioDataLoadState { Loaded = 2 }

	// Playback advances with game time so isPlaying ends when the clip would.
	public sealed class AudioSource : Behaviour
	{
		float m_startedAt = -1f, m_offset;
		public AudioClip clip { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public bool isPlaying => m_startedAt >= 0f && !m_paused && (loop || clip == null || time < clip.length);
		bool m_paused;
		public float time
		{
			get => m_startedAt < 0f ? m_offset : m_offset + (Time.time - m_startedAt) * Math.Abs(pitch);
			set { m_offset = value; if (m_startedAt >= 0f) m_startedAt = Time.time; }
		}
		public int timeSamples { get => clip != null ? (int)(time * clip.frequency) : 0; set => time = clip != null ? (float)value / clip.frequency : 0f; }
		public void Play() { m_offset = 0f; m_startedAt = Time.time; m_paused = false; }
		public void Stop() { m_startedAt = -1f; m_offset = 0f; m_paused = false; }
		public void Pause() { if (m_startedAt >= 0f) { m_offset = time; m_startedAt = Time.time; m_paused = true; } }
		public void UnPause() { if (m_paused) { m_paused = false; m_startedAt = Time.time; } }
		/// <summary>
		/// PlayOneShot does nothing in this stub, whereas Unity plays the given clip through this
		/// source.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
		readonly Dictionary<AudioSourceCurveType, AnimationCurve> m_curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();
		public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) { m_curves[type] = curve; }
		public AnimationCurve GetCustomCurve(AudioSourceCurveType type) => m_curves.TryGetValue(type, out AnimationCurve c) ? c : new AnimationCurve();
	}
	public enum AudioVelocityUpdateMode { Fixed = 1 }
	public enum AudioSourceCurveType { CustomRolloff, SpatialBlend, ReverbZoneMix, Spread }

	public sealed class AudioListener : Behaviour
	{
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_params = new Dictionary<string, float>();
		/// <summary>
		/// SetFloat always returns true here, and GetFloat fails only for names never set. Unity
		/// returns false from both for a parameter the mixer does not expose.
		/// </summary>
		public bool SetFloat(string name, float value) { m_params[name] = value; return true; }
		public bool GetFloat(string name, out float value) => m_params.TryGetValue(name, out value);
	}
	public class AudioMixerGroup : Object
	{
	}
}
