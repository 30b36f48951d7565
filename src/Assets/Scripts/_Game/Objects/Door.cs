/*
 * Door that opens on interaction, with an optional key lock. A door that supports the Key tool is
 * tinted in its interactable color, unless its puzzle ID is already completed in the DLC save, in
 * which case the lock is removed on Start. A locked door plays an unlock sound and smoke, records
 * its ID, flags the DLC save and opens one second later. Other doors open at once. Close resets
 * the open state and turns the interaction bounds back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Door : InteractableObject
{
    public string puzzleID
    {
        get
        {
            if (DLCManager.instance && DLCManager.instance.isDLC)
            {
                // The ID joins the current room, the object's name and the position's string form,
                // in lowercase: doors with the same name and position in one room share an ID, and
                // outside the DLC it is empty.
                return (DLCManager.instance.currentRoom + gameObject.name + transform.position).ToLowerInvariant();
            }
            
            return string.Empty;
        }
    }

    public bool open;
    public GameObject lockBox;
    public GameObject lockSmoke;
    public AudioClip unlock;
    public Renderer keyFrame;
    public List<Renderer> keyLocks = new List<Renderer>();

    private InteractableBounds _interactableBounds;

    public override void Start()
    {
        _interactableBounds = GetComponentInChildren<InteractableBounds>();

        // The lock state is settled before base.Start runs.
        if (supportedToolTypes.Contains(ToolType.Key))
        {
            if (DLCManager.instance && DLCManager.instance.isDLC && SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(puzzleID))
            {
                Destroy(lockSmoke);
                RemoveLockRequirements();
            }
            else
            {
                var color = EpicColors.GetColorFromEnum(interactableColor);

                if (keyFrame)
                {
                    keyFrame.material.color = color;
                }

                foreach (var l in keyLocks)
                {
                    l.material.color = color;
                }
            }
        }

        base.Start();
    }

    public override void OnInteraction()
    {
        base.OnInteraction();
        Open();
        // The bounds are turned off so the open door can't be used again; Close turns them back
        // on.
        _interactableBounds.gameObject.SetActive(false);
    }

    public virtual void Open()
    {
        if (supportedToolTypes.Contains(ToolType.Key))
        {
            StartCoroutine(Unlock());
        }
        else
        {
            open = true;
            // Uses the first animator collected by the base class.
            _animators[0].SetTrigger("Open");
        }
    }

    private IEnumerator Unlock()
    {
        audioSource.PlayOneShot(unlock);

        if (keyFrame)
        {
            keyFrame.material.color = Color.white;
        }

        // smoke! 
        lockSmoke.SetActive(true);

        // The lock is removed and the ID recorded before the one second wait, so the door already
        // counts as unlocked during it.
        RemoveLockRequirements();
        SaveGameManager.instance.drawnBelowData.completedPuzzles.Add(puzzleID);
        // No save happens here; only the DLC save flag is set.
        SaveGameManager.instance.DLCneedsToSave = true;

        yield return new WaitForSeconds(1f);

        open = true;
        _animators[0].SetTrigger("Open");
    }

    public void RemoveLockRequirements()
    {
        // Afterwards supportedToolTypes no longer contains Key, so Open and Start take their
        // unlocked branches.
        supportedToolTypes.Clear();
        supportedToolTypes.Add(ToolType.None);
        interactableColor = EpicColor.None;
        Destroy(lockBox);

        keyLocks.Clear();
    }

    public virtual void Close()
    {
        open = false;
        _animators[0].SetTrigger("Close");
        if (_interactableBounds)
        {
            _interactableBounds.gameObject.SetActive(true);
        }
    }
}
