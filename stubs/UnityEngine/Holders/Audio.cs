// Stand-in for UnityEngine's audio: clips with a length, sources that "play" on the engine's unscaled clock, no sound.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		internal AudioClip() { }
		public float length { get; internal set; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;
		[NonSerialized] float start, pos;
		[NonSerialized] internal AudioClip lastOneShot;
		internal static AudioClip lastClipAtPoint;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }

		static float Now => Time.unscaledTime;
		float Length => clip != null ? clip.length : 0f;
		public bool isPlaying => playing && clip != null && isActiveAndEnabled && (loop || Now - start < Length);
		public float time
		{
			get
			{
				if (!playing) return pos;
				float t = Math.Max(0f, Now - start);
				return loop && Length > 0f ? t % Length : Math.Min(t, Length);
			}
			set { if (playing) start = Now - value; else pos = value; }
		}

		public void Play() => PlayDelayed(0f);
		public void PlayDelayed(float delay) { start = Now + delay - pos; pos = 0f; playing = true; }
		public void PlayScheduled(double time) => PlayDelayed(Math.Max(0f, (float)time - Now));
		public void Pause() { pos = time; playing = false; }
		public void Stop() { pos = 0f; playing = false; }
		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
		public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => lastClipAtPoint = clip;
	}
}
