/*
 * Plays a random clip from audioClips when a collision with the target tag begins. An empty tag
 * matches any collider, and skipFirst swallows only the first match.
 */
using UnityEngine;

public class SoundOnCollide : MonoBehaviour {
	public string targetTag;
	public AudioClip[] audioClips;
	public AudioSource audioSource;
	public bool skipFirst;
	public bool correctRolloff = true;

	void Start() {
		if(!audioSource) {
			audioSource = GetComponentInChildren<AudioSource>();
		}

		// Stops anything that starts on its own, such as a clip set to play on awake.
		audioSource.Stop();

		// A custom rolloff curve is kept. Other modes become linear, fading out over 35 units,
		// with no Doppler pitch shift.
		if(correctRolloff && audioSource.rolloffMode != AudioRolloffMode.Custom) {
			audioSource.maxDistance = 35f;
            audioSource.rolloffMode = AudioRolloffMode.Linear;
			audioSource.dopplerLevel = 0f;
		}
	}

	void OnCollisionEnter(Collision other) {
		if(string.IsNullOrEmpty(targetTag) || other.gameObject.CompareTag(targetTag)) {
			if(skipFirst) {
				skipFirst = false;
				return;
			}

			audioSource.PlayOneShot(audioClips[Random.Range(0, audioClips.Length)]);
		}
	}
}
