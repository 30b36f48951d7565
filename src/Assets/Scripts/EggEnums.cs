public enum EggState
{
	None,
	Spotted,
	Shaking,
	Hatching,
	HatchFinished,
	Rotting,
	Eatting
}

public enum HatchType
{
	Bird,
	FatBird,
	RedDragon,
	BlueDragon
}
