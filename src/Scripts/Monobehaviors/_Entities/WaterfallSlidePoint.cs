/*
 * Carries the player with this object. AttachPlayer resets the object to its start position,
 * parents the player to it and makes them kinematic and collider-less. While the player is
 * parented, Update pins them to the captured local offset each frame. DetachPlayer reverses this,
 * stops the animator, hides the object and returns it to start. The three public bools act as
 * one-shot triggers that Update runs and then clears.
 */
using UnityEngine;

public class WaterfallSlidePoint : MonoBehaviour
{
    public bool attachTrigger;
    public bool detachTrigger;
    public bool animTrigger;
    public Animator anim;

    Vector3 offset;
    Vector3 start;

    private void Start()
    {
        start = transform.position;
    }

    void Update()
    {
        if (attachTrigger)
        {
            AttachPlayer();
            attachTrigger = false;
        }
        if (detachTrigger)
        {
            DetachPlayer();
            detachTrigger = false;
        }
        if (animTrigger)
        {
            anim.enabled = true;
            animTrigger = false;
        }

        // Pinning keeps the player at the same local spot even if something else moves them.
        if (Player.instance.transform.parent == transform)
        {
            Player.instance.transform.localPosition = offset;
        }
    }

    public void AttachPlayer()
    {
        transform.position = start;
        gameObject.SetActive(true);
        Player.instance.transform.parent = transform;
        Player.instance.SetIsKinematic(true);
        // The offset is read after parenting, so the player keeps the place they had relative to
        // this object when attached.
        offset = Player.instance.transform.localPosition;
        Player.instance.collider.enabled = false;
    }

    public void DetachPlayer()
    {
        Player.instance.transform.parent = null;
        Player.instance.SetIsKinematic(false);
        Player.instance.collider.enabled = true;
        anim.enabled = false;
        gameObject.SetActive(false);
        transform.position = start;
    }

    public void Animate()
    {
        anim.enabled = true;
    }
}
