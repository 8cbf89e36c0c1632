using UnityEngine;

/// <summary>
/// Line and plane geometry. Lines are given by a point and a direction (any length unless noted).
/// </summary>
public static class Math3D
{
    /// <summary>
    /// Where the line meets the plane. False, with intersection at zero, when the line runs
    /// parallel to the plane.
    /// </summary>
    public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineVec, Vector3 planeNormal, Vector3 planePoint)
    {
        float along = Vector3.Dot(lineVec, planeNormal);
        if (Mathf.Abs(along) < 1e-6f)
        {
            intersection = Vector3.zero;
            return false;
        }

        float t = Vector3.Dot(planePoint - linePoint, planeNormal) / along;
        intersection = linePoint + lineVec * t;
        return true;
    }

    /// <summary>
    /// The point on each line that is closest to the other line. False for parallel lines; then
    /// the first point is linePoint1 and the second its projection on line 2.
    /// </summary>
    public static bool ClosestPointsOnTwoLines(out Vector3 closestPointLine1, out Vector3 closestPointLine2, Vector3 linePoint1, Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2)
    {
        Vector3 w = linePoint1 - linePoint2;
        float a = Vector3.Dot(lineVec1, lineVec1);
        float b = Vector3.Dot(lineVec1, lineVec2);
        float c = Vector3.Dot(lineVec2, lineVec2);
        float d = Vector3.Dot(lineVec1, w);
        float e = Vector3.Dot(lineVec2, w);
        float denom = a * c - b * b;

        // denom is never negative, and is zero for parallel lines or a zero direction.
        if (denom <= 1e-6f * a * c)
        {
            closestPointLine1 = linePoint1;
            closestPointLine2 = ProjectQintoAB(linePoint1, linePoint2, linePoint2 + lineVec2);
            return false;
        }

        closestPointLine1 = linePoint1 + lineVec1 * ((b * e - c * d) / denom);
        closestPointLine2 = linePoint2 + lineVec2 * ((a * e - b * d) / denom);
        return true;
    }

    /// <summary>
    /// Projects q onto the infinite line through a and b (a itself when a equals b).
    /// </summary>
    public static Vector3 ProjectQintoAB(Vector3 q, Vector3 a, Vector3 b)
    {
        Vector3 ab = b - a;
        float lengthSqr = Vector3.Dot(ab, ab);
        if (lengthSqr == 0f)
        {
            return a;
        }
        return a + ab * (Vector3.Dot(q - a, ab) / lengthSqr);
    }

    /// <summary>
    /// The foot of the perpendicular from point to the plane through planePoint.
    /// </summary>
    public static Vector3 ProjectPointOnPlane(Vector3 planeNormal, Vector3 planePoint, Vector3 point)
    {
        Vector3 n = planeNormal.normalized;
        return point - n * Vector3.Dot(point - planePoint, n);
    }
}
