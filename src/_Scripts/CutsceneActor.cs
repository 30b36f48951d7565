/*
 * Records animator and movement requests as pending values, each paired with a NeedsUpdate flag,
 * for another component to apply. Each setter overwrites the previous name and value of its kind,
 * so only the latest request of each kind is held.
 */
using UnityEngine;

public class CutsceneActor : MonoBehaviour {

	public bool triggerNeedsUpdate;
	public bool boolNeedsUpdate;
	public bool floatNeedsUpdate;
	public bool intNeedsUpdate;
	
	public bool movementNeedsUpdate;

	public bool stateNeedsUpdate;

	public string triggerName;
	public string boolName;
	public string floatName;
	public string intName;

	public bool boolValue;
	public float floatValue;
	public int intValue;
	
	public Vector3 movementTarget;

	public int state;

	public void SetTrigger(string name) {
		triggerNeedsUpdate = true;
		triggerName = name;
	}

	public void SetBool(string name, bool value) {
		boolNeedsUpdate = true;
		boolName = name;
		boolValue = value;
	}

	public void SetFloat(string name, float value) {
		floatNeedsUpdate = true;
		floatName = name;
		floatValue = value;
	}

	public void SetInt(string name, int value) {
		intNeedsUpdate = true;
		intName = name;
		intValue = value;
	}

	public void SetMovement(Vector3 position) {
		movementNeedsUpdate = true;
		movementTarget = position;
	}

	public void SetState(int value) {
		stateNeedsUpdate = true;
		state = value;
	}
}
