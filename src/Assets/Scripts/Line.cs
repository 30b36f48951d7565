/*
 * Builds and grows a Unity mesh for a drawn stroke of fixed thickness, with round discs capping
 * the ends and one quad joining each pair of consecutive points. Points come either one segment at
 * a time through AddSegment, or all at once through LoadLineData or LoadVector3List, which size
 * the vertex and index arrays once and then fill them. Each build path records its points in
 * abstractPoints and adds to length. MakeQuad caches the far edge of the last quad so the next
 * quad starts on it. Complete caps the end, snapshots originalVertices and clears that cache;
 * Stretch works from the snapshot, so Complete must come first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Line : DrawingMesh
{
	#region Variables
	/// <summary>
	/// Far-edge vertices (slots 2 and 3) of the last quad MakeQuad built with perpindicular false;
	/// the next such quad reuses them as its near edge. Vector3.zero in either one means unset.
	/// </summary>
	private Vector3 _lastQuad1, _lastQuad2;
	/// <summary>
	/// The same cache for quads built with perpindicular true, kept apart so XYZ strokes, which
	/// build both kinds per segment, join each strip only to itself.
	/// </summary>
	private Vector3 _lastQuadPerp1, _lastQuadPerp2;
	/// <summary>
	/// Full stroke width: quad edges reach half of it to each side of the centre line, and the end
	/// discs have a radius of half of it.
	/// </summary>
	private float _thickness;
	#endregion

	#region Properties
	public float thickness {
		get {
			return _thickness;
		}
	}
	#endregion

	#region Components
	public GameObject interactionGameObject;
	#endregion

	/// <summary>
	/// Running stroke length, raised per segment by the distance from quad vertex 0 to quad vertex
	/// 3; Stretch does not rescale it.
	/// </summary>
	public float length;

	public int zIndex;

	/// <summary>
	/// Vertices in one end disc: a centre plus rim vertices, so 13 gives 12 rim vertices 30 degrees
	/// apart and 25 gives 24 rim vertices 15 degrees apart.
	/// </summary>
	int _pointVertexResolution;

	/// <summary>
	/// True once abstractPoints or the loaded LineData has been simplified; Complete then skips
	/// simplifying again.
	/// </summary>
	public bool simplified;
	/// <summary>
	/// When set before LoadLineData or Complete, unsimplified input is simplified there.
	/// </summary>
	public bool needSimplified;

	#region Methods
	public Line(Shader lineShader, Color color, float thickness, LineMeshType meshType, Transform transform) {

		mesh = new Mesh();
		// With an empty triangle index list on submesh 0, the first append reads zero vertices and
		// zero indices and writes from index 0.
		mesh.SetIndices(new int[]{}, MeshTopology.Triangles, 0);
		
		material = new Material(lineShader);
		material.color = color;
		_originalColor = color;
		_thickness = thickness;

		_parentTransform = transform;
		
		// Only the transform passed in is used here; its forward axis also orients the quads in
		// MakeQuad.
		_parentDrawing = _parentTransform.GetComponent<Drawing> ();

		_meshType = meshType;

		//make it more or less smooth for 0.5
		_pointVertexResolution = _thickness < 0.5f ? 13 : 25;
	}
		
	/// <summary>
	/// Appends a filled disc of radius thickness/2 around point as a triangle fan from a centre
	/// vertex, and records point in abstractPoints. XY strokes get one disc in the XY plane, other
	/// types get one in the XZ plane, and XYZ adds a second disc in the YZ plane. The existing data
	/// is copied into larger arrays and reassigned to the mesh.
	/// </summary>
	public void AddSinglePoint(Vector3 point) {
		
		// The new block starts at the current array lengths, so its indices point past every
		// existing vertex.
		int vertexIndex = mesh.vertices.Length;
		int triangleIndex = mesh.triangles.Length;
		
		Vector3[] localVertices = mesh.vertices;
		int[] localTriangles = mesh.triangles;

		abstractPoints.Add(point);

		// With 13 vertices this is 360/12 = 30, so rim vertices 1 to 12 sit at 0, 30, ..., 330
		// degrees.
		float pointAngle = 360f / (_pointVertexResolution - 1f);

		// XYZ reserves two discs, 2*res vertices and 6*res indices; other types reserve one disc,
		// res vertices and room for res triangles.
		if (_meshType == LineMeshType.XYZ) {
			localVertices = ResizeVertices (localVertices, vertexIndex + _pointVertexResolution*2);
			localTriangles = ResizeTriangles (localTriangles, triangleIndex + _pointVertexResolution * 6);
		} else {
			localVertices = ResizeVertices (localVertices, vertexIndex + _pointVertexResolution);
			localTriangles = ResizeTriangles (localTriangles, triangleIndex + _pointVertexResolution*3);
		}

		localVertices[vertexIndex] = point;
		
		Vector3 axis = Vector3.up * _thickness / 2f;
		Vector3 normal = Vector3.back * _thickness / 2f;

		for (int i = 1; i < _pointVertexResolution; i++) {
			if (_meshType == LineMeshType.XY)
				localVertices[vertexIndex+i] = point + Quaternion.AngleAxis(pointAngle*(i-1), normal) * axis;
			else
				localVertices[vertexIndex+i] = point + Quaternion.AngleAxis(pointAngle*(i-1), axis) * normal;
		}

		// Fan triangles (centre, i+1, i+2) for i from 0 to res-3 join neighbouring rim vertices;
		// with 13 vertices that is 11 triangles ending at rim vertex 12.
		for (int i = 0; i + 2 < _pointVertexResolution; i++) {
			int triangleSubIndex = triangleIndex + i * 3;
			
			localTriangles[triangleSubIndex] = vertexIndex;
			localTriangles[triangleSubIndex+1] = vertexIndex + i + 1;
			localTriangles[triangleSubIndex+2] = vertexIndex + i + 2;
		}

		int lastTriangleIndex;

		// The closing triangle (centre, last rim, first rim) completes the ring. For XYZ it goes
		// at the end of the first disc's index block, res*3 before the array end; otherwise it
		// takes the last three slots.
		if (_meshType == LineMeshType.XYZ)
			lastTriangleIndex = localTriangles.Length - _pointVertexResolution*3 - 3;
		else
			lastTriangleIndex = localTriangles.Length - 3;
		
		localTriangles[lastTriangleIndex] = vertexIndex;
		localTriangles[lastTriangleIndex + 1] = vertexIndex + _pointVertexResolution - 1;
		localTriangles[lastTriangleIndex + 2] = vertexIndex + 1;

		if (_meshType == LineMeshType.XYZ) {
			// The second disc follows the first directly: its vertices start res further on and
			// its indices 3*res further on.
			vertexIndex += _pointVertexResolution;
			triangleIndex += _pointVertexResolution * 3;
			
			localVertices[vertexIndex] = point;

			Vector3 axis2 = Vector3.right * _thickness / 2f;

			for (int i = 1; i < _pointVertexResolution; i++) {
				localVertices[vertexIndex+i] = point + Quaternion.AngleAxis(pointAngle*(i-1), axis2) * axis;
			}
			
			for (int i = 0; i + 2 < _pointVertexResolution; i++) {
				int triangleSubIndex = triangleIndex + i * 3;
				
				localTriangles[triangleSubIndex] = vertexIndex;
				localTriangles[triangleSubIndex+1] = vertexIndex + i + 1;
				localTriangles[triangleSubIndex+2] = vertexIndex + i + 2;
			}

			lastTriangleIndex = localTriangles.Length - 3;
			
			localTriangles[lastTriangleIndex] = vertexIndex;
			localTriangles[lastTriangleIndex + 1] = vertexIndex + _pointVertexResolution - 1;
			localTriangles[lastTriangleIndex + 2] = vertexIndex + 1;

		}

		// Vertices are assigned before triangles so that every index is within the vertex array
		// when the triangles are set.
		mesh.vertices = localVertices;
		mesh.triangles = localTriangles;
		mesh.RecalculateBounds();
	}
	
	/// <summary>
	/// Appends the quad from start to end and records end in abstractPoints. For non-XYZ strokes
	/// whose abstractPoints already held two or more points, only the quad's far two vertices are
	/// added, and its triangles reach back to the previous last two vertices, which MakeQuad's
	/// cache makes equal to this quad's near edge. XYZ strokes always add two full crossed quads: 8
	/// vertices and 12 indices.
	/// </summary>
	public void AddSegment(Vector3 start, Vector3 end) {
		
		int vertexIndex = mesh.vertices.Length;
		Vector3[] localVertices = mesh.vertices;
		int[] localTriangles = mesh.triangles;
		int triangleIndex = mesh.triangles.Length;
		
		// Set to -2 when the edge is shared, so the indices become vertexIndex-2, -1, 0 and -1,
		// +1, 0: the old far edge plus the two new vertices.
		int zeroOrNegativeTwo = 0;

		bool previousExists = false;
		// When only one point is stored, the Contains check keeps start from being stored twice if
		// AddSinglePoint already recorded it.
		if (abstractPoints.Count > 1)
			previousExists = true;
		else if ( !abstractPoints.Contains(start) )
			abstractPoints.Add(start);

		// XY strokes get a flat quad. Other types pass perpindicular true, and XYZ also builds the
		// flat quad as quad2.
		Vector3[] quad = MakeQuad(start, end, !(_meshType == LineMeshType.XY));
		
		bool singleSegmentCircle = false;
		if (previousExists)
			abstractPoints.Add(end);
		else
			abstractPoints.Add(end);

		if (_meshType == LineMeshType.XYZ) {

			Vector3[] quad2 = MakeQuad(start, end, false);

			localVertices = ResizeVertices(localVertices, localVertices.Length + 8);

			localVertices[vertexIndex] = quad[0];
			localVertices[vertexIndex+1] = quad[1];
			localVertices[vertexIndex+2] = quad[2];
			localVertices[vertexIndex+3] = quad[3];

			localVertices[vertexIndex+4] = quad2[0];
			localVertices[vertexIndex+5] = quad2[1];
			localVertices[vertexIndex+6] = quad2[2];
			localVertices[vertexIndex+7] = quad2[3];

			localTriangles = ResizeTriangles(localTriangles, localTriangles.Length + 12);
			
			// Triangles (0,1,2) and (1,3,2) split each quad along its 1–2 diagonal; vertices 0 and
			// 1 form the start edge and 2 and 3 the end edge.
			localTriangles[triangleIndex] = vertexIndex;
			localTriangles[triangleIndex + 1] = vertexIndex + 1;
			localTriangles[triangleIndex + 2] = vertexIndex + 2;
			localTriangles[triangleIndex + 3] = vertexIndex + 1;
			localTriangles[triangleIndex + 4] = vertexIndex + 3;
			localTriangles[triangleIndex + 5] = vertexIndex + 2;

			localTriangles[triangleIndex + 6] = vertexIndex + 4;
			localTriangles[triangleIndex + 7] = vertexIndex + 5;
			localTriangles[triangleIndex + 8] = vertexIndex + 6;
			localTriangles[triangleIndex + 9] = vertexIndex + 5;
			localTriangles[triangleIndex + 10] = vertexIndex + 7;
			localTriangles[triangleIndex + 11] = vertexIndex + 6;
		} else {
			
			//we were still building the last line, just stretch out the vertices
			if (singleSegmentCircle) {
				localVertices = mesh.vertices;
				
				localVertices[localVertices.Length-2] = quad[2];
				localVertices[localVertices.Length-1] = quad[3];
				
				mesh.vertices = localVertices;

				mesh.RecalculateBounds();
				length += Vector3.Distance(quad[0], quad[3]);
				
				return;
			}
			
			if (previousExists) {
				
				localVertices = ResizeVertices(localVertices, localVertices.Length + 2);

				localVertices[vertexIndex] = quad[2];
				localVertices[vertexIndex+1] = quad[3];

				zeroOrNegativeTwo = -2;

			} else {
				
				localVertices = ResizeVertices(localVertices, localVertices.Length + 4);

				localVertices[vertexIndex] = quad[0];
				localVertices[vertexIndex+1] = quad[1];
				localVertices[vertexIndex+2] = quad[2];
				localVertices[vertexIndex+3] = quad[3];
			}

			localTriangles = ResizeTriangles(localTriangles, localTriangles.Length + 6);
			
			localTriangles[triangleIndex] = vertexIndex + zeroOrNegativeTwo;
			localTriangles[triangleIndex + 1] = vertexIndex + 1 + zeroOrNegativeTwo;
			localTriangles[triangleIndex + 2] = vertexIndex + 2 + zeroOrNegativeTwo;
			localTriangles[triangleIndex + 3] = vertexIndex + 1 + zeroOrNegativeTwo;
			localTriangles[triangleIndex + 4] = vertexIndex + 3 + zeroOrNegativeTwo;
			localTriangles[triangleIndex + 5] = vertexIndex + 2 + zeroOrNegativeTwo;
		}
		
		mesh.vertices = localVertices;
		mesh.triangles = localTriangles;
		mesh.RecalculateBounds();
		
		// Example: XY stroke, thickness 1, parent forward +Z, start (0,0,0), end (3,0,0). MakeQuad
		// gives (0,0.5,0), (0,-0.5,0), (3,0.5,0), (3,-0.5,0), so length grows by the distance from
		// the first to the fourth, about 3.16.
		length += Vector3.Distance(quad[0],quad[3]);
	}

	/// <summary>
	/// Returns four vertices: 0 and 1 on the start side and 2 and 3 on the end side, each
	/// thickness/2 along a side direction. For non-XYZ strokes that direction is the segment
	/// crossed with the parent's backward axis; for XYZ it is cross(end, start) crossed with the
	/// segment. perpindicular crosses it with the segment once more, turning it to right angles
	/// with both. Each call moves the matching cache, so calls must follow the segments in order,
	/// once per kind per segment.
	/// </summary>
	Vector3[] MakeQuad(Vector3 start, Vector3 end, bool perpindicular = false) {

		float thicknessB = _thickness / 2f;

		Vector3[] vects = new Vector3[4];

		//get our normal so we can build our square on that plane
		Vector3 dotFacingNormal;
		if (_meshType != LineMeshType.XYZ)
			dotFacingNormal = Vector3.Cross(end - start, -_parentTransform.forward);
		else {
			//we dont take the start into consideration b/c the start usually appears correct
			dotFacingNormal = Vector3.Cross(Vector3.Cross(end, start), end - start);
		}
		if (perpindicular) {
			dotFacingNormal = Vector3.Cross(dotFacingNormal, end - start);
			// Unity's Normalize leaves a vector too short to normalise at zero, so a zero-length
			// segment, or one along the parent's forward axis, collapses the quad onto its centre
			// line.
			dotFacingNormal.Normalize();
			// A cached far vertex lying exactly at the origin reads as unset, and the near edge is
			// then rebuilt around start.
			if ( _lastQuadPerp1 == Vector3.zero || _lastQuadPerp2 == Vector3.zero ) {
				vects[0] = start + dotFacingNormal * thicknessB;
				vects[1] = start + dotFacingNormal * -thicknessB;
			} else {
				vects[0] = _lastQuadPerp1;
				vects[1] = _lastQuadPerp2;
			}

		} else {

			dotFacingNormal.Normalize();
			
			if ( _lastQuad1 == Vector3.zero || _lastQuad2 == Vector3.zero ) {
				vects[0] = start + dotFacingNormal * thicknessB;
				vects[1] = start + dotFacingNormal * -thicknessB;
			} else {
				vects[0] = _lastQuad1;
				vects[1] = _lastQuad2;
			}

		}
		
		vects[2] = end + dotFacingNormal * thicknessB;
		vects[3] = end + dotFacingNormal * -thicknessB;

		//we store current quads so that as long as the next quad doesnt differ then we can use previous
		if (perpindicular) {
			_lastQuadPerp1 = vects[2];
			_lastQuadPerp2 = vects[3];
		} else {
			_lastQuad1 = vects[2];
			_lastQuad2 = vects[3];
		}

		return vects;

	}

	/// <summary>
	/// Returns a new array of newSize with vertexList's entries at the front and zero vectors after
	/// them. newSize must be at least vertexList.Length, or the copy throws
	/// IndexOutOfRangeException.
	/// </summary>
	public Vector3[] ResizeVertices(Vector3[] vertexList, int newSize) {
		Vector3[] retList = new Vector3[newSize];

		for (int i = 0; i < vertexList.Length; i++) {
			retList[i] = vertexList[i];
		}
		return retList;
	}

	/// <summary>
	/// Same as ResizeVertices for indices. Slots left unwritten hold 0, which forms degenerate
	/// triangles on vertex 0.
	/// </summary>
	public int[] ResizeTriangles(int[] triangleList, int newSize) {
		int[] retList = new int[newSize];

		for (int i = 0; i < triangleList.Length; i++) {
			retList[i] = triangleList[i];
		}
		return retList;
	}

	/// <summary>
	/// Builds a whole stroke from LineData in one pass into arrays sized up front: a start disc
	/// laid out as in AddSinglePoint's first disc, then one quad per point pair, with AddSegment's
	/// layout and edge sharing. lineData.points must hold at least one point, because points[0] is
	/// read unchecked. No end disc is added here.
	/// </summary>
	public void LoadLineData(LineData lineData) {
		
		zIndex = lineData.zIndex;

		// Simplification happens before any point is read, so the mesh, abstractPoints and
		// simplified all follow the simplified data.
		if (needSimplified && !lineData.simplified) {
			lineData = DrawingUtilities.SimplifyLineData(lineData);
		}
		simplified = lineData.simplified;

		Vector3 start = lineData.points[0].ToVector3();
		
		int vertexIndex = mesh.vertices.Length;
		int triangleIndex = mesh.triangles.Length;
		
		int vertexIndex2 = vertexIndex;
		int triangleIndex2 = vertexIndex;
		
		int vertexIndex3 = vertexIndex;
		int triangleIndex3 = vertexIndex;
		
		int pointsCount = lineData.points.Count;

		
		Vector3[] localVertices = mesh.vertices;
		int[] localTriangles = mesh.triangles;
		
		abstractPoints.Add(start);
		
		//add on the first point
		int pointVertices = _thickness < 0.5f ? 13 : 25;
		
		// These track where the next segment writes, starting right after the disc block.
		vertexIndex2 = vertexIndex + pointVertices;
		triangleIndex2 = triangleIndex + pointVertices*3;
		
		vertexIndex3 = vertexIndex + pointVertices;
		triangleIndex3 = triangleIndex + pointVertices*3;

		// For XYZ, 8 vertices and 12 indices are reserved per point. Other types reserve
		// 2*pointsCount vertices, which is 4 for the first quad and 2 for each later one. Example:
		// XY, thickness 0.3, 5 points, empty mesh: 13 + 2 + 2*4 = 23 vertices and 39 + 30 = 69
		// indices.
		if (_meshType == LineMeshType.XYZ) {
			triangleIndex3 += 12*pointsCount;
			vertexIndex3 += 8*pointsCount;
		} else {
			triangleIndex3 += 6*pointsCount;
			vertexIndex3 += 2;
			vertexIndex3 += 2*(pointsCount-1);
		}

		localVertices = ResizeVertices (localVertices, vertexIndex3);
		localTriangles = ResizeTriangles (localTriangles, triangleIndex3);

		localVertices[vertexIndex] = start;
		
		Vector3 axis = Vector3.up * _thickness / 2f;
		Vector3 normal = Vector3.back * _thickness / 2f;
		
		float pointAngle = 360f / (pointVertices - 1);

		for (int i = 1; i < pointVertices; i++) {
			if (_meshType == LineMeshType.XY)
				localVertices[vertexIndex+i] = start + Quaternion.AngleAxis(pointAngle*(i-1), normal) * axis;
			else
				localVertices[vertexIndex+i] = start + Quaternion.AngleAxis(pointAngle*(i-1), axis) * normal;
		}

		for (int i = 0; i + 2 < pointVertices; i++) {
			int triangleSubIndex = triangleIndex + i * 3;
			
			localTriangles[triangleSubIndex] = vertexIndex;
			localTriangles[triangleSubIndex+1] = vertexIndex + i + 1;
			localTriangles[triangleSubIndex+2] = vertexIndex + i + 2;
		}
		
		// The closing triangle takes the last three slots of the disc's index block.
		int lastTriangleIndex = triangleIndex2 - 3;
		
		localTriangles[lastTriangleIndex] = vertexIndex;
		localTriangles[lastTriangleIndex + 1] = vertexIndex + pointVertices - 1;
		localTriangles[lastTriangleIndex + 2] = vertexIndex + 1;

		// previousExists is true whenever abstractPoints already holds two points. Starting from
		// an empty list, with start added above, that holds from the second segment on, so only
		// the first segment writes 4 vertices.
		for (int lineR = 0; lineR < pointsCount-1; lineR++) {

			Vector3 start2 = lineData.points[lineR].ToVector3();
			Vector3 end = lineData.points[lineR+1].ToVector3();

			int vertexIndexC = vertexIndex2;
			int triangleIndexC = triangleIndex2;
			
			int zeroOrNegativeTwo = 0;
			
			bool previousExists = false;
			if (abstractPoints.Count > 1)
				previousExists = true;
			
			abstractPoints.Add(end);
			
			// Quads chain through MakeQuad's cache exactly as in AddSegment.
			Vector3[] quad = MakeQuad(start2, end, !(_meshType == LineMeshType.XY));
			
			if (_meshType == LineMeshType.XYZ) {

				vertexIndex2 = vertexIndexC + 8;

				Vector3[] quad2 = MakeQuad(start2, end, false);
				
				localVertices[vertexIndexC] = quad[0];
				localVertices[vertexIndexC+1] = quad[1];
				localVertices[vertexIndexC+2] = quad[2];
				localVertices[vertexIndexC+3] = quad[3];
				
				localVertices[vertexIndexC+4] = quad2[0];
				localVertices[vertexIndexC+5] = quad2[1];
				localVertices[vertexIndexC+6] = quad2[2];
				localVertices[vertexIndexC+7] = quad2[3];

				triangleIndex2 = triangleIndexC + 12;
				
				localTriangles[triangleIndexC] = vertexIndexC;
				localTriangles[triangleIndexC + 1] = vertexIndexC + 1;
				localTriangles[triangleIndexC + 2] = vertexIndexC + 2;
				localTriangles[triangleIndexC + 3] = vertexIndexC + 1;
				localTriangles[triangleIndexC + 4] = vertexIndexC + 3;
				localTriangles[triangleIndexC + 5] = vertexIndexC + 2;
				
				localTriangles[triangleIndexC + 6] = vertexIndexC + 4;
				localTriangles[triangleIndexC + 7] = vertexIndexC + 5;
				localTriangles[triangleIndexC + 8] = vertexIndexC + 6;
				localTriangles[triangleIndexC + 9] = vertexIndexC + 5;
				localTriangles[triangleIndexC + 10] = vertexIndexC + 7;
				localTriangles[triangleIndexC + 11] = vertexIndexC + 6;

			} else {
				
				if (previousExists) {

					vertexIndex2 = vertexIndexC + 2;

					localVertices[vertexIndexC] = quad[2];
					localVertices[vertexIndexC+1] = quad[3];
					
					zeroOrNegativeTwo = -2;

				} else {

					vertexIndex2 = vertexIndexC + 4;

					localVertices[vertexIndexC] = quad[0];
					localVertices[vertexIndexC+1] = quad[1];
					localVertices[vertexIndexC+2] = quad[2];
					localVertices[vertexIndexC+3] = quad[3];
				}
				
				triangleIndex2 = triangleIndexC + 6;
				
				localTriangles[triangleIndexC] = vertexIndexC + zeroOrNegativeTwo;
				localTriangles[triangleIndexC + 1] = vertexIndexC + 1 + zeroOrNegativeTwo;
				localTriangles[triangleIndexC + 2] = vertexIndexC + 2 + zeroOrNegativeTwo;
				localTriangles[triangleIndexC + 3] = vertexIndexC + 1 + zeroOrNegativeTwo;
				localTriangles[triangleIndexC + 4] = vertexIndexC + 3 + zeroOrNegativeTwo;
				localTriangles[triangleIndexC + 5] = vertexIndexC + 2 + zeroOrNegativeTwo;


			}
			
			length += Vector3.Distance(quad[0],quad[3]);
		}
		
		mesh.vertices = localVertices;
		mesh.triangles = localTriangles;
		// Optimize runs once, after the whole stroke is written.
		mesh.Optimize();
		mesh.RecalculateBounds();
	}
	
	/// <summary>
	/// The same one-pass build as LoadLineData for a plain point list, which returns early when the
	/// list is empty and builds only the disc for a single point. It differs as follows: the start
	/// disc always lies in the XY plane, every type's main quad is the non-perpendicular one with
	/// XYZ's second quad perpendicular, and non-XYZ strokes reserve 4 + 2*(count-1) strip vertices.
	/// It does no simplification and leaves zIndex unchanged.
	/// </summary>
	public void LoadVector3List(List<Vector3> points) {

		if (points.Count < 1)
			return;

		Vector3 start = points[0];
		
		int vertexIndex = mesh.vertices.Length;
		int triangleIndex = mesh.triangles.Length;
		
		int vertexIndex2 = vertexIndex;
		int triangleIndex2 = vertexIndex;
		
		int vertexIndex3 = vertexIndex;
		int triangleIndex3 = vertexIndex;
		
		int pointsCount = points.Count;
		
		Vector3[] localVertices = mesh.vertices;
		int[] localTriangles = mesh.triangles;
		
		abstractPoints.Add(start);
		
		//add on the first point
		int pointVertices = _thickness < 0.5f ? 13 : 25;
		
		vertexIndex2 = vertexIndex + pointVertices;
		triangleIndex2 = triangleIndex + pointVertices*3;
		
		vertexIndex3 = vertexIndex + pointVertices;
		triangleIndex3 = triangleIndex + pointVertices*3;
		
		if (_meshType == LineMeshType.XYZ) {
			triangleIndex3 += 12*pointsCount;
			vertexIndex3 += 8*pointsCount;
		} else {
			triangleIndex3 += 6*pointsCount;
			vertexIndex3 += 4;
			vertexIndex3 += 2*(pointsCount-1);
		}
		
		localVertices = ResizeVertices (localVertices, vertexIndex3);
		localTriangles = ResizeTriangles (localTriangles, triangleIndex3);
		
		localVertices[vertexIndex] = start;
		
		Vector3 axis = Vector3.up * _thickness / 2f;
		Vector3 normal = Vector3.back * _thickness / 2f;
		
		float pointAngle = 360f / (pointVertices - 1);
		
		for (int i = 1; i < pointVertices; i++) {
				localVertices[vertexIndex+i] = start + Quaternion.AngleAxis(pointAngle*(i-1), normal) * axis;
		}
		
		for (int i = 0; i + 2 < pointVertices; i++) {
			int triangleSubIndex = triangleIndex + i * 3;
			
			localTriangles[triangleSubIndex] = vertexIndex;
			localTriangles[triangleSubIndex+1] = vertexIndex + i + 1;
			localTriangles[triangleSubIndex+2] = vertexIndex + i + 2;
		}
		
		int lastTriangleIndex = triangleIndex2 - 3;
		
		localTriangles[lastTriangleIndex] = vertexIndex;
		localTriangles[lastTriangleIndex + 1] = vertexIndex + pointVertices - 1;
		localTriangles[lastTriangleIndex + 2] = vertexIndex + 1;
		
		for (int lineR = 0; lineR < pointsCount-1; lineR++) {
			
			Vector3 start2 = points[lineR];
			Vector3 end = points[lineR+1];
			
			int vertexIndexC = vertexIndex2;
			int triangleIndexC = triangleIndex2;
			
			int zeroOrNegativeTwo = 0;
			
			bool previousExists = false;
			if (abstractPoints.Count > 1)
				previousExists = true;
			
			abstractPoints.Add(end);
			
			Vector3[] quad = MakeQuad(start2, end, false);
			
			if (_meshType == LineMeshType.XYZ) {
				
				vertexIndex2 = vertexIndexC + 8;
				
				Vector3[] quad2 = MakeQuad(start2, end, true);
				
				localVertices[vertexIndexC] = quad[0];
				localVertices[vertexIndexC+1] = quad[1];
				localVertices[vertexIndexC+2] = quad[2];
				localVertices[vertexIndexC+3] = quad[3];
				
				localVertices[vertexIndexC+4] = quad2[0];
				localVertices[vertexIndexC+5] = quad2[1];
				localVertices[vertexIndexC+6] = quad2[2];
				localVertices[vertexIndexC+7] = quad2[3];
				
				triangleIndex2 = triangleIndexC + 12;
				
				localTriangles[triangleIndexC] = vertexIndexC;
				localTriangles[triangleIndexC + 1] = vertexIndexC + 1;
				localTriangles[triangleIndexC + 2] = vertexIndexC + 2;
				localTriangles[triangleIndexC + 3] = vertexIndexC + 1;
				localTriangles[triangleIndexC + 4] = vertexIndexC + 3;
				localTriangles[triangleIndexC + 5] = vertexIndexC + 2;
				
				localTriangles[triangleIndexC + 6] = vertexIndexC + 4;
				localTriangles[triangleIndexC + 7] = vertexIndexC + 5;
				localTriangles[triangleIndexC + 8] = vertexIndexC + 6;
				localTriangles[triangleIndexC + 9] = vertexIndexC + 5;
				localTriangles[triangleIndexC + 10] = vertexIndexC + 7;
				localTriangles[triangleIndexC + 11] = vertexIndexC + 6;
				
			} else {
				
				if (previousExists) {
					
					vertexIndex2 = vertexIndexC + 2;
					
					localVertices[vertexIndexC] = quad[2];
					localVertices[vertexIndexC+1] = quad[3];
					
					zeroOrNegativeTwo = -2;
					
				} else {
					
					vertexIndex2 = vertexIndexC + 4;
					
					localVertices[vertexIndexC] = quad[0];
					localVertices[vertexIndexC+1] = quad[1];
					localVertices[vertexIndexC+2] = quad[2];
					localVertices[vertexIndexC+3] = quad[3];
				}
				
				triangleIndex2 = triangleIndexC + 6;
				
				localTriangles[triangleIndexC] = vertexIndexC + zeroOrNegativeTwo;
				localTriangles[triangleIndexC + 1] = vertexIndexC + 1 + zeroOrNegativeTwo;
				localTriangles[triangleIndexC + 2] = vertexIndexC + 2 + zeroOrNegativeTwo;
				localTriangles[triangleIndexC + 3] = vertexIndexC + 1 + zeroOrNegativeTwo;
				localTriangles[triangleIndexC + 4] = vertexIndexC + 3 + zeroOrNegativeTwo;
				localTriangles[triangleIndexC + 5] = vertexIndexC + 2 + zeroOrNegativeTwo;
				
				
			}
			
			length += Vector3.Distance(quad[0],quad[3]);
		}
		
		mesh.vertices = localVertices;
		mesh.triangles = localTriangles;
		mesh.Optimize();
		mesh.RecalculateBounds();
	}
	
	/// <summary>
	/// Rescales originalVertices, which Complete fills, and applies the same map to abstractPoints,
	/// leaving z alone. x becomes x*sx - (left + width/2)*sx, and y is mapped the same way with
	/// bottom and height, so the rectangle ends up centred on the origin. The result becomes the
	/// new originalVertices, so repeated calls compound. Example: width 14, height 3.5, left and
	/// bottom 0, normalize: the scale is min(2, 0.5) = 0.5, and (14, 3.5) maps to (3.5, 0.875).
	/// </summary>
	public void Stretch(float x, float y, float width, float height, float left, float bottom, bool normalize = false) {

		//normalize it to 7x7m (the min size of a shape)
		float normalSizeX = 1f;
		if (normalize)
			normalSizeX = Mathf.Min(7f/height, 7f/width);
		float normalSizeY = normalSizeX;

		// A distortion object overrides normalize with separate axis scales, taking width to its
		// topWidth and height to its leftHeight.
		if (distortion) {
			normalSizeX = distortion.topWidth / width;
			normalSizeY = distortion.leftHeight / height;
		}

		float midX = (left + width / 2) * normalSizeX;
		float midY = (bottom + height / 2) * normalSizeY;
		
		Vector3[] newLocalVertices = new Vector3[originalVertices.Length];
		
		for (int i = 0; i < originalVertices.Length; i++) {
			
			Vector3 vertex = originalVertices[i];
			vertex = new Vector3( vertex.x * normalSizeX - midX, vertex.y * normalSizeY - midY, vertex.z );
			newLocalVertices[i] = vertex;
			
		}
		
		for (int i = 0; i < abstractPoints.Count; i++) {
			
			Vector3 vertex = abstractPoints[i];
			vertex = new Vector3( vertex.x * normalSizeX - midX, vertex.y * normalSizeY - midY, vertex.z );
			abstractPoints[i] = vertex;
		}
		
		mesh.vertices = newLocalVertices;
		mesh.RecalculateBounds();
		
		RecalculateBounds2d();
		
		originalVertices = mesh.vertices;
	}
	
	/// <summary>
	/// Caps the last point with a disc, optimizes the mesh and snapshots the vertices into
	/// originalVertices for Stretch. The cap has to come before the snapshot, or later stretches
	/// would lose it. AddSinglePoint records its point again, so the last point appears twice in
	/// abstractPoints until any simplification. With no points, the line is marked dead and nothing
	/// is built.
	/// </summary>
	public void Complete() {
		complete = true;

		if (abstractPoints.Count > 0) {
			AddSinglePoint(abstractPoints[abstractPoints.Count-1]);
			mesh.Optimize();
			originalVertices = mesh.vertices;
			
			RecalculateBounds2d();
			
			//strip out our quad data so its not there for the next one
			_lastQuad1 = Vector3.zero;
			_lastQuad2 = Vector3.zero;
			_lastQuadPerp1 = Vector3.zero;
			_lastQuadPerp2 = Vector3.zero;
			
			newVertices = new Vector3[originalVertices.Length];

			// This rewrites only abstractPoints; the mesh already built keeps every point.
			if (needSimplified && !simplified) {
				SimplifyAbstractPoints();
			}
		
		} else {
			dead = true;
			Debug.Log("Warning! Abstract Points is empty for some stupid reason!?");
		}
	}
	
	/// <summary>
	/// Keeps the first two points, then for each later point asks ShouldMergeOnLine about the last
	/// two kept points and that point. On true, the new point replaces the last kept one; otherwise
	/// it is appended. Lists of fewer than three points come back unchanged, and the mesh is
	/// untouched.
	/// </summary>
	public void SimplifyAbstractPoints() {
		simplified = true;

		Vector3[] abArray = abstractPoints.ToArray ();

		List<Vector3> arrayList = new List<Vector3> ();
		int lowTwo = 2;

		foreach (var item in abArray) {
			if (arrayList.Count < 2)
				arrayList.Add(item);
			else {
				Vector3 secondLastPoint = arrayList[arrayList.Count - 2];
				Vector3 lastPoint = arrayList[arrayList.Count - 1];

				if (DrawingUtilities.ShouldMergeOnLine(secondLastPoint, lastPoint, item, lowTwo)) {
					arrayList[arrayList.Count - 1] = item;
				} else {
					arrayList.Add(item);
				}
			}
		}

		abstractPoints = arrayList;
	}
	#endregion

}
