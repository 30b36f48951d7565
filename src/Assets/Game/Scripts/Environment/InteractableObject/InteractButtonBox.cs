/*
 * Plays the press animation and clears _damage only when powered, plays the interaction sound in
 * every case, then hands off to the base interaction.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractButtonBox : PoweredInteractable {
	
	public Animator _anim;
	public string pressState = "Press";

	public override void Start() {
		base.Start();
		_anim = GetComponentInChildren<Animator> ();
	}
	
	public override void OnInteraction() {
		if (powered) {
			if (_anim) {
				_anim.SetTrigger (pressState);
			}
			_damage = 0;
		}

		PlayInteractionSound();
		
		base.OnInteraction();
	}

	public void FireMethod(EventTrigger.TriggerEvent method) {
		// Calls only the first persistent listener, by sending its method name as a message to its
		// target.
		MonoBehaviour mb = method.GetPersistentTarget(0) as MonoBehaviour;
		mb.SendMessage(method.GetPersistentMethodName(0));
	}
}
