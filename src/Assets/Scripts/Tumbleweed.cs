/*
 * Moves a tumbleweed along x at 10 units a second while tumbling. It parks at x = 300 on Reset
 * after it passes x = -100 or finishes dying. Any solid, non-terrain hit starts a 0.55-second
 * death animation before the reset.
 */
using UnityEngine;

public class Tumbleweed : MonoBehaviour {
	private float _tumbleCounter;
	private Animator _animator;
	private bool _dying;
	private float _dyingCounter;

	public bool tumbling;
	public bool goRight;

	private void Start () {
		_animator = GetComponentInChildren<Animator>();
	}
	
	private void Update () {
		if (_dying) {
			if (_dyingCounter > 0) {
				_dyingCounter -= Time.deltaTime;
			} else {
				// Reset also clears _dying, so this branch runs once per death.
				Reset();
			}
		}

		if (tumbling) {
			Vector3 position = transform.position;

			if (goRight) {
				position.x += 10f * Time.deltaTime;
			} else {
				position.x -= 10f * Time.deltaTime;
			}

			transform.position = position;

			if (position.x < -100) {
				Reset();
			}
		}
	}

	public void Reset() {
		Vector3 position = transform.position;
		tumbling = false;
		_dying = false;
		_animator.SetTrigger("Rest");
		position.x = 300f;
		transform.position = position;
	}

	public void Tumble() {
		tumbling = true;
		_animator.SetTrigger("Tumble");
	}

	private void OnTriggerEnter(Collider collider) {
		// Trigger colliders and anything tagged Terrain or IgnoreTumbleweed pass through without
		// effect.
		if (!collider.isTrigger && collider.tag != "Terrain" && collider.tag != "IgnoreTumbleweed") {
			_dying = true;
			_dyingCounter = 0.55f;
			tumbling = false;
			_animator.SetTrigger("Die");
		}
	}
}
