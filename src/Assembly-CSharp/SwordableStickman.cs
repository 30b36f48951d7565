/*
 * Makes a Stickman respond to the sword alone. Interact stores the sword's power as damage.
 * OnInteraction hurts the stickman by that amount, knocks it horizontally away from the player and
 * keeps interaction on only while it lives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class SwordableStickman : InteractableObject
{
	public Stickman stickman;
	public bool armored;

	private float _damage;
	
	public override void Start()
	{
		if (!stickman)
		{
			stickman = GetComponent<Stickman>();
		}

		supportedToolTypes = new List<ToolType>()
		{
			ToolType.Sword
		};

		base.Start();
	}
	
	public override void Interact(ToolType tool = ToolType.None, float power = 0, EpicColor color = EpicColor.None, Stickman actor = null)
	{
		base.Interact(tool, power, color, actor);
		if (tool == ToolType.Sword)
		{
			_damage = power;
		}
	}

	public override void OnInteraction()
	{
		stickman.Hurt(_damage, DamageSource.Sword);
		// The impulse is damage × 10, clamped to 15–50: power 2 gives 20, 0.5 gives 15 and 8 gives
		// 50.
		float rockAmount = Mathf.Clamp(_damage * 10f, 15f, 50f);
		Vector3 force = (transform.position - Player.instance.transform.position).normalized * rockAmount;
		force.y = 0f;
		stickman.rigidbody.AddForce(force, ForceMode.Impulse);
		
		base.OnInteraction();
		enableInteraction = !stickman.isDead;
	}
}
