/*
 * Keeps an enemy dormant until Unlock wakes it; after any Frozen state ends it plays its
 * appearance, waits one second, arms its damage trigger and chases, and no attack runs before it
 * is unlocked.
 */
using System.Collections;
using UnityEngine;
public class EnemyMimicChest : EnemyMoving {
	public bool unlocked = false;
	public bool canMove = false;
	public DamagePlayerTrigger damagePlayerTrigger;
	public void Unlock(){
		if(!unlocked){
			StartCoroutine(WakeUp());
		}
	}
	public IEnumerator WakeUp(){
		unlocked = true;
		while(currentAction == CreatureAction.Frozen){
			yield return null;
		}
		animator.SetTrigger("Appear");
		yield return new WaitForSeconds(1f);
		damagePlayerTrigger.gameObject.SetActive(true);
		currentAction = CreatureAction.Chasing;
		canMove = true;
	}
	public override void UpdateAttack(){
		if(!unlocked){ return; }
		base.UpdateAttack();
	}
	public override bool Die(){
		if(base.Die()){
			animator.SetTrigger("Die");
			damagePlayerTrigger.enabled = false;
			damagePlayerTrigger.gameObject.SetActive(false);
			return true;
		}
		return false;
	}
}
