/*
 * Builds a graph from the child PathNodes and finds routes through it with A*, and can also draw
 * every edge and the found route. FindPath prepares each node, takes the open node with the lowest
 * f each pass, and hands it to Explore, which scores the node's neighbours. The route is then read
 * back along the parent links. CalculateWebLines and the search share the nodes' isExplored flags,
 * and each resets them first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PathWeb : MonoBehaviour {
	public List<PathNode> nodes;
	public PathNode start;
	public PathNode target;
	public List<PathNode> result;
	public List<PathNode> openList;
	public List<PathNode> closedList;
	public bool findTrigger;
	public Material lineMaterial;
	public bool showLines;
	
	private GameObject lineWeb;
	
	public void Start () {
		foreach (Transform child in transform) {
			var node = child.GetComponent<PathNode>();
			// Every child must carry a PathNode; Setup then makes each of its links two-way.
			nodes.Add(node);
			node.Setup();
		}
		// setup lines
		if (showLines) {
			lineWeb = new GameObject();
			lineWeb.name = "Line Web";
			lineWeb.transform.parent = transform;
		}
		else {
			// Without line drawing, the node markers' mesh renderers are hidden.
			var renderers = GetComponentsInChildren<MeshRenderer>();
			foreach (var ren in renderers) {
				ren.enabled = false;
			}
		}
	}

	public void CalculateWebLines () {
		if (showLines) {
			// clear lines
			foreach (Transform child in lineWeb.transform) {
				Destroy(child.gameObject);
			}
			foreach (var node in nodes) {
				node.Reset();
			}
			// re-create lines
			foreach (var node in nodes) {
				// line drawing
				if (!node.isExplored) {
					node.isExplored = true;
					foreach (var neighbor in node.neighbors) {
						// line drawing
						if (!neighbor.isExplored) {
							var lineObj = new GameObject();
							lineObj.name = "Line Segment";
							lineObj.transform.parent = lineWeb.transform;
							var line = lineObj.AddComponent<NodeLine>();
							line.node1 = node;
							line.node2 = neighbor;
							line.Setup();
							line.lineRenderer.material = lineMaterial;
						}
					}
				}
			}
		}
	}

	public void Update () {
		if (findTrigger) {
			findTrigger = false;
			FindPath(start, target);
		}
	}

	public List<PathNode> FindPath (PathNode startNode, PathNode targetNode) {
		// color start/target nodes
		if (showLines) {
			var green = startNode.GetComponent<MeshRenderer>();
			var blue = targetNode.GetComponent<MeshRenderer>();
			if (green && blue) {
				foreach (var n in nodes) {
					var ren = n.GetComponent<MeshRenderer>();
					ren.material.color = Color.white;
				}
				green.material.color = Color.green;
				blue.material.color = Color.blue;
			}
		}
		// find path
		result = new List<PathNode>();
		openList = new List<PathNode>();
		closedList = new List<PathNode>();
		foreach (var node in nodes) {
			node.PrepareForPathfinding(startNode, targetNode);
		}
		openList.Add(startNode);
		var foundNode = false;
		// OrderBy is stable, so nodes with equal f are taken in the order they were added.
		while (!foundNode && openList.Count > 0) {
			// order open list by f value
			openList = openList.OrderBy(p => p.f).ToList<PathNode>();
			// pull lowest f node from open list
			var lowestFNode = openList[0];
			// add lowest f node to closed list
			closedList.Add(lowestFNode);
			openList.RemoveAt(0);
			// check if lowest f node is the target
			if (lowestFNode == targetNode) {
				foundNode = true;
				var traceNode = lowestFNode;
				// clear path lines
				if (showLines) {
					foreach (Transform child in lineWeb.transform) {
						var line = child.GetComponent<NodeLine>();
						if (line) {
							line.lineRenderer.material.color = Color.white;
						}
					}
				}
				var traceDone = false;
				while (!traceDone) {
					// work backwards through nodes until we find the starting node
					result.Add(traceNode);
					if (traceNode.parent) {
						// draw red line for this traced node, set traceNode to node parent
						if (showLines) {
							foreach (Transform child in lineWeb.transform) {
								var line = child.GetComponent<NodeLine>();
								if (line) {
									// A segment turns red when it joins the traced node to its
									// parent, in either direction.
									if ((traceNode == line.node1 && traceNode.parent == line.node2) || (traceNode == line.node2 && traceNode.parent == line.node1)) {
										line.lineRenderer.material.color = Color.red;
									}
								}	
							}
						}
						traceNode = traceNode.parent;
					} else {
						traceDone = true;
					}
				}
				// The trace runs from target to start, so reversing puts the route in
				// start-to-target order.
				result.Reverse();
				break;
			}
			// explore neighbors for lowest f node
			Explore(lowestFNode);
		}
		// If the open list empties before the target is reached, no route exists and the list is
		// returned empty.
		return result;
	}

	public void Explore (PathNode node) {
		foreach (var neighbor in node.neighbors) {
			// Inactive nodes are skipped, so turning a node's object off blocks routes through it.
			if (!neighbor.isExplored && neighbor.gameObject.activeInHierarchy) {
				var valuesCalculated = neighbor.CalculateValues(node);
				if (valuesCalculated) {
					// A node already in the open list only has its costs lowered here, and the
					// next sort moves it forward.
					if (!neighbor.isDiscovered) {
						neighbor.isDiscovered = true;
						openList.Add(neighbor);						
					}
				}
			}
		}
		node.isDiscovered = true;
		node.isExplored = true;
	}
}
