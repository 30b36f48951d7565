/*
 * A fence section that falls over when cut. On death it switches to physics, spins with a torque,
 * and publishes "destroyed" on the "fence" channel. It publishes "wake" on "goblink" unless a
 * neighbour's cut has cleared wakeGoblins. Fences within 4 units that hear the message force their
 * own death 0.5 seconds later without waking goblins, so a whole row can fall as a chain. Once a
 * fence's rotation leaves its default, it sets "IsDead" 3 seconds later and is destroyed after 4
 * seconds.
 */
using System;
using UnityEngine;

public class ChoppableWoodFence : InteractableDestructable
{
	public Collider clickBounds;
	public bool isDead;
	private Animator _anim;
	private Quaternion _defaultRot;
	private float _deathCounter = 4f;
	private bool _knockedOver;
	public bool wakeGoblins = true;
	public Vector3 lastWakeGoblin;

	public override void Start()
	{
		base.Start();
		Messenger.instance.Subscribe("fence", new Action<Message>(this.OnFenceMessage));
		this.lastWakeGoblin = base.transform.position;
	}

	public override void Setup()
	{
		base.Setup();
		this._anim = base.GetComponentInChildren<Animator>();
		// The body stays kinematic until death, so the fence does not move under physics before it
		// is cut.
		this._rigidbody.isKinematic = true;
		this._defaultRot = base.transform.rotation;
	}

	public override void OnDeath()
	{
		base.OnDeath();
		this._anim.SetTrigger("Cut");
		this.clickBounds.enabled = false;
		this.isDead = true;
		this._rigidbody.isKinematic = false;
		this._rigidbody.AddTorque(Vector3.forward * 2f, ForceMode.VelocityChange);
		// Unsubscribing before publishing matters here: if this fence received its own message, it
		// would pass the distance check (zero) in OnFenceMessage.
		Messenger.instance.Unsubscribe("fence", new Action<Message>(this.OnFenceMessage));
		Messenger.instance.Publish("fence", new Message(this, "destroyed"));
		if (this.wakeGoblins)
		{
			Messenger.instance.Publish("goblink", new Message(this, "wake"));
		}
	}

	private float _neighborCutCounter;

	public override void Update()
	{
		// When the neighbour delay runs out, health is forced below zero.
		if (this._neighborCutCounter > 0f)
		{
			this._neighborCutCounter -= Time.deltaTime;
			if (this._neighborCutCounter <= 0f)
			{
				this._hp = -1f;
			}
		}
		base.Update();
		// Any change away from the starting rotation starts the 4-second countdown. "IsDead" is
		// set when 1 second remains, after 3 seconds, and the object is destroyed at zero.
		if (base.transform.rotation != this._defaultRot)
		{
			this._deathCounter -= Time.deltaTime;
			if (this._deathCounter <= 1f && !this._knockedOver)
			{
				this._knockedOver = true;
				this._anim.SetBool("IsDead", true);
			}
			if (this._deathCounter <= 0f)
			{
				Destroy(base.gameObject);
			}
		}
	}

	public void OnFenceMessage(Message message)
	{
		// The counter must be exactly zero. A fence already scheduled, or one whose countdown has
		// ended slightly below zero, ignores further messages.
		if (message.message == "destroyed" && this._neighborCutCounter == 0f)
		{
			ChoppableWoodFence woodFence = message.sender as ChoppableWoodFence;
			if (woodFence && Vector3.Distance(woodFence.transform.position, base.transform.position) < 4f)
			{
				// For example, with fences 3 units apart, each falls 0.5 seconds after the one
				// before it, and only the first fence cut by the player wakes goblins.
				this.wakeGoblins = false;
				this._neighborCutCounter = 0.5f;
			}
		}
	}
}
