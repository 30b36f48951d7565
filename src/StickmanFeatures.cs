/*
 * Records the local positions of the hand, foot and eye marker objects on Awake, then destroys
 * those markers and the reference object so only the stored positions remain.
 */
using UnityEngine;

public class StickmanFeatures : MonoBehaviour {
	// References
	[HideInInspector]	public Vector3		leftHand;
	[HideInInspector]	public Vector3		rightHand;
	[HideInInspector]	public Vector3		leftFoot;
	[HideInInspector]	public Vector3		rightFoot;
	[HideInInspector]	public Vector3		leftEye;
	[HideInInspector]	public Vector3		rightEye;
	public GameObject	reference;
	public GameObject	leftHandObject;
	public GameObject	rightHandObject;
	public GameObject 	leftFootObject;
	public GameObject	rightFootObject;
	public GameObject	leftEyeObject;
	public GameObject	rightEyeObject;

	// Use this for initialization
	void Awake () {
		// Current features
		leftHand			= leftHandObject.transform.localPosition;
		rightHand			= rightHandObject.transform.localPosition;
		leftFoot			= leftFootObject.transform.localPosition;
		rightFoot			= rightFootObject.transform.localPosition;
		leftEye				= leftEyeObject.transform.localPosition;
		rightEye			= rightEyeObject.transform.localPosition;

		// Destroy reference skin
		Destroy(reference);
		// Destroyed markers can't be read afterwards, so other code must use the copied Vector3
		// fields instead.
		Destroy(leftHandObject);
		Destroy(rightHandObject);
		Destroy(leftFootObject);
		Destroy(rightFootObject);
		Destroy(leftEyeObject);
		Destroy(rightEyeObject);
	}
}
