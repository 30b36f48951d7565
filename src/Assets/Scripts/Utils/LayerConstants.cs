public static class LayerConstants
{
	public const int Default = 0;
	public const int IgnoreRaycast = 2;
	public const int Terrain = 8;
	public const int Trees = 9;
	public const int Stickman = 10;
	public const int NoDraw = 11;
	public const int Rainable = 12;
	public const int Wireable = 13;
	public const int NGUI = 14;
	public const int DrawOnTop = 15;
	public const int NoStickmanCollision = 16;
}
