/*
 * Holds a cutscene's instruction list and skip settings, registering with CutsceneController on
 * Awake and removing itself from that list on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cutscene : MonoBehaviour {
	public bool skippable;
	public float skipDelay = 0.5f;

	public List<CutsceneInstruction> instructions;

	void Awake() {
		CutsceneController.instance.TryAddCutscene(this);
	}

	void OnDestroy() {
		if(CutsceneController.instance && CutsceneController.instance.cutscenes != null) CutsceneController.instance.cutscenes.Remove(this);
	}
}
