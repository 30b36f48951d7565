public enum GraphicsLevel
{
	Low,
	Med,
	High
}

public enum QualityLevel
{
	Simple,
	Normal,
	Beautiful
}
