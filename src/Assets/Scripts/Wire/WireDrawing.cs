/*
 * Drawn wires link power sources, consumers and converters. On Complete a wire records its own
 * crossings and bounds, sweeps each segment for Wireables and NoDraw areas, and finds crossings
 * with other completed powered wires, then settles a power type and state. Over the following
 * Updates, a first pass pulls power from neighbouring wires and converter rechecks may follow. At
 * the end a stable wire colours itself and powers what it touches once, while any other state
 * destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WireDrawing: WorldDrawing
{
	/// <summary>
	/// Stays None until a connected wire, output or converter supplies a type.
	/// </summary>
	public PowerType powerType;
	public List<WireDrawing> 	connectedWires;
	public List<Wireable> 		connectedInputs;
	public List<Wireable> 		connectedOutputs;
	public List<Wireable> 		connectedConverters;
	public List<Vector3>		intersections;
	public bool destroying;
	public bool powerActivated = false;
	public bool firstPass = false;

	/// <summary>
	/// Set when a NoPower wire waits on its converters; converterRechecks caps these waits at one
	/// more than the converter count.
	/// </summary>
	public bool needConverterRecheck;
	public int converterRechecks;

	public WireState wireState; 

	public Bounds bounds;

	/// <summary>
	/// Set when a segment sweeps into a NoDraw collider other than one named ConverterNoDraw.
	/// </summary>
	private bool _noDrawCrossed = false;

	public override void Awake()
	{
		base.Awake();

		drawingType = DrawingType.Wire;
		_lineColor = Color.gray;
		thickness = 0.5f;
		_layerMask = LayerMaskConstants.Terrain | LayerMaskConstants.Wireable | LayerMaskConstants.NoDraw;
		splitMode = DrawingSplitMode.ByIntersection;

		connectedWires 		= new List<WireDrawing>();
		connectedOutputs 	= new List<Wireable>();
		connectedInputs 	= new List<Wireable>();
		connectedConverters	= new List<Wireable>();
		intersections 		= new List<Vector3>();

		zSpacing = 0f;
		_lineMeshType = LineMeshType.XYZ;

	}

	public override Drawing NewDrawingOfThisType()
	{
		WireDrawing wireDrawing = new GameObject().AddComponent<WireDrawing>();
		wireDrawing.name = "wire";

		return wireDrawing;
	}

	public override void Complete()
	{
		base.Complete();

		if (lines.Count > 0)
		{
			wireState = WireState.Stable;
			intersections = DrawingUtilities.FindIntersectionPoints2D(lines, true);
			FindBounds();
			FindConnections();
			TestWirables();
		}

		// Published even when the wire has no lines.
		Messenger.instance.Publish("wire", new Message(this, "complete"));

	}

	public void FindBounds()
	{
	
		float xMax, xMin, yMax, yMin, zMax, zMin;
		// Needs a first line with a point; the bounds are in local abstract-point space, not world
		// space.
		xMax = xMin = lines[0].abstractPoints[0].x;
		yMax = yMin = lines[0].abstractPoints[0].y;
		zMax = zMin = lines[0].abstractPoints[0].z;

		Line line;
		Vector3 pointVector;

		for (int i = 0; i < lines.Count; i++)
		{
			line = lines[i];
			for (int j = 0; j < line.abstractPoints.Count; j++)
			{
				pointVector = line.abstractPoints[j];
				if (pointVector.x < xMin) 	xMin = pointVector.x;
				else if (pointVector.x > xMax) xMax = pointVector.x;

				if (pointVector.y < yMin) 	yMin = pointVector.y;
				else if (pointVector.y > yMax) yMax = pointVector.y;

				if (pointVector.z < zMin) 	zMin = pointVector.z;
				else if (pointVector.z > zMax) zMax = pointVector.z;
			}


		}


		Vector3 boundSize = new Vector3(xMax-xMin,yMax-yMin,zMax-zMin);
		// The centre is the min corner plus half the size; x from 1 to 5 gives size 4 and centre
		// 3.
		Vector3 boundCenter = new Vector3(xMin,yMin,zMin) + boundSize/2;
		bounds = new Bounds(boundCenter, boundSize);

	}

	public void FindConnections()
	{
		Vector3 p1 = Vector3.zero;
		Vector3 p2 = Vector3.zero;
		RaycastHit hit = new RaycastHit();

		Drawing[] wires = DrawingManager.instance.wires.GetComponentsInChildren<WireDrawing>();
		float distCheckMod = 0.1f;
		float distMod = 0f;
		Vector3 lineNorm;

		foreach (Line l in lines)
		{
			for (int j = 0; j < l.abstractPoints.Count-1; j++)
			{
				p1 = transform.TransformPoint(l.abstractPoints[j]);
				p2 = transform.TransformPoint(l.abstractPoints[j+1]);
				// Each sweep starts 0.05 before p1 and runs the segment length plus 0.1, so a
				// segment of length 2 is covered from -0.05 to 2.05 and joints overlap.
				distMod = Vector3.Distance(p1,p2) + distCheckMod;
				lineNorm = (p2-p1).normalized;
				p1 +=  -lineNorm*distCheckMod/2;
				// The overlap at the start point takes priority over the sweep. Only its first
				// collider is used, and a NoDraw first collider yields no Wireable.
				Collider[] results = Physics.OverlapSphere(p1, 0.5f, LayerMaskConstants.Wireable | LayerMaskConstants.NoDraw );
				if (results.Length > 0 || Physics.SphereCast(p1,0.5f,lineNorm, out hit, distMod, LayerMaskConstants.Wireable | LayerMaskConstants.NoDraw))
				{
					Wireable wirable = null;
					Vector3 wirablePoint = Vector3.zero;
					if (results.Length > 0)
					{
						if (results[0].gameObject.layer != LayerConstants.NoDraw)
						{
							wirable = results[0].GetComponentInChildren<Wireable>();
							wirablePoint = p1;
						}
					}
					else
					{
						// Entering a plain NoDraw area ends the whole search, skipping wire
						// crossings and power merging; a ConverterNoDraw hit is just ignored.
						if (hit.collider.gameObject.layer == LayerConstants.NoDraw)
						{
							if (hit.collider.gameObject.name != "ConverterNoDraw")
							{
								_noDrawCrossed = true;
								wireState = WireState.NoPower;
								return;
							}
						}else
						{
							wirable = hit.collider.gameObject.GetComponentInChildren<Wireable>();
							wirablePoint = hit.point;
						}
					}
				
					if (wirable && wirable.enabled)
					{
						intersections.Add(wirablePoint);
						// Unpowered Wireables still add a spark point but are not linked; powered
						// ones enter each list once.
						if (wirable.powerType != PowerType.None)
						{
							if (wirable.converter)
							{
								if (!connectedConverters.Contains(wirable))
								{
									connectedConverters.Add(wirable);
									wirable.connectedWires.Add(this);
								}

							}else
							{
								if (wirable.input)
								{
									if (!connectedInputs.Contains(wirable))
									{
										connectedInputs.Add(wirable);
										wirable.connectedWires.Add(this);
									}
								}
								else
								{
									if (!connectedOutputs.Contains(wirable))
									{
										connectedOutputs.Add(wirable);
										wirable.connectedWires.Add(this);
									}
								}

							}
						}
					}
				}
			}	
		
			foreach (WireDrawing compare in wires)
			{
				if (compare == this) continue;

				// Only completed wires that already carry a power type are joined, and their
				// crossing points also become spark points.
				if (compare.completed && compare.powerType != PowerType.None) //find true intersections
				{
					List<Vector3> intersectPoints = null;
					bool foundIntersect = false;
					foreach (Line cl in compare.lines)
					{
						intersectPoints = DrawingUtilities.FindIntersectionPoints2D(l , cl, true );
						if (intersectPoints != null && intersectPoints.Count > 0)
						{
							foundIntersect = true;
							intersections.AddRange(intersectPoints);
						}
					}
					if (foundIntersect)
					{
						connectedWires.Add(compare);
						if (!compare.connectedWires.Contains(this)) compare.connectedWires.Add(this);
					}
				}
			}
		}

		// The first connected wire sets the type, and any later one that differs marks Crossed.
		foreach (WireDrawing wire in connectedWires)
		{
			if (powerType == PowerType.None)
			{
				powerType = wire.powerType;
			}else
			{
				if (wire.powerType !=  powerType)
				{
					wireState = WireState.Crossed;
				}
			}
		}
	}

	public void TestWirables()
	{
		// Such wires keep NoPower and get no first pass, so Update goes straight to its final
		// branch.
		if (_noDrawCrossed) return;
		if (wireState != WireState.Crossed)
		{
			// A wire touching no wires and no inputs is left without inputs, unless it meets more
			// than one converter or a converter plus an output.
			if (connectedWires.Count == 0 && connectedInputs.Count < 1)
			{
				if(connectedConverters.Count > 0)
				{
					if (connectedOutputs.Count < 1 && connectedConverters.Count == 1)
					{
						wireState = WireState.NoInputs;
					}
				}else
				{
					wireState = WireState.NoInputs;
				}
			}

			// Outputs and powered output-side converters supply the type, and any disagreement
			// marks Crossed.
			foreach (Wireable output in connectedOutputs)
			{
				if (powerType == PowerType.None)
				{
					powerType = output.powerType;
				}else
				{
					if (powerType != output.powerType) wireState = WireState.Crossed;
				}
			}

			foreach (Wireable converter in connectedConverters)
			{
				if (converter.input == false && converter.powerType != PowerType.None)
				{
					if (powerType == PowerType.None)
					{
						powerType = converter.powerType;
					}else
					{
						if (powerType != converter.powerType) wireState = WireState.Crossed;
					}		
				}
			}
			
			// A stable wire still without a type becomes NoPower, which Update may resolve from
			// neighbours or converters.
			if (powerType == PowerType.None && wireState == WireState.Stable) wireState = WireState.NoPower;
			
			if (wireState == WireState.Stable)
			{
				// Every input and converter must carry the settled type.
				foreach (Wireable input in connectedInputs)
				{
					if (powerType != input.powerType) wireState = WireState.Crossed;		
				}
				foreach (Wireable converter in connectedConverters)
				{
					if (powerType != converter.powerType) wireState = WireState.Crossed;		
				}
				
			}
		}

		// Crossed wires skip the first pass, so their next Update destroys them.
		firstPass = (wireState != WireState.Crossed) ? true : false;

	}

	public override void Update()
	{
		base.Update();

		if (firstPass)
		{
			firstPass = false;
			if (wireState == WireState.NoPower)
			{
				// A NoPower wire with somewhere to deliver takes the type of the first powered
				// neighbour; neighbours of types P then Q give P, then Crossed.
				if (connectedInputs.Count > 0 || connectedConverters.Count > 0)
				{
					foreach (WireDrawing wire in connectedWires)
					{
						if (powerType == PowerType.None)
						{
							if (wire.powerType != PowerType.None)
							{
								powerType = wire.powerType;
								wireState = WireState.Stable;
							}
						}else
						{
							if (wire.powerType != powerType) wireState = WireState.Crossed;
						}
					}
				}
			}

			if (wireState == WireState.Stable)
			{
				foreach (Wireable converter in connectedConverters)
				{
					// Input converters of the settled type receive power here.
					if (converter.input)
					{
						if (converter.powerType != powerType)
						{
							wireState = WireState.Crossed;
						}else
						{
							converter.Input(powerType);
						}
					}
				}
			}
		}
		else if (needConverterRecheck)
		{
			converterRechecks++;
			needConverterRecheck = false;
			// A powered output converter moves the wire to NoInputs with its type, which the final
			// branch treats as unstable.
			if (wireState == WireState.NoPower)
			{
				foreach (Wireable converter in connectedConverters)
				{
					if (converter.input == false)
					{
						if (powerType == PowerType.None)
						{
							if (converter.powerType != PowerType.None)
							{
								wireState = WireState.NoInputs;
								powerType = converter.powerType;
							}
						}else
						{
							if (converter.powerType != powerType)
							{
								wireState = WireState.Crossed;
								break;
							}
						}		
					}
				}
			}

			if (wireState == WireState.Stable)
			{
				foreach (Wireable converter in connectedConverters)
				{
					if (converter.input)
					{
						if (converter.powerType == powerType) wireState = WireState.Stable;
						if (converter.powerType != powerType)
						{
							wireState = WireState.Crossed;
							break;
						}
					}
				}
				foreach (Wireable input in connectedInputs)
				{
					if (input.powerType == powerType) wireState = WireState.Stable;
					if (input.powerType != powerType)
					{
						wireState = WireState.Crossed;
						break;
					}
				}
			}
		}
		else
		{

			// This check stops DestroyWire from running again on later frames.
			if (!destroying)
			{
				if (wireState == WireState.NoPower && connectedConverters.Count > 0)
				{
					// With 2 converters, waiting continues while fewer than 3 rechecks have run,
					// and each wait alternates with a recheck frame.
					if (converterRechecks < connectedConverters.Count+1)
					{
						needConverterRecheck = true;
					}
				
					foreach (Wireable converter in connectedConverters)
					{
						if (converter.input == false)
						{
							if (powerType == PowerType.None)
							{
								if (converter.powerType != PowerType.None)
								{
									wireState = WireState.NoInputs;
									powerType = converter.powerType;
							}
							}else
							{
								if (converter.powerType != powerType)
								{
									needConverterRecheck = false;
									wireState = WireState.Crossed;
									break;
								}
							}		
						}
					}
					// Wait for the recheck frame before judging the state.
					if (needConverterRecheck) return;
				}
				
				
				// Any state but Stable, including NoInputs and NoPower, destroys the wire.
				if (wireState != WireState.Stable)
				{
					DestroyWire();
				}else
				{
					// Runs once: inputs, input converters and outputs receive the type, then every
					// powered converter is told to Output.
					if (powerActivated == false)
					{
						powerActivated = true;
						materialOverride = new Material(Resources.Load<Shader>("Shaders/BlackLine"));
						materialOverride.color = Constants.GetColorFromPowerType(powerType);
						
						for (int i = 0; i < connectedInputs.Count; i++)		 connectedInputs[i].Input(powerType);
						for (int i = 0; i < connectedConverters.Count; i++) if (connectedConverters[i].input) connectedConverters[i].Input(powerType);
						for (int i = 0; i < connectedOutputs.Count; i++)    connectedOutputs[i].Input(powerType);
						for (int i = 0; i < connectedConverters.Count; i++) if (connectedConverters[i].powerType != PowerType.None) connectedConverters[i].Output();
					}
				}
			}

		}
	}

	public void DestroyWire()
	{
		// Crossing spreads, because each connected wire marked here is destroyed by its own final
		// Update branch.
		if (wireState == WireState.Crossed)
		{
			materialOverride = null;
			foreach (WireDrawing wire in connectedWires)
			{
				wire.wireState = WireState.Crossed;
			}
			
			int i = 0;
			foreach (Vector3 intersectPoint in intersections)
			{
				// Sparks appear at the first six points at most.
				if (i > 5) break;
				MakeSparks(intersectPoint);
				i++;
			}
		}
			
		foreach (Wireable output in connectedOutputs)
		{
			// Each Wireable is told whether the wire failed by crossing.
			output.Test(wireState == WireState.Crossed ? true : false);
		}
		foreach (Wireable input in connectedInputs)
		{
			input.Test(wireState == WireState.Crossed ? true : false);
		}
		foreach (Wireable converter in connectedConverters)
		{
			converter.Test(wireState == WireState.Crossed ? true : false);
		}
		foreach (Line l in lines)
		{
			l.Die(LineDeaths.Jaggy, EpicColors.Brown, 0.5f, 0.5f);
		}

		destroying = true;
	
	}
	public void MakeSparks(Vector3 point)
	{
		if (DrawingManager.instance && DrawingManager.instance.wireSparksObject)
		{
			GameObject sparks = Instantiate(DrawingManager.instance.wireSparksObject) as GameObject;
			sparks.transform.parent = transform;
			sparks.transform.position = point;
		}

	}

	public override bool GetNewPoint()
	{
		RaycastHit hit;
		if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit, 10000f , _layerMask))
		{
			// Returning false rejects the point, so NoDraw surfaces and spots within 0.5 of ink
			// cannot take wire.
			if (hit.collider.gameObject.layer == LayerConstants.NoDraw) return false;
			if (Liquids.instance && Liquids.instance.IsInk(hit.point, 0.5f)) return false;

			_inputPoint = hit.point;
		}else	
		{
			// With no hit, the point comes from the camera at the raw mouse position.
			_inputPoint = mainCamera.ScreenToWorldPoint(Input.mousePosition);
		}
		
		return true;
	}

	public override void Remove()
	{
		base.Remove();
		Messenger.instance.Publish("wire", new Message(this, "destroyed"));
	}

	public void LoadFromPointList(List<Vector3> points)
	{
		CreateNewLine();
		// Needs at least one point; each later point adds a segment from its predecessor, and the
		// wire then completes and connects at once.
		_currentLine.AddSinglePoint(points[0]);

		for (int i = 1; i < points.Count ; i++)
		{			
			_currentLine.AddSegment(points[i-1], points[i]);
		}

		CompleteCurrentLine();
		Complete();
	}

}
