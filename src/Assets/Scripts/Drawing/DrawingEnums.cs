public enum DrawingType
{
	Stickman,
	Leaf,
	Wire,
	Egg,
	Rain,
	Ice,
	Pickaxe,
	Sword,
	Key,
	Friend
}

public enum DrawingSplitMode
{
	None,
	PerLine,
	LineAABB,
	ByInteractable,
	ByIntersection
}

public enum UndoResult
{
	FinalLineRemoved,
	LineRemoved,
	UndoFailed
}

public enum LineMeshType
{
	XY,
	XZ,
	XYZ
}

public enum LineDeaths
{
	None,
	Implode,
	Jaggy,
	Spin,
	Melt,
	SuckTowardsPoint
}
