/*
 * Holds one node of an A* graph: its neighbour links and distances, its g, h and f costs, and the
 * parent used to trace a route back. PathWeb calls Setup once, then PrepareForPathfinding on every
 * node before each search, then CalculateValues while expanding nodes.
 */
using UnityEngine;

public class PathNode : MonoBehaviour {
	public PathNode[] neighbors;
	public float[] neighborDistances;
	public PathNode parent;
	public float h, g, f;
	public bool isStart;
	public bool isTarget;
	public bool isDiscovered;
	public bool isExplored;

	private bool _valuesCalculated;
	private Vector3 _lastPosition;
	private PathWeb _web;

	public void Setup () {
		// check neighbors to see if any of them don't link to this node for bothway paths
		foreach (var node in neighbors) {
			// check if node links to this
			var found = false;
			// This makes links two-way: a neighbour that does not list this node gets it appended,
			// so an edge set on one side works both ways.
			foreach (var nodeNeighbor in node.neighbors) {
				if (nodeNeighbor == this) {
					found = true;
					break;
				}
			}
			if (!found) {
				node.AddNeighbor(this);
			}
		}
		_web = transform.parent.GetComponent<PathWeb>();
	}

	public void PrepareForPathfinding (PathNode start, PathNode target) {
		Reset();
		// Start and target are matched by position, so a node placed exactly on the target's
		// position is marked as a target too.
		if (target.transform.position == transform.position) {
			isTarget = true;
			h = 0;
		} else {
			h = Vector3.Distance(transform.position, target.transform.position);	
		}
		if (start.transform.position == transform.position) {
			isStart = true;
			g = 0;
			f = g + h;
			_valuesCalculated = true;
		}
		CalculateNeighbors();
	}

	public void AddNeighbor (PathNode node) {
		var newNeighbors = new PathNode[neighbors.Length+1];
		for (var i = 0; i < neighbors.Length; i++) {
			newNeighbors[i] = neighbors[i];
		}
		newNeighbors[neighbors.Length] = node;
		neighbors = newNeighbors;
		var newNeighborDistances = new float[neighborDistances.Length+1];
		for (var i = 0; i < neighborDistances.Length; i++) {
			newNeighborDistances[i] = neighborDistances[i];
		}
		// The new distance is read from neighbors at the old distances length, which is the added
		// node only while both arrays had equal length.
		newNeighborDistances[neighborDistances.Length] = Vector3.Distance(neighbors[neighborDistances.Length].transform.position, transform.position);
		neighborDistances = newNeighborDistances;
	}

	public void RemoveNeighbor (PathNode node) {
		var removeIndex = -1f;
		var newNeighbors = new PathNode[neighbors.Length-1];
		var writeIndex = 0;
		for (var i = 0; i < neighbors.Length; i++) {
			// Example: removing B from A, B, C gives A, C, and B's index is kept so that its
			// distance is dropped as well.
			if (neighbors[i] != node && writeIndex < newNeighbors.Length) {
				newNeighbors[writeIndex++] = neighbors[i];
			}
			else {
				removeIndex = i;
			}
		}
		neighbors = newNeighbors;
		var newNeighborDistances = new float[neighborDistances.Length-1];
		var distanceIndex = 0;
		for (var i = 0; i < neighborDistances.Length; i++) {
			if (i != removeIndex && distanceIndex < newNeighborDistances.Length) {
				newNeighborDistances[distanceIndex++] = neighborDistances[i];
			}
		}
		neighborDistances = newNeighborDistances;
	}

	public void CalculateNeighbors () {
		neighborDistances = new float[neighbors.Length];
		for (var i = 0; i < neighbors.Length; i++) {
			neighborDistances[i] = Vector3.Distance(neighbors[i].transform.position, transform.position);
		}
	}

	public void Reset () {
		parent = null;
		h = 0;
		g = 0;
		f = 0;
		_valuesCalculated = false;
		isExplored = false;
		isDiscovered = false;
	}

	public bool CalculateValues (PathNode newParent) {
		if (newParent) {
			// check to see if parent is a neighbor
			var index = -1;
			for (var i = 0; i < neighbors.Length; i++) {
				if (neighbors[i] == newParent) {
					index = i;
				}
			}
			// A neighbouring parent with g of zero that is not the start has no costs yet, so it
			// cannot supply a route.
			if (index != -1) {
				// parent is a neighbor... check to see if parent has been explored
				if (newParent.g != 0 || newParent.isStart) {
					// parent has been explored, calculate g, h, f values
					var g2 = newParent.g + neighborDistances[index];
					var f2 = g2 + h;
					// Example: parent g 3, edge 2 and h 4 give g 5 and f 9; a later parent with g
					// 1 gives f 7 and replaces it. Because h is fixed per node, a lower f always
					// means a shorter route from the start.
					if (!_valuesCalculated || f2 < f) {
						g = g2;		
						f = f2;
						_valuesCalculated = true;
						parent = newParent;
						return true;
					}
				}
			}
		}
		return false;
	}

	public void Update () {
		if (_web && _web.showLines) {
			// _lastPosition starts at zero, so a node away from the origin redraws once on its
			// first frame; each redraw resets the search state of every node.
			if (transform.position != _lastPosition) {
				_lastPosition = transform.position;
				_web.CalculateWebLines();
			}
		}
	}
}
