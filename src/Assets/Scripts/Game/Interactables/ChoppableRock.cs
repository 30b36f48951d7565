/*
 * A rock that the player chops down. It can start grey, with interaction turned off, and turn
 * brown after a delay once TurnBrown is called; only then can it be hit. Brown rocks keep their
 * animators disabled until the first hit. On death it sets the death animations, turns off every
 * child collider and, in the DLC, adds its puzzleID to the save's completed list. That entry makes
 * Start remove the rock on later loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChoppableRock : InteractableDestructable
{
    private bool _animsActive;
    public bool isGrey;
    public bool brownTrigger;
    private float _brownDelay;

    /// <summary>
    /// The key joins the current room, the object's name and its position, then lowercases it. Two
    /// rocks with the same name at the same position in one room would share a key. Outside the DLC
    /// it is empty.
    /// </summary>
    public string puzzleID
    {
        get
        {
            if (DLCManager.instance && DLCManager.instance.isDLC)
                return (DLCManager.instance.currentRoom + this.gameObject.name + this.transform.position.ToString()).ToLowerInvariant();
            return string.Empty;
        }
    }

    public override void Start()
    {
        // Destroy only takes effect after the current frame, so base.Start below still runs for a
        // rock that is already completed.
        if(DLCManager.instance && DLCManager.instance.isDLC && SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(this.puzzleID))
        {
            Destroy(this.gameObject);
        }

        base.Start();
    }

    public override void Setup()
    {
        base.Setup();
        // Grey rocks get the "Grey" trigger and stay non-interactive. Other rocks have their
        // animators switched off until OnInteraction turns them back on.
        for (int i = 0; i < this._animators.Length; i++)
        {
            Animator a = this._animators[i];
            if (this.isGrey)
            {
                a.SetTrigger("Grey");
            }
            else
            {
                a.enabled = false;
            }
        }
        this.enableInteraction = !this.isGrey;
    }

    public override void Update()
    {
        base.Update();
        if (this.brownTrigger)
        {
            // This counts down the delay set by TurnBrown. For example, TurnBrown(1.5f) at 60 fps
            // waits about 90 frames.
            if (this._brownDelay > 0f)
            {
                this._brownDelay -= Time.deltaTime;
            }
            else
            {
                this.brownTrigger = false;
                // If brownTrigger was set on a rock that is not grey, it is just cleared here and
                // nothing changes.
                if (this.isGrey)
                {
                    this.enableInteraction = true;
                    for (int i = 0; i < this._animators.Length; i++)
                    {
                        Animator a = this._animators[i];
                        a.SetTrigger("Brown");
                    }
                }
            }
        }
    }

    public override void OnDeath()
    {
        base.OnDeath();
        // The coroutine sets "Dead" only after the end of the frame, not right away.
        base.StartCoroutine(this.SetDeathAnimations());
        Collider[] colliders = base.GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            Collider collider = colliders[i];
            collider.enabled = false;
        }
        // The Contains check keeps the puzzle ID from being added twice. DLCneedsToSave flags the
        // change for saving.
        if(DLCManager.instance && DLCManager.instance.isDLC && !SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(this.puzzleID))
        {
            SaveGameManager.instance.DLCneedsToSave = true;
            SaveGameManager.instance.drawnBelowData.completedPuzzles.Add(this.puzzleID);
        }
    }

    public IEnumerator SetDeathAnimations()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < this._animators.Length; i++)
        {
            Animator anim = this._animators[i];
            anim.SetBool("Dead", true);
        }
    }

    public override void OnInteraction()
    {
        base.OnInteraction();
        for (int i = 0; i < this._animators.Length; i++)
        {
            Animator a = _animators[i];
            if (!this._animsActive)
            {
                a.enabled = true;
            }
            // A hit that leaves less than 15% of max health snaps health to zero. For example, 1
            // of 10 gives 0.1, so _hp becomes 0 and "HP" is sent as 0. This check sits inside the
            // loop, so it only runs when there is at least one animator.
            float hpFraction = this._hp / this.maxHealth;
            if (hpFraction < 0.15f)
            {
                this._hp = 0f;
            }
            a.SetFloat("HP", this._hp / this.maxHealth);
            a.SetTrigger("Hit");
        }
        if (!this._animsActive)
        {
            this._animsActive = true;
        }
    }

    /// <summary>
    /// Returns whether the request was accepted. Calling it again before the rock turns restarts
    /// the countdown with the new delay.
    /// </summary>
    public bool TurnBrown(float delay)
    {
        if (this.isGrey)
        {
            this._brownDelay = delay;
            this.brownTrigger = true;
            return true;
        }
        return false;
    }
}
