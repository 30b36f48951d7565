using System.Collections;
using UnityEngine;

public class MainCamera : MonoBehaviour {
	public static MainCamera instance;

	public new Camera camera;
	[Tooltip("Distance from the camera to the player or cinematic target, along its view")]
	public float distance = 20f;
	public float followSpeed = 3f;
	[Tooltip("Field of view at cinematic zoom 1 (zoom 0 keeps the scene's field of view)")]
	public float zoomFieldOfView = 20f;
	public CameraTransitionType transitionMode = CameraTransitionType.Decelerating;
	public bool followPlayer = true;
	[Tooltip("Final boss: the camera stays where it is and turns toward its target")]
	public bool finalBossBehavior;

	public bool inCutscene;
	public bool executingCutsceneAction;
	public bool skippingCutscene;
	public bool preventDamage;
	public bool preventDrawing;
	public bool setup;
	public bool updateDrawOnTop = true;
	public Vector3 targetVector;
	public Plane[] frustum;

	Transform _target;
	Vector3 _offset;
	Vector3 _position;
	Vector3 _shake;
	float _zoom;
	float _speedMod = 1f;
	float _baseFov;
	float _shakeAmount;
	float _shakeTime;
	bool _reached;
	int _cinematic;

	void Awake() {
		instance = this;
		camera = GetComponent<Camera>();
		if (!camera) camera = gameObject.AddComponent<Camera>();
		_baseFov = camera.fieldOfView;
		_position = transform.position;
		frustum = GeometryUtility.CalculateFrustumPlanes(camera);
	}

	void LateUpdate() {
		if (skippingCutscene && !(CutsceneController.instance && CutsceneController.instance.cutsceneIsActive)) skippingCutscene = false;
		if (_target) targetVector = _target.position + _offset;

		bool hasFocus = inCutscene || followPlayer && Player.instance;
		float t = !setup || transitionMode == CameraTransitionType.Instant || skippingCutscene ? 1f : Time.deltaTime * followSpeed * _speedMod;
		_reached = true;
		if (hasFocus) {
			Vector3 focus = inCutscene ? targetVector : Player.instance.transform.position;
			if (finalBossBehavior) {
				Quaternion look = Quaternion.LookRotation(focus - _position);
				transform.rotation = Quaternion.Slerp(transform.rotation, look, t);
				_reached = Quaternion.Angle(transform.rotation, look) < 0.5f;
			} else {
				Vector3 goal = focus - transform.forward * distance;
				_position = Vector3.Lerp(_position, goal, t);
				_reached = (goal - _position).sqrMagnitude < 0.01f;
			}
			setup = true;
		} else {
			_position = transform.position - _shake;
		}
		float fov = Mathf.Lerp(_baseFov, zoomFieldOfView, _zoom);
		if (camera.fieldOfView != fov) {
			camera.fieldOfView = Mathf.Abs(camera.fieldOfView - fov) < 0.05f ? fov : Mathf.Lerp(camera.fieldOfView, fov, t);
			updateDrawOnTop = true;
			_reached &= camera.fieldOfView == fov;
		}

		_shake = Vector3.zero;
		if (_shakeTime > 0f) {
			_shakeTime -= Time.deltaTime;
			if (_shakeTime > 0f) _shake = Random.insideUnitSphere * _shakeAmount;
		}
		transform.position = _position + _shake;
		frustum = GeometryUtility.CalculateFrustumPlanes(camera);

		if (executingCutsceneAction && _reached && _shakeTime <= 0f) executingCutsceneAction = false;
	}

	public void StartCinematic(Vector3 position, float zoom, bool letterbox = true, bool preventDamage = true, bool preventDrawing = true) {
		Begin(null, position, zoom, letterbox, preventDamage, preventDrawing, true);
	}

	public void StartCinematic(Transform target, float zoom, bool letterbox) {
		Begin(target, Vector3.zero, zoom, letterbox, true, true, true);
	}

	public void StartCinematic(Transform target, Vector3 offset, float zoom, bool letterbox, bool preventDamage, bool preventDrawing) {
		Begin(target, offset, zoom, letterbox, preventDamage, preventDrawing, true);
	}

	void Begin(Transform target, Vector3 point, float zoom, bool letterbox, bool damage, bool drawing, bool stopPlayer) {
		_cinematic++;
		inCutscene = true;
		preventDamage = damage;
		preventDrawing = drawing;
		Aim(target, point, zoom);
		if (Letterbox.instance) {
			if (letterbox) Letterbox.instance.Show();
			else Letterbox.instance.Hide();
		}
		if (stopPlayer && Player.instance && Player.instance.allowMovement) Player.instance.DisableMovement();
	}

	void Aim(Transform target, Vector3 point, float zoom) {
		_target = target;
		_offset = target ? point : Vector3.zero;
		targetVector = target ? target.position + point : point;
		_zoom = zoom;
		_reached = false;
	}

	public void UpdateCinematic(Vector3 position, float zoom) {
		Aim(null, position, zoom);
	}

	public void UpdateCinematic(Transform target, Vector3 offset, float zoom) {
		Aim(target, offset, zoom);
	}

	public void EndCinematic(bool enableMovement = true) {
		if (!inCutscene) return;
		inCutscene = preventDamage = preventDrawing = false;
		_target = null;
		_zoom = 0f;
		_reached = false;
		if (Letterbox.instance) Letterbox.instance.Hide();
		if (enableMovement && Player.instance) Player.instance.EnableMovement();
	}

	public IEnumerator EndCinematic(float delay) {
		return EndCinematicDelay(true, delay);
	}

	public IEnumerator EndCinematicDelay(bool enableMovement, float delay) {
		yield return new WaitForSeconds(delay);
		EndCinematic(enableMovement);
	}

	public void EndWhenTargetReached(float delay) {
		StartCoroutine(EndWhenReached(_cinematic, delay));
	}

	IEnumerator EndWhenReached(int cinematic, float delay) {
		do yield return null; while (!_reached && cinematic == _cinematic);
		yield return new WaitForSeconds(delay);
		if (cinematic == _cinematic) EndCinematic(true);
	}

	public void FadeCinematic(bool toBlack = true) {
		if (!Letterbox.instance) return;
		if (toBlack) Letterbox.instance.FadeToBlack();
		else Letterbox.instance.FadeFromBlack();
	}

	public void SetZoom(float zoom) {
		_zoom = zoom;
	}

	public void SetSpeedMod(float speedMod) {
		_speedMod = speedMod;
	}

	public void SetBackgroundColor(Color color) {
		camera.backgroundColor = color;
	}

	public void Shake(float amount, float duration) {
		_shakeAmount = amount;
		_shakeTime = duration;
	}

	public void ResetShakePos() {
		_position = transform.position - _shake;
	}

	public void SkipCutscene() {
		skippingCutscene = true;
	}

	public void ExecuteInstruction(CutsceneInstruction instruction) {
		CameraInstructionInfo info = instruction.cameraInfo;
		executingCutsceneAction = true;
		transitionMode = info.transition;
		_speedMod = info.cameraSpeed;
		Transform target = info.targetType == CinematicTarget.Transform ? info.targetTransform
			: info.targetType == CinematicTarget.Player && Player.instance ? Player.instance.transform : null;
		Vector3 point = target ? info.offset : info.targetPosition + info.offset;
		switch (info.state) {
			case CameraCutsceneAction.StartCinematic:
				Begin(target, point, info.zoom, info.letterbox, info.preventDamage, info.preventDrawing, !info.enableMovement);
				break;
			case CameraCutsceneAction.UpdateCinematic:
				Aim(target, point, info.zoom);
				break;
			case CameraCutsceneAction.EndCinematic:
				EndCinematic(info.enableMovement);
				break;
			case CameraCutsceneAction.Shake:
				Shake(info.shakeAmount, info.shakeDuration);
				break;
		}
	}

	void OnDestroy() {
		if (instance == this) instance = null;
	}
}
