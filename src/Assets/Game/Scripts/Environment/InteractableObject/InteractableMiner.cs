public class InteractableMiner : InteractableDestructable
{
	// Only a miner's hits break it: the puzzle is to hand the miner a pickaxe.
	public override void Interact(ToolType tool = ToolType.None, float power = 0, EpicColor color = EpicColor.None, Stickman actor = null)
	{
		if (actor && actor.stickmanType == StickmanType.Miner) base.Interact(tool, power, color, actor);
	}
}
