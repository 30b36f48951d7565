/*
 * The breakable shell of a turtle enemy. When the shell dies, every Animator under the parent gets
 * "ShellBroken". Clicks move from the shell bounds to the sword bounds, the player trigger is
 * turned off, and the turtle is told through ShellBroken.
 */
using UnityEngine;

public class ChoppableTurtleBack : InteractableDestructable
{
	private EnemyTurtle _turtle;
	public GameObject shellClickBounds;
	public GameObject swordClickBounds;

	public override void Setup()
	{
		base.Setup();
		// This replaces the animators found by the base class with all those under the parent, so
		// the turtle's body animators react too.
		this._animators = base.transform.parent.GetComponentsInChildren<Animator>();
		this._turtle = base.gameObject.GetComponentInParent<EnemyTurtle>();
	}

	public override void OnDeath()
	{
		base.OnDeath();
		for (int i = 0; i < this._animators.Length; i++)
		{
			Animator anim = this._animators[i];
			anim.SetTrigger("ShellBroken");
		}
		this.shellClickBounds.SetActive(false);
		this.swordClickBounds.SetActive(true);
		this.playerTrigger.enabled = false;
		this._turtle.ShellBroken();
	}

	public override void OnInteraction()
	{
		base.OnInteraction();
	}
}
