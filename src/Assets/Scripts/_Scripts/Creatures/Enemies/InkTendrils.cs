/*
 * Grows and shrinks a set of tendril transforms along their local y scale and turns their
 * colliders on and off to match, playing a clip for each change. Each tendril animates in its own
 * coroutine with a random length, but starts after a delay that makes every tendril finish about
 * one second after the call. Show turns collision on at once, while Hide turns it off only after
 * 1.25 seconds, once all the tendrils are flat.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class InkTendrils : MonoBehaviour {

	public bool startHidden = false;
	public Transform[] tendrils;
	public Collider[] collision;
	public bool showTrigger = false;
	public AudioClip show;
	public AudioClip hide;
	
	private AudioSource _audioSource;

	public void Awake() {
		_audioSource = this.GetComponent<AudioSource>();
		if (startHidden) {
			foreach(Transform tendril in tendrils) {
				// Flattens the tendrils to zero height so that they start hidden.
				tendril.localScale = new Vector3(1, 0, 1);
			}
			DisableCollsion();
		}
	}
	
	public void DisableCollsion() {
		foreach (Collider col in collision) {
			col.gameObject.SetActive(false);
		}
	}
	
	public void EnabledCollision() {
		foreach (Collider col in collision) {
			col.gameObject.SetActive(true);
		}
	}
	
	public void Show() {
		EnabledCollision();
		_audioSource.PlayOneShot(show);
		foreach(Transform tendril in tendrils) {
			StartCoroutine(TendrilShow(tendril));
		}
	}
	
	public void Hide() {
		_audioSource.PlayOneShot(hide);
		StartCoroutine(TendrilHide());
	}
	
	public IEnumerator TendrilHide() {
		foreach(Transform tendril in tendrils) {
			StartCoroutine(TendrilHide(tendril));
		}
		yield return new WaitForSeconds(1.25f);
		DisableCollsion();
	}

	private IEnumerator TendrilShow(Transform tendril) {
		// The duration t is picked from 0.5 to 1 and the tendril waits 1 - t first; for example, t
		// = 0.7 waits 0.3, so every tendril ends at the 1 second mark.
		float time = Random.Range(0.5f, 1);
		yield return new WaitForSeconds(1 - time);
		float timer = 0;
		Vector3 original = new Vector3(1, 0, 1);
		while (timer < time) {
			timer += Time.deltaTime;
			// The final frame can push timer past the duration; Lerp clamps this, so the scale
			// ends at exactly 1.
			tendril.localScale = Vector3.Lerp(original, Vector3.one, timer/time);
			yield return null;
		}
	}
	
	private IEnumerator TendrilHide(Transform tendril) {
		float time = Random.Range(0.5f, 1);
		yield return new WaitForSeconds(1 - time);
		float timer = 0;
		Vector3 original = new Vector3(1, 0, 1);
		while (timer < time) {
			timer += Time.deltaTime;
			tendril.localScale = Vector3.Lerp(Vector3.one, original, timer/time);
			yield return null;
		}
	}

}
