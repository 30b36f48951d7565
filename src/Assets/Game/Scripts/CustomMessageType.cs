public enum CustomMessageType
{
	ControlPanel
}
