/*
 * Serializable three-corner triangle implementing BasePolygon2, plus static containment helpers. A
 * point counts as contained if it passes a padded bounding-box check and then either the
 * barycentric test or a near-edge distance check, so points on or just off an edge count as
 * inside.
 */
using UnityEngine;

namespace ZalveTec.Utils {
  [System.Serializable]
  public class Triangle2 : BasePolygon2 {
    [SerializeField]
    private Vector2 A;
    [SerializeField]
    private Vector2 B;
    [SerializeField]
    private Vector2 C;

    public Triangle2(Vector2 A, Vector2 B, Vector2 C) {
      this.A = A;
      this.B = B;
      this.C = C;
    }

    /// <summary>
    /// Each access allocates a new array.
    /// </summary>
    public override Vector2[] Vertices { get { return new Vector2[] {A, B, C};  } }
    public override int[] Triangles { get { return new int[] {0, 1, 2}; } }
    public override bool IntersectBoundary(Vector2 a, Vector2 b) {
      // True if the segment a–b crosses any of the three edges, tested in the order AB, BC, CA.
      return LineSegment2.SegmentsCross(A, B, a, b) ||
        LineSegment2.SegmentsCross(B, C, a, b) ||
          LineSegment2.SegmentsCross(C, A, a, b);
    }

    public override bool OverlapPoint(Vector2 p) {
      return OverlapPoint(p, A, B, C);
    }

    public override bool OverlapPoint(Vector2 p, float tolerance) {
      return OverlapPoint(p, A, B, C);
    }

    public override bool InLineOfSight(Vector2 v, Vector2 w) {
      return !IntersectBoundary(v, w);
    }

    public override float GetDistance(Vector2 p) {
      return 0f;
    }

    public override float GetSqrDistance(Vector2 p) {
      return 0f;
    }

    public override bool PointInBoundingBox(Vector2 p, float tolerance) {
      return false;
    }

    // Static Utils

    public static Mesh ToMesh(Vector2 A, Vector2 B, Vector2 C) {
      Triangle2 triangle = new Triangle2(A, B, C);
      return triangle.ToMesh();
    }

    public static bool PointInBoundingBox (Vector2 p, Vector2 A, Vector2 B, Vector2 C, float tolerance = 0.001f) {
      // The box is padded by tolerance on every side. For A(0,0), B(1,0), C(0,1) and tolerance
      // 0.001, x spans -0.001 to 1.001, and points on the padded edge pass.
      float minX = Mathf.Min(A.x, Mathf.Min(B.x, C.x)) - tolerance;
      float maxX = Mathf.Max(A.x, Mathf.Max(B.x, C.x)) + tolerance;
      float minY = Mathf.Min(A.y, Mathf.Min(B.y, C.y)) - tolerance;
      float maxY = Mathf.Max(A.y, Mathf.Max(B.y, C.y)) + tolerance;
      if (p.x < minX || maxX < p.x || p.y < minY || maxY < p.y) {
        return false;
      }
      return true;
    }

    public static bool OverlapPoint (Vector2 p, Vector2 A, Vector2 B, Vector2 C) {
      if (!PointInBoundingBox(p, A, B, C, 0.001f)) {
        return false;
      }
      if (PointInTriangle(p, A, B, C)) {
        return true;
      }
      float sqrDist;
      LineSegment2.ProjectToSegmentSqr(p, A, B, out sqrDist);
      // A squared distance of about 1e-6 equals about 0.001, matching the bounding-box padding.
      if (sqrDist <= 1.0000001e-06f) {
        return true;
      }
      LineSegment2.ProjectToSegmentSqr(p, B, C, out sqrDist);
      if (sqrDist <= 1.0000001e-06f) {
        return true;
      }
      LineSegment2.ProjectToSegmentSqr(p, A, C, out sqrDist);
      if (sqrDist <= 1.0000001e-06f) {
        return true;
      }
      return false;
    }

    public static bool PointInTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c) {
      // Dividing by the signed area normalizes s and t for either winding. For a(0,0), b(1,0),
      // c(0,1), p(0.25,0.25): area 0.5, s = 0.25, t = 0.25, and s+t = 0.5, so the point is inside.
      float area = 1/2f * (-b.y * c.x + a.y * (-b.x + c.x) + a.x * (b.y - c.y) + b.x * c.y);
      float s = 1/(2f * area) * (a.y * c.x - a.x * c.y + (c.y - a.y) * p.x + (a.x - c.x) * p.y);
      float t = 1/(2f * area) * (a.x * b.y - a.y * b.x + (a.y - b.y) * p.x + (b.x - a.x) * p.y);
      return s >= 0 && t >= 0 && (s + t) <= 1;
    }

  }

} // end namespace ZalveTec.Utils
