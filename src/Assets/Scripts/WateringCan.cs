/*
 * Plays the can's pour animation whenever "wateringcan" arrives on the "level1" channel, the same
 * message that changes the level 1 NPCs' lines.
 */
using UnityEngine;

public class WateringCan : CarriedObject {
	Animator _animator;

	protected override void Start() {
		// Base setup runs first, then the child Animator is cached before subscribing, so the
		// handler can use it.
		base.Start();
		_animator = GetComponentInChildren<Animator>();
		Messenger.instance.Subscribe("level1", OnLevel1Message);
	}

	private void OnLevel1Message(Message message) {
		if (message != null && message.message == "wateringcan" && _animator) {
			_animator.Play("WateringCan_Pour");
		}
	}

	private void OnDestroy () {
		if (Messenger.instance) {
			Messenger.instance.Unsubscribe("level1", OnLevel1Message);
		}
	}
}
