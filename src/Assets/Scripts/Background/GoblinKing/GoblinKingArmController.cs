/*
 * Sequences a series of hits between the two arms. Hit stores the targets and fires the first one
 * at once, then Update fires another through HitNext every hitTime seconds until the list runs
 * out. A target goes to the left arm when it lies left of this object and to the right arm
 * otherwise, and the Animator gets the matching trigger.
 */
using UnityEngine;

public class GoblinKingArmController : MonoBehaviour
{
    public Vector3[] hitTestPositions;
    public Transform[] hitTestTransforms;
    private Vector3[] _hitPositions;
    public bool useTestTransforms;
    public bool hitTestTrigger;
    public bool clawOnLast;

    public GoblinKingArm left;
    public GoblinKingArm right;
    public Animator anim;

    public bool isHitting;
    private int _hitIndex;
    private float _hitTimer;
    public float hitTime = 1f;

    private float _currentSpeed = 1f;


    void Update()
    {
        if (isHitting)
        {
            _hitTimer += Time.deltaTime;
            if (_hitTimer >= hitTime)
            {
                _hitTimer = 0f;
                HitNext();
            }
        }
    }

    public void Hit(float time, bool clawOnLastHit = false, params Vector3[] positions)
    {
        isHitting = true;
        hitTime = time;
        clawOnLast = clawOnLastHit;
        _hitPositions = positions;
        _hitIndex = 0;
        _hitTimer = 0f;
        HitNext();
    }

    /// <summary>
    /// Landmark positions are read once here, so moving the transforms later does not redirect the
    /// queued hits.
    /// </summary>
    public void Hit(float time, bool clawOnLastHit = false, params Transform[] positionLandmarks)
    {
        isHitting = true;
        hitTime = time;
        clawOnLast = clawOnLastHit;
        _hitPositions = new Vector3[positionLandmarks.Length];
        for(int i = 0; i < positionLandmarks.Length; i++)
        {
            _hitPositions[i] = positionLandmarks[i].position;
        }
        _hitIndex = 0;
        _hitTimer = 0f;
        HitNext();
    }

    void HitNext()
    {
        if (_hitIndex < _hitPositions.Length)
        {
            // Blends the animator speed halfway toward normal: a current speed of 2 gives 1.5.
            anim.speed = Mathf.Lerp(_currentSpeed, 1f, 0.5f);
            // A target at exactly this object's x goes to the right arm.
            float xDifference = _hitPositions[_hitIndex].x - transform.position.x;
            if (xDifference < 0)
            {
                anim.SetTrigger("HitLeft");
                // Only the final position can be open-handed, and only when clawOnLast is set;
                // with three positions that is index 2.
                left.Hit(_hitPositions[_hitIndex], (clawOnLast && _hitIndex == _hitPositions.Length-1));
            }
            else
            {
                anim.SetTrigger("HitRight");
                right.Hit(_hitPositions[_hitIndex], (clawOnLast && _hitIndex == _hitPositions.Length - 1));
            }
            _hitIndex++;
        }
        // This is checked after the increment, so the sequence ends on the same call that fires
        // the last hit; with 3 positions and hitTime 1 the hits fire at 0, 1 and 2 s.
        if (_hitIndex >= _hitPositions.Length)
        {
            isHitting = false;
            _hitIndex = 0;
        }
    }

    /// <summary>
    /// The speed is kept for the animator blend in HitNext.
    /// </summary>
    public void SetArmSpeed(float f)
    {
        left.SetSpeed(f);
        right.SetSpeed(f);
        _currentSpeed = f;
    }

    /// <summary>
    /// Stops the queue and sends both arms home; an arm that is not mid-hit ignores its Reset.
    /// </summary>
    public void ResetArms()
    {
        left.Reset();
        right.Reset();
        isHitting = false;
        _hitIndex = 0;
    }

}
