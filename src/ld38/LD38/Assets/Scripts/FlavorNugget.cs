/*
 * A carried nugget that, on first touching terrain, turns kinematic and starts the flavor cutscene
 * one second later; it then equips to the scientist when the scientist touches it. A
 * "toggleactive" message with "flavor" adds flavor to the stew and starts a toss. During the toss,
 * Update moves the nugget toward the container point, then toward the dropped point, and destroys
 * it on arrival.
 */
using UnityEngine;
using System.Collections;

public class FlavorNugget : CarriedObject {

	public NPC scientist;
	public Cutscene flavorCutscene;

	public bool landed;

	public bool wasPickedUp;

	public bool isToss;

	public Transform flavorContainerPoint;
	public Transform flavorDroppedPoint;

	public Animator animFlavor;

	public AudioClip soundFlavorCreate;
	public AudioClip soundFlavorThrow;
	public AudioClip soundFlavorPickup;
	
	private float _distanceContainer;
	private float _distanceDropped;
	private bool _drop;

	private AudioSource _audioSource;

	private BoxCollider _boxCollider;

	protected override void Start () {
		base.Start ();
		_audioSource = GetComponent<AudioSource>();
		_boxCollider = GetComponent<BoxCollider>();
		Messenger.instance.Subscribe("toggleactive", OnToggleMessage);
		animFlavor = GetComponentInChildren<Animator>();

		_audioSource.PlayOneShot(soundFlavorCreate);
	}

	protected override void Update () {
		base.Update ();
		if(isToss) {
			_distanceContainer = Vector3.Distance(flavorContainerPoint.position, transform.position);
			_distanceDropped = Vector3.Distance(flavorDroppedPoint.position, transform.position);
			// In the first phase it heads for the container at 25 units per second; once within
			// 1.5 units it switches to the dropped point at 5 units per second and is destroyed
			// within 0.5 units.
			if(!_drop) {
				if(_distanceContainer < 1.5f) {
					_drop = true;
				} else {
					transform.position = Vector3.MoveTowards(transform.position, flavorContainerPoint.position, 25 * Time.deltaTime);
					transform.RotateAround(flavorContainerPoint.position, Vector3.up, 5 * Time.deltaTime);
					// Resetting the local rotation after RotateAround keeps only the position
					// shift from the orbit, so the nugget keeps its orientation.
					transform.localRotation = Quaternion.identity;
				}
			} else {
				if(_distanceDropped < .5f) {
					isToss = false;
					Destroy(gameObject);
				} else {
					transform.position = Vector3.MoveTowards(transform.position, flavorDroppedPoint.position, 5 * Time.deltaTime);
					transform.RotateAround(flavorDroppedPoint.position, Vector3.up, 5 * Time.deltaTime);
					transform.localRotation = Quaternion.identity;
				}
			}
		}
	}

	void OnTriggerEnter(Collider collider) {
		// Contacts are ignored while the nugget is held or being tossed, and landed and
		// wasPickedUp make each branch fire only once.
		if(!carried && !isToss) {
			if(!landed && collider.tag == "Terrain") {
				landed = true;
				Destroy(_boxCollider);
				rigidbody.useGravity = false;
				rigidbody.isKinematic = true;
				StartCoroutine("BeginPickup");
			} else if(!wasPickedUp && collider.tag == "Scientist") {
				wasPickedUp = true;
				_audioSource.PlayOneShot(soundFlavorPickup);
				EquipTo(scientist);
			}
		}
	}

	private IEnumerator BeginPickup () {
		yield return new WaitForSeconds(1f);
		scientist.wanderToStart = false;
		CutsceneController.instance.StartCutscene(flavorCutscene);
	}

	void OnDestroy () {
		if(Messenger.instance) {
			Messenger.instance.Unsubscribe("toggleactive", OnToggleMessage);
		}
	}

	public void OnToggleMessage(Message message) {
		if(message.message == "flavor") {
			FindObjectOfType<Level4Stew>().AddIngredient(StewIngredient.Flavor);
			isToss = true;
			// Gravity comes back on for the toss, but Update still sets the position directly
			// every frame.
			rigidbody.useGravity = true;
			rigidbody.isKinematic = false;
			_audioSource.PlayOneShot(soundFlavorThrow);
		}
	}
}
