/*
 * Keeps a scene frozen by disabling every child Animator in Start. Play activates the object and
 * re-enables those animators after playDelay seconds. Scenes without playOnAwake are also
 * deactivated until they are played.
 */
using UnityEngine;
using System.Collections;

public class CreditsScene : MonoBehaviour {

	public bool playOnAwake;
	public float playDelay = 1;

	private Animator[] _anims;

	// Use this for initialization
	public void Start () {
		_anims = GetComponentsInChildren<Animator>();
		foreach(Animator anim in _anims) {
			anim.enabled = false;
		}
		if(playOnAwake) Play();
		else gameObject.SetActive(false);
	}

	public void Play() {
		if(!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		StartCoroutine(PlayDelayed(playDelay));
	}

	public IEnumerator PlayDelayed(float delay) {
		yield return new WaitForSeconds(delay);
		PlayImmediate();
	}

	public void PlayImmediate() {
		for(int i = 0; i < _anims.Length; i++) {
			if(_anims[i]) _anims[i].enabled = true;
		}
	}
}
