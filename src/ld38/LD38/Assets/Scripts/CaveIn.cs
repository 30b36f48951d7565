/*
 * Plays a one-shot cave-in. Either the "cavein" message or the caveInTrigger flag calls
 * StartCaveIn, which starts the audio and particles and enables the collider. Update then waits
 * out a half-second delay and raises the collision plane until it reaches height 15, where the
 * particles pause.
 */
using UnityEngine;

public class CaveIn : MonoBehaviour {

	public GameObject collisionPlane;

	public float speed = 7f;

	/// <summary>
	/// This delay counts down only once and is never refilled, so a later cave-in moves the plane
	/// immediately.
	/// </summary>
	private float delay = 0.5f;

	public ParticleSystem[] particleSystems;

	public bool caveInTrigger;
	public bool cavingIn;

	private AudioSource _audioSource;
	private Collider _collider;

	void Start() {
		Messenger.instance.Subscribe("cavein", OnCaveInMessage);
		_audioSource = GetComponent<AudioSource>();
		_collider = GetComponent<Collider>();
		// The collider stays off until StartCaveIn enables it.
		_collider.enabled = false;
	}
	
	void Update () {
		if(caveInTrigger) {
			caveInTrigger = false;
			StartCaveIn();
		}
		if(cavingIn) {
			if(delay > 0) {
				delay -= Time.deltaTime;
			} else {
				collisionPlane.transform.position += new Vector3(0, speed * Time.deltaTime, 0);
				if(collisionPlane.transform.position.y >= 15) {
					cavingIn = false;
					foreach(ParticleSystem particleSystem in particleSystems) {
						particleSystem.Pause();
					}
				}
			}
		}
	}

	public void StartCaveIn () {
		_audioSource.mute = false;
		_audioSource.Play();
		foreach(ParticleSystem particleSystem in particleSystems) {
			particleSystem.Play();
		}
		cavingIn = true;
		_collider.enabled = true;
	}

	private void OnCaveInMessage(Message message) {
		StartCaveIn();
	}

	public void OnDestroy () {
		if(Messenger.instance) {
			Messenger.instance.Unsubscribe("cavein", OnCaveInMessage);
		}
	}
}
