public enum HorizontalAlignment
{
	Center,
	Left,
	Right
}

public enum SpeechBubbleTextEffect
{
	None,
	Shake
}
