/*
 * Slides a gate down to y -11.75 or up to y 0 at 5 units per second, looping a matching sound
 * while it moves. Raise and Lower each cancel the other's movement first, so the gate can reverse
 * mid-way.
 */
using System.Collections;
using UnityEngine;

public class MetalBarGate : MonoBehaviour {
	
	public AudioClip lower;
	public AudioClip raise;
	public AudioSource audioSource;
	
	public void Start() {
		if (!audioSource) {
			// Without an assigned source, one is added as a mostly 3D looping source that is heard
			// from 30 to 100 units.
			audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.minDistance = 30;
			audioSource.maxDistance = 100;
			audioSource.spatialBlend = 0.88f;
			audioSource.loop = true;
		}
	}
	
	public void Raise() {
		audioSource.Stop();
		StopAllCoroutines();
		StartCoroutine(RaiseRoutine());
	}
	
	public void Lower() {
		audioSource.Stop();
		StopAllCoroutines();
		StartCoroutine(LowerRoutine());
	}
	
	public IEnumerator LowerRoutine() {
		audioSource.clip = lower;
		audioSource.Play();
		// The gate stops once its world y passes the limit, which can overshoot by up to one
		// frame's step.
		while (transform.position.y > -11.75) {
			transform.position += Vector3.down * 5 * Time.deltaTime;
			yield return null;
		}
		audioSource.Stop();
	}
	
	public IEnumerator RaiseRoutine() {
		audioSource.clip = raise;
		audioSource.Play();
		while (transform.position.y < 0) {
			transform.position += Vector3.up * 5 * Time.deltaTime;
			yield return null;
		}
		audioSource.Stop();
	}

}
