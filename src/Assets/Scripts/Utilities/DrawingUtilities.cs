using System.Collections.Generic;
using UnityEngine;

public static class DrawingUtilities
{
    /// <summary>
    /// Result is in radians, in (-π, π]. The Vector3 overload ignores z.
    /// </summary>
    public static float AngleBetweenPoints(Vector2 point1, Vector2 point2)
    {
        return Mathf.Atan2((point2.y - point1.y), (point2.x - point1.x));
    }

    public static float AngleBetweenPoints(Vector3 point1, Vector3 point2)
    {
        return Mathf.Atan2((point2.y - point1.y), (point2.x - point1.x));
    }

    /// <summary>
    /// Compares the direction from pointMid to pointMax with the direction from pointMin to
    /// pointMax, in radians. intolerance is in degrees: the default 2 becomes about 0.0349 rad.
    /// </summary>
    public static bool ShouldMergeOnLine(Vector3 pointMin, Vector3 pointMid, Vector3 pointMax, float intolerance = 2)
    {// Returns whether the test point lies within "intoleance" of the line angle
        float l1Angle = AngleBetweenPoints(pointMid, pointMax);
        float l2Angle = AngleBetweenPoints(pointMin, pointMax);
        return Mathf.Abs(l1Angle - l2Angle) < intolerance * Mathf.Deg2Rad;
    }

    /// <summary>
    /// Skips the square root, so compare the result against a squared distance.
    /// </summary>
    public static float DistanceSquared(this Vector3 point1, Vector3 point2)
    {
        return (point2.x - point1.x) * (point2.x - point1.x)
            + (point2.y - point1.y) * (point2.y - point1.y)
            + (point2.z - point1.z) * (point2.z - point1.z);
    }

    /// <summary>
    /// Returns the smallest rectangle containing both.
    /// </summary>
    public static Rect MergeRectangle(Rect rectangle1, Rect rectangle2)
    {
        var newMinY = rectangle1.yMin < rectangle2.yMin ? rectangle1.yMin : rectangle2.yMin;
        var newMaxY = rectangle1.yMax > rectangle2.yMax ? rectangle1.yMax : rectangle2.yMax;
        var newMinX = rectangle1.xMin < rectangle2.xMin ? rectangle1.xMin : rectangle2.xMin;
        var newMaxX = rectangle1.xMax > rectangle2.xMax ? rectangle1.xMax : rectangle2.xMax;
        return new Rect()
        {
            yMin = newMinY,
            yMax = newMaxY,
            xMin = newMinX,
            xMax = newMaxX
        };
    }

    public static List<Rect> MergeRectangles(List<Rect> rectangles)
    {
        // This is the caller's list, not a copy, so rectangles are merged and removed in place.
        List<Rect> newRectangles = rectangles;
        var merged = true;
        // Passes repeat until nothing merges, because a grown rectangle can now overlap one
        // already passed over.
        while (merged)
        {
            merged = false;
            for (int i = 0; i < newRectangles.Count; i++)
            {
                var outerRect = newRectangles[i];
                var j = 0;// search for an overlap of the i'th rectangle
                while (j < newRectangles.Count)
                {
                    var innerRect = newRectangles[j];// merge every rect that overlaps
                    // The comparison is by value, so it skips the i'th entry itself and any
                    // rectangle equal to it.
                    if (outerRect != innerRect && outerRect.Overlaps(innerRect))
                    {
                        outerRect = MergeRectangle(outerRect, innerRect);
                        newRectangles[i] = outerRect;
                        // j is not advanced after a removal because the next rectangle has shifted
                        // into slot j.
                        newRectangles.Remove(innerRect);
                        merged = true;
                        // Removing an entry before i shifts the merged rectangle down one slot, so
                        // i follows it.
                        if (i > j)
                        {
                            i -= 1;
                        }

                    }
                    else
                    {
                        j++;
                    }
                }
            }
        }
        return newRectangles;
    }

    public static List<Vector3> FindIntersectionPoints2D(List<Line> lines, bool useZ)
    {// List<Line> is a list of unique lines, wherein unique lines are of opposite line directions. All pairs in lines are compared for intersections.
        List<Vector3> intersectionPoints = new List<Vector3>();
        for (int i = 0; i < lines.Count; i++)
        {
            Line line1 = lines[i];
            // j starts at i so each line is also tested against itself for self-crossings.
            for (int j = i; j < lines.Count; j++)
            {
                Line line2 = lines[j];
                if (line1.meshBounds2d.Overlaps(line2.meshBounds2d))
                {
                    for (int l1 = 0; l1 < line1.abstractPoints.Count - 1; l1++)
                    {
                        var segment1 = new LineSegment();
                        segment1.point1 = line1.abstractPoints[l1];
                        segment1.point2 = line1.abstractPoints[l1 + 1];
                        // For a self-test, pairing only with later segments avoids testing a
                        // segment against itself and testing each pair twice.
                        var offset = j == i ? l1 + 1 : 0;
                        for (int l2 = offset; l2 < line2.abstractPoints.Count - 1; l2++)
                        {
                            var segment2 = new LineSegment();
                            segment2.point1 = line2.abstractPoints[l2];
                            segment2.point2 = line2.abstractPoints[l2 + 1];
                            // Neighbouring segments of one line share a vertex and would always
                            // report a hit there. Unity's Vector3 == is an approximate comparison.
                            if (j == i && (segment1.point1 == segment2.point1
                                || segment1.point1 == segment2.point2
                                || segment1.point2 == segment2.point1
                                || segment1.point2 == segment2.point2))
                            {
                                continue;
                            }
                            Vector3 intersectionPoint;
                            if (SegmentIntersect2D(segment1, segment2, out intersectionPoint, useZ))
                            {
                                intersectionPoints.Add(intersectionPoint);
                            }
                        }
                    }
                }
            }
        }
        return intersectionPoints;
    }

    /// <summary>
    /// Returns null when the bounds do not overlap, but an empty list when they overlap without a
    /// crossing. Callers must handle both.
    /// </summary>
    public static List<Vector3> FindIntersectionPoints2D(Line line1, Line line2, bool useZ)
    {
        List<Vector3> intersectionPoints = new List<Vector3>();
        if (!line1.meshBounds2d.Overlaps(line2.meshBounds2d))
        {
            return null;
        }
        for (int i = 0; i < line1.abstractPoints.Count - 1; i++)
        {
            var segment1 = new LineSegment();
            segment1.point1 = line1.abstractPoints[i];
            segment1.point2 = line1.abstractPoints[i + 1];
            for (int j = 0; j < line2.abstractPoints.Count - 1; j++)
            {
                var segment2 = new LineSegment();
                segment2.point1 = line2.abstractPoints[j];
                segment2.point2 = line2.abstractPoints[j + 1];
                Vector3 intersectionPoint;
                if (SegmentIntersect2D(segment1, segment2, out intersectionPoint, useZ))
                {
                    intersectionPoints.Add(intersectionPoint);
                }
            }
        }
        return intersectionPoints;
    }

    /// <summary>
    /// Stops at the first crossing found.
    /// </summary>
    public static bool Intesects2d(Line line1, Line line2, bool useZ)
    {
        // an early bailout for in case draw lines are too far away
        if (!line1.meshBounds2d.Overlaps(line2.meshBounds2d))
        {
            return false;
        }
        for (int i = 0; i < line1.abstractPoints.Count - 1; i++)
        {
            var segment1 = new LineSegment();
            segment1.point1 = line1.abstractPoints[i];
            segment1.point2 = line1.abstractPoints[i + 1];
            for (int j = 0; j < line2.abstractPoints.Count - 1; j++)
            {
                var segment2 = new LineSegment();
                segment2.point1 = line2.abstractPoints[j];
                segment2.point2 = line2.abstractPoints[j + 1];
                if (SegmentIntersect2D(segment1, segment2, useZ))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when the segments cross or touch, with the crossing in intersection; returns
    /// false with intersection left at zero. Example: (0,0)-(2,2) against (0,2)-(2,0) gives W0 =
    /// -4, denominator = -8, t = 0.5, point (1,1).
    /// </summary>
    public static bool SegmentIntersect2D(LineSegment segment1, LineSegment segment2, out Vector3 intersection, bool useZ)
    {
        intersection = new Vector3();
        Vector2 p0 = segment1.point1;
        Vector2 p1 = segment1.point2;
        Vector2 p2 = segment2.point1;
        Vector2 p3 = segment2.point2;
        // With useZ the test runs in the x-z plane: z is stored in the y slot of the 2D points.
        if (useZ)
        {
            p0.y = segment1.point1.z;
            p1.y = segment1.point2.z;
            p2.y = segment2.point1.z;
            p3.y = segment2.point2.z;
        }
        // 'UV' Algorithm, described here: http://geomalgorithms.com/a05-_intersect-1.html#intersect2D_SegSeg()
        float vx = p1.x - p0.x;
        // w runs from the end of segment2 back to its start, not start to end. Every sign test and
        // ratio below depends on this, so flipping it means redoing all of them.
        float wx = p2.x - p3.x;
        float variable1, variable2, vy, wy, Ux, Uy, denominator, W0;
        // some early bailouts to make sure that the segments intersect

        if (vx < 0)
        {
            variable1 = p1.x;
            variable2 = p0.x;
        }
        else
        {
            variable1 = p0.x;
            variable2 = p1.x;
        }
        if (wx > 0)
        {
            if (variable2 < p3.x || p2.x < variable1)
            {// the x ranges of the two segments do not overlap
                return false;
            }
        }
        else
        {
            if (variable2 < p2.x || p3.x < variable1)
            {// the x ranges of the two segments do not overlap
                return false;
            }
        }

        vy = p1.y - p0.y;
        wy = p2.y - p3.y;
        // Unlike the x block, here variable1 holds the larger y of segment1 and variable2 the
        // smaller.
        if (vy < 0)
        {
            variable2 = p1.y;
            variable1 = p0.y;
        }
        else
        {
            variable1 = p1.y;
            variable2 = p0.y;
        }
        if (wy > 0)
        {
            if (variable1 < p3.y || p2.y < variable2)
            {// the y ranges of the two segments do not overlap
                return false;
            }
        }
        else
        {
            if (variable1 < p2.y || p3.y < variable2)
            {// the y ranges of the two segments do not overlap
                return false;
            }
        }

        Ux = p0.x - p2.x;
        Uy = p0.y - p2.y;
        // W0 / denominator is the fraction t along segment1, measured from point1. The hit lies on
        // segment1 only when 0 <= t <= 1.
        W0 = wy * Ux - wx * Uy;
        //Denominator refers to the U and V dot product which
        // is the shared denominator of W0/W1 as seen on above
        // algorithm reference.
        denominator = vy * wx - vx * wy;
        //Before dividing to determine if the intersection falls on the
        // correct segment, ensure that no NaNs can be introduced to the
        // algorithm by comparing the denominator to '0' which would indicate
        // that the lines are colinear or parallel.
        if (denominator == 0)
        {
            // This also rejects collinear segments that overlap, so they report no intersection.
            // The test is an exact float comparison; nearly parallel segments still pass.
            return false;
        }

        // t is tested by comparing W0 with a denominator of the same sign, so no division is
        // needed until a hit is confirmed. The bounds are inclusive, so a crossing exactly at an
        // endpoint counts.
        if (denominator > 0)
        {
            if (W0 < 0 || W0 > denominator)
            {// if the intersection is not on the first segment then
                return false;
            }
        }
        else
        {
            if (W0 > 0 || W0 < denominator)
            {// if the intersection is not on the first segment then
                return false;
            }
        }

        // divisionResult / denominator is the fraction along segment2, measured from point1 toward
        // point2. It is bounded the same way as t.
        var divisionResult = vx * Uy - vy * Ux;
        if (denominator > 0)
        {
            if (divisionResult < 0 || divisionResult > denominator)
            {// if the intersection is not on the second segment then
                return false;
            }
        }
        else
        {
            if (divisionResult > 0 || divisionResult < denominator)
            {// if the intersection is not on the second segment then
                return false;
            }
        }

        // if we've reached here, then the two segments should intersect,
        // compute the intersection point using the U/V dot products
        var tempResult = W0 * vx;
        intersection.x = p0.x + tempResult / denominator;
        tempResult = W0 * vy;
        // Only the two projected coordinates are interpolated. The remaining coordinate is copied
        // from segment1.point1.
        if (useZ)
        {
            intersection.y = segment1.point1.y;
            intersection.z = p0.y + tempResult / denominator;
        }
        else
        {
            intersection.y = p0.y + tempResult / denominator;
            intersection.z = segment1.point1.z;
        }
        return true;
    }

    /// <summary>
    /// Runs the same tests as the overload above but never computes the point.
    /// </summary>
    public static bool SegmentIntersect2D(LineSegment segment1, LineSegment segment2, bool useZ)
    {
        Vector2 p0 = segment1.point1;
        Vector2 p1 = segment1.point2;
        Vector2 p2 = segment2.point1;
        Vector2 p3 = segment2.point2;
        if (useZ)
        {
            p0.y = segment1.point1.z;
            p1.y = segment1.point2.z;
            p2.y = segment2.point1.z;
            p3.y = segment2.point2.z;
        }
        // 'UV' Algorithm, described here: http://geomalgorithms.com/a05-_intersect-1.html#intersect2D_SegSeg()
        float vx = p1.x - p0.x;
        float wx = p2.x - p3.x;
        float variable1, variable2, vy, wy;
        //6 computations with early bailout at first result
        if (vx < 0)
        {
            variable1 = p1.x;
            variable2 = p0.x;
        }
        else
        {
            variable1 = p0.x;
            variable2 = p1.x;
        }
        if (wx > 0)
        {
            if (variable2 < p3.x || p2.x < variable1)
            {// the x ranges of the two segments do not overlap
                return false;
            }
        }
        else
        {
            if (variable2 < p2.x || p3.x < variable1)
            {// the x ranges of the two segments do not overlap
                return false;
            }
        }

        vy = p1.y - p0.y;
        wy = p2.y - p3.y;
        if (vy < 0)
        {
            variable2 = p1.y;
            variable1 = p0.y;
        }
        else
        {
            variable1 = p1.y;
            variable2 = p0.y;
        }
        if (wy > 0)
        {
            if (variable1 < p3.y || p2.y < variable2)
            {// the y ranges of the two segments do not overlap
                return false;
            }
        }
        else
        {
            if (variable1 < p2.y || p3.y < variable2)
            {// the y ranges of the two segments do not overlap
                return false;
            }
        }
        float Ux = p0.x - p2.x;
        float Uy = p0.y - p2.y;
        float W0 = wy * Ux - wx * Uy;
        //Denominator refers to the U and V dot product which
        // is the shared denominator of W0/W1 as seen on above
        // algorithm reference.
        float denominator = vy * wx - vx * wy;
        //Before dividing to determine if the intersection falls on the
        // correct segment, ensure that no NaNs can be introduced to the
        // algorithm by comparing the denominator to '0' which would indicate
        // that the lines are colinear or parallel.
        if (denominator == 0)
        {
            return false;
        }

        if (denominator > 0)
        {
            if (W0 < 0 || W0 > denominator)
            {// if the intersection is not on the first segment then
                return false;
            }
        }
        else
        {
            if (W0 > 0 || W0 < denominator)
            {// if the intersection is not on the first segment then
                return false;
            }
        }

        var divisionResult = vx * Uy - vy * Ux;
        if (denominator > 0)
        {
            if (divisionResult < 0 || divisionResult > denominator)
            {// if the intersection is not on the second segment then
                return false;
            }
        }
        else
        {
            if (divisionResult > 0 || divisionResult < denominator)
            {// if the intersection is not on the second segment then
                return false;
            }
        }
        return true;
    }

    public static bool RectangleOverlapLineSegment(Rect rectangle, Vector2 point1, Vector2 point2)
    {
        if (point1.x > rectangle.xMax && point2.x > rectangle.xMax)
        {
            return false;
        }
        if (point1.x < rectangle.xMin && point2.x < rectangle.xMin)
        {
            return false;
        }
        if (point1.y > rectangle.yMax && point2.y > rectangle.yMax)
        {
            return false;
        }
        if (point1.y < rectangle.yMin && point2.y < rectangle.yMin)
        {
            return false;
        }
        // Each value is the line equation (y2-y1)x + (x1-x2)y + (x2y1 - x1y2) at one corner. Its
        // sign tells which side of the infinite line the corner is on.
        var placementUpperLeft = (point2.y - point1.y) * rectangle.xMin + (point1.x - point2.x) * rectangle.yMax + (point2.x * point1.y - point1.x * point2.y);
        var placementUpperRight = (point2.y - point1.y) * rectangle.xMax + (point1.x - point2.x) * rectangle.yMax + (point2.x * point1.y - point1.x * point2.y);
        var placementLowerLeft = (point2.y - point1.y) * rectangle.xMin + (point1.x - point2.x) * rectangle.yMin + (point2.x * point1.y - point1.x * point2.y);
        var placementLowerRight = (point2.y - point1.y) * rectangle.xMax + (point1.x - point2.x) * rectangle.yMin + (point2.x * point1.y - point1.x * point2.y);
        if (placementUpperLeft > 0 && placementUpperRight > 0 && placementLowerLeft > 0 && placementLowerRight > 0)
        {// all four rectangle corners are left of the line
            return false;
        }
        if (placementUpperLeft < 0 && placementUpperRight < 0 && placementLowerLeft < 0 && placementLowerRight < 0)
        {// all four rectangle corners are right of the line
            return false;
        }
        // Mixed signs, or a corner exactly on the line, count as overlap. The axis checks above
        // limit this to the finite segment.
        return true;
    }

    /// <summary>
    /// The result sorts by ascending x, and by descending y where x is equal. z is ignored.
    /// </summary>
    public static int SortVector3(Vector3 a, Vector3 b)
    {
        if (a.x > b.x)
        {
            return 1;// lower to higher, ignore X (b to a)
        }
        else if (a.x == b.x)
        {
            if (a.y < b.y)
            {
                return 1;// lower to higher, ignore X, make sure y is consistent (a to b)
            }
            else if (a.y == b.y)
            {
                return 0;// leave equality
            }
            else
            {
                return -1;// higher to lower, ignore X, make sure Y is consistent (b to a)
            }
        }
        else
        {
            return -1;// -1, to make it higher to lower (a to b)
        }
    }

    /// <summary>
    /// Sorts the caller's list in place and refills that same list as the result. Fewer than four
    /// points are returned sorted, without any hull test.
    /// </summary>
    public static List<Vector3> ConvexHull2d(List<Vector3> hullNodes)
    {
        hullNodes.Sort(SortVector3);// initial sorting comparator by x and y position
        if (hullNodes.Count < 4)
        {// three points must always be convex
            return hullNodes;
        }

        // pointA has the smallest x (highest y on a tie) and pointB the largest x (lowest y on a
        // tie).
        var pointA = hullNodes[0];
        hullNodes.RemoveAt(0);
        var pointB = hullNodes[hullNodes.Count - 1];
        hullNodes.RemoveAt(hullNodes.Count - 1);

        var flatUpper = new List<Vector3>();
        var flatLower = new List<Vector3>();
        for (int i = 0; i < hullNodes.Count; i++)
        {// sort by orientation
            // This is the cross product of (A - P) and (B - P). Points exactly on line AB get zero
            // and go to the lower list.
            var placement = (pointA.x - hullNodes[i].x) * (pointB.y - hullNodes[i].y) - (pointB.x - hullNodes[i].x) * (pointA.y - hullNodes[i].y);
            if (placement < 0)// upper
            {
                flatUpper.Add(hullNodes[i]);
            }
            else// lower
            {
                flatLower.Add(hullNodes[i]);
            }
        }
        hullNodes.Clear();
        var upperHull = new List<Vector3>();
        flatUpper.Add(pointB);
        upperHull.Add(pointA);
        while (flatUpper.Count != 0)
        {// determine and isolate points in convex hull ahead of time for delaunay triangles
            upperHull.Add(flatUpper[0]);// add a new node to test
            flatUpper.RemoveAt(0);// became a new node
            while (upperHull.Count >= 3)
            {
                var idx = upperHull.Count - 1;// recall that this is the last point in transit
                Vector3 pointToTestV3 = upperHull[idx];
                Vector3 middlePointV3 = upperHull[idx - 1];
                Vector3 oldPointV3 = upperHull[idx - 2];
                Vector2 pointToTest = pointToTestV3;
                Vector2 middlePoint = middlePointV3;
                Vector2 oldPoint = oldPointV3;

                var placement = (oldPoint.x - middlePoint.x) * (pointToTest.y - middlePoint.y) - (pointToTest.x - middlePoint.x) * (oldPoint.y - middlePoint.y);

                // Zero is removed as well, so collinear points are dropped from the upper hull.
                if (placement >= 0)// false for concave
                {
                    upperHull.RemoveAt(upperHull.Count - 2);
                }
                else
                {
                    break;
                }
            }
        }
        var lowerHull = new List<Vector3>();
        flatLower.Add(pointB);
        lowerHull.Add(pointA);
        while (flatLower.Count != 0)
        {// determine and isolate points in convex hull ahead of time for delaunay triangles
            lowerHull.Add(flatLower[0]);// add a new node to test
            flatLower.RemoveAt(0);// became a new node
            while (lowerHull.Count >= 3)
            {
                var idx = lowerHull.Count - 1;// recall that this is the last point in transit
                Vector3 pointToTestV3 = lowerHull[idx];
                Vector3 middlePointV3 = lowerHull[idx - 1];
                Vector3 oldPointV3 = lowerHull[idx - 2];
                Vector2 pointToTest = pointToTestV3;
                Vector2 middlePoint = middlePointV3;
                Vector2 oldPoint = oldPointV3;

                var placement = (oldPoint.x - middlePoint.x) * (pointToTest.y - middlePoint.y) - (pointToTest.x - middlePoint.x) * (oldPoint.y - middlePoint.y);

                // Zero is removed here too, so collinear points are dropped from the lower hull.
                if (placement <= 0)// false for concave
                {
                    lowerHull.RemoveAt(lowerHull.Count - 2);
                }
                else
                {
                    break;
                }
            }
        }

        // The result runs from pointA along the lower hull to pointB, then back along the upper
        // hull to pointA. pointA is therefore both first and last.
        hullNodes.AddRange(lowerHull);
        // pointB already ends the lower hull, so it is dropped here to avoid repeating it.
        upperHull.RemoveAt(upperHull.Count - 1);
        for (int i = upperHull.Count - 1; i >= 0; i--)
        {
            hullNodes.Add(upperHull[i]);
        }
        return hullNodes;
    }

    /// <summary>
    /// Builds a triangle fan from center with vertex 0 at center. points must be ordered around the
    /// center, and offset is added to the center and every point.
    /// </summary>
    public static Mesh MeshFromPoints(Vector3 center, List<Vector3> points, Vector3 offset)
    {
        center += offset;
        Vector3[] vertices;
        int[] triangles;
        var len = points.Count + 1;
        vertices = new Vector3[len];
        triangles = new int[len * 3];
        vertices[0] = center;// this is the origin to draw the triangles from
        for (int i = 0; i < points.Count; i++)
        {
            Vector3 newPoint = points[i];// enumerate all points on perimeter of convex hull
            newPoint += offset;
            vertices[i + 1] = newPoint;
        }
        for (int i = 0; i + 2 < len; i++)
        {// it's important to make triangles clockwise for culling purposes
            var k = i * 3;
            triangles[k] = 0;// center
            triangles[k + 1] = i + 1;
            triangles[k + 2] = i + 2;
        }
        // This closing triangle joins the last perimeter vertex back to the first.
        var j = triangles.Length - 3;// needed to patch the hole between beginning and exit triangle pair
        triangles[j] = 0;
        triangles[j + 1] = len - 1;
        triangles[j + 2] = 1;

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();
        return mesh;
    }

    /// <summary>
    /// Multiplying by the quaternion rotates the offset from pivot, which is then moved back.
    /// </summary>
    public static Vector3 RotateAround(Vector3 point, Vector3 pivot, Quaternion angle)
    {// rotate around impelementation based on quaternians
        return angle * (point - pivot) + pivot;
    }

    /// <summary>
    /// Modifies and returns the same instance. Lines with two or fewer points keep all of them.
    /// </summary>
    public static LineData SimplifyLineData(LineData lineData)
    {
        // this function depretiates original points in favor of simplified points
        List<Vector3Data> simplifiedPoints = new List<Vector3Data>();// make a new list for processed points
        const float lineMergeTolerance = 2;// Allowable angle of deviation from straight line (in degrees) to allow for merge
        foreach (var point in lineData.points)
        {// cycle through the points in an Anonymous Line
            if (simplifiedPoints.Count < 2)
            {// if this is the first point in the file, or the siplified list just doesn't have enough...
                simplifiedPoints.Add(point);// this just must be drawn
            }
            else
            {// if we already have at least two points...
                Vector3 testPointMin = simplifiedPoints[simplifiedPoints.Count - 2].ToVector3();// get second to last point (this is point minimum, under the assumption all x values are increasing (i.e. left to right))
                Vector3 testPointMid = simplifiedPoints[simplifiedPoints.Count - 1].ToVector3();// get last point (this is the middle point, under the assumption all x values are increasing (i.e. left to right))
                Vector3 testPointMax = point.ToVector3();// get new point nominee (this is point maximum, under the assumption all x values are increasing (i.e. left to right))
                if (DrawingUtilities.ShouldMergeOnLine(testPointMin, testPointMid, testPointMax, lineMergeTolerance))
                {// if the intermediate point isn't needed 
                    // The point before the replaced one stays fixed, so each following point is
                    // measured against that same anchor.
                    simplifiedPoints[simplifiedPoints.Count - 1] = point;// substitute the old middle point for the accepted new end point
                }
                else
                {
                    simplifiedPoints.Add(point);// if this line renders an error, then we must keep both points
                }
            }
        }
        lineData.simplified = true;// here is where we indicate that we have done this action once already
        lineData.points = simplifiedPoints;// replace the outgoing list with a list of simplified points
        return lineData;
    }




}
