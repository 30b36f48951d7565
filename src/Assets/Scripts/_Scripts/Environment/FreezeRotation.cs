/*
 * Keeps the object at the world rotation it had at Start, undoing any rotation from parents or
 * other scripts each frame.
 */
using UnityEngine;

public class FreezeRotation : MonoBehaviour {

	Quaternion rotation;

	void Start() {
		rotation = transform.rotation;
	}
	void Update() {
		transform.rotation = rotation;
	}

}
