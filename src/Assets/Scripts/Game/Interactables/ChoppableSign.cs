/*
 * A sign that plays "Hit" on each interaction. It dies in one of two ways. A pickaxe blow triggers
 * "Fall", and Update then rotates the sign from its starting rotation toward an upright one over
 * 0.75 seconds. Any other tool triggers "Cut". In both cases the click collider is turned off.
 */
using UnityEngine;

public class ChoppableSign : InteractableDestructable
{
	public Collider clickBounds;
	private Animator _anim;
	private Quaternion _defaultRot;
	private Quaternion _neutralRot;
	private float _fallTimer;
	private float _fallTime = 0.75f;
	public bool isDead;
	private bool _hitWithPickaxe;

	public override void Setup()
	{
		base.Setup();
		this._anim = base.GetComponentInChildren<Animator>();
		this._defaultRot = base.transform.rotation;
		// The upright target keeps the Y and Z Euler angles and zeroes X.
		this._neutralRot = Quaternion.Euler(0f, base.transform.rotation.eulerAngles.y, base.transform.rotation.eulerAngles.z);
	}

	public override void OnDeath()
	{
		this._anim.SetBool("IsDead", true);
		base.OnDeath();
		if (this._lastToolInteracted == ToolType.Pickaxe)
		{
			this._anim.SetTrigger("Fall");
			this._hitWithPickaxe = true;
		}
		else
		{
			this._anim.SetTrigger("Cut");
		}
		this.clickBounds.enabled = false;
		this.isDead = true;
	}

	public override void OnInteraction()
	{
		base.OnInteraction();
		this._anim.SetTrigger("Hit");
	}

	public override void Update()
	{
		base.Update();
		// The t value is timer / 0.75. Quaternion.Lerp clamps t to 1, so overshooting on the last
		// frame still lands exactly on the upright rotation.
		if (this.isDead && this._hitWithPickaxe && this._fallTimer < this._fallTime)
		{
			this._fallTimer += Time.deltaTime;
			base.transform.rotation = Quaternion.Lerp(this._defaultRot, this._neutralRot, this._fallTimer / this._fallTime);
		}
	}
}
