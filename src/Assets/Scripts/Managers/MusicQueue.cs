public enum MusicQueue
{
	None,
	Calm,
	Combat,
	Boss,
	Special1,
	Special2,
	Town,
	LevelSelect1 = 8,
	LevelSelect2,
	LevelSelect3,
	LevelSelect4,
	LevelSelect5,
	LevelSelect6,
	LevelSelect7,
	LevelSelect8,
	LevelSelect9,
	DLCHorrorPad,
	DLCTechnoBass,
	DLCXylo,
	DLCOrgan,
	DLCLowStrings
}
