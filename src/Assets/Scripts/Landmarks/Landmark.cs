using UnityEngine;

// A vertex of a LocalLineRenderer; moving it redraws the line.
[ExecuteInEditMode]
public class Landmark : MonoBehaviour
{
	public int id;

	private Vector3 _lastPosition;

	void Update()
	{
		if (transform.position != _lastPosition)
		{
			_lastPosition = transform.position;
			LocalLineRenderer line = GetComponentInParent<LocalLineRenderer>();
			if (line && line.landmarkObjects != null)
			{
				line.UpdateLineRenderer();
			}
		}
	}
}
