using UnityEngine;

public class LineSegment
{
	public Vector3 point1;
	public Vector3 point2;
}
