/*
 * A hatched dragon driven by an action code: 0 flies to flyPoint, 1 flies to a stickman and picks
 * it up, 2 attacks the goblin king. Cutscene code steers it through SetFlyPoint and
 * TargetStickmanToCarry and can ask to be told when the flight or the pickup completes.
 * FinishCutsceneAction then reports once and clears both requests. Attackers add themselves to the
 * goblin king's count once in position, and after six have arrived any dragon still set to attack
 * switches to plain flying.
 */
using UnityEngine;

public class Dragon : Hatchable
{
    #region Properties and Fields
    public GoblinKing goblinKing;
    public Transform attackTarget;
    public Transform pickUpPoint;
    public Stickman stickmanToCarry;
    public Animator animator;
    /// <summary>
    /// Starts as 2, so a dragon attacks unless it is told otherwise.
    /// </summary>
    public int action = 2;
    public AudioClip dragonRoar;


    public Vector3 flyPoint;
    private float _speedFly = 15f;

    private float _distanceFlyPoint;
    public float _distancePickup;

    /// <summary>
    /// Seconds between bites, drawn once per dragon from 3 to 6 in Awake.
    /// </summary>
    private float _timeDuringBite;

    private float _timerBite = 0f;
    private bool _isFlyIn = true;
    private bool _isAttack = false;

    private bool _isSpriteFlipped = false;
    private bool _stickmanAttached;
    private bool _hasRoared;

    private AudioSource _audioSource;

    private Vector3 _stickmanOffset;

    private bool _finishCutsceneActionOnFlyTo = false;
    private bool _finishCutsceneActionOnPickUp = false;

    #endregion Properties and Fields

    #region Monobehavior functions
    protected void Awake()
    {
        _timeDuringBite = Random.Range(3f, 6f);
        // Disabled dragons skip setup in both Awake and Start.
        if (enabled)
        {
            goblinKing = GoblinKing.instance;
        }
    }

    protected override void Start()
    {
        if (enabled)
        {
            base.Start();
            Messenger.instance.Publish("dragon", new Message(this, "start"));
            if (nest && nest.limitBillboard)
            {
                GetComponentInChildren<Billboard>().dampenAmount = 0.5f;
            }
            transform.position = nest.transform.position + new Vector3(0f, 0.8f, 2.5f);
            animator = GetComponentInChildren<Animator>();
            _audioSource = GetComponent<AudioSource>();
            if (goblinKing.attackingDragons < 6)
            {
                action = 2;
            }
        }
    }

    void Update()
    {
        _distanceFlyPoint = Vector3.Distance(transform.position, flyPoint);
        // Checked every frame, so a dragon still set to attack gives up once six are in place.
        if (goblinKing.attackingDragons >= 6 && action == 2)
        {
            action = 0;
        }

        // Flips the sprite when flyPoint lies to the left and flips it back when flyPoint lies to
        // the right. This uses flyPoint as the previous frame left it, because the attack code
        // updates it later in the frame.
        if (_isSpriteFlipped && transform.position.x < flyPoint.x)
        {
            FlipSprite();
        }
        else if (!_isSpriteFlipped && transform.position.x > flyPoint.x)
        {
            FlipSprite();
        }

        switch (action)
        {
            case 0:
                _speedFly = 15f;
                FlyToPoint();
                break;
            case 1:
                _speedFly = 15f;
                if (!_stickmanAttached)
                {
                    // The pickup point is 2 units above the stickman. Within 0.5 units of it the
                    // stickman is grabbed and the dragon climbs to 5 above it: a stickman at y 1
                    // gives an approach to y 3, then a climb toward y 6.
                    _distancePickup = Vector3.Distance(transform.position, flyPoint);
                    //Pick up Stickman
                    if (_distancePickup < 0.5f)
                    {
                        AttachStickman();
                        action = 0;
                        flyPoint = stickmanToCarry.transform.position;
                        flyPoint.y = flyPoint.y + 5;
                    }
                    else
                    {
                        FlyToPoint();
                    }
                }
                break;
            case 2:
                _speedFly = 30f;
                AttackGoblinKing();
                break;
        }

        if (_stickmanAttached)
        {
            // Runs after the move, so the carried stickman follows this frame's position.
            stickmanToCarry.transform.position = pickUpPoint.transform.position + _stickmanOffset;
        }
    }
    #endregion Monobehavior functions

    public void FlipSprite()
    {
        animator.transform.localScale = new Vector3(-animator.transform.localScale.x, animator.transform.localScale.y, animator.transform.localScale.z);
        // Derived from the scale sign rather than toggled, so it matches the actual scale after
        // every flip.
        _isSpriteFlipped = animator.transform.localScale.x < 0;
    }

    public void AttachStickman()
    {
        _stickmanAttached = true;
        animator.SetBool("Carry", true);
        stickmanToCarry.rigidbody.useGravity = false;
        stickmanToCarry.SetIsKinematic(true);
        stickmanToCarry.PlayVoice(StickmanVoice.Panic);
        _stickmanOffset = stickmanToCarry.transform.position - pickUpPoint.transform.position;
        if (_finishCutsceneActionOnPickUp)
        {
            FinishCutsceneAction();
        }
    }

    public void FinishCutsceneAction()
    {
        CutsceneController.instance.FinishAction();
        _finishCutsceneActionOnPickUp = false;
        _finishCutsceneActionOnFlyTo = false;
    }

    public void DetachStickman()
    {
        _stickmanAttached = false;
        animator.SetBool("Carry", false);
        stickmanToCarry.rigidbody.useGravity = true;
        stickmanToCarry.SetIsKinematic(false);
        action = 0;
    }

    public void FlyToPoint()
    {
        // MoveTowards lands exactly on the target once the remaining distance fits in one step, so
        // the epsilon test detects arrival. A requested notice fires on the arrival frame, or on
        // the next call if the dragon is already there.
        if ((transform.position - flyPoint).sqrMagnitude > float.Epsilon)
        {
            transform.position = Vector3.MoveTowards(transform.position, flyPoint, _speedFly * Time.deltaTime);
            if (_finishCutsceneActionOnFlyTo)
            {
                if ((transform.position - flyPoint).sqrMagnitude <= float.Epsilon)
                {
                    FinishCutsceneAction();
                }
            }
        }
        else if (_finishCutsceneActionOnFlyTo)
        {
            FinishCutsceneAction();
        }
    }

    public void SetFlyPoint(Vector3 point, bool needFinishCutsceneAction = false)
    {
        action = 0;
        flyPoint = point;
        _finishCutsceneActionOnFlyTo = needFinishCutsceneAction;
    }

    public void TargetStickmanToCarry(Stickman stickman, bool needFinishCutsceneAction = false)
    {
        stickmanToCarry = stickman;
        // Switches to action 1, after which the pickup branch in Update takes over.
        action = 1;
        flyPoint = stickman.transform.position;
        flyPoint.y = flyPoint.y + 2f;
        _finishCutsceneActionOnPickUp = needFinishCutsceneAction;
    }

    public void AttackGoblinKing()
    {
        // Default aim straight up or down to the target's height; both phases below replace it.
        flyPoint = new Vector3(transform.position.x, attackTarget.position.y, transform.position.z);
        if (!_isSpriteFlipped)
        {
            // These three targets force the flipped orientation on the way in, and DragonAttack5
            // undoes it on arrival.
            if (attackTarget.name == "DragonAttack2" || attackTarget.name == "DragonAttack4" || attackTarget.name == "DragonAttack6")
            {
                FlipSprite();
            }
        }
        // Two phases: the fly-in keeps the dragon's own x while matching the target's height and
        // depth, then the attack phase closes on the target itself, roars once and bites every
        // _timeDuringBite seconds while within 0.5 units.
        if (_isAttack)
        {
            //coming to position near goblinking and attacking him.
            flyPoint = attackTarget.position;
            if(!_hasRoared)
            {
                _hasRoared = true;
                _audioSource.PlayOneShot(dragonRoar, 1f);
            }
            if (Vector3.Distance(transform.position, attackTarget.position) > 0.5f)
            {
                FlyToPoint();
            }
            else
            {
                _timerBite += Time.deltaTime;
                if (_timerBite >= _timeDuringBite)
                {
                    _timerBite = 0f;
                    animator.SetTrigger("Attack");
                }
                if(_isSpriteFlipped && attackTarget.name == "DragonAttack5")
                {
                    FlipSprite();
                }
            }
        }
        else if (_isFlyIn)
        {
            //Go to position outSide the goblinking.
            flyPoint = new Vector3(transform.position.x, attackTarget.position.y, attackTarget.position.z);
            _distanceFlyPoint = Vector3.Distance(transform.position, flyPoint);
            if (_distanceFlyPoint > 0.5f)
            {
                FlyToPoint();
            }
            else
            {
                _isFlyIn = false;
                _isAttack = true;
                animator.SetTrigger("Attack");
                // Counted once per dragon, when it switches from fly-in to attack.
                goblinKing.attackingDragons += 1;
            }
        }
    }
}
