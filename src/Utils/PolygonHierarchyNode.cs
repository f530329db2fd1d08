using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Utils
{
    /// <summary>
    /// One closed chain while PolygonHierarchy sorts chains into outer shells and holes. The chain
    /// keeps its xyz points; every test here looks at x and y only.
    /// </summary>
    public class PolygonHierarchyNode
    {
        /// <summary>
        /// The chain's points as given, xyz.
        /// </summary>
        public class Polygon
        {
            public readonly Vector3[] points;

            public Polygon(Vector3[] points)
            {
                this.points = points;
            }
        }

        /// <summary>
        /// A point closer than this to an edge counts as lying on it.
        /// </summary>
        private const float TOLERANCE = 0.001f;

        public readonly Polygon polygon;

        /// <summary>
        /// Every node that contains this one, filled by PolygonHierarchy.
        /// </summary>
        public readonly List<PolygonHierarchyNode> parents = new List<PolygonHierarchyNode>();

        /// <summary>
        /// The holes whose direct parent this node is, filled by PolygonHierarchy.
        /// </summary>
        public readonly List<PolygonHierarchyNode> holes = new List<PolygonHierarchyNode>();

        private readonly Vector2[] outline;
        private readonly float area;

        public PolygonHierarchyNode(Vector3[] points)
        {
            polygon = new Polygon(points);
            outline = new Vector2[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                outline[i] = new Vector2(points[i].x, points[i].y);
            }
            area = Mathf.Abs(signedArea(outline));
        }

        /// <summary>
        /// At least three points, no edge crossing another and some area enclosed.
        /// </summary>
        public bool IsValidShape
        {
            get
            {
                return PolygonTools.IsSimpleCycle(outline) && area > TOLERANCE * TOLERANCE;
            }
        }

        /// <summary>
        /// True when node lies inside this polygon: no edges cross, none of node's points lies
        /// outside and at least one lies strictly inside. Points on this outline are allowed, so a
        /// hole may touch its shell; two chains with the same outline contain neither each other.
        /// </summary>
        public bool IsParentOf(PolygonHierarchyNode node)
        {
            if (node == this || node.area >= area)
            {
                return false;
            }
            if (PolygonTools.ChainsCross(outline, node.outline))
            {
                return false;
            }
            bool anyInside = false;
            foreach (Vector2 point in node.outline)
            {
                int location = locate(point);
                if (location < 0)
                {
                    return false;
                }
                if (location > 0)
                {
                    anyInside = true;
                }
            }
            return anyInside;
        }

        /// <summary>
        /// Drops holes that overlap another hole of this node: holes whose edges cross, one hole
        /// inside another or two holes with the same outline. Of two overlapping holes the larger
        /// one stays; the kept holes keep their order. The triangulation of the shell needs holes
        /// that are apart from each other.
        /// </summary>
        public void ValidateHoles()
        {
            // Largest first; of two holes of the same size the earlier one is taken first.
            List<PolygonHierarchyNode> bySize = new List<PolygonHierarchyNode>(holes);
            List<PolygonHierarchyNode> kept = new List<PolygonHierarchyNode>();
            while (bySize.Count > 0)
            {
                int largest = 0;
                for (int i = 1; i < bySize.Count; i++)
                {
                    if (bySize[i].area > bySize[largest].area)
                    {
                        largest = i;
                    }
                }
                PolygonHierarchyNode hole = bySize[largest];
                bySize.RemoveAt(largest);
                bool overlapsKept = false;
                foreach (PolygonHierarchyNode other in kept)
                {
                    if (hole.overlaps(other))
                    {
                        overlapsKept = true;
                        break;
                    }
                }
                if (!overlapsKept)
                {
                    kept.Add(hole);
                }
            }
            holes.RemoveAll(x => !kept.Contains(x));
        }

        /// <summary>
        /// Edges that cross, a point of either strictly inside the other, or every point of one on
        /// the other's outline. Holes that only touch do not overlap.
        /// </summary>
        private bool overlaps(PolygonHierarchyNode other)
        {
            if (PolygonTools.ChainsCross(outline, other.outline))
            {
                return true;
            }
            return hasPointInside(other) || other.hasPointInside(this) || liesOnOutlineOf(other) || other.liesOnOutlineOf(this);
        }

        private bool hasPointInside(PolygonHierarchyNode other)
        {
            foreach (Vector2 point in other.outline)
            {
                if (locate(point) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        private bool liesOnOutlineOf(PolygonHierarchyNode other)
        {
            foreach (Vector2 point in outline)
            {
                if (other.locate(point) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 1 inside, 0 within TOLERANCE of the outline, -1 outside. Even-odd rule with a ray towards
        /// +x.
        /// </summary>
        private int locate(Vector2 point)
        {
            float sqrDistance;
            for (int i = 0; i < outline.Length; i++)
            {
                LineSegment2.ProjectToSegmentSqr(point, outline[i], outline[(i + 1) % outline.Length], out sqrDistance);
                if (sqrDistance <= TOLERANCE * TOLERANCE)
                {
                    return 0;
                }
            }

            bool inside = false;
            for (int i = 0, j = outline.Length - 1; i < outline.Length; j = i++)
            {
                Vector2 a = outline[i];
                Vector2 b = outline[j];
                // Half-open in y, so a ray through a vertex counts the two edges there once.
                if ((a.y > point.y) != (b.y > point.y))
                {
                    float x = a.x + (point.y - a.y) * (b.x - a.x) / (b.y - a.y);
                    if (point.x < x)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside ? 1 : -1;
        }

        /// <summary>
        /// Shoelace formula; positive for a counterclockwise chain.
        /// </summary>
        private static float signedArea(Vector2[] chain)
        {
            float sum = 0f;
            for (int i = 0; i < chain.Length; i++)
            {
                Vector2 a = chain[i];
                Vector2 b = chain[(i + 1) % chain.Length];
                sum += a.x * b.y - b.x * a.y;
            }
            return sum * 0.5f;
        }
    }
}
