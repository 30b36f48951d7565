/*
 * Plays all child particle systems together, either through Play or by ticking playTrigger, which
 * Update consumes on the next frame.
 */
using UnityEngine;

public class ParticleGroup : MonoBehaviour {
	private ParticleSystem[] _parts;
	public bool playTrigger;
    
	private void Start () {
		_parts = GetComponentsInChildren<ParticleSystem>();
	}

	private void Update () {
		if (playTrigger) {
			playTrigger = false;
			Play();
		}
	}

	public void Play () {
		foreach (var part in _parts) {
			part.Play();
		}
	}
}
