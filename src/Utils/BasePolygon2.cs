using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Utils
{
    /// <summary>
    /// This class represents a generic polygon in two-dimensional space.
    /// </summary>
    public abstract class BasePolygon2 : GeometricPrimitive2Interface
    {
        public abstract Vector2[] Vertices { get; }
        public abstract int[] Triangles { get; }

        /// <summary>
        /// Checks whether the boundary is crossed by the segment between a and b.
        /// </summary>
        /// <param name="a">Point of the line segment.</param>
        /// <param name="b">Point of the line segment.</param>
        /// <returns>'True' if the line segment crosses the boundary, 'False' otherwise.</returns>
        public abstract bool IntersectBoundary(Vector2 a, Vector2 b);

        /// <summary>
        /// Checks whether the point p is in the polygon.
        /// </summary>
        /// <param name="p">The point that should be checked for.</param>
        /// <returns>'True' if the point p is on the edge or inside the polygon, 'False' otherwise.</returns>
        public abstract bool OverlapPoint(Vector2 p);

        /// <summary>
        /// Checks whether the point p is in the polygon. Allows some tolerance.
        /// </summary>
        /// <param name="p">The point that should be checked for.</param>
        /// <param name="tolerance">The tolerance allowed for 'p' to be inside the polygon.</param>
        /// <returns>True if the distance between 'p' and any border line of the polygon is smaller than the tolerance.</returns>
        public abstract bool OverlapPoint(Vector2 p, float tolerance);

        /// <summary>
        /// Determines whether the segment between points v and w intersects the polygon
        /// </summary>
        /// <param name="v">Point of the line segment.</param>
        /// <param name="w">Point of the line segment.</param>
        /// <returns>True if the segment between points v and w intersects the polygon and false otherwise.</returns>
        public abstract bool InLineOfSight(Vector2 v, Vector2 w);

        /// <summary>
        /// Computes the squared distance of point 'p' to the polygon.
        /// </summary>
        /// <param name="p">The point which distance to the polygon should be computed.</param>
        /// <returns>The squared distance to the closest point on the polygon border line segments..</returns>
        public abstract float GetSqrDistance(Vector2 p);

        /// <summary>
        /// Computes the distance of point 'p' to the polygon.
        /// </summary>
        /// <param name="p">The point which distance to the polygon should be computed.</param>
        /// <returns>The distance to the closest point on the polygon border line segments.</returns>
        public abstract float GetDistance(Vector2 p);

        /// <summary>
        /// Checks whether the point p is inside the polygons bounding box. Allows some tolerance.
        /// Cheaper than calculating the precise distance of p to the polygons boundary.
        /// </summary>
        /// <param name="p">The point that should be checked for.</param>
        /// <param name="tolerance">The tolerance allowed for 'p' to be inside the polygon.</param>
        /// <returns>True if the distance between 'p' and any border line of the polygon is smaller than the tolerance.</returns>
        public abstract bool PointInBoundingBox(Vector2 p, float tolerance);

        /// <summary>
        /// Create a unity mesh from the vertices and triangles contained in this class.
        /// </summary>
        /// <returns>The mesh.</returns>
        public Mesh ToMesh()
        {
            // Vertices are placed on the z = 0 plane. Triangles must index into Vertices, three
            // indices per triangle, in the 0 submesh.
            Mesh mesh = new Mesh();
            List<Vector3> points = new List<Vector3>();
            foreach (var vertex2 in Vertices)
            {
                points.Add(new Vector3(vertex2.x, vertex2.y, 0));
            }

            // Vertices must be set before triangles; otherwise Unity rejects indices that are out
            // of range.
            mesh.SetVertices(points);

            mesh.SetTriangles(Triangles, 0);

            return mesh;
        }
    }
}
