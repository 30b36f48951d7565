public enum StickmanType
{
	Player,
	Friend,
	Miner,
	Farmer,
	Scientist,
	Chef,
	Fisherman
}

public enum StickmanVariant
{
	Happy,
	Sad,
	Scared,
	Angry
}

public enum StickmanAction
{
	None,
	Idle,
	Walking,
	Chopping,
	Attacking,
	Unlocking,
	Interacting
}

public enum StickmanVoice
{
	Alert,
	Angry,
	Celebrate,
	Death,
	Greet,
	Hurt,
	Interject,
	Monologue,
	Panic
}

public enum Hand
{
	None,
	Left,
	Right
}

public enum ToolType
{
	None,
	Pickaxe,
	Sword,
	Key
}
