/*
 * A sword tool whose power grows with its drawn size and whose swing speed falls as its power
 * rises.
 */
using UnityEngine;

public class SwordDrawing : ToolDrawing
{	
	public override float toolSpeed 
	{
		get
		{
			// Speed drops by 1.25 per unit of power from 5 and is clamped to the range 1 to 5, so
			// power 2 gives 2.5. Reading this property also sets the animator speed.
			float speedPerPower = (_maxSpeed / _maxPower);
			float toolSpeed = _maxSpeed - (toolPower * speedPerPower);
			toolSpeed = Mathf.Clamp(toolSpeed,_minSpeed,_maxSpeed);
			distortion.animator.speed = toolSpeed;
			return toolSpeed;
		}
	}

	public override void Awake()
	{					
		base.Awake();
			
		toolType 		= ToolType.Sword;
		drawingType 	= DrawingType.Sword; 
		_handleOrigin 	= new Vector2(0.5f,0.025f);
		_minPower		= 0.25f;
		_maxPower		= 4f;
		_minSpeed		= 1f;
		_maxSpeed		= 5f;
	}	

	public override void Start()
	{
		base.Start();
		_lineColor = EpicColors.Gray;
	}
	protected override float SetPower()
	{
		float height 	= this.yMax - this.yMin;
		float width 	= this.xMax - this.xMin;

		// Power is (height + half the width) / 3.25, clamped to the range 0.25 to 4, so height 6.5
		// and width 0 give 2. Master tools double it after clamping, up to 8.
		float percent = (height + width/2f) / 3.25f;
						
		float power = Mathf.Clamp(percent,_minPower,_maxPower);
		if(masterTool)
		{
			power *= 2f;
		}
		return power;
	}
	public override Drawing NewDrawingOfThisType()
	{
		SwordDrawing drawingObject = new GameObject().AddComponent<SwordDrawing>() as SwordDrawing;
		drawingObject.name = Localization.Get(drawingType.ToString());
		return drawingObject;
	}
	public override void PlayInteractAnimation()
	{
		base.PlayInteractAnimation();
		distortion.animator.Play("attackright",0,0f);
	}
	
}
