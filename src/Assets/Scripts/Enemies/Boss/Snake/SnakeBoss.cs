/*
 * Controls the giant snake boss through its stages: it creeps toward a target while its body sways
 * across the player's depth, makes short hiss charges, and in the final charge rears up, lunges at
 * a barrel and falls back. UpdateAlive does this work only while isMove is set and neither isDead
 * nor isHissCharge is. The coroutines and the helper scripts change those same public flags:
 * SnakeBossCharge starts hiss charges, SnakeBossTrigger sets isFinalCharge, and SnakeBossBody
 * reads isCharge and isDead when it hits things. The death sequence starts when the player is in
 * the barrel as the snake rears up, and it waits for the barrel to be destroyed before ending the
 * fight.
 */
using System.Collections;
using UnityEngine;

public class SnakeBoss : Enemy {
    public GameObject snakeBody;
    public SnakeBossKillZone killZone;

    public PlayerTrigger barrel;
    public GameObject[] triggers;

    public NPC farmer, scientist;

    public Transform cameraFollowPoint;
    public GameObject[] evilBushlings;

    /// <summary>
    /// Public stage flags that the other snake scripts read and write.
    /// </summary>
    public bool isMove, isHissCharge, isCharge, isDead, isFinalCharge, isRearup;

    public Vector3 chargePoint;
    public Transform target;

    /// <summary>
    /// Sway points sit 10 units each side of the player in z, so the two ends are 20 apart; the
    /// body turns at 0.5 from the upper point and past 19.5 from it.
    /// </summary>
    readonly float _speedForward = 2f,
                   _speedFallback = 10f,
                   _swayRadius = 10f,
                   _swayRangeLess = 0.5f,
                   _swayRangeGreater = 19.5f,
                   _timeDuringFinalRearup = 2f,
                   _timeDuringSegmentsMove = 1.833f;

    Vector3 _playerPosition,
            _swayPointUp,
            _swayPointDown,
            _swayPointMiddle,
            _fallbackPoint,
            _finalChargeHorizontal,
            _finalChargeVertical,
            _pageFragmentsPoint;

    float _distanceFromSwayMiddle,
          _distanceCameraTarget,
          _moveTimer,
          _speedSway,
          _swayPosition,
          _timerFinalRearup,
          _timerSegmentsMove;

    bool _isSwayingUp,
         _setFinalChargeTarget,
         _inRangeVertical,
         _isSegmentsMove,
         _destroyBushlings;

    public float speedCharge;

    PageFragments _pageFragments;

    public AudioClip segmentsLoop1;
    public AudioClip segmentsLoop2;
    public AudioClip breathIntro;
    public AudioClip impactPlayer;

    public MovingTileLineRenderer[] snakeParts;

    public SnakeSection snakeSection;
    public LocalLineInstantiator snakeInstantiator;

    protected override void Start () {
        base.Start();

        // Keeps the target's x but moves it to the boss's own y and z, so the forward creep runs
        // along x only.
        target.position = new Vector3(target.position.x, transform.position.y, transform.position.z);
        // The default charge point is 15 units ahead in x; SnakeBossCharge replaces it before each
        // charge.
        chargePoint = new Vector3(transform.position.x + 15f, target.position.y, target.position.z);
        speedCharge = 15;

        _speedSway = _distanceFromSwayMiddle * 1.25f / 1f;
        _audioSource = GetComponent<AudioSource>();

        _pageFragments = GetComponentInChildren<PageFragments>();

        if (_pageFragments) {
            _pageFragments.gameObject.SetActive(false);
        }

        // Trigger colliders stay off until StartWakeUp turns them on.
        for (int i = 0; i < triggers.Length; i++) {
            triggers[i].GetComponent<Collider>().enabled = false;
        }
    }

    protected override void UpdateAlive() {
        if (isMove && !isDead && !isHissCharge) {
            _playerPosition = Player.instance.transform.position;
            // Sway ends are rebuilt every frame around the player's current z, using the body's
            // own x and y, so the sway follows the player in depth.
            _swayPointUp = new Vector3(snakeBody.transform.position.x, snakeBody.transform.position.y, _playerPosition.z + _swayRadius);
            _swayPointDown = new Vector3(snakeBody.transform.position.x, snakeBody.transform.position.y, _playerPosition.z - _swayRadius);
            _swayPointMiddle = Vector3.Lerp(_swayPointUp, _swayPointDown, 0.5f);
            _swayPosition = Vector3.Distance(snakeBody.transform.position, _swayPointUp);
            _distanceFromSwayMiddle = Vector3.Distance(snakeBody.transform.position, _swayPointMiddle);
            // Sway speed grows with distance from the middle: a body 8 units off centre moves at
            // 10 units/s.
            _speedSway = _distanceFromSwayMiddle * 1.25f / 1f;

            if (!isFinalCharge) {
                _timerSegmentsMove += Time.deltaTime;

                // The segment sound plays once at the start of each cycle, and the segments move
                // until 1.35 s.
                if (!_isSegmentsMove && _timerSegmentsMove >= 0f && _timerSegmentsMove < 1.35f) {
                    _isSegmentsMove = true;
                    _audioSource.PlayOneShot(segmentsLoop1);
                }
                else if (_isSegmentsMove && _timerSegmentsMove >= 1.35f) {
                    _isSegmentsMove = false;
                }

                if (_timerSegmentsMove >= _timeDuringSegmentsMove) {
                    _timerSegmentsMove = 0f;
                }

                foreach (MovingTileLineRenderer m in snakeParts) {
                    m.move = _isSegmentsMove;
                }

                transform.position = Vector3.MoveTowards(transform.position, target.position, _speedForward * Time.deltaTime);

                if (_isSwayingUp) {
                    // Moves toward the upper end until within 0.5 of it, then turns; the downward
                    // leg turns once the body is more than 19.5 from the upper end.
                    if (_swayPosition >= _swayRangeLess) {
                        snakeBody.transform.position = Vector3.MoveTowards(snakeBody.transform.position, _swayPointUp, _speedSway * Time.deltaTime);
                    }
                    else {
                        _isSwayingUp = !_isSwayingUp;
                    }
                }
                else {
                    if (_swayPosition <= _swayRangeGreater) {
                        snakeBody.transform.position = Vector3.MoveTowards(snakeBody.transform.position, _swayPointDown, _speedSway * Time.deltaTime);
                    }
                    else {
                        _isSwayingUp = !_isSwayingUp;
                    }
                }
            }
            else {
                // The first final-charge frame triggers the rear-up, stops the segments and locks
                // a depth target at the player's z.
                if (!_setFinalChargeTarget) {
                    _setFinalChargeTarget = true;
                    animator.SetTrigger("Rearup");
                    _finalChargeVertical = new Vector3(snakeBody.transform.position.x, snakeBody.transform.position.y, Player.instance.transform.position.z);

                    foreach (MovingTileLineRenderer m in snakeParts) {
                        m.move = false;
                    }
                }
                else {
                    if (!_inRangeVertical) {
                        // Within ±1 unit of the player's depth, the snake counts as lined up and
                        // rears up.
                        if (_finalChargeVertical.z + 1f > snakeBody.transform.position.z && _finalChargeVertical.z - 1f < snakeBody.transform.position.z) {
                            isRearup = true;
                            _inRangeVertical = true;

                            if (barrel) {
                                // The lunge target is 45 units left of the barrel and the fallback
                                // is 50 left.
                                _finalChargeHorizontal = new Vector3(barrel.transform.position.x - 45f, transform.position.y, transform.position.z);
                                _fallbackPoint = new Vector3(barrel.transform.position.x - 50f, transform.position.y, transform.position.z);

                                // If the player is in the barrel and the snake has not passed the
                                // fallback x, it eats the barrel; otherwise it attacks.
                                if (barrel.playerIsPresent && transform.position.x >= _fallbackPoint.x) {
                                    StartCoroutine(DeathSequence());
                                }
                                else {
                                    animator.SetBool("Attack", true);
                                }
                            }
                        }
                        else {
                            // Until lined up, the depth target follows the player and the body
                            // chases it at speedCharge.
                            _finalChargeVertical = new Vector3(snakeBody.transform.position.x, snakeBody.transform.position.y, Player.instance.transform.position.z);
                            snakeBody.transform.position = Vector3.MoveTowards(snakeBody.transform.position, _finalChargeVertical, speedCharge * Time.deltaTime);
                        }
                    }
                    else {
                        if (isRearup) {
                            // Lunges toward the lunge target for 2 seconds, then ends the attack
                            // pose.
                            transform.position = Vector3.MoveTowards(transform.position, _finalChargeHorizontal, speedCharge * Time.deltaTime);
                            _timerFinalRearup += Time.deltaTime;

                            if (_timerFinalRearup >= _timeDuringFinalRearup) {
                                _timerFinalRearup = 0f;
                                isRearup = false;
                                animator.SetBool("Attack", false);
                            }
                        }
                        else if (transform.position.x > _fallbackPoint.x) {
                            // Falls back at 10 units/s until it reaches the fallback x.
                            transform.position = Vector3.MoveTowards(transform.position, _fallbackPoint, _speedFallback * Time.deltaTime);
                        }
                        else {
                            // Clearing both flags makes the next frame line up with the player
                            // again, so the final charge repeats until the barrel condition is
                            // met.
                            _setFinalChargeTarget = false;
                            _inRangeVertical = false;
                        }
                    }
                }
            }
        }
    }

    public void CheckKillZone() {
        // Deals 50 damage, but only while the kill zone reports the player inside it.
        if (killZone.inKillZone) {
            _audioSource.PlayOneShot(impactPlayer);
            Player.instance.Hurt(50f, DamageSource.Generic);
        }
    }

    public IEnumerator DeathSequence() {
        // Setting isDead stops UpdateAlive and makes SnakeBossBody stop hurting the player.
        isDead = true;
        animator.SetTrigger("Eat");

        foreach (MovingTileLineRenderer m in snakeParts) {
            m.move = false;
        }

        // Waits until the barrel object is destroyed, because Unity's null check is also true for
        // destroyed objects.
        while (barrel) {
            yield return null;
        }

        farmer.SetStickman(StickmanVariant.Angry, true);
        scientist.SetStickman(StickmanVariant.Angry, true);

        yield return new WaitForSeconds(1.3f);

        if (_pageFragments) {
            _pageFragments.gameObject.SetActive(true);
            _pageFragments.transform.parent = null;
            _pageFragments.transform.rotation = Quaternion.identity;
            // The fragments land 4 units right of the kill zone at y = -1.4 and keep their own z.
            _pageFragmentsPoint = new Vector3(killZone.transform.position.x + 4f, -1.4f, _pageFragments.transform.position.z);
            float _pageDistance = Vector3.Distance(_pageFragments.transform.position, _pageFragmentsPoint);

            // MoveTowards stops exactly on the target, so the distance reaches 0 and the loop
            // ends; at 80 units/s a 40-unit trip takes half a second.
            while (_pageDistance > float.Epsilon) {
                _pageFragments.transform.position = Vector3.MoveTowards(_pageFragments.transform.position, _pageFragmentsPoint, 80f * Time.deltaTime);
                _pageDistance = Vector3.Distance(_pageFragments.transform.position, _pageFragmentsPoint);
                yield return null;
            }
        }

        yield return new WaitForSeconds(1f);

        snakeBody.GetComponent<Rigidbody>().isKinematic = true;

        farmer.speechTrigger.ignore = false;
        farmer.speechTrigger.useIdleText = true;
        farmer.SetStickman(StickmanVariant.Happy, true);

        scientist.speechTrigger.ignore = false;
        scientist.speechTrigger.useIdleText = true;
        scientist.SetStickman(StickmanVariant.Happy, true);

        snakeSection.Fade();

        // Boss music is dequeued one second before the town music is queued.
        MusicController.instance.DequeueMusic(MusicQueue.Boss);

        yield return new WaitForSeconds(1f);
        MusicController.instance.QueueMusic(MusicQueue.Town);
    }

    public void StartWakeUp() {
        animator.SetTrigger("WakeUp");
        animator.SetTrigger("Roar");

        farmer.SetStickman(StickmanVariant.Scared, true);
        scientist.SetStickman(StickmanVariant.Scared, true);

        if (Letterbox.instance) {
            Letterbox.instance.FadeFromBlack();
        }

        for (int i = 0; i < triggers.Length; i++) {
            triggers[i].GetComponent<Collider>().enabled = true;
        }

        // The flag keeps the bushlings from being destroyed twice if StartWakeUp is called again.
        if (!_destroyBushlings) {
            _destroyBushlings = true;

            for (int i = 0; i < evilBushlings.Length; i++) {
                GameObject.Destroy(evilBushlings[i]);
            }
        }
    }

    public void StartMoving() {
        isMove = true;
    }

    public void StartHissCharge() {
        if (!isDead) {
            StartCoroutine(HissChargeSequence());
        }
    }

    public IEnumerator HissChargeSequence() {
        // isHissCharge pauses UpdateAlive while the coroutine moves the boss.
        isHissCharge = true;
        isMove = false;
        animator.SetTrigger("Charge");
        animator.SetBool("Move", false);

        yield return new WaitForSeconds(1.25f);

        // If the final charge began during the 1.25 s wind-up, the dash is skipped and UpdateAlive
        // takes over the final charge.
        if (!isFinalCharge) {
            isCharge = true;
            float timerCharge = 0f,
                  distanceChargeTarget = Vector3.Distance(transform.position, chargePoint);

            // The dash lasts 1.25 s and stops early once within 0.5 of the charge point; for
            // example, 15 units/s covers at most about 18.75 units.
            while (timerCharge < 1.25f) {
                timerCharge += Time.deltaTime;

                if (distanceChargeTarget >= 0.5f) {
                    transform.position = Vector3.MoveTowards(transform.position, chargePoint, speedCharge * Time.deltaTime);
                    distanceChargeTarget = Vector3.Distance(transform.position, chargePoint);
                }

                yield return null;
            }

            isCharge = false;
            isMove = true;
            animator.SetBool("Move", true);
        }

        isHissCharge = false;
    }
}
