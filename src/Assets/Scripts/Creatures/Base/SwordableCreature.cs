using System.Collections.Generic;
using UnityEngine;

public class SwordableCreature : InteractableObject
{
	public Creature creature;

	private float _damage;
	private KnockBack _knockBack;

	public override void Start()
	{
		if (!creature)
			creature = GetComponentInParent<Creature>();
		supportedToolTypes = new List<ToolType>() { ToolType.Sword };
		_knockBack = new KnockBack();
		_knockBack.active = true;
		_knockBack.useVectorToTarget = true;
		_knockBack.supressY = true;
		base.Start();
	}

	public override void Interact(ToolType tool = ToolType.None, float power = 0, EpicColor color = EpicColor.None, Stickman actor = null)
	{
		base.Interact(tool, power, color, actor);
		if (tool == ToolType.Sword)
		{
			_damage = power;
			_knockBack.force = Mathf.Clamp(power * 10f, 15f, 50f);
		}
	}

	public override void OnInteraction()
	{
		if (creature)
			creature.Hurt(_damage, DamageSource.Sword, _knockBack);
		base.OnInteraction();
		enableInteraction = creature && creature.health > 0;
	}
}
