/*
 * Turns a finished stroke drawing, or a texture on a generated grid mesh, into a stickman.
 * Complete (strokes) or LoadImage (texture) fixes the scale and bounds, finds or copies head,
 * eyes, feet and hands in drawing coordinates, and sets the parent Stickman's run speed from foot
 * spacing. Awake creates child transforms for the hands, feet, eyes, center and head, and Complete
 * and Update move them to the distorted feature points. After completion, Update does its work
 * only while the parent's bounds meet the camera frustum, unless forced. FindHead must run before
 * FindEyes and FindHands, and FindFeet before FindHands and SetRunSpeed, because each reads the
 * earlier results.
 */
using UnityEngine;
using System.Collections.Generic;

public class StickmanDrawing : CanvasDrawing
{
	/// <summary>
	/// Feature points are held in undistorted drawing coordinates and stay null until found or
	/// copied from the parent's features. They are read through GetValueOrDefault, so a missing
	/// point maps to the distorted origin.
	/// </summary>
	public Vector3? leftFoot;
	public Vector3? rightFoot;
	/// <summary>
	/// These child transforms are created in Awake. Their local positions are the distorted feature
	/// points, set in Complete and refreshed in Update.
	/// </summary>
	public Transform leftFootWorld;
	public Transform rightFootWorld;
	public Vector3? leftHand;
	public Vector3? rightHand;
	public Transform leftHandWorld;
	public Transform rightHandWorld;
	public Vector3? leftEye;
	public Vector3? rightEye;
	public Transform leftEyeWorld;
	public Transform rightEyeWorld;
	public Transform centerWorld;
	public Transform headWorld;
	/// <summary>
	/// Head rectangle in drawing coordinates. FindHead fills it for stroke drawings, and LoadImage
	/// builds it from the eyes for friends.
	/// </summary>
	public Rect head = new Rect();
	/// <summary>
	/// When set, MatchBounds keeps the raw width and height ratios in the scale instead of
	/// normalizing them to unit length.
	/// </summary>
	public bool intro;
	/// <summary>
	/// Lets Update run for a completed stickman even when it is outside the camera frustum.
	/// </summary>
	public bool forceDraw;
	public float stickmanScale = 0.9f;
	Stickman _parentStickman;
	public Color contrast;
	/// <summary>
	/// When set, UpdateLines, ForceDistort and Kill use the image mesh instead of the lines,
	/// provided that mesh exists.
	/// </summary>
	public bool useImage;
	private DrawingMesh _imageMesh;
	/// <summary>
	/// Holds the drawing's width and height as they were just before MatchBounds or LoadImage
	/// replaces them with the distortion frame size.
	/// </summary>
	public float heightPreDistortion;
	public float widthPreDistortion;
	public override void Awake()
	{
		// Each child transform starts at the local origin under this object, so it follows the
		// drawing until Complete or Update moves it.
		base.Awake();
		 
		//create objects
		rightHandWorld = new GameObject().transform; 
		rightHandWorld.parent = transform; 
		rightHandWorld.localPosition = Vector3.zero; 
		rightHandWorld.name = "Right Hand";
		leftHandWorld = new GameObject().transform;
		leftHandWorld.parent = transform; 
		leftHandWorld.localPosition = Vector3.zero; 
		leftHandWorld.name = "Left Hand";
		rightFootWorld = new GameObject().transform; 
		rightFootWorld.parent = transform; 
		rightFootWorld.localPosition = Vector3.zero; 
		rightFootWorld.name = "Right Foot"; 		
		leftFootWorld = new GameObject().transform;
		leftFootWorld.parent = transform; 
		leftFootWorld.localPosition = Vector3.zero; 
		leftFootWorld.name = "Left Foot"; 
		rightEyeWorld = new GameObject().transform; 
		rightEyeWorld.parent = transform; 
		rightEyeWorld.localPosition = Vector3.zero; 
		rightEyeWorld.name = "Right Eye"; 
		leftEyeWorld = new GameObject().transform; 
		leftEyeWorld.parent = transform; 
		leftEyeWorld.localPosition = Vector3.zero; 
		leftEyeWorld.name = "Left Eye";
		centerWorld = new GameObject().transform; 
		centerWorld.parent = transform; 
		centerWorld.localPosition = Vector3.zero; 
		centerWorld.name = "Center";
		headWorld = new GameObject().transform; 
		headWorld.parent = transform; 
		headWorld.localPosition = Vector3.zero; 
		headWorld.name = "Head";
	}
	public void SetStickman(Stickman parentStickman)
	{
		_parentStickman = parentStickman;
	}
	public override void Start()
	{
		base.Start();
		// Any drawing that is not a Friend is forced to the Stickman type and drawn orange.
		// Friends keep their type and are drawn blue.
		if(drawingType != DrawingType.Friend)
		{
			drawingType = DrawingType.Stickman;
			_lineColor = EpicColors.Orange;		
		}
		else
		{
			_lineColor = EpicColors.Blue;
		}
	}
	public override void Update()
	{
		if(completed)
		{
			// A completed stickman skips base.Update and all feature tracking while its parent's
			// bounds lie outside the camera frustum. With no parent, no camera or forceDraw set,
			// it always updates.
			if(_parentStickman == null || forceDraw || MainCamera.instance == null || GeometryUtility.TestPlanesAABB(MainCamera.instance.frustum, _parentStickman.bounds))
			{
				base.Update();			
				if(distortion != null)
				{
					// Feature points are stored undistorted, so each frame they pass through the
					// current distortion and follow its animation.
					rightHandWorld.localPosition = distortion.Distort(rightHand.GetValueOrDefault());
					leftHandWorld.localPosition = distortion.Distort(leftHand.GetValueOrDefault());
					rightEyeWorld.localPosition = distortion.Distort(rightEye.GetValueOrDefault());
					leftEyeWorld.localPosition = distortion.Distort(leftEye.GetValueOrDefault());
				
					rightFootWorld.localPosition = distortion.Distort(rightFoot.GetValueOrDefault());
					leftFootWorld.localPosition = distortion.Distort(leftFoot.GetValueOrDefault());
		
					Vector3 center = Vector3.zero;
					// The center transform tracks where the local origin lands after distortion.
					distortion.Distort(ref center);
					centerWorld.localPosition = center;		
					
					// Rect.center is a Vector2, so the head point is distorted with a z of zero.
					Vector3 headCenter = (Vector3)head.center;
					distortion.Distort(ref headCenter);
					headWorld.localPosition = headCenter;
				}
			}
		}
		else
		{
			// Until the drawing is completed it updates every frame, with no culling.
			base.Update();
		}
	}
	public override void UpdateLines()
	{
		// Image stickmen bypass the line renderer. The mesh is advanced and drawn each frame with
		// this transform's matrix and layer, and once it reports dead the drawing is flagged for
		// destruction.
		if(useImage && _imageMesh != null)
		{
			_imageMesh.Update();
			Graphics.DrawMesh(_imageMesh.mesh,transform.localToWorldMatrix,_imageMesh.material,gameObject.layer);
			if(_imageMesh.dead)
			{
				destroy = true;
			}
		
		}
		else
		{
			base.UpdateLines();
		}
	}
	public override bool LoadDrawing(DrawingData drawingData,bool skipComplete = false)
	{
		// Rotation is reset before loading. Complete and LoadImage tilt the drawing again
		// afterwards.
		transform.rotation = Quaternion.Euler(0f,0f,0f);
		return base.LoadDrawing(drawingData,skipComplete);
	}
	public void LoadImage(Material material,bool createNewMesh = false)
	{
		// The mesh is built only on the first call or when createNewMesh is set. Later calls just
		// swap the material.
		if(createNewMesh || _imageMesh == null)
		{	
			transform.rotation = Quaternion.Euler(0f,0f,0f);
			
			// The stroke lines are dropped, so only the image mesh represents this stickman.
			lines.Clear();
			useImage = true;
			Mesh mesh = new Mesh();
			
			int resolution = 5;//vertices per side of the image grid (5 gives 25 vertices)
			int count = resolution*resolution;
			
			int columns = resolution-1;

			float worldSize = 10f;
			
			Vector3[] vertices = new Vector3[count];
			Vector2[] uvs = new Vector2[count];
    		for (int index = 0; index < count; index++) {
				// The grid covers a 10 by 10 square with points 2.5 apart. x runs from -5 to 5
				// along a row, y runs from 5 down to -5 row by row, and the UV maps the square
				// onto 0 to 1. For example, index 7 is column 2, row 1: x = 0, y = 2.5, UV (0.5,
				// 0.75).
				float x = (index % resolution) * worldSize / columns - worldSize / 2f;
				float y = Mathf.Floor(index/resolution) * -worldSize / columns + worldSize / 2f;
				vertices[index] = new Vector3(x,y,0);
				uvs[index] = new Vector2((x + worldSize / 2f) / worldSize,(y + worldSize / 2f) / worldSize);
    		}

			// The 4 by 4 cells need two triangles each, which is 96 indices.
			int triLength = columns * columns * 6;
			
			int[] newTriangles = new int[triLength];
			
			int n = 0;
			int m = 0;
			int vertAdder = 0;
			// Even steps emit a cell's upper-left triangle (m, m+1, m+5) and advance m. Odd steps
			// use the saved vertAdder to emit the lower-right triangle (m+1, m+6, m+5). When m
			// reaches the last column it is bumped again, since that vertex starts no cell: the
			// first row gives (0,1,5), (1,6,5) … (3,4,8), then m jumps from 4 to 5 and the odd
			// step gives (4,9,8).
			for (int i = 0; i < triLength; i += 3) {
				if (n % 2 == 0) {
					vertAdder = m + 1;
					newTriangles[i] = m;
					newTriangles[i + 1] = vertAdder;
					newTriangles[i + 2] = m + resolution;
					m++;
					if(m % resolution - columns == 0)
					{
						m++;
					}
				}
				else {
					newTriangles[i] = vertAdder;
					newTriangles[i + 1] = vertAdder + resolution;
					newTriangles[i + 2] = vertAdder + resolution - 1;
				}
				n++;
			}
			
			mesh.vertices = vertices;

		  	mesh.triangles = newTriangles;
			mesh.uv = uvs;	
							
			_imageMesh = new DrawingMesh();

			_imageMesh.SetMesh(mesh,transform);
			
			_imageMesh.distortion = distortion; 			
			_imageMesh.material = material;		
			// Recentres the distortion object on this object before its frame sizes are used
			// below.
			distortion.transform.localPosition = Vector3.zero;
			// The texture's pixel size stands in for width and height only until the scale is set.
			// Further down, both are replaced by the distortion frame size.
			height = material.mainTexture.height;
			width = material.mainTexture.width;
			depth = 1f;
		
			// The scale keeps only the texture's aspect relative to the distortion frame: the
			// ratio vector is normalized to length 1 and multiplied by stickmanScale. A 200 by 400
			// texture on a frame with equal sides gives (0.447, 0.894) * 0.9 ≈ (0.40, 0.80).
			transform.localScale = new Vector3(width/distortion.topWidth,height/distortion.leftHeight).normalized * stickmanScale;
			// The two-argument constructor leaves z at zero, so z is restored to 1.
			transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y,1f);

			if(_parentStickman)
			{
				_parentStickman.SetColliderSize(transform.localScale);
			}

			// Unity's object test is false when the parent or its features are missing. Only in
			// that test's true case are feature points copied from the parent; otherwise the
			// current points stay as they are.
			bool isFriend =_parentStickman && _parentStickman.features;
			if(isFriend)
			{
				rightEye = _parentStickman.features.rightEye;
				leftEye = _parentStickman.features.leftEye;
				rightFoot = _parentStickman.features.rightFoot;
				leftFoot = _parentStickman.features.leftFoot;
				rightHand = _parentStickman.features.rightHand;
				leftHand = _parentStickman.features.leftHand;
				// The head box spans from 1 left of the left eye to 1 right of the right eye, is 2
				// high, and starts 3 below the left eye. Both eyes must have values here, or
				// .Value throws.
				head = new Rect(leftEye.Value.x - 1f,leftEye.Value.y - 3f,rightEye.Value.x - leftEye.Value.x + 2f,2f);
			}
					
			// If either foot is null, the run speed becomes its maximum of 1.8.
			SetRunSpeed();
		
			completed = true;
			rightHandWorld.localScale = new Vector3(stickmanScale,stickmanScale,stickmanScale);
			leftHandWorld.localScale = new Vector3(stickmanScale,stickmanScale,stickmanScale);
			rightEyeWorld.localScale = new Vector3(stickmanScale,stickmanScale,stickmanScale);
			leftEyeWorld.localScale = new Vector3(stickmanScale,stickmanScale,stickmanScale);
			headWorld.localScale = new Vector3(stickmanScale,stickmanScale,stickmanScale);

			// The bounds switch to the distortion frame's corners, and center becomes the middle
			// of that box.
			yMax = distortion.TLold.y;
			xMin = distortion.TLold.x;
			yMin = distortion.BRold.y;
			xMax = distortion.BRold.x;
			widthPreDistortion = width;
			heightPreDistortion = height;
			width = distortion.topWidth;
			height = distortion.leftHeight;

			center = new Vector3(xMin + width/2f,yMin + height/2f,zMin + depth/2f);

			if(_parentStickman)
			{				
				// The 30 degree tilt is applied only after the parent adapts, and only when the
				// parent asks for it.
				_parentStickman.AdaptToStickman();
				if(_parentStickman.rotateStickmanDrawing)
				{
					transform.rotation = Quaternion.Euler(30f,0f,0f);
				}		
			}
			
			// Tells the distortion's animator that the drawing is finished.
			distortion.GetComponent<Animator>().SetBool("Done",true);
		}
		else
		{
			_imageMesh.material = material;
		}
	}
	public override void Complete()
	{	
		// The combined mesh is turned off while base.Complete runs. It is rebuilt only after
		// MatchBounds has stretched the lines, so it holds their final shape.
		bool combine = useCombinedMesh;
		useCombinedMesh = false;
		base.Complete();
		
		MatchBounds();
		if(combine)
		{
			useCombinedMesh = true;
			combinedMesh = CombinedMesh.Get(this,_lineShader,lines);
		}
		
		bool isFriend =_parentStickman && _parentStickman.features;
		// FindHead runs for every drawing. Friends then copy eyes, feet and hands from the parent
		// instead of searching for them.
		FindHead();
		if(isFriend)
		{
			rightEye = _parentStickman.features.rightEye;
			leftEye = _parentStickman.features.leftEye;
			rightFoot = _parentStickman.features.rightFoot;
			leftFoot = _parentStickman.features.leftFoot;
			rightHand = _parentStickman.features.rightHand;
			leftHand = _parentStickman.features.leftHand;
		}
		else
		{
			// FindEyes needs the head. FindHands reads the head, eyes and feet, so it runs last.
			FindEyes();
			FindFeet();
			FindHands();
		}
				
		SetRunSpeed();
		if(distortion != null)
		{
		
			// Places the child transforms as soon as the features are known, using the same
			// mapping as Update.
			rightHandWorld.localPosition = distortion.Distort(rightHand.GetValueOrDefault());	
			leftHandWorld.localPosition = distortion.Distort(leftHand.GetValueOrDefault());
			rightEyeWorld.localPosition = distortion.Distort(rightEye.GetValueOrDefault());
			leftEyeWorld.localPosition = distortion.Distort(leftEye.GetValueOrDefault());
			rightFootWorld.localPosition = distortion.Distort(rightFoot.GetValueOrDefault());
			leftFootWorld.localPosition = distortion.Distort(leftFoot.GetValueOrDefault());
		
			Vector3 center = Vector3.zero;
			distortion.Distort(ref center);
			centerWorld.localPosition = center;
			
			Vector3 headCenter = (Vector3)head.center;
			distortion.Distort(ref headCenter);
			headWorld.localPosition = headCenter;
		}
		
		if(_parentStickman)
		{
			_parentStickman.AdaptToStickman();	
			// After the parent adapts, the drawing is tilted 35 degrees about x.
			transform.localRotation = Quaternion.Euler(35f,0f,0f);
		}
	
		distortion.GetComponent<Animator>().SetBool("Done",true);
	}
	public void ForceDistort()
	{
		// Only one renderer is distorted, chosen in priority order: image mesh, then combined
		// mesh, then the individual lines.
		if(useImage && _imageMesh != null)
		{
			_imageMesh.ForceDistort();
		}
		else
		if(useCombinedMesh && combinedMesh != null)
		{
			combinedMesh.ForceDistort();
		}
		else
		{
			foreach(Line line in lines)
			{
				line.ForceDistort();
			}
		}
	}
	public void MatchBounds()
	{
		foreach(Line line in lines)
		{
			line.Stretch(transform.position.x,transform.position.y,width,height,xMin,yMin,false);
		}
		// The scale is the drawn size divided by the distortion frame size. Intro drawings keep
		// that ratio times stickmanScale; other drawings keep only its direction, at length
		// stickmanScale. For example, width 6 and height 12 on a 3 by 3 frame give (2, 4): intro
		// (1.8, 3.6), otherwise about (0.40, 0.80).
		transform.localScale = new Vector3(width/distortion.topWidth,height/distortion.leftHeight);
		if(intro)
		{
			transform.localScale = transform.localScale * stickmanScale;
		}
		else
		{
			transform.localScale = transform.localScale.normalized * stickmanScale;
		}
		// Both branches leave z at zero from the two-argument constructor, so it is set back to 1.
		transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y,1f);

		if(_parentStickman)
		{
			_parentStickman.SetColliderSize(transform.localScale);
		}
		rightHandWorld.localScale = new Vector3(stickmanScale,stickmanScale,stickmanScale);
		leftHandWorld.localScale = new Vector3(stickmanScale,stickmanScale,stickmanScale);
		rightEyeWorld.localScale = new Vector3(stickmanScale,stickmanScale,stickmanScale);
		leftEyeWorld.localScale = new Vector3(stickmanScale,stickmanScale,stickmanScale);
		headWorld.localScale = new Vector3(stickmanScale,stickmanScale,stickmanScale);

		// From here on, the bounds, width and height describe the distortion frame, and the
		// feature searches that Complete runs next use these values.
		yMax = distortion.TLold.y;
		xMin = distortion.TLold.x;
		yMin = distortion.BRold.y;
		xMax = distortion.BRold.x;
		widthPreDistortion = width;
		heightPreDistortion = height;
		width = distortion.topWidth;
		height = distortion.leftHeight;
	}
	public void FindFeet()
	{
		List<Vector3> stickmanPoints = new List<Vector3>();
		Vector2 center;
		// xMidMax shrinks to the smallest x and xMidMin grows to the largest x among vertices
		// below minHeight, and xMid is their midpoint. minHeight marks the bottom third of the
		// height.
		float xMidMax = xMax;
		float xMidMin = xMin;
		float minHeight = yMin + height/3f;
		// This search uses mesh vertices, not abstractPoints.
		foreach(Line line in lines)
		{
			foreach(Vector3 vertex in line.mesh.vertices)
			{
				if(vertex.y < minHeight)
				{
					stickmanPoints.Add(vertex);
					if(vertex.x < xMidMax)
					{
						xMidMax = vertex.x;
					}
					if(vertex.x > xMidMin)
					{
						xMidMin = vertex.x;
					}
				}
			}
		}
		float xMid = (xMidMin + xMidMax)/2f;
		center = new Vector2(xMid,minHeight);
		float leftScore = 0f;
		float rightScore = 0f;
		foreach(Vector3 point in stickmanPoints)
		{
			// The score favours points far below minHeight and far out from xMid, with horizontal
			// distance at half weight, and the best point on each side becomes that foot. With
			// minHeight 4 and xMid 0, the point (-2, 1) scores 3 + 1 = 4. Points exactly at xMid
			// count for neither side, and a side with no point keeps its previous foot.
			float score = center.y - point.y + Mathf.Abs(center.x - point.x) * 0.5f;
			if(point.y < minHeight && point.x < xMid)
			{
				if(score > leftScore)
				{
					leftScore = score;
					leftFoot = point;							
				}
			}
			if(point.y < minHeight && point.x > xMid)
			{
				if(score > rightScore)
				{
					rightScore = score;
					rightFoot = point;							
				}
			}
		}
	}
	public void SetRunSpeed()
	{
		if(_parentStickman)
		{
			float minDist = 0.85f;
			float maxDist = 7f;
			
			float score = 0f;
			if(rightFoot != null && leftFoot != null)
			{
				// Wider feet mean slower running: the foot distance times the x scale maps the
				// range 0.85 to 7 onto 0 to 1, with z ignored. Feet 4 apart at scale 1 give (4 -
				// 0.85) / 6.15 ≈ 0.51, so the speed is 1.8 - 0.56 ≈ 1.24. At 0.85 or less the
				// speed is 1.8; at 7 or more it is 0.7.
				score = (Vector2.Distance(rightFoot.Value,leftFoot.Value) * transform.localScale.x - minDist) / (maxDist - minDist);
			}
			_parentStickman.runSpeed = Mathf.Clamp(1.8f - score * 1.1f,0.7f,1.8f);
		}
	}
	public void FindHead()
	{
		// Every band's x range starts at the top midpoint, so an empty band has zero width there.
		float topMid = xMin + width/2f;
		head.yMax = yMax;
		head.xMin = topMid;
		head.xMax = topMid;
		
		// The drawing is cut into 50 horizontal bands from yMax downward. Each band's x range
		// grows to cover the stroke segments that reach into it.
		float headScanInterval = 50f;
		float verticalScanInterval = height/headScanInterval;
		float previousWidth = 0f;				
		
		int? chosenIndex = null;
		
		List<Rect> rects = new List<Rect>();
		for(int i = 0; i < headScanInterval;i++)
		{
			Rect rect = new Rect();
			rect.xMin = topMid;
			rect.xMax = topMid;
			rect.yMin = yMax - ((i+1) * verticalScanInterval);
			rect.yMax = yMax - (i * verticalScanInterval);
			
			//find the bounds of this rect
			foreach(Line line in lines)
			{
				for(int j = 0; j < line.abstractPoints.Count -1;j++)
				{
					Vector3 first = line.abstractPoints[j];
					Vector3 second = line.abstractPoints[j + 1];
					bool firstSecondFlipped = first.y > second.y;
					
					bool firstBelowYMin = first.y < rect.yMin;
					bool firstAboveYMax = first.y > rect.yMax;
					
					bool secondBelowYMin = second.y < rect.yMin;
					bool secondAboveYMax = second.y > rect.yMax;

					//if both are too high or too low, then this line segment cant possibly intersect with
					//the scan area
					if((firstBelowYMin && secondBelowYMin) || (firstAboveYMax && secondAboveYMax))
					{
						continue;
					}
					
					bool firstYFault 	= firstBelowYMin || firstAboveYMax;				
					bool secondYFault 	= secondBelowYMin || secondAboveYMax;	

					// Where a segment reaches past a band edge, its crossing points with the
					// band's top and bottom lines are computed for the clipping below.
					if(firstYFault || secondYFault)
					{
						Vector2 intersectionYMax;
						Vector2 intersectionYMin;
						if(first.x != second.x)
						{
							// A horizontal segment never gets here: both ends share one y, so they
							// are either inside the band or skipped above together. The slope is
							// therefore never zero.
							float slope = (second.y - first.y) / (second.x - first.x);
							float yIntercept = (-slope * first.x) + first.y;

							//y = mx + b, solving for x: x = (y - b) / m
							intersectionYMax = new Vector3((rect.yMax - yIntercept) / slope,rect.yMax);
							intersectionYMin = new Vector3((rect.yMin - yIntercept) / slope,rect.yMin);

						}
						else
						{
							intersectionYMax = new Vector2(first.x,rect.yMax);
							intersectionYMin = new Vector2(first.x,rect.yMin);
						}

						//this vertical scan does not fall in between the segments two vertices, 
						//we must clip it
						if(firstYFault)
						{
							if(secondYFault)//we must clip both
							{
								// When a segment spans the whole band, both ends are replaced by
								// its crossings, and first keeps the side it started on.
								if(firstSecondFlipped)
								{

									first = intersectionYMax;//set up
									second = intersectionYMin;
								}
								else//flip
								{
									first = intersectionYMin;//set down 
									second = intersectionYMax;	
								}							
							}
						}
						else// we must clip second
						{
							if(secondYFault)
							{
								second = secondBelowYMin ? intersectionYMin : intersectionYMax; //set down : set up
							}							
						}
					}
					
					if(first.x < rect.xMin)
					{
						rect.xMin = first.x;
					}
					if(first.x > rect.xMax)
					{
						rect.xMax = first.x;
					}
					if(second.x < rect.xMin)
					{
						rect.xMin = second.x;
					}
					if(second.x > rect.xMax)
					{
						rect.xMax = second.x;
					}
				}
			}
			
			rects.Add(rect);
			//update eye info after we finish a row, so that we compare the first to second rows, then the second to thirds, then
			//the thirds to fourth nice and gradually
			
			float currentWidth = rect.xMax - rect.xMin;
			
			//has the rect stopped growing in width and started to decrease
			if(i > 0 && currentWidth < previousWidth && (chosenIndex == null || previousWidth > rects[chosenIndex.Value].width))
			{					
				chosenIndex = i - 1;
			}
			if(chosenIndex != null)
			{
			
				// The neck is the first band narrower than half the chosen width. The head ends at
				// that band's top and takes the widest x range of all bands above it. For example,
				// band widths 2, 4, 6, 5, 2.5 choose band 2 when band 3 is reached and stop at
				// band 4, since 2.5 is less than 3.
				if(currentWidth < rects[chosenIndex.Value].width/2f)
				{
					head.yMin = rects[i].yMax;
	
					for(int j = 0; j < i;j++)
					{					
						Rect currentRect = rects[j];

						if(currentRect.xMin < head.xMin)
						{
							head.xMin = currentRect.xMin;
						}
						if(currentRect.xMax > head.xMax)
						{
							head.xMax = currentRect.xMax;
						}		
					}
					break;
					
				}
			}

			previousWidth = currentWidth;
		}
		// If no band qualifies as the neck, the head keeps its previous yMin and a zero width at
		// the top midpoint.
		float widthPercentFull = head.width/width;	
		// Heads wider than half the drawing are trimmed sideways using 30 vertical strips. The
		// outer strips, more than 5 from the middle (0 to 9 and 21 to 29), test only the head's
		// upper half.
		if(widthPercentFull > 0.5f)//then maximize head bounds vertically	
		{				
			topMid = head.xMin + head.width/2f;
			float headScanIntervalWidth = 30f;
			float horizontalScanInterval = head.width/headScanIntervalWidth;
			float inferiorPercentSize = 0;
			
			bool foundBound = false;
			List<Rect> hRects = new List<Rect>();
			for(int i = 0; i < headScanIntervalWidth;i++)
			{
				inferiorPercentSize = 0f;
				if(Mathf.Abs(i - headScanIntervalWidth/2f ) > headScanIntervalWidth/6f)
				{
					inferiorPercentSize = head.height/2f;
				}
				
				Rect rect = new Rect();
				rect.xMin = head.xMin + i * horizontalScanInterval;
				rect.xMax = head.xMin + (i + 1) * horizontalScanInterval;
				rect.yMin = head.yMin + inferiorPercentSize;
				rect.yMax = head.yMax;
				
				hRects.Add(rect);
			}
			foreach(Rect currentRect in hRects)
			{		
				foundBound = false;
				foreach(Line line in lines)
				{
					for(int j = 0; j < line.abstractPoints.Count -1;j++)
					{
						
						Vector3 first = line.abstractPoints[j];
						Vector3 second = line.abstractPoints[j + 1];	
						second = first + (second - first);
						foundBound = DrawingUtilities.RectangleOverlapLineSegment(currentRect,first,second);
						if(foundBound)
						{
							break;
						}

					}
					if(foundBound)
					{
						break;
					}
				}		
				// An empty strip left of the middle moves the left edge to that strip's right
				// side, so the last empty strip there wins. The first empty strip right of the
				// middle sets the right edge and ends the trim.
				if(!foundBound)
				{
					if(currentRect.center.x < topMid)
					{
						head.xMin = currentRect.xMax;
					}
					else
					{
						head.xMax = currentRect.xMin;
						break;
					}			
				}
				
			}
		}
		// Padding is applied one edge at a time, each using the size already widened. For example,
		// width 10 becomes 11 after xMin moves, so xMax then grows by 1.1.
		float percent = 0.1f;//10% of the head size
		head.xMin -= head.width * percent;
		head.xMax += head.width * percent;
		head.yMin -= head.height * percent;
		head.yMax += head.height * percent;
	}
	public void FindHands()
	{
		float handScanAltitudeHigh;
		//if its a very wide head, then just assume its eye level is the height
		bool xMatch = head.width > width * 0.85f;
		bool xyMatch = xMatch && head.height > height * 0.75f;
		if(xMatch && !xyMatch)//sometimes head is the top and stomach is the chest and its one big round blob
		{
			// In the wide-but-short head case the scan starts three quarters of a head height
			// below the top; otherwise it starts one quarter below.
			handScanAltitudeHigh = yMax - head.height * 0.75f;
		}
		else
		{
			handScanAltitudeHigh = yMax - head.height * 0.25f;
		}

		float handScanAltitudeLow = yMax - height * 0.95f;

		
		float xMidd = xMin + width * 0.5f;
		
		// Two diagonals cross the bounding box: the left one falls from (xMin, high) to (xMax,
		// low), and the right one rises from (xMin, low) to (xMax, high). Points below the first
		// and above the second form the left wedge, and the reverse forms the right wedge.
		float angleScanLeft = (handScanAltitudeHigh - handScanAltitudeLow)/(xMin - xMax);
		float angleScanRight = (handScanAltitudeHigh - handScanAltitudeLow)/(xMax - xMin);
		
		float scanAltitudeBHLeft = handScanAltitudeHigh - angleScanLeft * xMin;
		float scanAltitudeBHRight = handScanAltitudeLow - angleScanRight * xMin;
		
		Vector2 centerLeft;
		Vector2 centerRight;

		float extremeScanDistance = width / 16f;
		
		// The target centers sit width/16 in from each side, a third of the way down the scan
		// height, or halfway down when the head fills half the drawing height or more.
		if(head.height < height/2f)
		{
			centerRight = new Vector2(xMax - extremeScanDistance,handScanAltitudeHigh - (handScanAltitudeHigh - handScanAltitudeLow)/3f);
			centerLeft = new Vector2(xMin + extremeScanDistance,handScanAltitudeHigh - (handScanAltitudeHigh - handScanAltitudeLow)/3f);
		}
		else
		{
			centerRight = new Vector2(xMax - extremeScanDistance,handScanAltitudeHigh - (handScanAltitudeHigh - handScanAltitudeLow)/2);
			centerLeft = new Vector2(xMin + extremeScanDistance,handScanAltitudeHigh - (handScanAltitudeHigh - handScanAltitudeLow)/2);
		}
		// width times height is the starting best distance, and a point is taken only if it is
		// closer than that to its target center.
		float maximumDistance = width*height;
		float distance;
		float closestRightDistance = maximumDistance;
		float closestLeftDistance = maximumDistance;
		float handScanLevel = yMax - height * 0.8f;//the scan level for removing 'floating hands';
				
		// Points within width/14 of the middle are never hand candidates.
		float percentOfWidth = 1f/14f;		
		float leftBound = xMidd - width * percentOfWidth;
		float rightBound = xMidd + width * percentOfWidth;
		
		Vector3? leftHandEmergency = null;
		Vector3? rightHandEmergency = null;

		// These are the fallbacks if no hand is found: the farthest point left (or right) of x = 0
		// that lies above handScanLevel. If there is none, they stay at zero.
		Vector3 closestRightLowerEmergency = Vector3.zero;		
		Vector3 closestLeftLowerEmergency = Vector3.zero;			

		Line rightLine = null;
		Line leftLine = null;
		
		foreach(Line line in lines)
		{
			
			foreach(Vector3 point in line.abstractPoints)
			{
				if(  leftFoot != null && point == leftFoot && rightFoot != null && point == rightFoot )
				{
					continue;
				}
				if(point.x < closestLeftLowerEmergency.x)
				{
					if(point.y > handScanLevel)
					{
						closestLeftLowerEmergency = point;
					}
				}
				if(point.x > closestRightLowerEmergency.x)
				{
					if(point.y > handScanLevel)
					{
						closestRightLowerEmergency = point;
					}
				}
				if(point.x < leftBound || point.x > rightBound)//define my shoulder width factor
				{
					if(point.x * angleScanLeft + scanAltitudeBHLeft > point.y && point.x * angleScanRight + scanAltitudeBHRight < point.y)
					{
						distance = Vector2.Distance(point,centerLeft);
						if(distance < closestLeftDistance)
						{
							// A candidate inside the head is kept only as an emergency hand when
							// the head is not a full blob and both eyes exist. Such a candidate
							// does not shrink the best distance and sets no line.
							if( head.Contains(point) &&  !xyMatch && leftEye != null && rightEye != null )
							{
								leftHandEmergency = point;
								
							}
							else
							{
								leftHand = point;
								closestLeftDistance = distance;
								leftLine = line;
							}
							
						}
					}					
					if(point.y > point.x * angleScanLeft + scanAltitudeBHLeft && point.y < point.x * angleScanRight + scanAltitudeBHRight)
					{
						distance = Vector2.Distance(point,centerRight);
						if(distance < closestRightDistance)
						{
							if(head.Contains(point) && !xyMatch && rightEye != null && leftEye != null)
							{
								rightHandEmergency = point;
								
							}
							else
							{
								rightHand = point;
								closestRightDistance = distance;
								rightLine = line;
							}
						}
					}				
				}
			}
	
		}
		// The fallback order is the emergency point inside the head, then the far-side point above
		// handScanLevel. Both apply only while the hand is still null.
		if(leftHand == null)
		{
			if(leftHandEmergency != null)
			{
				leftHand = leftHandEmergency;
			}
			else
			{
				leftHand = closestLeftLowerEmergency;
			}
				
		}
		if(rightHand == null)
		{
			if(rightHandEmergency != null)
			{	
				rightHand = rightHandEmergency;
			}
			else
			{
				rightHand = closestRightLowerEmergency;
			}	
		}
		// A hand taken from a stroke moves to that stroke's first or last point when that end is
		// on the same side, farther from the drawing center and outside the head. The last end is
		// compared against the distance already updated by the first.
		if(leftLine != null && leftHand != null)
		{
			// center here is the drawing's center field, and the Vector3 difference becomes a
			// Vector2, so z is ignored.
			float prevDist = Vector2.SqrMagnitude(center - leftHand.Value);
					
			Vector3 handPoint = leftLine.abstractPoints[0];
			if(handPoint.x < center.x && Vector2.SqrMagnitude(center - handPoint) > prevDist && !head.Contains(handPoint))
			{
				leftHand = handPoint;
				prevDist = Vector2.SqrMagnitude(center - leftHand.Value);
			}	
					
			handPoint = leftLine.abstractPoints[leftLine.abstractPoints.Count - 1];
			if(handPoint.x < center.x && Vector2.SqrMagnitude(center - handPoint) > prevDist && !head.Contains(handPoint))
			{
				leftHand = handPoint;
			}	
		}
		if(rightLine != null && rightHand != null)
		{
			float prevDist = Vector2.SqrMagnitude(center - rightHand.Value);
					
			Vector3 handPoint = rightLine.abstractPoints[0];
			if(handPoint.x > center.x && Vector2.SqrMagnitude(center - handPoint) > prevDist && !head.Contains(handPoint))
			{
				rightHand = handPoint;
				prevDist = Vector2.SqrMagnitude(center - rightHand.Value);
			}	
			handPoint = rightLine.abstractPoints[rightLine.abstractPoints.Count - 1];
			if(handPoint.x > center.x && Vector2.SqrMagnitude(center - handPoint) > prevDist && !head.Contains(handPoint))
			{
				rightHand = handPoint;
			}	
		}
	}
	public void FindEyes()				
	{	
		List<Line> internalLines = new List<Line>();
		
		// Eye candidates are strokes that lie wholly inside the head and above its lower third.
		foreach(Line line in lines)
		{
			bool contained = true;
			for(int i = 0; i < line.abstractPoints.Count;i++)
			{
				Vector3 point = line.abstractPoints[i];
				if(!head.Contains(point) || point.y < head.yMin + head.height/3f)
				{
					contained = false;
					break;
				}
			}
			if(contained)
			{
				internalLines.Add(line);
			}
		}							
		
		Line rightEyeLine = null;
		Line leftEyeLine = null;

			
		bool rightFound 	= false;
		bool leftFound 		= false;
		
		float zDepth 		= -zSpacing * (_zIndex + 1);
		// The left search line sits a sixteenth of the head width right of center. The left eye is
		// the shortest stroke that starts left of this line and has no point beyond it.
		float midPoint 		= head.center.x + head.width * (1f/16f);				
	
		foreach(Line line in internalLines)
		{			
			if(line.abstractPoints[0].x < midPoint)	
			{		
				if(leftEyeLine == null || line.length < leftEyeLine.length)
				{
					bool offensive = false;
					foreach(Vector3 point in line.abstractPoints)
					{
						offensive = point.x > midPoint;
						if(offensive)
						{
							break;
						}
					}
					if(!offensive)
					{
						leftEyeLine = line;					
						leftFound = true;
					}
				}
			}
		}
		
	
		if(leftFound)
		{
	
			Vector3 position = (Vector3)leftEyeLine.abstractBounds2d.center;
			// The eye is placed at the middle of the stroke's 2D bounds.
			position.z = zDepth;
			leftEye = position;
		}
		
		// The right eye search starts at the found left eye's x, or a sixteenth of the head width
		// left of center if there is no left eye.
		midPoint = leftEye != null ? leftEye.Value.x : head.center.x - head.width * (1f/16f);
		foreach(Line line in internalLines)
		{
			if(line.abstractPoints[0].x > midPoint)
			{
				if(rightEyeLine == null || line.length < rightEyeLine.length)
				{
					
					bool offensive = false;
					foreach(Vector3 point in line.abstractPoints)
					{
						offensive = point.x < midPoint;
						if(offensive)
						{
							break;
						}
					}
					if(!offensive)
					{
						rightEyeLine = line;
						rightFound = true;
					}
				}
			}
		}
		if(rightFound)
		{
	
			Vector3 position = (Vector3)rightEyeLine.abstractBounds2d.center;		
			position.z = zDepth;
			rightEye = position;
		}
		// A missing eye is mirrored across x = 0 from the other eye. If neither eye is found, both
		// sit head.width/6 either side of the head center, head.height/2.5 below yMax. For
		// example, a head 6 wide centered at 0 and 5 high, with yMax 10, gives eyes at x ±1, y 8.
		if(!rightFound)
		{
			if(leftFound)
			{
				rightEye = new Vector3(-leftEye.Value.x,leftEye.Value.y,leftEye.Value.z);
			}
			else
			{
				float xDistAway = head.width/6f;
				float yDistAway = yMax - head.height/2.5f;
				rightEye = new Vector3(head.center.x + xDistAway,yDistAway,zDepth);
			}
		}
		if(!leftFound)
		{
			if(rightFound)
			{
				leftEye = new Vector3(-rightEye.Value.x,rightEye.Value.y,rightEye.Value.z);
			}
			else
			{
				float xDistAway = head.width/6f;
				float yDistAway = yMax - head.height/2.5f;
				leftEye = new Vector3(head.center.x - xDistAway,yDistAway,zDepth);
			}
		}
	}

	public float Kill(DamageSource damageSource)
	{	
		// The fade time comes from whichever renderer is active. For lines it is the last line's
		// value, or 1 if there are no lines.
		if(useImage && _imageMesh != null)
		{
			return _imageMesh.SetDeath(damageSource);
		}
		else
		if(useCombinedMesh)
		{
			return combinedMesh.SetDeath(damageSource);
		}
		else
		{
			float fadeDuration = 1f;
			foreach(Line line in lines)
			{
				fadeDuration = line.SetDeath(damageSource);
			}
			return fadeDuration;
		}
	}
	
}
