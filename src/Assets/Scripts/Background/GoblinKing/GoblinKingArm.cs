/*
 * Drives one arm of a scripted boss: a hit lifts the hand in an arc from where it is and slams it
 * down at the target's x and z, at the hand's rest height. After a closed-fist landing the hand
 * waits and glides home. After an open-hand landing it pauses, drags sideways, sticks for a while
 * and then resets. Update runs a state machine on currentState, with _moveProgress as the 0 to 1
 * fraction of the current leg and _idleTimer counting waits. Hit and Reset are the entry points
 * and set the points the legs lerp between. The parent controller's Animator is adjusted here on
 * landing and when the hand sticks.
 */
using UnityEngine;
using System.Collections;

public enum GoblinKingArmState
{
    MovingUp,
    MovingDown,
    IdleShort,
    IdleLong,
    Clawing,
    Stuck,
    Resetting,
    None
}

public class GoblinKingArm : MonoBehaviour
{
    public GoblinKingArmState currentState;

    public bool hitTrigger;
    public Vector3 hitPosition;
    public Transform hitTargetTest;

    public GameObject hand;
    public LockPosition handLock;
    public bool handIsOpen;
    public bool setHandOpen;
    public GameObject closedHandSprite;
    public GameObject openHandSprite;
    public GameObject clawParticles;

    /// <summary>
    /// True from Hit until the return glide finishes; the state machine in Update only runs while
    /// it is set.
    /// </summary>
    public bool hitting;

    /// <summary>
    /// Leg speed in progress per second: at 3.2 each up or down leg lasts about 0.31 s, and
    /// SetSpeed scales it.
    /// </summary>
    private float _moveSpeed = 3.2f;
    private float _clawSpeed = 1f;
    private Vector3 _defaultPoint;
    private Vector3 _startPoint;
    private Vector3 _midPoint;
    private Vector3 _endPoint;
    private Vector3 _clawPoint;
    private float _idleTime = 1f;
    private float _stuckTime = 3f;
    private float _resetSpeed = 1f;
    private float _hitHeight = 10f;
    private float _clawDist = 10f;

    private float _moveProgress;
    private float _idleTimer;
    /// <summary>
    /// Multiplier on the return glide: 1 after a normal pound, so the glide takes 1 s, and 3 after
    /// Reset, so about 0.33 s; set back to 1 when the glide ends.
    /// </summary>
    private float _resetMod = 1f;

    private bool _isLeft;

    private bool _isPoundWhoosh;

    private GoblinKingArmController _controller;
    private AudioSource _audioSource;
    public AudioClip clawStuck;
    public AudioClip clawSlide;
    public AudioClip clawUnstuck;
    public AudioClip poundWhoosh;
    public AudioClip poundEcho;
    private float _volume = 0.75f;

    void Start()
    {
        _defaultPoint = hand.transform.position;
        // The side is fixed once from the hand's starting x relative to the parent and decides
        // which way the claw drags.
        _isLeft = hand.transform.position.x < transform.parent.position.x;
        handLock = hand.GetComponent<LockPosition>();
        _controller = GetComponentInParent<GoblinKingArmController>();
        _audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        // Testing hook for the inspector: ticking hitTrigger fires one hit at hitTargetTest with
        // the chosen grip.
        if (hitTrigger)
        {
            hitTrigger = false;
            Hit(hitTargetTest.position, setHandOpen);
        }

        // Zero is MovingUp, which is also the field's default before any hit; outside a hit this
        // eases the hand 10% of the remaining distance per frame toward its rest point, and during
        // a MovingUp leg the switch below overwrites the position in the same frame.
        if (currentState == 0 && hand.transform.position != _defaultPoint)
        {
            hand.transform.position = Vector3.Lerp(hand.transform.position, _defaultPoint, 0.1f);
        }

        if (hitting)
        {
            switch (currentState)
            {
                case GoblinKingArmState.MovingUp:
                    // Progress reaches 1 after about 0.31 s, and the hand is then snapped to the
                    // apex so the down leg starts from an exact point.
                    _moveProgress += Time.deltaTime * _moveSpeed;
                    if (_moveProgress >= 1f)
                    {
                        currentState = GoblinKingArmState.MovingDown;
                        _moveProgress = 0f;
                        hand.transform.position = _midPoint;
                    }
                    else
                    {
                        hand.transform.position = Vector3.Lerp(_startPoint, _midPoint, UpStep(_moveProgress));
                    }
                    break;
                case GoblinKingArmState.MovingDown:
                    _moveProgress += Time.deltaTime * _moveSpeed;
                    // The flag makes the whoosh play once per descent; both landing branches clear
                    // it for the next hit.
                    if (!_isPoundWhoosh)
                    {
                        _isPoundWhoosh = true;
                        _audioSource.PlayOneShot(poundWhoosh, _volume);
                    }
                    if (_moveProgress >= 1f)
                    {
                        // An open hand lands into the short pause that leads to the claw drag; a
                        // closed fist waits the full idle time and then returns.
                        if (handIsOpen)
                        {
                            currentState = GoblinKingArmState.IdleShort;
                            _controller.anim.speed = 1f;
                            _audioSource.PlayOneShot(clawStuck, _volume);
                            _isPoundWhoosh = false;
                        }
                        else
                        {
                            currentState = GoblinKingArmState.IdleLong;
                            _audioSource.PlayOneShot(poundEcho, _volume);
                            _isPoundWhoosh = false;
                        }
                        _moveProgress = 0f;
                        hand.transform.position = _endPoint;
                        MainCamera.instance.Shake(1f, 1f);
                    }
                    else
                    {
                        hand.transform.position = Vector3.Lerp(_midPoint, _endPoint, DownStep(_moveProgress));
                    }
                    break;
                case GoblinKingArmState.IdleLong:
                    _idleTimer += Time.deltaTime;
                    if (_idleTimer >= _idleTime)
                    {
                        // An open hand is closed before the glide home, which runs from _endPoint,
                        // the landing point.
                        currentState = GoblinKingArmState.Resetting;
                        _moveProgress = 0f;
                        _idleTimer = 0f;
                        if (handIsOpen)
                        {
                            SetHandOpen(false);
                        }
                    }
                    break;
                case GoblinKingArmState.Resetting:
                    // SmoothStep eases both ends of the glide. On arrival the arm goes to None and
                    // stops hitting, so only a new Hit starts the machine again.
                    _moveProgress += Time.deltaTime * _resetSpeed * _resetMod;
                    if (_moveProgress >= 1f)
                    {
                        currentState = GoblinKingArmState.None;
                        hitting = false;
                        _moveProgress = 0f;
                        hand.transform.position = _defaultPoint;
                        _resetMod = 1f;
                    }
                    else
                    {
                        hand.transform.position = Vector3.Lerp(_endPoint, _defaultPoint, Mathf.SmoothStep(0f, 1f, _moveProgress));
                    }
                    break;
                case GoblinKingArmState.IdleShort:
                    _idleTimer += Time.deltaTime;
                    if (_idleTimer >= _idleTime/2f)
                    {
                        currentState = GoblinKingArmState.Clawing;
                        _moveProgress = 0f;
                        _idleTimer = 0f;
                        _audioSource.PlayOneShot(clawSlide, 0.9f);
                    }
                    break;
                case GoblinKingArmState.Clawing:
                    // A linear drag at 1 progress per second, so the claw takes 1 s to cover
                    // _clawDist.
                    _moveProgress += Time.deltaTime * _clawSpeed;
                    if (_moveProgress >= 1f)
                    {
                        currentState = GoblinKingArmState.Stuck;
                        _moveProgress = 0f;
                        hand.transform.position = _clawPoint;
                        MainCamera.instance.Shake(0.5f, 0.5f);
                        // The hand lock and the stuck animation are set once, on arrival; Reset
                        // releases the lock.
                        handLock.locked = true;
                        _controller.anim.SetTrigger("StuckRight");
                    }
                    else
                    {
                        hand.transform.position = Vector3.Lerp(_endPoint, _clawPoint, _moveProgress);
                    }
                    break;
                case GoblinKingArmState.Stuck:
                    _idleTimer += Time.deltaTime;
                    // _idleTimer was zeroed when clawing began and does not advance during the
                    // drag, so this measures 3 s from the moment the hand got stuck.
                    if (_idleTimer >= _stuckTime)
                    {
                        Reset();
                        _audioSource.PlayOneShot(clawUnstuck, _volume);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Interrupts a hit in progress: the current hand position becomes the start of a triple-speed
    /// glide home, the timers restart, the hand lock is released and an open hand closes after 0.25
    /// s. It does nothing while the arm is not hitting.
    /// </summary>
    public void Reset()
    {
        if (hitting)
        {
            _endPoint = hand.transform.position;
            _resetMod = 3f;
            currentState = GoblinKingArmState.Resetting;
            _moveProgress = 0f;
            _idleTimer = 0f;
            handLock.locked = false;
            if (handIsOpen)
            {
                StartCoroutine(SetHandOpenDelay(false, 0.25f));
            }
        }
    }

    /// <summary>
    /// Starts a new hit from wherever the hand is now and replaces any state in progress. Closing
    /// the hand first and then reopening it means an open-handed hit restarts the claw particles
    /// even if the hand was already open. Example with a rest height of 0: hand at (0,0,0) and
    /// target (8,3,0) give an end point of (8,0,0) and an apex of (4,10,0). A right arm then claws
    /// to (18,0,0) and a left arm to (-2,0,0).
    /// </summary>
    public void Hit(Vector3 position, bool openHanded = false)
    {
        setHandOpen = openHanded;
        if(handIsOpen == true)
        {
            SetHandOpen(false);
        }
        if (setHandOpen == true && handIsOpen == false)
        {
            SetHandOpen(true);
        }
        hitPosition = position;
        hitPosition.y = _defaultPoint.y;
        _startPoint = hand.transform.position;
        _endPoint = hitPosition;
        _midPoint = Vector3.Lerp(_startPoint, _endPoint, 0.5f) + new Vector3(0f, _hitHeight, 0f);
        if (!_isLeft)
        {
            _clawPoint = _endPoint + new Vector3(_clawDist, 0f, 0f);
        }
        else
        {
            _clawPoint = _endPoint - new Vector3(_clawDist, 0f, 0f);
        }
        hitting = true;
        currentState = GoblinKingArmState.MovingUp;
        _idleTimer = 0f;
        _moveProgress = 0f;
    }

    /// <summary>
    /// Quarter-circle ease-out that is steep at first and flat at the top: p=0.5 gives sqrt(0.75),
    /// about 0.87, so most of the rise is covered halfway through the leg.
    /// </summary>
    static float UpStep(float progress)
    {
        progress = Mathf.Clamp(progress, 0f, 1f);
        return Mathf.Sqrt(1f - Mathf.Pow(progress - 1f, 2f));
    }

    /// <summary>
    /// Mirror-image ease-in: p=0.5 gives 1 − 0.87, about 0.13, so the fall starts slow and speeds
    /// up into the impact.
    /// </summary>
    static float DownStep(float progress)
    {
        progress = Mathf.Clamp(progress, 0f, 1f);
        return -Mathf.Sqrt(1f - Mathf.Pow(progress, 2f)) + 1f;
    }

    private IEnumerator SetHandOpenDelay(bool open, float delay = 0.50f)
    {
        yield return new WaitForSeconds(delay);
        SetHandOpen(open);
    }

    /// <summary>
    /// When opening, the particle object is switched off and back on so it is freshly enabled on
    /// every open.
    /// </summary>
    void SetHandOpen(bool open)
    {
        closedHandSprite.SetActive(!open);
        openHandSprite.SetActive(open);
        if (open)
        {
            clawParticles.SetActive(false);
            clawParticles.SetActive(true);
        }
        handIsOpen = open;
    }

    /// <summary>
    /// Scales only the up and down legs: 2 gives 6.4 per second, about 0.16 s per leg. Claw and
    /// reset speeds stay unchanged.
    /// </summary>
    public void SetSpeed(float newSpeed = 1f)
    {
        _moveSpeed = newSpeed * 3.2f;
    }

}
