/*
 * Places a finished drawing in the 3D world at the spot it covered on screen, with its on-screen
 * size kept. Complete first lets the base class split and measure the drawing, then
 * CenterTransform moves the pivot to the bottom middle of the strokes. GetProjectedPosition then
 * casts a ray from that screen point onto the terrain layer, and the transform is moved to the
 * hit. The transform is scaled so the drawing keeps the pixel width it had before the move, and a
 * Billboard is added. The billboard's tilt is taken from the camera's pitch.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Controls 3d textured drawing comming from the canvas.
/// </summary>
public class AdaptiveDrawing : Drawing {

    /// <summary>
    /// Set to the terrain layer in Awake, so the projection ray in GetProjectedPosition only hits
    /// terrain.
    /// </summary>
    protected LayerMask _layerMask;
    public float heightOffset;
    public Vector3 pivotVertex;
    /// <summary>
    /// Pixel width of the drawing's extents before it is moved, used as the target width when
    /// rescaling.
    /// </summary>
    float screenWidth;
    /// <summary>
    /// Set to the centred transform position in Complete; GetProjectedPosition may shift it by the
    /// height offset and uses it as the fallback when the ray hits nothing.
    /// </summary>
    protected Vector3 worldPoint;
    /// <summary>
    /// Distance the projected point is pulled back toward the ray origin; zero leaves the hit point
    /// unchanged.
    /// </summary>
    protected float _rayOffset;

    public override void Awake () {
        base.Awake();
        _layerMask = LayerMaskConstants.Terrain;
    }

    public override void Start () {
        base.Start();
        // Strokes are regrouped by overlapping bounding boxes when the drawing completes.
        splitMode = DrawingSplitMode.LineAABB;
        thickness = 0.5f;
    }

    public override bool GetNewPoint () {
        // Unlike the base class, samples the mouse at a fixed depth of 45 units in front of the
        // main camera.
        _inputPoint = transform.InverseTransformPoint(mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 45)));
        return _inputPoint != mainCamera.transform.position;
    }

    public void CenterTransform () {
        // Y and z start from the first stored vertex, and the loop lowers them to the lowest
        // vertex found; x becomes the midpoint of the x range, so the pivot sits at the bottom
        // centre.
        pivotVertex = lines[0].originalVertices[0];
        float xMin = pivotVertex.x;
        float xMax = pivotVertex.x;
        foreach (Line line in lines) {
            foreach (Vector3 v in line.mesh.vertices) {
                if (v.y < pivotVertex.y) {
                    pivotVertex.y = v.y;
                    pivotVertex.z = v.z;
                }
                if (v.x < xMin) {
                    xMin = v.x;
                }
                if (v.x > xMax) {
                    xMax = v.x;
                }
            }
        }
        pivotVertex.x = (xMin + xMax) / 2;
        // Moves every mesh by the negative pivot and then the transform onto the pivot. The
        // strokes therefore do not move on screen, and the stored extents are shifted to match.
        foreach (Line line in lines) {
            line.TransposeMesh(-pivotVertex);
        }
        transform.position = pivotVertex;
        this.xMin -= pivotVertex.x;
        this.xMax -= pivotVertex.x;
        this.yMin -= pivotVertex.y;
        this.yMax -= pivotVertex.y;
    }

    public override void Complete () {
        base.Complete();
        // prevents error when no lines were created.
        var firstLine = lines?.FirstOrDefault();
        // Splitting in base.Complete can leave this drawing with no lines, or a first line with no
        // vertices; CenterTransform reads lines[0].originalVertices[0] and would fail then.
        if (firstLine == null || firstLine.originalVertices == null || firstLine.originalVertices.Length == 0) {
            return;
        }
        CenterTransform();
        worldPoint = transform.position;
        var worldPoint2d = mainCamera.WorldToScreenPoint(worldPoint);
        var bottomLeftScreen = mainCamera.WorldToScreenPoint(transform.TransformPoint(new Vector3(xMin, yMin, 0)));
        var topRightScreen = mainCamera.WorldToScreenPoint(transform.TransformPoint(new Vector3(xMax, yMax, 0)));
        // Example: if the extents span 200 pixels here but only 100 after the move below, the
        // ratio is 2 and the local scale doubles, keeping the drawing 200 pixels wide.
        screenWidth = topRightScreen.x - bottomLeftScreen.x;
        Vector3 projectedPosition = GetProjectedPosition(worldPoint2d);
        var moveDelta = projectedPosition - worldPoint;
        transform.position += moveDelta;

        var bottomLeftScreen2 = mainCamera.WorldToScreenPoint(transform.TransformPoint(new Vector3(xMin, yMin, 0)));
        var topRightScreen2 = mainCamera.WorldToScreenPoint(transform.TransformPoint(new Vector3(xMax, yMax, 0)));
        var screenWidth2 = topRightScreen2.x - bottomLeftScreen2.x;
        var ratio = screenWidth / screenWidth2;
        transform.localScale *= ratio;
        // The billboard's x rotation offset is set to the camera's pitch, so the drawing keeps the
        // tilt it had relative to the camera.
        var billBoard = gameObject.AddComponent<Billboard>();
        billBoard.xRotationOffset = mainCamera.transform.rotation.eulerAngles.x;
    }

    protected virtual Vector3 GetProjectedPosition (Vector3 screenPoint) {
        var heightVector = Vector3.zero;
        if (heightOffset != 0) {
            // The offset vector follows the camera pitch as (0, sin, cos) times -heightOffset: at
            // a 90 degree pitch it is (0, -heightOffset, 0), and at 0 degrees it is (0, 0,
            // -heightOffset).
            var angleInRadians = mainCamera.transform.rotation.eulerAngles.x * Mathf.PI / 180;
            heightVector = new Vector3(0, Mathf.Sin(angleInRadians), Mathf.Cos(angleInRadians)) * (-heightOffset);
            // Both the fallback point and the ray origin are shifted by the same vector, so a hit
            // or a miss both include the offset.
            worldPoint += heightVector;
        }
        var projectedPosition = worldPoint;
        var ray = mainCamera.ScreenPointToRay(screenPoint);
        ray.origin += heightVector;
        RaycastHit hit;
        // Only terrain within 10000 units counts; on a miss the shifted worldPoint is returned
        // unchanged.
        if (Physics.Raycast(ray, out hit, 10000, _layerMask)) {
            projectedPosition = hit.point;
        }
        if (_rayOffset != 0) {
            // The direction from the hit back toward the ray origin is normalised, so _rayOffset
            // is a distance in world units.
            var rayDelta = ray.origin - projectedPosition;
            rayDelta.Normalize();
            projectedPosition += rayDelta * _rayOffset;
        }
        return projectedPosition;
    }
}
