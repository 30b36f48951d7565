// Stand-in for UnityEngine's ParticleSystem (play state, emission switch, start rotation) and the legacy ParticleEmitter; no particles.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing;
		internal bool emissionEnabled = true;
		public float startRotation { get; set; }
		public bool isPlaying => playing;
		public EmissionModule emission => new EmissionModule(this);

		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
		}

		void Each(bool withChildren, Action<ParticleSystem> act)
		{
			if (!withChildren) { act(this); return; }
			foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
		}
		public void Play() => Each(true, p => p.playing = true);
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) => Each(withChildren, p => p.playing = false);
		public void Pause() => Each(true, p => p.playing = false);
		public void Clear() { }
		public void Simulate(float t) => Simulate(t, true, true);
		public void Simulate(float t, bool withChildren, bool restart) => Each(withChildren, p => p.playing = false);
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
	}
}
