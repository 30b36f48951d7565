/*
 * Toggles a bridge with animator triggers, and removes its blocking collider while it is on. The
 * _on flag turns repeated On or Off calls into no-ops, so each trigger fires only on a real
 * change.
 */
using UnityEngine;

public class MechanicalBridge : MonoBehaviour {

	private Animator _animator;
	private Collider _collider;
	private bool _on;

	private void Start() {
		_animator = GetComponentInChildren<Animator>();
		_collider = GetComponentInChildren<Collider>();
	}
	
	public void On() {
		if (!_on) {
			_on = true;
			_animator.SetTrigger("On");
			// Deactivates the whole GameObject of the first child collider, not only the collider.
			_collider.gameObject.SetActive(false);
		}
	}
	
	public void Off() {
		if (_on) {
			_on = false;
			_animator.SetTrigger("Off");
			_collider.gameObject.SetActive(true);
		}
	}

}
