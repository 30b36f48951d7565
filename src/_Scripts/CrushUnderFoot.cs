/*
 * On trigger entry, fires "crush" for the player and "destroy" for an InkEnemy carrying
 * EnemyPitRat2, using the assigned animator or else this object's own.
 */
using UnityEngine;

public class CrushUnderFoot : MonoBehaviour {
	public Animator animator;

	// Use this for initialization
	void Start () {
		if(!animator) animator = GetComponent<Animator>();
	}

	public virtual void OnTriggerEnter(Collider collider) {
		if(collider.CompareTag("Player")) {
			animator.SetTrigger("crush");
		} else if (collider.CompareTag("InkEnemy")) {
			EnemyPitRat2 rat = collider.GetComponent<EnemyPitRat2>();
			if(rat) animator.SetTrigger("destroy");
		}
	}
}
