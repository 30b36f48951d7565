/*
 * Holds a snake segment's animator, found among its children when none is assigned, and fires its
 * Fade trigger.
 */
using UnityEngine;

public class SnakeSection : MonoBehaviour {
	
	public Animator animator;
	
	void Start() {
		
		if (animator == null) {
			animator = GetComponentInChildren<Animator>();
			animator.logWarnings = false;
		}
	}
	
	public void Fade() {
		
		animator.SetTrigger("Fade");
	}
}
