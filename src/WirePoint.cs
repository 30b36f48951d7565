/*
 * Wire node holding a position, a wired object and links to other points.
 */
using UnityEngine;

public class WirePoint 
{
	public Wireable				wiredObject;
	public Vector3				pointPosition;
	public WirePoint			nextPoint;
	public WirePoint			lastPoint;
	public WirePoint			intersectedPoint;
}
