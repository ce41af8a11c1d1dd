using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A triangle
/// </summary>
struct Triangle
{
    /// <summary>
    /// The first triangle vertex
    /// </summary>
    public int VertexA;

    /// <summary>
    /// The second triangle vertex
    /// </summary>
    public int VertexB;

    /// <summary>
    /// The third triangle vertex
    /// </summary>
    public int VertexC;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="a_vertexA">The first triangle vertex</param>
    /// <param name="a_vertexB">The second triangle vertex</param>
    /// <param name="a_vertexC">The third triangle vertex</param>
    public Triangle(int a_vertexA, int a_vertexB, int a_vertexC)
    {
        VertexA = a_vertexA;
        VertexB = a_vertexB;
        VertexC = a_vertexC;
    }
}

/// <summary>
/// A triangle edge
/// </summary>
class Edge
{
    /// <summary>
    /// Constructor
    /// </summary>
    public Edge()
        : this(0, 0)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="a_vertexA">The first edge vertex</param>
    /// <param name="a_vertexB">The second edge vertex</param>
    public Edge(int a_vertexA, int a_vertexB)
    {
        VertexA = a_vertexA;
        VertexB = a_vertexB;
    }
    /// <summary>
    /// The first edge vertex
    /// </summary>
    public int VertexA;

    /// <summary>
    /// The second edge vertex
    /// </summary>
    public int VertexB;

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="other">The object to compare with the current object. </param>
    /// <exception cref="T:System.NullReferenceException">The <paramref name="other"/> parameter is null.</exception>
    public bool Equals(Edge other)
    {
        return (((VertexA == other.VertexB) && (VertexB == other.VertexA)) || ((VertexA == other.VertexA) && (VertexB == other.VertexB)));
    }
}

/// <summary>
/// 2D delaunay triangulator
/// </summary>
public static class DelaunayTriangulator2D
{
    #region Helper calculation methods

    /// <summary>
    /// Checks whether point p is inside the circumcircle made up of points a, b, c
    /// </summary>
    /// <param name="a_point">Point to check</param>
    /// <param name="a_vertexA">Vertex a to pass</param>
    /// <param name="a_vertexB">Vertex b to pass</param>
    /// <param name="a_vertexC">Vertex c to pass</param>
    /// <returns>Whether point p is inside the circumcircle</returns>
    static bool InCircle(Vector2 a_point, Vector2 a_vertexA, Vector2 a_vertexB, Vector2 a_vertexC)
    {
        // Check colinearity
        if ((Mathf.Approximately(a_vertexA.y, a_vertexB.y)) && (Mathf.Approximately(a_vertexB.y, a_vertexC.y)))
        {
            return false;
        }

        // Circumcenter calculations
        float m1, m2, mx1, mx2, my1, my2;
        float xc, yc;

        // Check if the first two sides are horizontal
        if (Mathf.Approximately(a_vertexB.y, a_vertexA.y))
        {
            // Calculate the slopes of the perpendicular bisectors
            m2 = -(a_vertexC.x - a_vertexB.x) / (a_vertexC.y - a_vertexB.y);

            // Calculate midpoints
            mx2 = (a_vertexB.x + a_vertexC.x) * 0.5f;
            my2 = (a_vertexB.y + a_vertexC.y) * 0.5f;

            // Calculate circumcenter's x and y coordinates
            xc = (a_vertexB.x + a_vertexA.x) * 0.5f;
            yc = m2 * (xc - mx2) + my2;
        }
        // Check if second pair of sides are horizontal
        else if (Mathf.Approximately(a_vertexC.y, a_vertexB.y))
        {
            // Calculate slopes of the perpendicular bisectors
            m1 = -(a_vertexB.x - a_vertexA.x) / (a_vertexB.y - a_vertexA.y);

            // Calculate Midpoints
            mx1 = (a_vertexA.x + a_vertexB.x) * 0.5f;
            my1 = (a_vertexA.y + a_vertexB.y) * 0.5f;

            // Calculate circumcenter's x and y coordinates          
            xc = (a_vertexC.x + a_vertexB.x) * 0.5f;
            yc = m1 * (xc - mx1) + my1;
        }
        // Calculate circumcenter coordinates
        else
        {
            // Calculate slopes of the perpendicular bisectors

            m1 = -(a_vertexB.x - a_vertexA.x) / (a_vertexB.y - a_vertexA.y);
            m2 = -(a_vertexC.x - a_vertexB.x) / (a_vertexC.y - a_vertexB.y);

            // Calculate the midpoints
            mx1 = (a_vertexA.x + a_vertexB.x) * 0.5f;
            mx2 = (a_vertexB.x + a_vertexC.x) * 0.5f;
            my1 = (a_vertexA.y + a_vertexB.y) * 0.5f;
            my2 = (a_vertexB.y + a_vertexC.y) * 0.5f;

            // Calculate circumcenter's x and y coordinates
            xc = (m1 * mx1 - m2 * mx2 + my2 - my1) / (m1 - m2);
            yc = m1 * (xc - mx1) + my1;
        }

        // Calculate distance squared between point b and circumcenter
        float dx = a_vertexB.x - xc;
        float dy = a_vertexB.y - yc;
        float rsqr = dx * dx + dy * dy;

        // If the distance to circumcenter from point b is less than that of point p to circumcenter then p is inside the circumcircle
        dx = a_point.x - xc;
        dy = a_point.y - yc;
        double draSqr = (dx * dx + dy * dy);

        // Also returns true if it lies on circumference
        return (draSqr <= rsqr);
    }
    #endregion

    /// <summary>
    /// Calculates the triangle indices of the passed vertices.
    /// </summary>
    public static int[] TriangulatePolygon(Vector2[] a_vertices)
    {
        // Count number of points in polygon
        int l_vertexCount = a_vertices.Length;

        // Find the maximum and minimum vertices of the polygon.
        float l_xmin = a_vertices[ 0 ].x;
        float l_ymin = a_vertices[ 0 ].y;
        float l_xmax = l_xmin;
        float l_ymax = l_ymin;
        int l_index;

        // Because of else-if, a value is only checked against the maximum when it isn't a new
        // minimum. This holds because both start at vertex 0.
        for ( l_index = 1; l_index < l_vertexCount; ++l_index )
        {
            if ( a_vertices[ l_index ].x < l_xmin )
            {
                l_xmin = a_vertices[ l_index ].x;
            }
            else if ( a_vertices[ l_index ].x > l_xmax )
            {
                l_xmax = a_vertices[ l_index ].x;
            }

            if ( a_vertices[ l_index ].y < l_ymin )
            {
                l_ymin = a_vertices[ l_index ].y;
            }
            else if ( a_vertices[ l_index ].y > l_ymax )
            {
                l_ymax = a_vertices[ l_index ].y;
            }
        }

        // Find the maximum delta between points.
        float l_dx = l_xmax - l_xmin;
        float l_dy = l_ymax - l_ymin;
        float l_deltaMax = (l_dx > l_dy) ? l_dx : l_dy;

        // Find the middle of these points.
        float l_xmid = (l_xmax + l_xmin) * 0.5f;
        float l_ymid = (l_ymax + l_ymin) * 0.5f;

        // Setup vertices array with an additional three points
        Vector2[] l_vertices = new Vector2[ 3 + l_vertexCount ];

        // Copy vertices
        for ( l_index = 0; l_index < l_vertexCount; ++l_index )
        {
            l_vertices[ l_index ] = a_vertices[ l_index ];
        }

        // Calculate super triangle points that should encompass all the vertices within a massive triangle
        l_vertices[ l_vertexCount ] = new Vector2( l_xmid - 2f * l_deltaMax, l_ymid - l_deltaMax );
        l_vertices[ l_vertexCount + 1 ] = new Vector2( l_xmid, l_ymid + 2f * l_deltaMax );
        l_vertices[ l_vertexCount + 2 ] = new Vector2( l_xmid + 2f * l_deltaMax, l_ymid - l_deltaMax );

        // Initialise triangles list
        List<Triangle> l_triangles = new List<Triangle>();

        // Add super triangle
        l_triangles.Add( new Triangle( l_vertexCount, l_vertexCount + 1, l_vertexCount + 2 ) );

        // Loop through vertices and build triangles
        List<Edge> l_edges;
        int l_triangleIndex;

        for ( l_index = 0; l_index < l_vertexCount; ++l_index )
        {
            // Initialise edges list
            l_edges = new List<Edge>();

            // Loop through triangles finding and removing triangles with any vertices that are within the newly 
            // added vertex, after isolating them in edges, this should result with the freshest triangles having
            // messy edges, when removed they should join with a vertex and produce the final triangles
            for ( l_triangleIndex = 0; l_triangleIndex < l_triangles.Count; ++l_triangleIndex )
            {
                if ( !InCircle( a_vertices[ l_index ], l_vertices[ l_triangles[ l_triangleIndex ].VertexA ], l_vertices[ l_triangles[ l_triangleIndex ].VertexB ], l_vertices[ l_triangles[ l_triangleIndex ].VertexC ] ) )
                {
                    continue;
                }

                // Add triangle edges to list
                l_edges.Add( new Edge( l_triangles[ l_triangleIndex ].VertexA, l_triangles[ l_triangleIndex ].VertexB ) );
                l_edges.Add( new Edge( l_triangles[ l_triangleIndex ].VertexB, l_triangles[ l_triangleIndex ].VertexC ) );
                l_edges.Add( new Edge( l_triangles[ l_triangleIndex ].VertexC, l_triangles[ l_triangleIndex ].VertexA ) );

                // Remove this triangle
                l_triangles.RemoveAt( l_triangleIndex );
                // Steps back so the element shifted into the removed slot is still tested.
                --l_triangleIndex;
            }

            if ( l_index >= l_vertexCount )
            {
                continue;
            }

            // Remove messy duplicate edges
            for ( int l_edgeIndex = l_edges.Count - 2; l_edgeIndex >= 0; --l_edgeIndex )
            {
                for ( int l_index2 = l_edges.Count - 1; l_index2 >= l_edgeIndex + 1; --l_index2 )
                {
                    if ( !l_edges[ l_edgeIndex ].Equals( l_edges[ l_index2 ] ) )
                    {
                        continue;
                    }

                    // Removes the higher index first so the lower index stays valid.
                    l_edges.RemoveAt( l_index2 );
                    l_edges.RemoveAt( l_edgeIndex );
                    --l_index2;
                }
            }

            // Form new triangles for current vertex, edges with any links will be replaced
            for ( int l_edgeIndex = 0; l_edgeIndex < l_edges.Count; ++l_edgeIndex )
            {
                l_triangles.Add( new Triangle( l_edges[ l_edgeIndex ].VertexA, l_edges[ l_edgeIndex ].VertexB, l_index ) );
            }

            l_edges.Clear();
        }

        // Remove messy results
        for ( l_triangleIndex = l_triangles.Count - 1; l_triangleIndex >= 0; --l_triangleIndex )
        {
            if ( ( l_triangles[ l_triangleIndex ].VertexA < l_vertexCount ) && ( l_triangles[ l_triangleIndex ].VertexB < l_vertexCount ) && ( l_triangles[ l_triangleIndex ].VertexC < l_vertexCount ) )
            {
                continue;
            }

            l_triangles.RemoveAt( l_triangleIndex );
        }
        l_triangles.TrimExcess();

        // Initialise indices array
        int[] l_indices = new int[ 3 * l_triangles.Count ];

        // Copy Triangles
        for ( int l_i = 0; l_i < l_triangles.Count; ++l_i )
        {
            l_indices[ 3 * l_i ]        = l_triangles[ l_i ].VertexA;
            l_indices[ 3 * l_i + 1 ]    = l_triangles[ l_i ].VertexB;
            l_indices[ 3 * l_i + 2 ]    = l_triangles[ l_i ].VertexC;
        }

        return l_indices;
    }
}
