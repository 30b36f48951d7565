using UnityEngine;

public interface ITool
{
	ToolType toolType { get; }
	EpicColor toolColor { get; }
	float toolPower { get; }
	float toolSpeed { get; }
	void SetHand(Hand newHand, Transform handTransform);
	void PlayInteractAnimation();
}
