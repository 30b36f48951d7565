/*
 * When powered, plays the activation animation and, after two seconds of powered time, ejects the
 * hidden nugget once with an impulse up and to the left. nuggetExpeled stops it from ejecting
 * again.
 */
using UnityEngine;

public class FlavaFlavMachine : Powerable {

	public CarriedObject nugget;

	public bool nuggetExpeled;

	private float _nuggetExpulsionCounter;

	private Animator _animator;

	void Start () {
		nugget.gameObject.SetActive(false);
		_animator = GetComponentInChildren<Animator>();
	}

	protected override void Update () {
		base.Update ();
		if(powered) {
			if(!nuggetExpeled) {
				if(_nuggetExpulsionCounter > 0) {
					_nuggetExpulsionCounter -= Time.deltaTime;
				} else {
					nuggetExpeled = true;
					ExpelNugget();
				}
			}
		}
	}

	protected override void OnPowered () {
		base.OnPowered ();
		// Powering up again before the nugget leaves restarts the two-second countdown.
		_nuggetExpulsionCounter = 2f;
		_animator.SetTrigger("Activate");
	}

	protected override void OnUnpowered () {
		base.OnUnpowered ();
	}

	protected void ExpelNugget () {
		nugget.gameObject.SetActive(true);
		nugget.rigidbody.AddForce(new Vector3(-5, 5, 0), ForceMode.Impulse);
		_animator.SetTrigger("Finished");
	}
}
