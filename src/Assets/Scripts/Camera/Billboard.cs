using System.Collections;
using UnityEngine;

public class Billboard : MonoBehaviour {
	[Tooltip("Tilt with the camera's pitch")]
	public bool x;
	[Tooltip("Turn with the camera's yaw")]
	public bool y = true;
	public float xRotationOffset;
	[Tooltip("0 turns at once; toward 1 turns more slowly")]
	public float dampenAmount;
	[Tooltip("Update even when outside the camera's view")]
	public bool forceUpdate;

	Quaternion _startRotation;
	bool _disabling;

	void Awake() {
		_startRotation = transform.rotation;
	}

	public Quaternion GetTargetRotation() {
		Transform cam = MainCamera.instance ? MainCamera.instance.transform : Camera.main ? Camera.main.transform : null;
		Vector3 euler = _startRotation.eulerAngles;
		if (cam) {
			Vector3 camEuler = cam.rotation.eulerAngles;
			if (x) euler.x = camEuler.x;
			if (y) euler.y = camEuler.y;
		}
		euler.x += xRotationOffset;
		return Quaternion.Euler(euler);
	}

	public void LateUpdate() {
		if (_disabling) return;
		if (!forceUpdate && MainCamera.instance && !GeometryUtility.TestPlanesAABB(MainCamera.instance.frustum, new Bounds(transform.position, Vector3.one))) return;
		Quaternion target = GetTargetRotation();
		transform.rotation = dampenAmount > 0f ? Quaternion.Slerp(transform.rotation, target, 1f - dampenAmount) : target;
	}

	// Turns back to the rotation it started with, then switches the billboard off.
	public IEnumerator Disable() {
		_disabling = true;
		while (Quaternion.Angle(transform.rotation, _startRotation) > 1f) {
			transform.rotation = Quaternion.Slerp(transform.rotation, _startRotation, Time.deltaTime * 5f);
			yield return null;
		}
		transform.rotation = _startRotation;
		_disabling = false;
		enabled = false;
	}
}
