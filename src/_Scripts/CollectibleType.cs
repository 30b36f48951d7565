public enum CollectibleType
{
	ColorBuddy,
	HeartPiece,
	PuzzlePiece
}
