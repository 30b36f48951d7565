/*
 * Controls a seesaw that tilts toward the player's side. When a fat bird lands on it, the seesaw
 * tilts fully and throws a player standing on the opposite end along an arc to launchTarget. Each
 * frame, Update advances any launch, checks whether the player is on the board, picks a target Z
 * angle and speed, and rotates toward it. Collisions set the bird and weight flags.
 */
using UnityEngine;

public class Seesaw : MonoBehaviour {

	public Collider collider;

	public bool _weightPresent = false;
	public bool _birdPresent = false;

	public Transform launchTarget;
	public Transform birdTarget;

	public AudioClip soundSlam;
	public AudioClip soundSqueak;
	public AudioClip soundWhoosh;
	public AudioClip soundFatBird;

	Vector3 _baseRotation;

	float _launchTime = 1.75f;
	float _launchHeight = 15;
	bool _launch;
	float _launchCounter;

	bool _playerPresent;
	bool _playerRight;

	float _rotateSpeed;

	Vector3 _lauchStart;

	AudioSource _audioSource;

	bool _tilting;

	// Use this for initialization
	void Start () {
		collider = GetComponent<Collider>();
		_audioSource = GetComponent<AudioSource> ();

		_baseRotation = transform.localRotation.eulerAngles;

		// Requires Messenger.instance to be set by its Awake beforehand; OnDestroy removes the
		// subscription.
		Messenger.instance.Subscribe ("fatBird", OnFatBirdMessage);
	}

	// Update is called once per frame
	void Update () {

		//-------------------------
		// Check launching animation
		if (_launch) {
			_launchCounter += Time.deltaTime;

			// Progress from 0 to 1: at 0.875 s of the 1.75 s launch, t is 0.5 and the sine adds
			// the full 15 units of height; at t = 1 the added height is back to zero.
			var t = _launchCounter / _launchTime;

			var pos = Vector3.Lerp (_lauchStart, launchTarget.position, t);
			pos.y += _launchHeight * Mathf.Sin (t * Mathf.PI);

			Player.instance.transform.position = pos;

			if (_launchCounter >= _launchTime) {
				_launch = false;
				Player.instance.SetIsKinematic (false);
				Player.instance.EnableMovement ();
			}
		}

		//-------------------------
		// Check player position
		var playerToSeesaw = Player.instance.transform.position - transform.position;

		// Player position relative to the pivot in the parent's space. A negative x holds the
		// seesaw at its base angle, and it is the only side a bird launch fires from.
		var playerPos = transform.parent.InverseTransformPoint (Player.instance.transform.position);
		var playerToPivot = playerPos - transform.localPosition;

		//Skip Y checks

		//collider check
		if (playerToSeesaw.x > -(collider.bounds.extents.x)) {
			if (playerToSeesaw.x < (collider.bounds.extents.x)) {
				if (playerToSeesaw.z > -(collider.bounds.extents.z)) {
					if (playerToSeesaw.z < (collider.bounds.extents.z)) {

						// Within the collider's horizontal extents, the player counts as present
						// only if a downward ray from them hits this collider within 100 units.
						Ray ray = new Ray (Player.instance.transform.position, Vector3.down);
						RaycastHit hit;
						var raycast = collider.Raycast (ray, out hit, 100.0f);
						if (raycast) {
							_playerPresent = true;
						} 
						else {
							_playerPresent = false;
						}
					}
					else {
						_playerPresent = false;
					}
				}
				else {
					_playerPresent = false;
				}
			}
			else {
				_playerPresent = false;
			}
		}
		else {
			_playerPresent = false;
		}

		//---------------------------------------
		// Seesaw rotation logic

		//default
		float rotateToZ = _baseRotation.z;

		//if weight is present
		if(_birdPresent || _weightPresent) {
			rotateToZ = -_baseRotation.z;
			_rotateSpeed = 180.0f;

			// Launches only when the bird is on the seesaw, the player is on the negative-x side
			// and no launch is running; the player stays kinematic and frozen until the arc ends.
			if (_birdPresent && _playerPresent && playerToPivot.x < 0 && !_launch) {
				_launch = true;
				_launchCounter = 0;
				_lauchStart = Player.instance.transform.position;
				Player.instance.SetIsKinematic (true);
				Player.instance.DisableMovement ();

				_audioSource.PlayOneShot (soundWhoosh, 1);
			}
		}
		else if(_playerPresent) {

			// The tilt speed below grows with distance from the centre: with a base Z of 20 and
			// the player halfway to the edge, it is 20 × 5 × 0.5 = 50 degrees per second.
			if (playerToPivot.x < 0) {
				rotateToZ = _baseRotation.z;

				if (_playerRight) {
					_playerRight = false;
					_audioSource.PlayOneShot (soundSqueak, 1);
				}
			}
			else {
				rotateToZ = -_baseRotation.z;

				if (!_playerRight) {
					_playerRight = true;
					_audioSource.PlayOneShot (soundSqueak, 1);
				}
			}

			//rotation speed
			_rotateSpeed = _baseRotation.z * 5 * (Mathf.Abs(playerToSeesaw.x) / collider.bounds.extents.x);
		}
		//Rotate back
		else {
			// With nothing on it, the seesaw returns to its base angle at base Z degrees per
			// second.
			_rotateSpeed = _baseRotation.z;
		}

		//Rotate to target state
		if (transform.localRotation.eulerAngles.z != rotateToZ) {
			// A squeak marks the start of a tilt, and a slam marks reaching the target angle.
			if (!_tilting) {
				_tilting = true;
				_audioSource.PlayOneShot (soundSqueak, 1);
			}

			transform.localRotation = Quaternion.RotateTowards (
				transform.localRotation,
				Quaternion.Euler(_baseRotation.x, _baseRotation.y, rotateToZ),
				_rotateSpeed * Time.deltaTime
			);
		} 
		else {
			if (_tilting) {
				_tilting = false;
				_audioSource.PlayOneShot (soundSlam, 1);
			}
		}
	}

	void OnDestroy() {
		if (Messenger.instance) {
			Messenger.instance.Unsubscribe ("fatBird", OnFatBirdMessage);
		}
	}

	void OnFatBirdMessage(Message message) {
		if (message.message == "start") {
			FatBird fatBird = message.sender as FatBird;

			if (fatBird) {
				fatBird.target = birdTarget;
			}
		}
	}

	void OnCollisionEnter(Collision collision) {

		if (collision.collider.tag == "FatBird") {

			if (!_birdPresent) {
				_birdPresent = true;
				_audioSource.PlayOneShot (soundFatBird, 1);
			}

			_weightPresent = true;
		}
		else if (collision.collider.tag == "Lantern") {
			//lantern handles landing position itself
			CollideWithLantern();
		}
	}

	void OnCollisionExit(Collision collision) {

		if (collision.collider.tag == "FatBird") {
			_birdPresent = false;
			// Leaving also clears the weight flag, including one set by a lantern.
			_weightPresent = false;
		}
	}

	//for timeline props collider control
	public void CollideWithLantern() {
		_weightPresent = true;
	}
}
