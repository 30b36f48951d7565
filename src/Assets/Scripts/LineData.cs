using System;
using System.Collections.Generic;

[Serializable]
public class LineData
{
	public List<Vector3Data> points = new List<Vector3Data>();

	public Vector4Data color;

	public float thickness;

	public int zIndex;

	public bool simplified;
}
