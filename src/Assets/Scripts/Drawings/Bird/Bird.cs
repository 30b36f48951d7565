/*
 * A hatched bird that waits beside its nest and ferries the player. When the player is present on
 * the nest's feather or on any extra feather, Update starts PickupStickman, a coroutine that flies
 * waypoints to the player, grabs them, carries them to the nest's drop-off and flies home. While
 * the player is held, Update pins them to the bird's pick-up point each frame. _pickingUp stops a
 * second trip from starting until the coroutine ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Bird : Hatchable
{
    public Transform pickUpPoint;
    public AudioClip soundGrab;
    public AudioClip soundDrop;
    public AudioClip swoopDown;

    private Animator _anim;
    private bool _stickmanAttached;
    /// <summary>
    /// Hover offset added to flight-plan points above the bird, the player and the drop-off.
    /// </summary>
    private Vector3 _pickUpOffset = new Vector3(0, 5, 0);
    private Vector3 _stickmanOffset;
    private Vector3 _landPos;

    protected AudioSource _audioSource;

    public float flightSpeed = 3f;
    public float dropHeight = 7f;

    private bool _pickingUp;

    protected override void Start()
    {
        base.Start();
        if (nest.limitBillboard)
        {
            GetComponentInChildren<Billboard>().dampenAmount = 0.5f;
        }
        // Perch spot in front of the nest; the flight home ends here.
        _landPos = nest.transform.position + new Vector3(0f, 0.8f, 2.5f);
        transform.position = _landPos;
        _anim = GetComponentInChildren<Animator>();
        _audioSource = GetComponentInChildren<AudioSource>();
        SetFacing(nest.feather.transform.position);
        nest.feather.Activate();
        if(nest.extraFeathers.Length > 0)
        {
            foreach(Feather f in nest.extraFeathers)
            {
                f.Activate();
            }
        }
    }

	void Update ()
    {
        if(nest)
        {
	        if(!_pickingUp)
            {
                if(nest.feather && nest.feather.playerIsPresent)
                {
	                StartCoroutine(PickupStickman());
                }
                else if(nest.extraFeathers.Length > 0)
                {
                    foreach(Feather f in nest.extraFeathers)
                    {
                        if(f.playerIsPresent)
                        {
                            StartCoroutine(PickupStickman());
                            break;
                        }
                    }
                }
            }
	        if(_stickmanAttached)
	        {
                Player.instance.transform.position = pickUpPoint.transform.position + _stickmanOffset;
	        }
        }
	}

    public void DetachFromNest()
    {
        nest.hatchable = null;
    }

    public IEnumerator PickupStickman()
    {
        _pickingUp = true;

        // The camera and game UI are taken over for the whole trip and handed back at the end of
        // the coroutine.
        MainCamera.instance.StartCinematic(transform, new Vector3(0, 4, 0), 0.8f, false, true, true);
        GameScreen.instance.HideGameUI();
        _anim.SetBool("Flying", true);
        yield return new WaitForSeconds(1f);
        // Captured once, so the approach, the grab and the climb all use where the player stood
        // when the trip began.
        Vector3 playerPickup = Player.instance.transform.position + _pickUpOffset;
        List<Vector3> flightPlan = new List<Vector3>();
        flightPlan.Add(transform.position + _pickUpOffset);
        if (nest.midPoint)
        {
            flightPlan.Add(nest.midPoint.position);
        }
        flightPlan.Add(playerPickup);
        // The dive goes dropHeight below the hover point: with offsets of 5 and 7 the bird ends 2
        // units below the player's starting position, and the grab offset is measured from there.
        flightPlan.Add(playerPickup + Vector3.down * dropHeight);
        int i = 0;
        Vector3 target;
        while (i < flightPlan.Count)
        {
            target = flightPlan[i];
            SetFacing(target);
            // A waypoint counts as reached within 0.1 units; MoveTowards does not overshoot, so
            // each inner loop ends.
            while ((transform.position - target).magnitude > 0.1f)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, flightSpeed * Time.deltaTime);
                yield return null;
            }
            i++;
        }
        flightPlan.Clear();
        _stickmanAttached = true;
        nest.feather.Activate();
        if(nest.extraFeathers.Length > 0)
        {
            foreach(Feather f in nest.extraFeathers)
            {
                f.Activate();
            }
        }
        // Gravity and physics are turned off while the player is carried, because Update writes
        // their position directly.
        Player.instance.rigidbody.useGravity = false;
        Player.instance.SetIsKinematic(true);
        _anim.SetBool("Carrying", true);
        // The offset is fixed at the moment of the grab, so the player keeps the same spot
        // relative to the bird for the whole carry.
        _stickmanOffset = Player.instance.transform.position - pickUpPoint.transform.position;
        _audioSource.PlayOneShot(soundGrab);
        flightPlan.Add(playerPickup);
        if (nest.midPoint)
        {
            flightPlan.Add(nest.midPoint.position);
        }
        flightPlan.Add(nest.dropOff.position + _pickUpOffset);
        for (i = 0; i < flightPlan.Count; i++)
        {
            target = flightPlan[i];
            SetFacing(target);
            while ((transform.position - target).magnitude > 0.1f)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, flightSpeed * Time.deltaTime);
                yield return null;
            }
        }
        Player.instance.rigidbody.useGravity = true;
        Player.instance.SetIsKinematic(false);
        _stickmanAttached = false;
        _anim.SetBool("Carrying", false);
        _audioSource.PlayOneShot(soundDrop, 1f);
        // Clears the presence flags that Update checks before starting a trip.
        if(nest.feather)
        {
            nest.feather.playerIsPresent = false;
        }
        if(nest.extraFeathers.Length > 0)
        {
            foreach(Feather f in nest.extraFeathers)
            {
                f.playerIsPresent = false;
            }
        }
        flightPlan.Clear();
        flightPlan.Add(nest.transform.position + _pickUpOffset);
        flightPlan.Add(_landPos);
        for (i = 0; i < flightPlan.Count; i++)
        {
            target = flightPlan[i];
            SetFacing(target);
            while ((transform.position - target).magnitude > 0.1f)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, flightSpeed * Time.deltaTime);
                yield return null;
            }
        }

        _anim.SetBool("Flying", false);
        MainCamera.instance.followPlayer = true;
        MainCamera.instance.EndCinematic(true);
        GameScreen.instance.ShowGameUI();
        _pickingUp = false;
    }

    /// <summary>
    /// Targets within 0.1 units horizontally keep the current facing, so vertical climbs and dives
    /// do not flip the bird; otherwise the sign of the x scale follows the target's side.
    /// </summary>
    public void SetFacing(Vector3 target)
    {
        if (Mathf.Abs(transform.position.x - target.x) < 0.1f)
            return;
        bool faceRight = target.x > transform.position.x;
        if (!faceRight)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }

    }
}
