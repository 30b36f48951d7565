public enum TrackType
{
	Normal,
	Launcher
}
