/*
 * A skull that holds a collectible which cannot be picked up until the skull is destroyed. After
 * death, Update waits 0.75 seconds, then moves the item along an arc to a point 12 units further
 * along +X over 0.65 seconds. Only after that is the item collectible and its collider enabled.
 */
using UnityEngine;

public class ChoppableSnakeSkull : InteractableDestructable
{
    public Collectible collectible;
    public Collider clickBounds;
    public Animator skullAnimator;
    private bool _spitPuzzle;
    private float _itemSpitTimer;
    private Vector3 _itemStart;
    private Vector3 _itemEnd;
    private float _itemSpitTime = 0.65f;
    private float _itemSpitDelay = 0.75f;

    private void Awake()
    {
        // Awake locks the item and records the arc's start and end before any hit can happen.
        if (this.collectible)
        {
            this.collectible.canCollect = false;
            this.collectible.collider.enabled = false;
            this._itemStart = this.collectible.transform.position;
            this._itemEnd = this._itemStart;
            this._itemEnd.x += 12f;
        }
    }

    public override void OnDeath()
    {
        base.OnDeath();
        this.clickBounds.enabled = false;
        if (this.collectible)
        {
            this._itemSpitTimer = 0f;
            this._spitPuzzle = true;
        }
    }

    public override void OnInteraction()
    {
        base.OnInteraction();
        this.skullAnimator.SetTrigger("Hit");
    }

    public override void Update()
    {
        base.Update();
        if (this._spitPuzzle && this.collectible)
        {
            this._itemSpitTimer += Time.deltaTime;
            if (this._itemSpitTimer > this._itemSpitDelay)
            {
                // The arc's centre sits one unit below the midpoint. Slerp runs on the vectors
                // measured from that centre, and the centre is added back afterwards. For example,
                // start (0,0,0) and end (12,0,0) give centre (6,-1,0). The halfway point is then
                // about (6, 5.08, 0), so the item rises about 5 units.
                Vector3 a = (this._itemStart + this._itemEnd) * 0.5f;
                a -= Vector3.up;
                Vector3 a2 = this._itemStart - a;
                Vector3 b = this._itemEnd - a;
                // Vector3.Slerp clamps t to the 0–1 range, so the item stops at the end point even
                // if the timer overshoots.
                this.collectible.transform.position = Vector3.Slerp(a2, b, (this._itemSpitTimer - this._itemSpitDelay) / this._itemSpitTime);
                this.collectible.transform.position += a;
                // The arc finishes 1.4 seconds after death: the 0.75-second delay plus the
                // 0.65-second spit.
                if (this._itemSpitTimer > this._itemSpitTime + this._itemSpitDelay)
                {
                    this.collectible.canCollect = true;
                    this.collectible.collider.enabled = true;
                    this._spitPuzzle = false;
                }
            }
        }
    }
}
