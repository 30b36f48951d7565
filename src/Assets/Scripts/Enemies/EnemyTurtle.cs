using UnityEngine;

public class EnemyTurtle : EnemyMoving
{
	public bool shellBroken;

	// called by ChoppableTurtleBack once the pickaxe breaks the shell; the sword can reach it from then on
	public void ShellBroken()
	{
		shellBroken = true;
		if (_swordable)
			_swordable.enableInteraction = true;
	}

	public override bool Hurt(float amount = 1, DamageSource damageSource = 0, KnockBack knockBack = null)
	{
		return shellBroken && base.Hurt(amount, damageSource, knockBack);
	}
}
