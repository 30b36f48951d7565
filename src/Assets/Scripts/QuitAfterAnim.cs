/*
 * Turns off this object's Animator when an animation event calls AnimationEnd.
 */
using UnityEngine;

public class QuitAfterAnim : MonoBehaviour
{
	private Animator _animator;

	private void Start()
	{
		_animator = GetComponent<Animator>();
	}

	public void AnimationEnd()
	{
		_animator.enabled = false;
	}
}
