using UnityEngine;

public class InteractableDestructable : InteractableObject
{
	public int maxHealth = 10;
	public bool singleInteraction;
	public bool dead;
	public AudioClip interactClip;

	protected float _hp;
	protected float _damage;
	protected Rigidbody _rigidbody;

	public float hp { get { return _hp; } }

	public override void Setup()
	{
		base.Setup();
		_hp = maxHealth;
		if (!_rigidbody) _rigidbody = GetComponentInChildren<Rigidbody>();
	}

	public override void Update()
	{
		base.Update();
		if (!dead && _hp <= 0f) OnDeath();
	}

	public override void Interact(ToolType tool = ToolType.None, float power = 0, EpicColor color = EpicColor.None, Stickman actor = null)
	{
		_damage = power;
		base.Interact(tool, power, color, actor);
	}

	// Takes the hit; a key is used up once, other tools can hit again until the object is destroyed.
	public override void OnInteraction()
	{
		_hp -= _damage;
		if (singleInteraction || _lastToolInteracted == ToolType.Key) enableInteraction = false;
	}

	public virtual void OnDeath()
	{
		dead = true;
		enableInteraction = false;
	}

	public virtual void PlayInteractionSound()
	{
		if (audioSource && interactClip) audioSource.PlayOneShot(interactClip);
	}

	public void SetColor(Color color)
	{
		foreach (Renderer r in (renderersParent ? renderersParent : gameObject).GetComponentsInChildren<Renderer>())
			r.material.color = color;
	}
}
