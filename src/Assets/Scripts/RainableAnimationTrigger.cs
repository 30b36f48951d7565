/*
 * On each rain, after the base bookkeeping, fires the named trigger on the first Animator found in
 * its children.
 */
using UnityEngine;

public class RainableAnimationTrigger : Rainable
{
	public string trigger = "Trigger";

	public override void OnRain()
	{
		base.OnRain();
		Animator animator = GetComponentInChildren<Animator>();
		animator.SetTrigger(trigger);
	}
}
