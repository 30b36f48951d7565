public static class LayerMaskConstants
{
	public const int Default = 1 << LayerConstants.Default;
	public const int IgnoreRaycast = 1 << LayerConstants.IgnoreRaycast;
	public const int Terrain = 1 << LayerConstants.Terrain;
	public const int Trees = 1 << LayerConstants.Trees;
	public const int Stickman = 1 << LayerConstants.Stickman;
	public const int NoDraw = 1 << LayerConstants.NoDraw;
	public const int Rainable = 1 << LayerConstants.Rainable;
	public const int Wireable = 1 << LayerConstants.Wireable;
	public const int NGUI = 1 << LayerConstants.NGUI;
}
