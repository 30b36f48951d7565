/*
 * A serializable drawing record whose key joins its type, name, line count and last-modified time.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct DrawingData
{
	public DrawingType type;

	public string name;

	public List<LineData> lines;

	public DateTime lastModified;

	public string GetKey()
	{
		return type.ToString() + name + lines.Count + lastModified;
	}
}
