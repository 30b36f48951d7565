/*
 * Hurts the player on every physics step the player stays inside this trigger, with optional
 * impulse knockback; damage, source and knockback are copied from a parent Enemy when one exists,
 * overriding inspector values.
 */
using UnityEngine;

public class DamagePlayerTrigger : MonoBehaviour {
	private void Awake() {
		this.collider = base.GetComponent<Collider>();
		if (!this.enemyParent) {
			this.enemyParent = base.GetComponentInParent<Enemy>();
		}
		if (this.enemyParent) {
			this.damage = this.enemyParent.damage;
			this.damageSource = this.enemyParent.damageSource;
			this.knockBack = this.enemyParent.knockBack;
		}
	}

	private void HitPlayer() {
		Player.instance.Hurt(this.damage, this.damageSource);
		if (this.knockBack != null && this.knockBack.active) {
			Vector3 force;
			if (this.knockBack.useVectorToTarget) {
				// Scaled by 10 and applied as an impulse, e.g. force 2 gives a 20-unit impulse
				// along the unit direction.
				force = (Player.instance.transform.position - base.transform.position).normalized * this.knockBack.force * 10f;
			} else {
				force = this.knockBack.direction.normalized * this.knockBack.force * 10f;
			}
			if (this.knockBack.supressY) {
				force.y = 0f;
			}
			Player.instance.rigidbody.AddForce(force, ForceMode.Impulse);
		}
	}

	public virtual void OnTriggerStay(Collider other) {
		// Frozen or just-hit enemies deal no contact damage; triggers without an enemy hit
		// whenever the player is inside.
		if (other.tag == "Player" && (!this.enemyParent || (this.enemyParent.currentAction != CreatureAction.Frozen && this.enemyParent.currentAction != CreatureAction.Hit))) {
			this.HitPlayer();
		}
	}

	public Enemy enemyParent;

	public float damage;

	public DamageSource damageSource;

	public KnockBack knockBack;

	public Collider collider;
}
