/*
 * Moves an animated platform through a one-way trip and carries the player on it. Update starts
 * each leg while Powered is set, and the direction depends on ReverseDirection. HasAscended and
 * HasDescended keep each leg from starting twice. The other public methods form the later steps of
 * a trip: they detach the player at either end, fade the camera, hand the player to
 * connectingElevator and open the collision wall. A final elevator adds a delayed slow ascent and
 * GoToEnding, which moves the player on or to fakeLocation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Elevator : MonoBehaviour
{
	public Animator anim;
	public GameObject platform;
	public PlayerTrigger playerTrigger;
	public GameObject collisionWall;
	public bool finalElevator;
	/// <summary>
	/// DisableCollisionWall methods set this true, and EnemyAscend on a final elevator sets it
	/// false.
	/// </summary>
	public bool idle = true;
	public Elevator connectingElevator;
	public bool HasAscended;
	public bool HasDescended;
	public bool Powered;
	public bool disabled;
	public bool ReverseDirection;
	public Cutscene cutsceneOnComplete;
	public GameObject[] EnableOnDescend;
	public GameObject[] EnableOnAscend;
	public GameObject[] DisableOnDescend;
	public GameObject[] DisableOnAscend;
	public GameObject[] DisableOnAscendFinish;
	public MusicQueue[] dequeueOnDescend;
	public GameObject newCarriedEnemy;
	public Vector3 fakeLocation;
	public List<EventDelegate> onEnding = new List<EventDelegate>();
	public bool playerAttached { get { return _playerAttached; } }
	public bool preserveCutscene;

	AudioSource _audioSource;
	public AudioClip startSound;
	public AudioClip endSound;
	public bool changeBackgroundColorOnFade;
	public Color newBackgroundColor;

	/// <summary>
	/// The player's parent at Start. It is restored on detach so the player stops following the
	/// platform.
	/// </summary>
	Transform _playerParent;
	bool _playerAttached;
	GameObject _carriedEnemy;
	/// <summary>
	/// Only FinalAscent sets this, and GoToEnding does nothing until it is true.
	/// </summary>
	bool _finalAscent;

	void Start()
	{
		_audioSource = GetComponentInChildren<AudioSource>();
		anim = GetComponent<Animator>();
		// Requires a child named Platform; without one, accessing gameObject on the null result
		// throws.
		platform = transform.Find("Platform").gameObject;
		_playerParent = Player.instance.transform.parent;
		playerTrigger = GetComponentInChildren<PlayerTrigger>();

		// A standalone elevator running in the normal direction starts at the top and already
		// powered. Update then waits for the player and descends.
		if (!connectingElevator && !ReverseDirection)
		{
			HasAscended = true;
			anim.SetTrigger("GoUp");
			Powered = true;
		}
	}

	void Update()
	{
		// ElevatorGearBox may overwrite Powered every frame from its power boxes.
		if (Powered)
		{
			if (!ReverseDirection)
			{
				if (!HasDescended)
				{
					// Normal direction: the first powered frame ascends empty with a camera shot
					// 45 units above the platform. A later frame with the player present descends
					// with the player attached.
					if (!HasAscended)
					{
						Ascend();
						MainCamera.instance.StartCinematic(platform.transform.position + new Vector3(0, 45, 0), 0.8f, true, true, true);
					}
					else if (playerTrigger.playerIsPresent)
					{
						Descend();
					}
				}
			}
			else
			{
				// Reverse direction: nothing moves until the player stands on the platform, and
				// then the player rides up.
				if (!HasAscended)
				{
					if (playerTrigger.playerIsPresent)
					{
						if (!finalElevator)
						{
							Ascend();
						}
						else
						{
							MainCamera.instance.StartCinematic(platform.transform.position + new Vector3(0, 7, 0), 0.7f, true);
							// This is set before the coroutine so the next frame does not start
							// FinalAscent again.
							HasAscended = true;
							StartCoroutine("FinalAscent");
							Player.instance.WalkToPoint(platform.transform.position + new Vector3(0, 0, -1));
						}
					}
				}
			}
		}
	}

	public void AttachPlayer()
	{
		// Parenting makes the player ride the animated platform. Gravity and the collider are
		// turned off so physics does not pull the player away from it.
		Player.instance.transform.parent = platform.transform;
		Player.instance.rigidbody.useGravity = false;
		Player.instance.collider.enabled = false;
		Player.instance.DisableMovement();
		if (connectingElevator && !finalElevator)
		{
			MainCamera.instance.StartCinematic(platform.transform.position, 0.8f, true);
		}

		if (_audioSource)
		{
			if (startSound)
				_audioSource.PlayOneShot(startSound);
			_audioSource.PlayScheduled(0.1f);
		}

		_playerAttached = true;
		Player.instance.WalkToPoint(platform.transform.position + new Vector3(0, 0, -1));
	}

	public void DetachPlayer()
	{
		// Physics and parenting are restored only on an unchained elevator that is not disabled. A
		// chained elevator leaves the player attached for NextElevator. _playerAttached is cleared
		// either way.
		if (!disabled && !connectingElevator)
		{
			Player.instance.rigidbody.useGravity = true;
			Player.instance.collider.enabled = true;
			// With preserveCutscene the camera stays cinematic and movement stays off after
			// detaching.
			if (!preserveCutscene)
			{
				MainCamera.instance.EndCinematic(true);
				Player.instance.EnableMovement();
			}
            Player.instance.transform.parent = _playerParent;
		}
		_playerAttached = false;
	}

	public void DetachPlayerAscending()
	{
		if (_audioSource)
		{
			_audioSource.Stop();
			if (endSound)
				_audioSource.PlayOneShot(endSound);
		}
		// At the top, an attached player is released only by a reverse elevator, whose trip ends
		// there. An empty final elevator instead destroys any carried enemy and sends the platform
		// back down.
		if (_playerAttached)
		{
			if (ReverseDirection)
			{
				DetachPlayer();
			}
		}
		else if (finalElevator)
		{
			if (_carriedEnemy)
			{
				Destroy(_carriedEnemy);		
			}
			anim.SetTrigger("Descend");
			if (_audioSource)
			{
				_audioSource.Play();
				if (startSound)
					_audioSource.PlayOneShot(startSound);
			}
		}
	
	}

	public void DetachPlayerDescending()
	{
		if (_audioSource)
		{
			_audioSource.Stop();
			if (endSound)
				_audioSource.PlayOneShot(endSound);
		}
		if (_playerAttached)
		{
			// Mirror of the ascending case: only a normal-direction elevator ends its trip at the
			// bottom.
			if (!ReverseDirection)
			{
				DetachPlayer();
			}
		}
	}

	public void FadeToBlack()
	{
		// Fade out happens only on a chained, non-final elevator; fade in happens only on an
		// unchained, non-final one.
		if (connectingElevator && !finalElevator)
		{
			MainCamera.instance.FadeCinematic();
		}
	}

	public void FadeFromBlack()
	{
		if (!connectingElevator && !finalElevator)
		{
			MainCamera.instance.FadeCinematic(false);
			if (changeBackgroundColorOnFade)
			{
				MainCamera.instance.SetBackgroundColor(newBackgroundColor);
			}
			MainCamera.instance.transitionMode = CameraTransitionType.Decelerating;
		}
	}

	public void NextElevator()
	{
		if (Powered && connectingElevator)
		{
			Player.instance.transform.parent = _playerParent;
			// Keeps the player's offset from the platform; a player 0.5 above this platform lands
			// 0.5 above the connecting one.
			Player.instance.transform.position = connectingElevator.platform.transform.position + (Player.instance.transform.position - platform.transform.position);
			MainCamera.instance.UpdateCinematic(connectingElevator.transform.position + new Vector3(0, 4, 0), 0.7f);
			MainCamera.instance.transitionMode = CameraTransitionType.Instant;
			// Descend on the connecting elevator re-attaches the player when that elevator is not
			// reversed.
			connectingElevator.Descend();
			disabled = true;
		}
	}

	public void DisableCollisionWallAscending()
	{
		// In the normal direction this also ends the cinematic that Update began for the empty
		// ascent.
		if (!ReverseDirection)
		{
			collisionWall.SetActive(false);
			MainCamera.instance.EndCinematic(true);
		}
		idle = true;
	}

	public void DisableCollisionWallDescending()
	{
		if (ReverseDirection && !finalElevator)
		{
			collisionWall.SetActive(false);
		}
		idle = true;
	}

	public void Ascend()
	{
		// Set before anything else so Update cannot call Ascend again on the next frame.
		HasAscended = true;
		if (ReverseDirection)
		{
			AttachPlayer();
		}
		anim.SetTrigger("Ascend");
		if (_audioSource)
		{
			_audioSource.Play();
			if (startSound)
				_audioSource.PlayOneShot(startSound);
		}

		foreach (GameObject go in EnableOnAscend)
		{
			go.SetActive(true);
		}

		foreach (GameObject go in DisableOnAscend)
		{
			go.SetActive(false);
		}
	}

	public void Descend()
	{
		HasDescended = true;
		if (!ReverseDirection)
		{
			AttachPlayer();
		}
		
		foreach (GameObject go in EnableOnDescend)
		{
			go.SetActive(true);
		}
		
		foreach (GameObject go in DisableOnDescend)
		{
			go.SetActive(false);
		}
		foreach (MusicQueue queue in dequeueOnDescend)
		{
			MusicController.instance.DequeueMusic(queue);
		}
		anim.SetTrigger("Descend");
		if (_audioSource)
		{
			_audioSource.Play();
			if (startSound)
				_audioSource.PlayOneShot(startSound);
		}
	}

	public void EnemyAscend(GameObject enemy = null)
	{
		// With no argument, newCarriedEnemy is used once and cleared, so a second call without an
		// argument carries nothing. Only a final elevator actually moves here.
		if (enemy == null)
		{
			_carriedEnemy = newCarriedEnemy;
			newCarriedEnemy = null;
		}
		else
		{
			_carriedEnemy = enemy;
		}
		if (_carriedEnemy)
		{
			_carriedEnemy.transform.parent = platform.transform;   
		}
		if (finalElevator)
		{
			anim.SetTrigger("Ascend");
			if (_audioSource)
			{
				_audioSource.Play();
				if (startSound)
					_audioSource.PlayOneShot(startSound);
			}
			idle = false;
		}
	}

	public IEnumerator FinalAscent()
	{
		// Ascend starts half a second after the player steps on. At animator speed 0.75, a
		// 4-second clip then takes about 5.3 seconds.
		yield return new WaitForSeconds(0.5f);
		Ascend();
		anim.speed = 0.75f;
		_finalAscent = true;
	}

	public void FadeToBlackFinal()
	{
		PuzzleControllerLevel3Bottom puzzleController = FindObjectOfType<PuzzleControllerLevel3Bottom>();
		// The fade happens only when the scene has no PuzzleControllerLevel3Bottom or its boss has
		// fled.
		if (finalElevator && (!puzzleController || puzzleController.bossFled))
		{
			MainCamera.instance.FadeCinematic(true);
		}
		if (changeBackgroundColorOnFade)
		{
			MainCamera.instance.SetBackgroundColor(newBackgroundColor);
		}
	}

	public void GoToEnding()
	{
		if (finalElevator && _finalAscent)
		{
			Player.instance.transform.parent = _playerParent;
			if (connectingElevator)
			{
				// Only the vertical offset is kept; x and z snap to the connecting platform.
				Player.instance.transform.position = connectingElevator.platform.transform.position + new Vector3(0, Player.instance.transform.position.y - platform.transform.position.y, 0);
				MainCamera.instance.EndCinematic(true);
				MainCamera.instance.StartCinematic(Player.instance.transform.position, 0.85f, false, true);
				MainCamera.instance.transitionMode = CameraTransitionType.Instant;
				disabled = true;
				MainCamera.instance.FadeCinematic(false);
				if (changeBackgroundColorOnFade)
				{
					MainCamera.instance.SetBackgroundColor(newBackgroundColor);
				}
				// These lines require a PipeInside and a UIRoot in the scene.
				FindObjectOfType<PipeInside>().disabled = false;
				FindObjectOfType<UIRoot>().gameObject.SetActive(false);
				Player.instance.capsuleCollider.enabled = true;
			}
			else
			{
				Player.instance.transform.position = fakeLocation;
				MainCamera.instance.EndCinematic(true);
				MainCamera.instance.StartCinematic(Player.instance.transform.position, 0.85f, false, true);
				MainCamera.instance.transitionMode = CameraTransitionType.Instant;
				MainCamera.instance.FadeCinematic(false);
				if (changeBackgroundColorOnFade)
				{
					MainCamera.instance.SetBackgroundColor(newBackgroundColor);
				}
				Player.instance.capsuleCollider.enabled = true;
				Player.instance.rigidbody.useGravity = true;
				StartCoroutine(MainCamera.instance.EndCinematicDelay(true, 0.1f));
				// Returns this elevator to its bottom idle state so the trip can run again.
				Reset();
			}

			foreach (GameObject go in DisableOnAscendFinish)
			{
				go.SetActive(false);
			}

			if (onEnding != null)
			{
				EventDelegate.Execute(onEnding);
			}
		}
	}

	public void Reset()
	{
		HasAscended = false;
		HasDescended = false;
		disabled = false;
		// Disabling and re-enabling the Animator restarts it before Play forces the idle-down
		// state.
		anim.enabled = false;
		anim.enabled = true;
		// Clears presence so a stale flag cannot start the next leg.
		playerTrigger.playerIsPresent = false;
		anim.Play("Elevator_Idle_Down");
	}
}
