/*
 * Routes tool use on a mimic chest: the first interaction with a sword or key wakes it, and later
 * sword hits damage it with knockback scaled by power.
 */
using System.Collections.Generic;
using UnityEngine;
public class EnemyMimicChestInteractable : InteractableObject {
	public EnemyMimicChest mimic;
	public bool armored = false;
	private float _damage;
	private KnockBack _knockback;
	public override void Start(){
		if(!mimic){
			mimic = GetComponent<EnemyMimicChest>();
		}
		supportedToolTypes = new List<ToolType>{
			ToolType.Sword,
			ToolType.Key
		};
		_knockback = new KnockBack();
		_knockback.active = true;
		_knockback.useVectorToTarget = true;
		_knockback.supressY = true;
		base.Start();
	}
	public override void Interact(ToolType tool = ToolType.None, float power = 0f, EpicColor color = EpicColor.None, Stickman actor = null){
		base.Interact(tool, power, color, actor);
		if(tool == ToolType.Sword){
			_damage = power;
			// Knockback is ten times the sword power, kept within 15 to 50: power 2 gives 20,
			// power 1 gives 15.
			_knockback.force = Mathf.Clamp(_damage * 10f, 15, 50);
		}
	}
	public override void OnInteraction(){
		if(!mimic.unlocked){
			mimic.Unlock();
		}
		else{
			if(_lastToolInteracted == ToolType.Sword){
				mimic.Hurt(_damage, DamageSource.Sword, _knockback);
			}
		}
		base.OnInteraction();
		// Interaction is switched back on after the base handling.
		enableInteraction = true;
	}
}
