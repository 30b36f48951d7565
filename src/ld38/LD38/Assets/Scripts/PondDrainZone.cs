/*
 * On a "drainpond" message or the drainTrigger flag, grows this object from zero to targetScale
 * over scaleTime seconds on a smoothstep curve. It asks Liquids to refresh bounds once per elapsed
 * second and again at the end.
 */
using UnityEngine;

public class PondDrainZone : MonoBehaviour {

	public Vector3 targetScale = new Vector3(78.6f, 41.8f, 41.8f);
	public float scaleTime = 3f;
	public bool drainTrigger;

	private float _scaleTimer;
	private bool _draining;

	public AudioClip pondDrain;
	private AudioSource _audioSource;

	/// <summary>
	/// The next elapsed second at which bounds are refreshed; Drain does not reset it.
	/// </summary>
	private int _liquidRefreshCounter = 1;

	public void Start () {
		Messenger.instance.Subscribe("level4", OnMessage);
		_audioSource = GetComponent<AudioSource>();
	}

	public void Drain() {
		_scaleTimer = 0f;
		transform.localScale = Vector3.zero;
		_draining = true;
		_audioSource.PlayOneShot(pondDrain);
	}

	void Update() {
		if(drainTrigger) {
			drainTrigger = false;
			Drain();
		}
		if(_draining) {
			_scaleTimer += Time.deltaTime;
			// With scaleTime 3, at 1.5 seconds SmoothStep gives 0.5, so the scale is half of
			// targetScale.
			transform.localScale = Vector3.Lerp(Vector3.zero, targetScale, Mathf.SmoothStep(0, 1f, _scaleTimer/scaleTime));
			if(_scaleTimer >= _liquidRefreshCounter) {
				_liquidRefreshCounter++;
				Liquids.instance.RequestBoundsUpdate(0f, false);
			}
			if(_scaleTimer >= scaleTime) {
				Liquids.instance.RequestBoundsUpdate(0f, false);
				_draining = false;
			}
		}
	}

	private void OnMessage(Message m) {
		if(m.message == "drainpond") {
			Drain();
		}
	}

	void OnDestroy () {
		if(Messenger.instance) {
			Messenger.instance.Unsubscribe("level4", OnMessage);
		}
	}
}
