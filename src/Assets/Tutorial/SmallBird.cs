/*
 * Drives a tutorial bird through a cutscene. MoveToPoint sets up a timed straight-line move, which
 * Update advances each frame, and turns the bird to face its direction of travel along x. The
 * Flying and Pages animator bools track its state. Picking up or dropping pages hides or shows the
 * PageFragments object after a delay. While the camera skips the cutscene, moves jump straight to
 * the target and every delay ends at once.
 */
using UnityEngine;
using System.Collections;

public class SmallBird : MonoBehaviour
{
    public Vector3 targetPos;
    public Vector3 startPos;
    /// <summary>
    /// Units per second; moveTime is the distance divided by this value.
    /// </summary>
    public float speed = 4;
    public float moveTime;
    public float moveTimer;
    public bool moving;
    
    public Transform[] cutscenePoints;
    /// <summary>
    /// The next cutscenePoints entry that MoveToNextPoint will use; it stops advancing after the
    /// last point.
    /// </summary>
    public int index;

    public Transform pagePoint;
    public Transform pagePoint2;

    private Animator _anim;
    private GameObject _pages;
    private SpeechBubble _speechBubble;

    private void Start()
    {
        _anim = GetComponentInChildren<Animator>();
        _pages = FindObjectOfType<PageFragments>().gameObject;
        _speechBubble = GetComponentInChildren<SpeechBubble>();
    }

    private void Update()
    {
        if (moving)
        {
            moveTimer += Time.deltaTime;
            // Lerp clamps t to 1, so once moveTimer passes moveTime the position lands exactly on
            // targetPos and the move ends.
            transform.position = Vector3.Lerp(startPos, targetPos, moveTimer / moveTime);
            if (transform.position == targetPos)
            {
                moving = false;
            }            
        }
    }

    public void MoveToPoint(Vector3 newTarget)
    {
        _speechBubble.Hide();
        targetPos = newTarget;
        startPos = transform.position;

        if (MainCamera.instance.skippingCutscene)
        {
            // Flips the x scale when moving right while facing left (negative scale) or moving
            // left while facing right; y and z are reset to 1.
            if ((targetPos.x > startPos.x && transform.localScale.x < 0) || (targetPos.x < startPos.x && transform.localScale.x > 0))
            {
                transform.localScale = new Vector3(-1 * transform.localScale.x, 1, 1);
            }
            transform.position = targetPos;
            return;
        }

        moveTimer = 0;
        // For example, 8 units at speed 4 gives a move time of 2 seconds.
        moveTime = Vector3.Distance(startPos, targetPos) / speed;

        if ((targetPos.x > startPos.x && transform.localScale.x < 0) || (targetPos.x < startPos.x && transform.localScale.x > 0))
        {
            transform.localScale = new Vector3(-1 * transform.localScale.x, 1, 1);
        }
        moving = true;        
    }

    public void TakeOff()
    {
        _speechBubble.Hide();
        _anim.SetBool("Flying", true);        
    }

    public void Land()
    {        
        _anim.SetBool("Flying", false);        
    }

    public void PickUpPages()
    {        
        _speechBubble.Hide();
        _anim.SetBool("Pages", true);
        _anim.SetBool("Flying", true);
        StartCoroutine(DisablePages());
    }

    public void DropOffPages()
    {
        _speechBubble.Hide();
        _anim.SetBool("Pages", false);
        StartCoroutine(EnablePages());
    }

    /// <summary>
    /// Waits delay seconds, or ends at once while skipping, then moves. The default of 0 moves on
    /// the coroutine's first step.
    /// </summary>
    public IEnumerator MoveToPointDelayed(Vector3 newTarget, float delay = 0)
    {
        float timer = 0;
        while (!MainCamera.instance.skippingCutscene && timer < delay)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        MoveToPoint(newTarget);        
    }

    public void MoveToNextPoint()
    {
        if (index < cutscenePoints.Length)
        {
            MoveToPoint(cutscenePoints[index].position);
            index++;
        }
    }

    public void FlipBird()
    {
        transform.localScale = new Vector3(-1 * transform.localScale.x, 1, 1);
    }

    /// <summary>
    /// After 4 seconds, or at once when skipping, the pages are moved to pagePoint2 and then
    /// hidden.
    /// </summary>
    private IEnumerator DisablePages()
    {
        float timer = 0;
        while (!MainCamera.instance.skippingCutscene && timer < 4)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        if (_pages)
        {
            _pages.transform.position = pagePoint2.position;
            _pages.SetActive(false);
        }
    }

    /// <summary>
    /// After 1.5 seconds, or at once when skipping, the pages are shown again at their current
    /// position.
    /// </summary>
    private IEnumerator EnablePages()
    {
        float timer = 0;
        while (!MainCamera.instance.skippingCutscene && timer < 1.5f)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        if (_pages)
        {
            _pages.SetActive(true);
        }
    }
}
