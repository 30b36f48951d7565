public enum DamageSource
{
	None,
	Generic,
	Enemy,
	Rat,
	Sword,
	Ink,
	InkDestroy,
	Evil,
	Fire,
	FlameRock,
	GiantSnake,
	Drill,
	NAN
}
