/*
 * Turns on root motion and plays the animator state "Default" followed by level, for example
 * Default1.
 */
using UnityEngine;

public class TreeOfLife : MonoBehaviour {

	public Animator animator;

	public int level = 1;

	// Use this for initialization
	void Start () {
		animator.applyRootMotion = true;
		animator.Play("Default" + level.ToString());
	}
}
