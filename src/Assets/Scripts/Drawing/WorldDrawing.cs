/*
 * Rebuilds a drawing in the world from saved line data. Lines are loaded flat in XY with splitting
 * turned off, and meshes switch back to XYZ once loading succeeds.
 */
using UnityEngine;

public class WorldDrawing: Drawing
{

	protected LayerMask 	_layerMask;

	public override void Awake()
	{
		base.Awake();

		_lineMeshType = LineMeshType.XYZ;
		zSpacing = 0.5f;
	}

	/// <summary>
	/// Lines with no points are skipped. If the data has no lines, or none could be built,
	/// completed is set and false is returned without calling Complete. New lines then stack from
	/// one past the last loaded line's zIndex.
	/// </summary>
	public override bool LoadDrawing(DrawingData drawingData, bool skipComplete = false)
	{
		bool drawSuccess = false;
		
		DrawingSplitMode prevSplit = splitMode;
		splitMode = DrawingSplitMode.None;

		if (_lineMeshType == LineMeshType.XYZ)
		{
			_lineMeshType = LineMeshType.XY;
		}
		
		if (drawingData.lines.Count > 0)
		{
			lines.Clear();
			name = drawingData.name;
			foreach (LineData l in drawingData.lines)
			{
				if (l.points.Count == 0) continue;
				
				CreateNewLine();
				_currentLine.LoadLineData(l);
				LineFromData();
				CompleteCurrentLine();	
			}
			
			if (lines.Count > 0)
			{
				_zIndex = lines[lines.Count-1].zIndex+1;

				if (!skipComplete) Complete();
				drawSuccess =  true;
			}
			else
			{
				Debug.LogWarning(gameObject.name + " " + gameObject.GetInstanceID() + " could not create lines from drawingData");
				completed = true;
				return false;
			}
		}else
		{
			Debug.LogWarning(gameObject.name + " " + gameObject.GetInstanceID() + " attempted to load drawingData with no lines");
			completed = true;
			return false;
		}
		_lineMeshType = LineMeshType.XYZ;
		splitMode = prevSplit;
		
		return drawSuccess;
	}
}
