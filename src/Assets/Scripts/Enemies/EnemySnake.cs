using UnityEngine;

public class EnemySnake : Enemy
{
	public float speed = 3f;
	public Vector3 direction = Vector3.right;
	public bool isBiteDamage;

	// the bite zone (SnakeBiteTrigger) replaces the attack triggers
	public override void UpdateAttack() { }

	protected override void UpdateAlive()
	{
		base.UpdateAlive();
		if (_spawning || currentAction == CreatureAction.Hit)
			return;

		transform.position += direction.normalized * speed * Time.deltaTime;

		if (isBiteDamage && _attackCooldownTimer <= 0f)
		{
			_vectorToTarget = Player.instance.transform.position - transform.position;
			if (animator)
				animator.SetTrigger("Attack");
			HitPlayer();
			_attackCooldownTimer = attackCooldown;
		}
	}

	// a SnakeFlipperTrigger turns the snake around
	public void OnFlipper()
	{
		direction = -direction;
		transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
	}
}
