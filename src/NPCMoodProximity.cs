/*
 * Switches NPCs that enter this trigger to the mood variant, and back to their default when they
 * leave or when the component is disabled. Each tagged NPC has a slot in _stickmanActive that
 * marks it as changed by this trigger, so it is switched once. ResetAllStickmen uses the same
 * index to find the NPC in the cutscene actor list.
 */
using UnityEngine;

public class NPCMoodProximity : MonoBehaviour {
	public StickmanVariant mood;
	public bool persistent;
	
	private bool[] _stickmanActive;
	
	private void Start () {
		// Seven slots cover the highest ID that GetNumberFromTag returns (6); ID 0 means an
		// unrecognised tag and is never stored.
		_stickmanActive = new bool[7];
	}

	private void OnTriggerEnter (Collider other) {
		if (enabled && _stickmanActive != null) {
			var stickmanID = GetNumberFromTag(other.tag);
			if (stickmanID != 0) {
				if (!_stickmanActive[stickmanID]) {
					var npc = other.GetComponent<NPC>();
					if (npc) {
						_stickmanActive[stickmanID] = true;
						npc.SetStickman(mood, false);
					}
				}
			}
		}
	}

	private void OnTriggerStay (Collider other) {
		// Re-running the enter logic every step lets an NPC already inside take the mood, for
		// example after OnDisable cleared the slots and the component was enabled again.
		if (enabled) {
			if (persistent) {
				OnTriggerEnter(other);
			}
		}
	}

	private void OnTriggerExit (Collider other) {
		if (enabled) {
			if (_stickmanActive != null) {
				var stickmanID = GetNumberFromTag(other.tag);
				if (stickmanID != 0) {
					if (_stickmanActive[stickmanID]) {
						var npc = other.GetComponent<NPC>();
						// Only an NPC still showing this mood is reverted, so a variant set by
						// something else is left in place and the slot stays marked.
						if (npc && npc.currentVariant == mood) {
							_stickmanActive[stickmanID] = false;
							npc.SetVariantToDefault();
						}
					}
				}
			}
		}
	}

	#region NEW METHODS
	private int GetNumberFromTag (string stickmanString) {
		var stickmanID = 0;
		switch (stickmanString) {
		
			case "Miner":
				stickmanID = 2;
				break;
			
			case "Fisherman":
				stickmanID = 6;
				break;
			
			case "Chef":
				stickmanID = 5;
				break;
			
			case "Scientist":
				stickmanID = 4;
				break;
			
			case "Farmer":
				stickmanID = 3;
				break;
		}
		return stickmanID;
	}
	#endregion

	private void OnDisable () {
		ResetAllStickmen();
	}
	
	public void ResetAllStickmen () {
		Debug.Log("Resetting all stickmen");
		for (var i = 0; i < _stickmanActive.Length; i++) {
			if (_stickmanActive[i]) {
				var npc = CutsceneController.instance.cutsceneActors[i] as NPC;
				if (npc && npc.currentVariant == mood) {
					_stickmanActive[i] = false;
					npc.SetVariantToDefault();
					Debug.Log("Reset " + npc.stickmanType + " to " + npc.defaultVariant);
				}
			}
		}
	}
}
