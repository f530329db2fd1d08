using UnityEngine;

namespace ZalveTec.Utils
{
    /// <summary>
    /// Simple immutable line segment definition class.
    /// </summary>
    public class LineSegment2
    {
        public readonly Vector2 a;
        public readonly Vector2 b;

        public LineSegment2(Vector2 a, Vector2 b)
        {
            this.a = a;
            this.b = b;
        }

        public LineSegment2()
        {
            a = new Vector2();
            b = new Vector2();
        }

        /// <summary>
        /// Projects a point onto a line segment.
        /// </summary>
        /// <param name="p">The point to be projected.</param>
        /// <param name="a">Line segment start point.</param>
        /// <param name="b">Line segment end point.</param>
        /// <param name="sqrDistance">The squared distance between point 'p' and it's projection on the line segment.</param>
        /// <returns>The projected point on the line segment.</returns>
        public static Vector2 ProjectToSegmentSqr(Vector2 p, Vector2 a, Vector2 b, out float sqrDistance)
        {
            // If a == b, v.sqrMagnitude is 0 and lambda is NaN. Both tests then fail and a NaN
            // point is returned.
            Vector2 v = b - a;
            // lambda is p's position along ab: 0 at a, 1 at b. For a = (0,0), b = (2,0) and p =
            // (1,1), lambda = 0.5, the projection is (1,0) and sqrDistance = 1.
            float lambda = Vector2.Dot(p - a, v) / v.sqrMagnitude;
            if (lambda < 0)
            {
                sqrDistance = (p - a).sqrMagnitude;
                return a;
            }

            if (lambda > 1)
            {
                sqrDistance = (p - b).sqrMagnitude;
                return b;
            }

            Vector2 projectedPoint = a + lambda * v;
            sqrDistance = (p - projectedPoint).sqrMagnitude;
            return projectedPoint;
        }

        /// <summary>
        /// Determines whether the point r is left of or right to the line through the points 'p' and 'q'.
        /// </summary>
        /// <param name="p">Starting point of a line.</param>
        /// <param name="q">Ending point of a line.</param>
        /// <param name="r">Point of comparison.</param>
        /// <returns>Negative if r is to the right of the line pq, 0 if r is on the line pq and positive if r is to the left of the line pq.</returns>
        public static float TurnDirection(Vector2 p, Vector2 q, Vector2 r)
        {
            // The sign convention depends on the argument order passed to CrossProduct.
            return Vector2Utilities.CrossProduct(r - p, q - p);
        }

        /// <summary>
        /// Checks whether the point p is on the line segment between the points 'a' and 'b'.
        /// </summary>
        /// <param name="p">The point that should be checked for.</param>
        /// <param name="a">Starting point of line segment.</param>
        /// <param name="b">Ending point of line segment.</param>
        /// <returns>'True' if the point is on the line segment between the provided points, 'False' otherwise.</returns>
        public static bool PointOnSegmentWithinTolerance(Vector2 p, Vector2 a, Vector2 b)
        {
            // p lies on the segment exactly when |pa| + |pb| = |ab|; any point off the segment
            // makes the sum larger.
            var distStartToPoint = Vector2.Distance(p, a);
            var distEndToPoint = Vector2.Distance(p, b);
            var distPointsOfLine = Vector2.Distance(a, b);

            // Mathf.Approximately is relative, so the sum is compared with the length itself and
            // ordinary rounding in the distances is accepted.
            if (Mathf.Approximately(distStartToPoint + distEndToPoint, distPointsOfLine))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the segments ab and cd intersect in a 'properly' way
        /// that is no adjacent line segments.
        /// </summary>
        /// <param name="a">Starting point of the first line segment.</param>
        /// <param name="b">Ending point of the first line segment.</param>
        /// <param name="c">Starting point of the second line segment.</param>
        /// <param name="d">Ending point of the second line segment.</param>
        /// <returns>'True' if line segment ab and cd cross properly, 'False' otherwise. This means is this method returns 'False' in case of an overlap.</returns>
        public static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            // Shared endpoints or touching points are excluded first, so only interior crossings
            // count.
            if (PointOnSegmentWithinTolerance(a, c, d))
                return false;
            if (PointOnSegmentWithinTolerance(b, c, d))
                return false;
            if (PointOnSegmentWithinTolerance(c, a, b))
                return false;
            if (PointOnSegmentWithinTolerance(d, a, b))
                return false;

            return SegmentsStraddle(a, b, c, d);
        }

        /// <summary>
        /// Determines whether or not points a and b straddle the line defined by points p and q.
        /// </summary>
        /// <param name="a">point of comparison</param>
        /// <param name="b">point of comparison</param>
        /// <param name="p">one end of the line</param>
        /// <param name="q">other end of the line</param>
        /// <returns>True if points a and b straddle the line defined by points p and q and false otherwise.</returns>
        public static bool SegmentStraddlesLine(Vector2 a, Vector2 b, Vector2 p, Vector2 q)
        {
            float a2 = TurnDirection(p, q, a);
            float b2 = TurnDirection(p, q, b);

            // A point exactly on the line gives 0 and does not count as straddling.
            if ((a2 > 0 && b2 < 0) || (a2 < 0 && b2 > 0))
                return true;
            return false;
        }

        public static bool SegmentsStraddle(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            // Both segments must straddle each other's lines; one straddling alone is not enough.
            return SegmentStraddlesLine(a, b, c, d) && SegmentStraddlesLine(c, d, a, b);
        }

        /// <summary>
        /// Determines whether the segments ab and cd intersect.
        /// </summary>
        /// <param name="a">Starting point of the first line segment.</param>
        /// <param name="b">Ending point of the first line segment.</param>
        /// <param name="c">Starting point of the second line segment.</param>
        /// <param name="d">Ending point of the second line segment.</param>
        /// <returns>'True' if line segment ab and cd cross properly, 'False' otherwise. This means is this method returns 'False' in case of an overlap.</returns>
        public static bool SegmentsIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            Vector2 placeholder;
            return SegmentsIntersect(a, b, c, d, out placeholder);
        }

        /// <summary>
        /// Compute the intersection point between a and b if there is one.
        /// </summary>
        /// <param name="a">First segment begin.</param>
        /// <param name="b">First segment end.</param>
        /// <param name="c">Second segment begin.</param>
        /// <param name="d">Second segment end.</param>
        /// <param name="intersection">The intersection point.</param>
        /// <returns>True if there is an intersection, false otherwise.</returns>
        public static bool SegmentsIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 intersection)
        {
            // D is the 2D cross product of the direction vectors; it is zero for parallel and
            // collinear segments.
            float D = ((b.x - a.x) * (d.y - c.y)) - ((b.y - a.y) * (d.x - c.x));

            // Assigned before any early return so the out parameter is always set.
            intersection = new Vector2();
            if (Float.Equal(D, 0))
            {
                return false; // lines are parallel
            }

            float tNumerator = (a.y - c.y) * (d.x - c.x) - (a.x - c.x) * (d.y - c.y);
            float uNumerator = (a.y - c.y) * (b.x - a.x) - (a.x - c.x) * (b.y - a.y);

            // A zero numerator means t = 0 or u = 0, an intersection at a or c. These are excluded
            // like the other touching cases.
            if (Float.Equal(tNumerator, 0) || Float.Equal(uNumerator, 0))
            {
                // intersection of the two lines is either ab or cd
                return false;
            }

            float t = tNumerator / D;
            float u = uNumerator / D;

            // The point is computed even when the parameters fall outside (0,1), so check the
            // return value before using it.
            intersection = a + t * (b - a);

            // Both parameters must lie strictly inside (0,1); endpoint contact returns false.
            return Float.Greater(t, 0) && Float.Smaller(t, 1) && Float.Greater(u, 0) && Float.Smaller(u, 1);
        }
    }
}
