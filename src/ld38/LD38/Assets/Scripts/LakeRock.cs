/*
 * Chopping this rock down also tells level-4 listeners to drain the pond.
 */
using UnityEngine;

public class LakeRock : ChoppableRock {

	public override void OnDeath () {
		base.OnDeath();
		Messenger.instance.Publish("level4", new Message(this, "drainpond"));
	}
}
