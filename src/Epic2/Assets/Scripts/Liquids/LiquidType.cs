public enum LiquidType
{
	Ink,
	Lava,
	Water,
	Combined
}
