/*
 * Draws a straight line between two path nodes at their positions when Setup runs; later moves of
 * the nodes are not followed.
 */
using UnityEngine;

public class NodeLine : MonoBehaviour {
	public PathNode node1;
	public PathNode node2;
	public LineRenderer lineRenderer;

	public void Setup () {
		// line
		lineRenderer = gameObject.AddComponent<LineRenderer>();
		lineRenderer.SetWidth(0.25f, 0.25f);
		lineRenderer.SetVertexCount(2);
		lineRenderer.SetPosition(0, node1.transform.position);
		lineRenderer.SetPosition(1, node2.transform.position);
	}
}
