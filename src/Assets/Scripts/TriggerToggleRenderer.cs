/*
 * Shows or hides nests, renderers, animators and objects as the player enters and leaves a
 * trigger. With visibleOnEnter false they are visible outside and hidden inside; with it true, the
 * reverse. Player death counts as leaving.
 */
using UnityEngine;

public class TriggerToggleRenderer : MonoBehaviour {
		
	public Animator[] toggleAnimators;
	public Renderer[] toggleRenderers;
	public GameObject[] toggleGameObjects;
	public Nest[] toggleNests;
	public bool visibleOnEnter = false;
	
	public bool _toggledOn = false;

	/// <summary>
	/// The initial state is the outside state.
	/// </summary>
	void Start() {
		if(visibleOnEnter) {
			ToggleOff();
		}
		else {
			ToggleOn();
		}
		if(Player.instance) {
			// Subscribed so that dying inside the trigger restores the outside state; the handler
			// is removed in OnDestroy.
			Player.instance.OnDeath += PlayerExit;
		}
	}

	void OnTriggerEnter(Collider col) {
		if(col.CompareTag("Player")) {
			// With visibleOnEnter true but already on, the else branch turns everything off
			// instead.
			if(visibleOnEnter && !_toggledOn) {
				ToggleOn();
			} else if(_toggledOn) {
				ToggleOff();
			} 
		}
	}

	void OnTriggerExit(Collider col) {
		if(col.CompareTag("Player")) {
			PlayerExit();
		}
	}

	public void PlayerExit() {
		if(visibleOnEnter && _toggledOn) {
			ToggleOff();
		} else if(!_toggledOn) {
			ToggleOn();
		} 
	}

	void OnDestroy() {
		if(Player.instance) {
			Player.instance.OnDeath -= PlayerExit;
		}
	}

	/// <summary>
	/// Each nest's hatchable, when set, is switched along with its nest.
	/// </summary>
	void ToggleOn() {
		_toggledOn = true;
		int i = 0;
		for(i = 0; i < toggleNests.Length; i++) {
			toggleNests[i].gameObject.SetActive(true);
			if(toggleNests[i].hatchable) {
				toggleNests[i].hatchable.gameObject.SetActive(true);
			}
		}
		for(i = 0; i < toggleRenderers.Length; i++) {
			toggleRenderers[i].enabled = true;
		}
		for(i = 0; i < toggleAnimators.Length; i++) {
			toggleAnimators[i].enabled = true;
		}
		for(i = 0; i < toggleGameObjects.Length; i++) {
			toggleGameObjects[i].SetActive(true);
		}
	}
	
	void ToggleOff() {
		_toggledOn = false;
		int i = 0;
		for(i = 0; i < toggleNests.Length; i++) {
			toggleNests[i].gameObject.SetActive(false);
			if(toggleNests[i].hatchable) {
				toggleNests[i].hatchable.gameObject.SetActive(false);
			}
		}
		for(i = 0; i < toggleRenderers.Length; i++) {
			toggleRenderers[i].enabled = false;
		}
		for(i = 0; i < toggleAnimators.Length; i++) {
			toggleAnimators[i].enabled = false;
		}
		for(i = 0; i < toggleGameObjects.Length; i++) {
			toggleGameObjects[i].SetActive(false);
		}
	}
}
