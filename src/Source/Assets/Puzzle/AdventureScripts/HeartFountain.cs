/*
 * Runs a breakable fountain that hides a heart crystal. Each interaction drives its animator with
 * the remaining health fraction. On death it keeps only the statue base collider, plays the secret
 * sting, raises the crystal and marks its completion key. If that key is already recorded when the
 * scene loads, this component removes itself, so the fountain can no longer be broken.
 */
using UnityEngine;
using System.Collections;

public class HeartFountain : InteractableDestructable {
	
	public GameObject heartCrystal;
	public BoxCollider statueBaseCollider;
	
	private bool _animsActive;
	private DestroyIfCompleted _destroyIfComplete;
	
	private void Awake() {
		_destroyIfComplete = GetComponentInChildren<DestroyIfCompleted>();
		if (_destroyIfComplete.enabled && SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(_destroyIfComplete.key)) {
			// Destroys only this component, not the GameObject.
			Destroy(this);
		}
	}

	public override void OnDeath() {
		base.OnDeath();

		StartCoroutine(SetDeathAnimations());
		
		foreach(Collider col in GetComponentsInChildren<Collider>()) {
			// The statue base stays solid while every other child collider switches off.
			if (col != statueBaseCollider) {
				col.enabled = false;
			}
		}
		
		if (MusicController.instance) {
			MusicController.instance.SecretFind();
		}

		StartCoroutine(HeartCrystalAppear());
		_destroyIfComplete.Complete();
	}
	
	public IEnumerator SetDeathAnimations() {
		// Sets Dead one frame later, after the death frame has been handled.
		yield return new WaitForEndOfFrame();
		_animators[0].SetBool("Dead", true);
	}

	private IEnumerator HeartCrystalAppear() {
		heartCrystal.SetActive(true);

		float lerpTime = 0.5f;
		float currentLerpTime = 0;
		float heartEndHeight = 4.44f;

		Vector3 startPos = heartCrystal.transform.localPosition;
		Vector3 endPos = new Vector3(heartCrystal.transform.localPosition.x, heartEndHeight, heartCrystal.transform.localPosition.z);

		// Lerps the crystal's local height to 4.44 over 0.5 seconds; clamping the time makes perc
		// reach exactly 1, so the position matches endPos and the loop ends.
		while (heartCrystal.transform.localPosition != endPos) {
			currentLerpTime += Time.deltaTime;
			
			if (currentLerpTime > lerpTime) {
				currentLerpTime = lerpTime;
			}

			float perc = currentLerpTime / lerpTime;
			heartCrystal.transform.localPosition = Vector3.Lerp(startPos, endPos, perc);

			yield return new WaitForEndOfFrame();
		}
	}

	public override void OnInteraction() {
		base.OnInteraction();

		Animator animator = _animators[0];
		if (!_animsActive) {
			_animsActive = true;
			// The animator stays off until the first hit.
			animator.enabled = true;
		}

		float hp = _hp / maxHealth;
		// A fraction below 0.15 is rounded down to zero; for example, _hp 1 of maxHealth 10 gives
		// 0.1, so _hp becomes 0.
		if (hp < 0.15f) {
			_hp = 0;
		}
		animator.SetFloat("HP", _hp / maxHealth);
		animator.SetTrigger("Hit");
	}
	
}
