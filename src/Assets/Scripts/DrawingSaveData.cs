using System;
using System.Collections.Generic;

[Serializable]
public class DrawingSaveData
{
	public Dictionary<short, DrawingData> stickmen = new Dictionary<short, DrawingData>();

	public Dictionary<short, DrawingData> friends = new Dictionary<short, DrawingData>();

	public Dictionary<short, DrawingData> pickaxes = new Dictionary<short, DrawingData>();

	public Dictionary<short, DrawingData> swords = new Dictionary<short, DrawingData>();

	public Dictionary<short, DrawingData> keys = new Dictionary<short, DrawingData>();
}
