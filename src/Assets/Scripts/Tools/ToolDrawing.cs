/*
 * Turns a finished canvas drawing into a tool that a hand can carry. On completion it picks a
 * handle vertex, takes the colour with the most total line length, decides master status from the
 * drawing's name and derives power from its bounding area. That power sets the animation speed,
 * and SetHand parents the tool so its handle sits on the hand.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToolDrawing: CanvasDrawing, ITool
{
	public bool masterTool {get; set;}
	public ToolType toolType {get; set;}
	public EpicColor toolColor {get; set;}
	public float toolPower {get; set;}
	/// <summary>
	/// Speed is the inverse of power around 4.5, the midpoint of the power range. Power 4.5 gives
	/// 1, power 1 gives 4.5 clamped to 3, and a doubled master power of 16 gives 0.28 clamped to
	/// 0.33.
	/// </summary>
	public virtual float toolSpeed
	{
		get
		{
			float speed = ((_maxPower + _minPower) / 2) / toolPower;
			speed = Mathf.Clamp(speed, _minSpeed, _maxSpeed);
			return speed;
		}
	}
	public Transform toolPrefab;
	public Hand hand = Hand.Right;
	public bool carried;
	public Vector3 _handleOrigin;
	public Vector3 handlePoint;
	public float size;

	public StickmanDrawing stickmanDrawing;

	protected float _minSpeed = 0.33f;
	protected float _maxSpeed = 3.0f;
	protected float _minPower = 1.0f;
	protected float _maxPower = 8.0f;
	protected float _powerMod = 8.0f;

	public override void Awake() 
	{
		base.Awake();
	}

	public override void LoadDistortion()
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/ToolDistortion"));
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;

		distortion = go.GetComponent<Distortion>();
	}

	public override void FindExtents()
	{
		base.FindExtents();
		// Bounding area that SetPower divides by _powerMod.
		size = (xMax - xMin)*(yMax-yMin);
	}

	public override void Complete()
	{
		base.Complete();
		FindHandle();

		float colorTotal = 0f;
		Dictionary<EpicColor,float> colorFinder = new Dictionary<EpicColor, float>();

		// The comparison is strict, so on a tie the colour that reached the top total first keeps
		// it. For example, red 3 then blue 4 picks blue, and a further red 2 makes red 5 and the
		// winner.
		for (int i = 0; i < lines.Count; i++)
		{
			EpicColor epicColor = EpicColors.GetEnumFromColor(lines[i].originalColor);
			if (!colorFinder.ContainsKey(epicColor)) colorFinder.Add(epicColor, 0f);
			float newColorTotal =  colorFinder[epicColor] += lines[i].length;
			if (newColorTotal > colorTotal)
			{
				colorTotal = newColorTotal;
				toolColor = epicColor;
			}
		}

		if (toolType == ToolType.Pickaxe)
		{
			masterTool = (name == "Master Axe" || name == "Master Pick");
		}
		else
		{
			masterTool = (name == "Master " + toolType.ToString());
		}
		// This must follow the masterTool assignment, because SetPower doubles a master's power.
		toolPower = SetPower();

	}
	public void SetHand(Hand newHand, Transform handTransform)
	{

		// Hand.None keeps the previously set hand.
		if (newHand != Hand.None)
		{
			hand = newHand;
		}

		carried  = true;
		transform.parent = handTransform;
		switch (hand)
		{
		case Hand.Left:
			if (transform.localScale.x > 0) 
			{			
				Vector3 curS = transform.localScale;
				transform.localScale = new Vector3(-1*curS.x, curS.y, curS.z);
			}
			break;
		case Hand.Right:
			if (transform.localScale.x < 0) 
			{			
				Vector3 curS = transform.localScale;
				transform.localScale = new Vector3(-1*curS.x, curS.y, curS.z);
			}
				break;
		}
		transform.localRotation = Quaternion.identity;

		// When the x scale is mirrored, the handle's local x lands at -x in parent space, so the x
		// sign of the offset is flipped back.
		if (transform.localScale.x < 0)
		{
			transform.localPosition = new Vector3(handlePoint.x, -handlePoint.y, -handlePoint.z);    
		}
		else
		{
			transform.localPosition = -handlePoint;
		}

	}

	public void FindHandle()
	{
		// Needs a first line with vertices. The pivot is the fraction _handleOrigin of the bounds,
		// and the mesh vertex nearest to it in XY becomes the handle.
		Vector2 pivot = new Vector2(xMin + width*_handleOrigin.x, yMin + height*_handleOrigin.y);
		handlePoint = lines[0].mesh.vertices[0];
		float closestDist = Vector2.Distance((Vector2)handlePoint, pivot);
		
		foreach (Line l in lines)
		{
			foreach(Vector3 v3 in l.mesh.vertices)
			{
				float pointDist = Vector2.Distance((Vector2)v3, pivot);
				if (pointDist < closestDist)
				{
					closestDist = pointDist;
					handlePoint = v3;
				}
			}
		}
		handlePoint.z += 0.5f;
	}

	protected virtual float SetPower()
	{
		// For example, size 40 gives 5, and a master doubles that to 10, past the 8 cap.
		float power = Mathf.Clamp(size/_powerMod, _minPower, _maxPower);
		if (masterTool)
		{
			power*=2f;
		}

		return power;
	}

	public virtual void PlayInteractAnimation()
	{
		distortion.animator.speed = toolSpeed;
	}
}
