/*
 * A choppable rock that, when destroyed, also shows its particle effect and disables the linked
 * SnakeHole component.
 */
using UnityEngine;

public class RockCrumble : ChoppableRock
{
	public GameObject particles;
	public SnakeHole snakehole;

	public override void OnDeath()
	{
		base.OnDeath();
		particles.SetActive(true);
		snakehole.enabled = false;
	}
}
