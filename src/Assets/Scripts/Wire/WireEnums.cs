public enum PowerType
{
	None,
	Blue,
	Red,
	Green,
	Yellow,
	Orange,
	Any
}

public enum WireState
{
	Stable,
	NoPower,
	NoInputs,
	Crossed
}
