/*
 * Lockbox opened by interaction. Start tints the chain and box with the interactable color.
 * Interaction stores this box's position for LockboxEnemies, marks it unlocked and turns off its
 * collider. Update then starts the animator and drops the cage once, and pulls the chain upward
 * for 3 seconds. A sword hit with the wrong color still unlocks it.
 */
using UnityEngine;

public class DLCLockbox : InteractableObject
{
    public LockboxCage cage;
    public Renderer boxColor;
    public GameObject chain;
    public bool unlocked;
    public Animator anim;

    public float speed = 0.1f;

    private float _chainTimer;
    private float _chainMomentum;
    private bool _lastUnlocked;
    private Color _color;
    private Collider _collider;

    public override void Start()
    {
        base.Start();

        _collider = GetComponent<Collider>();

        if(interactableColor != EpicColor.None)
        {
            _color = EpicColors.GetColorFromEnum(interactableColor);
            chain.GetComponent<Renderer>().material.color = _color;
            boxColor.material.color = _color;
        }
    }

    public override void Update()
    {
        base.Update();

        // _lastUnlocked only ever becomes true, so this block runs once.
        if (_lastUnlocked != unlocked && unlocked)
        {
            _lastUnlocked = unlocked;
            if (anim)
            {
                anim.enabled = true;
            }
            if (cage)
            {
                cage.Fall();
            }
        }

        if(unlocked && _chainTimer < 3f)
        {
            // Momentum grows by speed×60 per second and the chain moves by the momentum each
            // frame: with speed 0.1 at 60 fps it gains 0.1 a frame and after 10 frames moves 1
            // unit a frame.
            _chainMomentum += speed * Time.deltaTime * 60;
            chain.transform.position += Vector3.up * _chainMomentum;
            _chainTimer += Time.deltaTime;
        }
    }

    public override void OnInteraction()
    {
        LockboxEnemies.instance.lockboxPosition = transform.position;
        base.OnInteraction();
        unlocked = true;
        _collider.enabled = false;
    }

    public override void OnColorMismatch()
    {
        if (_lastToolInteracted == ToolType.Sword)
        {
            OnInteraction();
        }
        else
        {
            base.OnColorMismatch();
        }
    }
}
