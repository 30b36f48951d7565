/*
 * Converts its child transforms into a wire. On Start it gathers the world positions of all
 * descendant transforms in hierarchy order and builds a WireDrawing from them under
 * DrawingManager.instance.wires. It then destroys its own object, children included.
 */
using UnityEngine;
using System.Collections.Generic;

public class WireMaker : MonoBehaviour
{

      // Use this for initialization
      void Start()
      {
            Transform[] points = this.GetComponentsInChildren<Transform>();
            List<Vector3> pointsList = new List<Vector3>();

            for (int i = 0; i < points.Length; i++)
            {
                  // GetComponentsInChildren also returns this object's own transform, which must
                  // not become a wire point.
                  if (points[i] == this.transform)
                        continue;

                  pointsList.Add(points[i].position);
            }

            WireDrawing wire = new GameObject().AddComponent<WireDrawing>();
            wire.gameObject.name = "wire";
            wire.transform.parent = DrawingManager.instance.wires.transform;
            wire.LoadFromPointList(pointsList);
            Destroy(this.gameObject);
      }
}
