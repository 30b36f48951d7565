/*
 * Runs one timed burst of a flame jet: the fire and sound start at once, the damage trigger is
 * live from 1 second until flameTime, then smoke plays. Calls to Fire are ignored while a burst is
 * running.
 */
using System.Collections;
using UnityEngine;

public class FlameJet : MonoBehaviour {
	
	public DamageCreatureTrigger damageCollider;
	public ParticleSystem fire;
	public ParticleSystem smoke;
	public float flameTime = 4;
	
	private bool _flaming;
	private AudioSource _audioSource;

	private void Awake() {
		_audioSource = GetComponent<AudioSource>();
	}

	public void Fire() {
		if (!_flaming) {
			StartCoroutine(FlameOn());
		}
	}
	
	public IEnumerator FlameOn() {
		_flaming = true;
		fire.Play();
		_audioSource.Play();
		yield return new WaitForSeconds(1);
		damageCollider.gameObject.SetActive(true);
		// With the default flameTime of 4, damage lasts 3 seconds.
		yield return new WaitForSeconds(flameTime - 1);
		damageCollider.gameObject.SetActive(false);
		fire.Stop();
		_audioSource.Stop();
		smoke.Play();
		_flaming = false;
	}
}
