public enum ControlPanelTarget
{
	None,
	Lever1,
	Button,
	Lever2
}
