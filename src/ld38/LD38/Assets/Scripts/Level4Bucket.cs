/*
 * A rainable bucket whose wiring is switched on only by rain. Whenever its wire count changes, it
 * waits half a second and then explodes any dynamite wired to it.
 */
using UnityEngine;
using System.Collections;

public class Level4Bucket : Rainable {

	Wireable _wireableScript;
	Animator _anim;

	int _lastConnectedWires;

	private void Start() {
		_wireableScript = GetComponent<Wireable>();
		_wireableScript.enabled = false;
		_anim = GetComponentInChildren<Animator>();
	}

	private void Update() {
		// Comparing against the last count catches both added and removed wires, and each change
		// starts its own delayed check.
		if(_lastConnectedWires != _wireableScript.connectedWires.Count) {
			_lastConnectedWires = _wireableScript.connectedWires.Count;
			StartCoroutine(WaitCheckForDynamite());
		}
	}

	private IEnumerator WaitCheckForDynamite() {
		yield return new WaitForSeconds(0.5f);
		for(int i = 0; i < _wireableScript.connectedWires.Count; i++) {
			WireDrawing wire = (WireDrawing)_wireableScript.connectedWires[i];
			for(int ot = 0; ot < wire.connectedInputs.Count; ot++) {
				Wireable input = (Wireable)wire.connectedInputs[ot];
				// An input needs both the "Dynamite" tag and a Dynamite component to be exploded.
				if(input.tag == "Dynamite") {
					Dynamite dyn = input.GetComponent<Dynamite>();
					if(dyn) {
						dyn.Explode();
					}
				}
			}
		}
	}

	public override void OnRain() {
		base.OnRain ();
		_wireableScript.enabled = true;
		_anim.SetTrigger("Rain");
	}
}
