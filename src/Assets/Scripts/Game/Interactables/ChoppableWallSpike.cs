/*
 * A wall spike that is destroyed by hits. On death it sets "IsDead", adds "Fall" if the last tool
 * was a pickaxe, and turns off its click collider. About 0.16 seconds later Update activates the
 * separate falling broken-spike object.
 */
using UnityEngine;

public class ChoppableWallSpike : InteractableDestructable
{
	private Animator _anim;
	private Quaternion _defaultRot;
	private Quaternion _neutralRot;
	public Collider clickBounds;
	public WallSpikeFalling broken;
	public bool isDead;
	private bool _brokenSpikeEnabled;
	private float _deathTimer = 0.16f;

	public override void Setup()
	{
		base.Setup();
		this._anim = base.GetComponentInChildren<Animator>();
	}

	public override void OnDeath()
	{
		this._anim.SetBool("IsDead", true);
		base.OnDeath();
		if (this._lastToolInteracted == ToolType.Pickaxe)
		{
			this._anim.SetTrigger("Fall");
		}
		this.clickBounds.enabled = false;
		this.isDead = true;
	}

	public override void OnInteraction()
	{
		base.OnInteraction();
		// "Hit" is skipped once health is zero or below.
		if (this._hp > 0f)
		{
			this._anim.SetTrigger("Hit");
		}
	}

	public override void Update()
	{
		base.Update();
		// The _brokenSpikeEnabled flag makes the broken spike activate only once.
		if (!this._brokenSpikeEnabled && this.isDead)
		{
			this._deathTimer -= Time.deltaTime;
			if (this._deathTimer <= 0f)
			{
				this.broken.gameObject.SetActive(true);
				this._brokenSpikeEnabled = true;
			}
		}
	}
}
