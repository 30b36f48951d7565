public enum LevelID
{
	Unknown,
	Level1,
	Level2,
	Level3,
	Level4,
	Level5,
	Level6,
	Level7,
	Level8
}

public enum PuzzlePieceID
{
	Level1x1,
	Level1x2,
	Level2x1,
	Level2x2,
	Level3x1,
	Level3x2,
	Level4x1,
	Level4x2,
	Level5x1,
	Level5x2,
	Level6x1,
	Level6x2,
	Level7x1,
	Level7x2
}

public enum ColorBuddyID
{
	Level1x1,
	Level1x2,
	Level2x1,
	Level2x2,
	Level3x1,
	Level3x2,
	Level4x1,
	Level4x2,
	Level5x1,
	Level5x2,
	Level6x1,
	Level6x2,
	Level7x1,
	Level7x2
}

public enum GameAchievement
{
	FirstColorBuddy,
	FirstPuzzlePiece,
	FirstHeartContainer,
	BeatFirstBoss,
	DefeatEvilInk,
	SaveFriend,
	CollectionComplete,
	BacktrackForItem,
	ShareADrawing,
	DrawnBelowAllItems,
	DrawnBelowAllMap,
	DrawnBelowGauntlet,
	DrawnBelowBushBossNoDamage,
	DrawnBelowDragonBossNoDamage,
	DrawnBelowFinalBoss,
	DrawnBelowFinalFinalBoss,
	DrawnBelowNoHearts,
	DrawnBelowSpeedRun,
	DrawnBelowHardcore
}
