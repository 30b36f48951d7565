/*
 * Runs a scripted fish that swims around a pond, is later drained through set points, leaps into a
 * fisherman's hand and is thrown out again. Update is a small state machine driven by flags: a
 * timed lerp handles every move, and idle wandering, the drain path, the jump and the throw each
 * choose a start, target and duration for it. A "drainpond" message on the "level4" channel starts
 * the drain, and public methods such as StartJump and StartThrow start the later stages. Those
 * flags only ever go from false to true, so each stage runs once.
 */
using UnityEngine;

public class PondFish : CarriedObject
{
	public float swimTime = 2;
	public float drainTime = 2;
	public float idleTime = 4;
	public Transform[] swimPoints;
	public Transform[] drainPoints;
	public GameObject sprites;
	public AnchoredLineRenderer fishingLine;
	public Transform mouth;
	/// <summary>
	/// Receives the fish when the jump ends, through EquipTo; StartThrow unequips it again.
	/// </summary>
	public NPC fisherman;
	public Transform fishermanHand;
	public GameObject trail;
	public CutsceneTrigger fishermanCutsceneTrigger;
    public Animator spritesAnim;
    public Animator actorAnim;

    public AudioClip fishPlop;
    public AudioClip fishSplash;
    public AudioClip fishThrow;
    public AudioClip[] fishSwim;

    private float _moveTime;
	private float _moveTimer;
	private bool _moving;
	private Vector3 _startPos;
	private Vector3 _targetPos;

	/// <summary>
	/// Vertical offset added while over ice, kept between about -2 and 0, so the fish sinks under
	/// ice and rises back out of it.
	/// </summary>
	private float _iceYMod;
	/// <summary>
	/// Starting height; every swim target is flattened to this y.
	/// </summary>
	private float _originalY;

	private bool _drainStarted;
	private bool _drainFinished;
	/// <summary>
	/// Index of the drain point currently being swum to; Drain starts at 0 and Update moves it
	/// forward after each arrival.
	/// </summary>
	private int _drainIndex;
	private float _idleTimer;

	private bool _jumpStarted;

	private bool _throwStarted;
	private bool _throwFinished;

    private AudioSource _audioSource;


    protected override void Start ()
	{
		if(!actorAnim)
		{
			Debug.Log("actorAnim needs to be applied in the inspector!");
		}
		if(!spritesAnim)
		{
			Debug.Log("spritesAnim needs to be applied in the inspector!");
		}
        _audioSource = GetComponent<AudioSource>();
		// Unsubscribed in OnDestroy so the messenger doesn't keep calling a destroyed fish.
		Messenger.instance.Subscribe("level4", OnMessage);
		hand = Hand.Left;
		// Read before any movement, so it holds the height of the resting placement.
		_originalY = transform.position.y;
	}

	protected override void Update ()
	{
		if(_moving)
		{
			// r runs from 0 to 1 across the move; the lerp below resets the position every frame,
			// so any offsets added after it don't build up.
			float r = _moveTimer / _moveTime;
			transform.position = Vector3.Lerp(_startPos, _targetPos, r);
			if(_jumpStarted && !_throwStarted)
			{
				// Arc height: sin(r·π)·4 is 0 at both ends and peaks at 4 units when r = 0.5,
				// while the fish turns one full circle about z.
				float s = Mathf.Sin(r * Mathf.PI);
				transform.position += Vector3.up * s * 4;
				float angle = 360 * r;
				transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, 0, angle);
				// The line is hidden once the fish passes the top of its arc.
				if(r > 0.5f && fishingLine.gameObject.activeInHierarchy)
				{
					fishingLine.gameObject.SetActive(false);
				}
			}
			else
			{
				// Probes 2.5 units ahead in the direction of travel, so the fish starts to sink
				// before it reaches the ice.
				Vector3 heading = transform.position + (_targetPos - _startPos).normalized * 2.5f;
				bool isIce = Liquids.instance.IsIce(heading, 0.3f);
				if(isIce)
				{
                    
					trail.SetActive(false);
					if(_iceYMod > -2)
					{
						// Sinks at 8 units/s and stops once past -2, so full depth takes about a
						// quarter second.
						_iceYMod -= Time.deltaTime * 8;
					}
					transform.position += new Vector3(0, _iceYMod, 0);
				}
				else if(_iceYMod < 0)
				{
					_iceYMod += Time.deltaTime * 8;
					transform.position += new Vector3(0, _iceYMod, 0);
					// The trail comes back only after the offset has climbed back above 0.
					if(_iceYMod > 0)
					{
						trail.SetActive(true);
					}
				}
			}
			_moveTimer += Time.deltaTime;
			if(_moveTimer >= _moveTime)
			{
				// End of a move: a jump hands the fish to the fisherman's left hand with rotations
				// reset, and a throw is marked finished.
				_moving = false;
				if(_jumpStarted && !_throwStarted)
				{
					fisherman.activeHand = Hand.Left;
					sprites.transform.localRotation = Quaternion.identity;
					transform.rotation = Quaternion.identity;
					EquipTo(fisherman);
				}
				else if(_throwStarted && !_throwFinished)
				{
					_throwFinished = true;
				}
			}

			spritesAnim.SetBool("Moving", _moving);
		}
		else if(!_drainStarted)
		{
			_idleTimer += Time.deltaTime;
			if(_idleTimer >= idleTime)
			{
				_idleTimer = 0;
				// Rerolls until the chosen point is at least 2 units away, so every idle swim
				// moves visibly.
				Vector3 point = swimPoints[Random.Range(0, swimPoints.Length)].position;
				while(Vector3.Distance(point, transform.position) < 2f)
				{
					point = swimPoints[Random.Range(0, swimPoints.Length)].position;
				}
				SwimToPoint(point, swimTime);
			}
		}
		else if(!_drainFinished)
		{
			// Runs on the first idle frame after each drain swim; index 0 was used by Drain, so
			// this goes on from point 1 with drainTime.
			_drainIndex ++;
			if(_drainIndex < drainPoints.Length)
			{
				SwimToPoint(drainPoints[_drainIndex].position, drainTime);
			}
			else
			{
				_drainFinished = true;
				// After the last drain point the fisherman's cutscene trigger is enabled.
				fishermanCutsceneTrigger.gameObject.SetActive(true);
			}
		}

		if(_throwStarted)
		{
			// After a throw the sprites climb back up to local y = 0 at 1.5 units/s and are
			// clamped there.
			if(sprites.transform.localPosition.y < 0)
			{
				sprites.transform.localPosition += new Vector3(0, Time.deltaTime * 1.5f, 0);
				if(sprites.transform.localPosition.y > 0)
				{
					sprites.transform.localPosition = Vector3.zero;
				}
			}
		}
	}

	private void SwimToPoint(Vector3 p, float time)
	{
		_moveTimer = 0;
		_moveTime = time;
		_targetPos = new Vector3(p.x, _originalY, p.z);
		_startPos = transform.position;
		_moving = true;

        // Random.Range with ints excludes the upper bound, so only the first two swim clips are
        // played.
        _audioSource.PlayOneShot(fishSwim[Random.Range(0, 2)]);

		// A positive x scale means the sprites face left; for example, a scale of 2 with a target
		// to the right flips it to -2.
		bool left = sprites.transform.localScale.x > 0;
		bool targetLeft = _targetPos.x < _startPos.x;
		if(left != targetLeft)
		{
			sprites.transform.localScale = new Vector3(-1 * sprites.transform.localScale.x, sprites.transform.localScale.y, sprites.transform.localScale.z);
		}
	}

	private void OnMessage(Message m)
	{
		if(m.message == "drainpond")
		{
			Drain();
		}
	}

	private void Drain()
	{
		_drainStarted = true;
		// The first drain leg uses swimTime; Update uses drainTime for the legs after it.
		SwimToPoint(drainPoints[0].position, swimTime);
	}

	private void OnDestroy()
	{
		if(Messenger.instance)
		{
			Messenger.instance.Unsubscribe("level4", OnMessage);
		}
	}

	public void EnableAnimator()
	{
		actorAnim.enabled = true;
	}

	public void AttachToLine()
	{
		fishingLine.target = mouth;
	}

	public void StartJump()
	{
		// The hand is read when the jump starts, so the target is where the hand is at this
		// moment.
		fishermanHand = fisherman.stickman.leftHandWorld.transform;
		actorAnim.enabled = false;
		_jumpStarted = true;
		_moving = true;
		_startPos = transform.position;
		// Aims 1 unit above and 3 units toward the camera side of the hand; the arc in Update adds
		// the leap height.
		_targetPos = fishermanHand.position + new Vector3(0, 1, -3);
		_moveTime = 0.75f;
		_moveTimer = 0;
		trail.SetActive(false);
		sprites.SetActive(true);
		spritesAnim.SetTrigger ("Carry");

        _audioSource.PlayOneShot(fishPlop, 1f);
    }

	public void StartThrow()
	{
		spritesAnim.SetTrigger("Throw");
		fisherman.Unequip(false);

		_throwStarted = true;
		_moving = true;
		_startPos = transform.position;
		// Lands 5 units right of and 5 units nearer than the current spot, at a fixed height of
		// -0.52.
		_targetPos = new Vector3(transform.position.x + 5f, -0.52f, transform.position.z - 5);
		_moveTime = 0.75f;
		_moveTimer = 0;
		// Unparented so the throw moves in world space.
		transform.parent = null;

        _audioSource.PlayOneShot(fishThrow, 1f);
    }

	public void MoveSpritesForward()
	{
		// Forward and backward set fixed sprite offsets and scales (1.75 in front, 2 behind).
		sprites.transform.localPosition = new Vector3(0, -1.7f, -8);
		sprites.transform.localScale = Vector3.one * 1.75f;
	}

	public void MoveSpritesBackward()
	{
		sprites.transform.localPosition = new Vector3(0, -2f, 0);
		sprites.transform.localScale = Vector3.one * 2;
	}

    public void PlaySoundSwim()
    {
        _audioSource.PlayOneShot(fishSwim[Random.Range(0, 2)], 1f);
    }

    public void PlaySoundSplash()
    {
        _audioSource.PlayOneShot(fishSplash, 1f);
    }
}
