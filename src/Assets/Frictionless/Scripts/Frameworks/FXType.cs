public enum FXType
{
	Alert,
	Bite,
	Claw,
	Hit,
	Slash
}
