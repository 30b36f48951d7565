using UnityEngine;
using System.Collections.Generic;

public class PatrolPointGroup : MonoBehaviour
{
	public List<Vector3> GetPatrolPoints()
	{
		List<Vector3> points = new List<Vector3>();
		foreach (Transform child in transform)
			points.Add(child.position);
		return points;
	}
}
