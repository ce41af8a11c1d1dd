/*
 * Triangle helpers for interpolating values across a 2D triangle and for testing whether a point
 * lies inside a triangle. Both Lerp overloads weight each vertex value by the area of the
 * sub-triangle formed by the point and the other two vertices, then divide by the whole triangle's
 * area. A degenerate triangle is logged as an error and the first vertex's value is returned.
 * PointIsInTriangle calls SameSide once for each edge.
 */
using UnityEngine;

public static class SimplexInterpolation
{
    public static float Lerp(Vector2 a_point, Vector2 a_vertexA, float a_valueA, Vector2 a_vertexB, float a_valueB, Vector2 a_vertexC, float a_valueC)
    {
        float divisor = AreaOfTriangle(a_vertexA, a_vertexB, a_vertexC);

        if (Mathf.Approximately(divisor, 0))
        {
            Debug.LogError("Cannot interpolate for triangle of area 0");
            return a_valueA;
        }

        // generated via Wolfram Alpha
        float resultA = AreaOfTriangle(a_vertexA, a_vertexB, a_point) * a_valueC;
        float resultB = AreaOfTriangle(a_vertexA, a_vertexC, a_point) * a_valueB;
        float resultC = AreaOfTriangle(a_vertexB, a_vertexC, a_point) * a_valueA;

        // For points inside or on the triangle the weights sum to one. With A=(0,0), B=(1,0),
        // C=(0,1) and the point (0.25, 0.25), the sub-areas 0.25, 0.125 and 0.125 over 0.5 give
        // 0.5·valueA + 0.25·valueB + 0.25·valueC, and at vertex A the result is exactly valueA.
        return (resultA + resultB + resultC) / divisor;
    }

    public static Vector3 Lerp(Vector2 a_point, Vector2 a_vertexA, Vector3 a_valueA, Vector2 a_vertexB, Vector3 a_valueB, Vector2 a_vertexC, Vector3 a_valueC)
    {
        float divisor = AreaOfTriangle(a_vertexA, a_vertexB, a_vertexC);

        if (Mathf.Approximately(divisor, 0))
        {
            Debug.LogError("Cannot interpolate for triangle of area 0");
            return a_valueA;
        }

        // generated via Wolfram Alpha
        Vector3 resultA = AreaOfTriangle(a_vertexA, a_vertexB, a_point) * a_valueC;
        Vector3 resultB = AreaOfTriangle(a_vertexA, a_vertexC, a_point) * a_valueB;
        Vector3 resultC = AreaOfTriangle(a_vertexB, a_vertexC, a_point) * a_valueA;

        return (resultA + resultB + resultC) / divisor;
    }

    public static bool SameSide(Vector3 a_pointA, Vector3 a_pointB, Vector3 a_vertexA, Vector3 a_vertexB)
    {
        Vector3 validDirection = a_vertexB - a_vertexA;
        Vector3 cross1 = Vector3.Cross(validDirection, a_pointA - a_vertexA);
        Vector3 cross2 = Vector3.Cross(validDirection, a_pointB - a_vertexA);

        // The two cross products point the same way when both points are on one side of the line.
        // A zero cross product, where a point lies on the line, also passes, so points on an edge
        // count as inside.
        if (Vector3.Dot(cross1, cross2) >= 0)
        {
            return true;
        }

        return false;
    }

    public static bool PointIsInTriangle(Vector3 a_point, Vector3 a_vertexA, Vector3 a_vertexB, Vector3 a_vertexC)
    {
        // Each edge is tested against the vertex opposite it; the point is inside only when it
        // shares a side with all three opposite vertices.
        bool side1Result = SameSide(a_point, a_vertexA, a_vertexB, a_vertexC);
        bool side2Result = SameSide(a_point, a_vertexB, a_vertexA, a_vertexC);
        bool side3Result = SameSide(a_point, a_vertexC, a_vertexA, a_vertexB);

        if (side1Result == true && side2Result == true && side3Result == true)
        {
            return true;
        }

        return false;
    }

    static float AreaOfTriangle(Vector2 a_vertexA, Vector2 a_vertexB, Vector2 a_vertexC)
    {
        // Half the absolute cross product of two edges, so the order of the vertices does not
        // matter; (0,0), (1,0), (0,1) gives 0.5.
        return Mathf.Abs((a_vertexA.x * (a_vertexB.y - a_vertexC.y) + a_vertexB.x * (a_vertexC.y - a_vertexA.y) + a_vertexC.x * (a_vertexA.y - a_vertexB.y)) / 2.0f);
    }

    static float VolumeOfTetrahedron(Vector3 a_vertexA, Vector3 a_vertexB, Vector3 a_vertexC)
    {
        return Mathf.Abs((a_vertexA.x * (a_vertexB.y * a_vertexC.z - a_vertexB.z * a_vertexC.y) + a_vertexA.y * (a_vertexB.x * a_vertexC.z - a_vertexB.z * a_vertexC.x) - a_vertexA.z * (a_vertexB.x * a_vertexC.y - a_vertexB.y * a_vertexC.x)) / 6.0f);
    }
}
