/*
 * Starts a cutscene by name when the player enters the trigger, unless the death menu is showing.
 * It then marks itself shown and, by default, deactivates. The persistent subclass retries on
 * OnTriggerStay until shown.
 */
using UnityEngine;

public class CutsceneTrigger : MonoBehaviour {
	public Cutscene cutscene;
	public bool shown;
	public bool disableOnShown = true;

	protected virtual void OnTriggerEnter(Collider other) {
		if(GameScreen.instance && GameScreen.instance.deathMenu && GameScreen.instance.deathMenu.visible) {
			return;
		}
		if(cutscene && other.CompareTag("Player")) {
			CutsceneController.instance.StartCutscene(cutscene.name);
			if(disableOnShown) gameObject.SetActive(false);
			shown = true;
		}
	}
}

public class CutsceneTriggerPersistent : CutsceneTrigger {
	void OnTriggerStay(Collider other) {
		if(enabled && !shown) OnTriggerEnter(other);
	}
}
