/*
 * Provides shared behaviour for a creature that pairs with a bushling on the opposite side,
 * meaning one whose isGood value differs. It stays hidden until the player comes within range,
 * then plays an appear animation and hands its per-frame logic to the UpdateHasTarget or
 * UpdateNoTarget hooks. Start picks a target and a pivot point shared with that target.
 * UpdateAlive runs the appear timer, the target validity check and the facing each frame.
 * SetFacing turns the sprite by negating localScale.x. Attacks end through FinishAttacking, which
 * also calls EndUnderAttack on the target.
 */
using UnityEngine;

public class Bushling : Creature {
    public bool attackingBushling;
    public bool underAttack;
    public bool validTarget;
    public Bushling bushlingTarget;
    public bool isSpriteFlipped;
    public bool attackingPlayer;
    public bool isFallingBack;
    public bool isGrowing;
    public bool isIdle;
    public bool isRetreating;
    public bool isKnockdown;
    public bool isPunch;
    public bool getPunched;
    public Vector3 punchDirection;
    public Vector3 punchPoint;
    public bool firstTargetKilled;
    public bool isGood;
    public bool biggerThanTarget;
    /// <summary>
    /// Nullable so Start can tell an unset pivot apart from one at the origin.
    /// </summary>
    public Vector3? pivotPoint;
    public Vector3 fallbackPoint;
    public float playerDistance;
    public float timer;
    public bool hasAppeared;
    public bool appearing;
    public bool isGrow;

    /// <summary>
    /// Seconds left of the appear phase; Appear sets it to 1.
    /// </summary>
    protected float _appearCounter;
    protected float _playerLookAtRange;
    protected float _bushlingAwakeRange;

    protected float _timerShift;
    protected float _timerFlipCounter;
    protected float _timerFlipDuration;
    protected float _speedLinear;
    protected float _speedRevolving;

    protected float _xFlipTarget;
    protected float _xFlipOrigin;

    protected bool _timerFlipPending;
    protected bool _isFacingAttacker;
    protected bool _chargeBushlingTarget;

    protected Rainable _rainable;
    protected bool _moving;

    protected override void Start() {
        
        base.Start();

        _rainable = GetComponent<Rainable>();

        // Turns on the Liquids collision check at the end of UpdateAlive.
        checkLiquids=true;

        FindNewTarget();

        // Reuses the target's pivot when it has one, so a pair shares a point; otherwise uses the
        // midpoint of the two positions. Whichever of the pair starts first sets the midpoint, and
        // the other copies it only if it starts later.
        if (bushlingTarget && pivotPoint==null) {
            if (bushlingTarget.pivotPoint != null) {
                pivotPoint = bushlingTarget.pivotPoint.Value;
            } else {
                pivotPoint = Vector3.Lerp(transform.position, bushlingTarget.transform.position, 0.5f);
            }
        }

        // The player must come within 10 units before this bushling appears.
        _bushlingAwakeRange = 10f;
        _timerShift = 4.35f;
        _timerFlipDuration = 2f;
    }

    protected override void UpdateAlive() {

        // While appearing, all other per-frame logic is skipped; after the 1-second countdown it
        // is marked as appeared.
        if (appearing) {
            if (_appearCounter > 0f) {
                _appearCounter -= Time.deltaTime;
            } else {
                hasAppeared = true;
                appearing = false;

                if (isGood) {
                    animator.SetBool("Walking", false);
                }
            }

            return;
        }

        //Will determine whether or not the target is valid
        validTarget = bushlingTarget != null && isGood != bushlingTarget.isGood && bushlingTarget.hasAppeared;
            
        // With no player, or during a cutscene, behaviour pauses and the Moving animator flag is
        // cleared once.
        if(Player.instance != null && !MainCamera.instance.inCutscene) {

            playerDistance = Vector3.Distance(transform.position, Player.instance.transform.position);
            

            if (hasAppeared) {
                //Make bushling face attacker
                if (!attackingBushling && !underAttack && validTarget && !isRetreating && !isGrow) {
                    SetFacing();

                }else if (!validTarget) {
                    // With no valid target it faces once, then waits _timerFlipDuration (2 s)
                    // before facing again, so facing changes at most every 2 seconds.
                    if (_timerFlipPending) {
                        _timerFlipCounter += Time.deltaTime;

                        if (_timerFlipCounter >= _timerFlipDuration) {
                            _timerFlipPending = false;
                            _timerFlipCounter = 0f;
                        }
                    } else {
                        _timerFlipPending = true;
                        SetFacing(); //Face player
                    }
                }

                //Update Appriate states
                if (validTarget) {
                    UpdateHasTarget();
                } else {
                    UpdateNoTarget();
                }
            } else if (!hasAppeared && !appearing) { //Check to see if any player in range to have the bushling appear

                // Wakes when the player is in range or when its target has started appearing, and
                // wakes the target too, so a pair appears together.
                if(playerDistance <= _bushlingAwakeRange || (bushlingTarget && bushlingTarget.appearing)) {
                    Appear();

                    //have his target appear also
                    if (bushlingTarget) {
                        bushlingTarget.Appear();
                    }
                }
            }
            
        }else if(_moving) {
            _moving = false;
            animator.SetBool("Moving", _moving);
        }
        
        // Runs in every non-appearing frame, including cutscenes, because the appear phase returns
        // earlier.
        if (checkLiquids && Liquids.instance)
            Liquids.instance.CheckCollision(this);
    }

    public void Appear() {
        _appearCounter = 1f;
        appearing = true;
        animator.SetTrigger("Appear");
    }

    public virtual void OnGrowthFinished() { }

    protected virtual void UpdateNoTarget() { }
    protected virtual void UpdateHasTarget() { }

    public void SetFacing() {
        // Skips facing only when both this bushling and its target are growing.
        if (!isGrow || bushlingTarget == null || !bushlingTarget.isGrow) {

            isSpriteFlipped = transform.localScale.x < 0;

            // Looks at the player when attacking it, or when idle within _playerLookAtRange with
            // no valid target; looks at the target when bigger than it. Otherwise the previous
            // look-at x becomes the origin and its own x the target, which reverses the last
            // direction; a repeat call then compares its own x with itself and does not flip.
            if (attackingPlayer || (!validTarget && isIdle && playerDistance <= _playerLookAtRange)) {
                _xFlipOrigin = transform.position.x;
                _xFlipTarget = Player.instance.transform.position.x;
            } else if (validTarget && biggerThanTarget) {
                _xFlipOrigin = transform.position.x;
                _xFlipTarget = bushlingTarget.transform.position.x;
            } else {
                _xFlipOrigin = _xFlipTarget;
                _xFlipTarget = transform.position.x;
            }

            //move left      isSpriteFlipped = false    transform.Scale.x == 1      isSpriteFlipped = transform.Scale.x<0
            //move right     isSpriteFlipped = true     transform.Scale.x == -1     isSpriteFlipped = transform.Scale.x<0

            if ((_xFlipTarget < _xFlipOrigin && !isSpriteFlipped) || (_xFlipTarget > _xFlipOrigin && isSpriteFlipped)) {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);

                isSpriteFlipped = transform.localScale.x < 0;
            }
        }
    }

    /// <summary>
    /// bushlingTarget must be set, because its EndUnderAttack is called at the end.
    /// </summary>
    public virtual void FinishAttacking() {
        attackingBushling = false;
        firstTargetKilled = true;

        animator.SetBool("Attacking", false);

        timer = 0;
        _isFacingAttacker = false;
        bushlingTarget.EndUnderAttack();
    }

    public virtual void AttackBushlingTarget() {

    }

    /// <summary>
    /// Good bushlings are also knocked down for the duration of an attack.
    /// </summary>
    public virtual void StartUnderAttack() {
        underAttack = true;
        animator.SetBool("UnderAttack", true);
        if (isGood) {
            isKnockdown = true;
        }
    }

    /// <summary>
    /// Clears the facing flag and timer so the next attack or facing cycle starts fresh.
    /// </summary>
    public virtual void EndUnderAttack() {
        underAttack = false;
        animator.SetBool("UnderAttack", false);
        if (isGood) {
            isKnockdown = false;
        }
        _isFacingAttacker = false;
        timer = 0;
    }

    /// <summary>
    /// Chooses the nearest opposite-side bushling that has appeared. Only if none has appeared does
    /// it fall back to the nearest opposite-side one overall. closestDistance tracks the appeared
    /// candidate and validDistance the overall one. With no opposite-side bushling, bushlingTarget
    /// keeps its old value.
    /// </summary>
    public void FindNewTarget() {
        Bushling[] bushlings = FindObjectsOfType<Bushling>();
        Bushling closestBushling = null;
        Bushling validBushling = null;
        float validDistance = 0;
        float closestDistance = 0;
        float distance;
        
        foreach (Bushling bushling in bushlings) {
            if (bushling.isGood != isGood) {
                distance = Vector3.Distance(transform.position, bushling.transform.position);

                if (bushling.hasAppeared) {
                    if (validBushling == null || distance < closestDistance) {
                        validBushling = bushling;
                        closestDistance = distance;
                    }
                }

                if (closestBushling == null || distance < validDistance) {
                    closestBushling = bushling;
                    validDistance = distance;
                }
            }
        }

        if (validBushling) {
            bushlingTarget = validBushling;
        } else if (closestBushling) {
            bushlingTarget = closestBushling;
        }
    }
}
