/*
 * Drop-down that, once closed, opens the sketchbook on the tab holding the given drawing instead
 * of returning to the game UI.
 */
using UnityEngine;

public class UIExplainShareDropDown : UIDropDown
{
	public DrawingType drawingType;
	public int drawingIndex;

	public override void TweenFinished()
	{
		if (_hiding)
		{
			_hiding = false;
			gameObject.SetActive(false);
			
			// Integer division groups drawings 8 to a tab: index 17 gives tab 2.
			GameScreen.instance.ShowSketchbookAtTab(drawingType, Mathf.FloorToInt(drawingIndex/8));
		}
	}
}
