public enum CutsceneInstructionType
{
	None,
	Camera,
	Animator,
	Stickman
}

public enum AnimatorCutsceneAction
{
	Trigger,
	Bool,
	Float,
	Int,
	Clip
}

public enum CameraCutsceneAction
{
	StartCinematic,
	UpdateCinematic,
	EndCinematic,
	Shake
}

public enum CinematicTarget
{
	Transform,
	Position,
	Player
}

public enum CameraTransitionType
{
	Decelerating,
	Instant
}

public enum StickmanCutsceneAction
{
	Walk,
	Action,
	Speech,
	ChangeDrawing
}
