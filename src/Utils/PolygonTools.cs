/*
 * Geometry helpers for 2D polygons, chiefly a polygon with a hull and holes whose points share one
 * flat array indexed by a triangle list. Every segment loop treats a chain as closed, wrapping the
 * last point back to the first with a modulo. Boundary queries such as projection and raycasting
 * run over a list of PolygonalChain2 built by GetBoundary, hull first and then holes.
 * Line-of-sight checks combine segment tests against hull and holes with a midpoint test against
 * the triangulation, and ComputeVisibilityGraph uses them to link concave vertices with
 * distance-weighted edges.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveTec.Utils {  
  public static class PolygonTools {

    public static bool IsSimpleCycle (Vector2[] chain) {
      // The length check runs first, so chains of fewer than three points are rejected without
      // scanning for self-intersections.
      return chain.Length >= 3 && !ChainIntersectsWithSelf (chain);
    }

    // This is an O(n^2) operation - it's horifically slow when the number of line segments is large. 
    public static bool ChainIntersectsWithSelf(Vector2[] chain) {
      for (int i = 0; i < chain.Length; i++) {
        // Segment i runs from chain[i] to chain[(i+1)%n]; j starts at i+2, so a segment is never
        // tested against itself or against the next segment, which shares an endpoint.
        LineSegment2 lhs = new LineSegment2(chain[i], chain[(i+1)%chain.Length]);
        for (int j = i + 2; j < chain.Length; j++) {
          // Skips the wrap-around neighbour that ends at point i; for n = 4, i = 0, j = 3 gives
          // (3+1)%4 = 0, so the last segment and the first segment, which share chain[0], are not
          // compared.
          if ((j+1)%chain.Length == i) { continue; }
          LineSegment2 rhs = new LineSegment2(chain[j], chain[(j+1)%chain.Length]);
          if (LineSegment2.SegmentsIntersect(lhs.a, lhs.b, rhs.a, rhs.b)) {
            return true;
          }
        }
      }
      return false;
    }

    public static bool ChainsCross(Vector2[] chainA, Vector2[] chainB) {
      // Every closed-chain segment of A is tested against every closed-chain segment of B,
      // returning on the first intersection, so up to |A|·|B| tests run.
      for (int i = 0; i < chainA.Length; i++) {
        LineSegment2 lhs = new LineSegment2(chainA[i], chainA[(i+1)%chainA.Length]);
        for (int j = 0; j < chainB.Length; j++) {
          LineSegment2 rhs = new LineSegment2(chainB[j], chainB[(j+1)%chainB.Length]);
          if (LineSegment2.SegmentsIntersect(lhs.a, lhs.b, rhs.a, rhs.b)) {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Chain 0 seeds the minimum, so the boundary needs at least one chain. A strict comparison
    /// means ties keep the earlier chain. The output segment is rebuilt from the winning chain at
    /// the winning index, wrapping to point 0 after the last point.
    /// </summary>
    public static Vector2 ProjectToBoundary(List<PolygonalChain2> boundary, Vector2 pos, out LineSegment2 segment) {
      float sqrDist, minSqrDist; Vector2 proj;
      int segmentInd, minSegmentInd;
      int minChainInd = 0;
      Vector2 minPointProj = ProjectToChain(boundary[0].Points.ToArray(), pos, out minSqrDist, out minSegmentInd);
      for (int c = 1; c < boundary.Count; c++) {
        proj = ProjectToChain(boundary[c].Points.ToArray(), pos, out sqrDist, out segmentInd);
        if (sqrDist < minSqrDist) {
          minSegmentInd = segmentInd;
          minChainInd = c;
          minPointProj = proj;
          minSqrDist = sqrDist;
        }
      }
      segment = new LineSegment2(boundary[minChainInd].Points[minSegmentInd], boundary[minChainInd].Points[(minSegmentInd + 1) % boundary[minChainInd].Points.Count]);
      return minPointProj;
    }

    /// <summary>
    /// Raycast against all chains on a boundary, return nearest point on boundary along direction if hit, otherwise return false.
    /// </summary>
    public static bool RaycastBoundary(List<PolygonalChain2> boundary, Vector2 origin, Vector2 dir, out Vector2 hit) {
      // The ray is tested as the segment from origin to origin + dir, so the length of dir limits
      // how far a hit can be found.
      bool hitAny = false;
      Vector2 nearest = new Vector2();
      hit = new Vector2();
      for (int i = 0; i < boundary.Count; i++) {
        for (int j = 0; j < boundary[i].Points.Count; j++) {
          Vector2 res = new Vector2();
          if (LineSegment2.SegmentsIntersect(origin, origin + dir, boundary [i].Points [j], boundary [i].Points [(j + 1) % boundary [i].Points.Count], out res)) {
            // The first hit seeds nearest; a later hit replaces it only when strictly closer to
            // origin.
            if (!hitAny) {
              nearest = res;
              hitAny = true;
            } else if (Vector2.Distance(origin, res) < Vector2.Distance(origin, nearest)) {
              nearest = res;
            }
          }
        }
      }
      // When nothing is hit, hit stays the zero vector.
      if (hitAny) { hit = nearest; }
      return hitAny;
    }

    /// <summary>
    /// Given a closed planar chain and a point, determine the location along the chain closest to the point and return
    /// the location (x, y), sqrDistance, and the index of the line segment.
    /// </summary>
    public static Vector2 ProjectToChain(Vector2[] chain, Vector2 pos, out float sqrDistance, out int segmentIndex) {
      segmentIndex = 0;
      float minSqrDist;
      float segmentSqrDist;
      // Segment 0 seeds the minimum, so the chain needs at least two points. The loop visits
      // segment 0 again, but the strict comparison leaves the index at 0. For the square
      // (0,0),(1,0),(1,1),(0,1) and pos (2,0.5), segment 1 wins with projection (1,0.5), squared
      // distance 1 and index 1.
      Vector2 minProj = LineSegment2.ProjectToSegmentSqr(pos, chain[0], chain[1], out minSqrDist);
      for (int i = 0; i < chain.Length; i++) {
        Vector2 segmentProj = LineSegment2.ProjectToSegmentSqr(pos, chain[i], chain[(i+1)%chain.Length], out segmentSqrDist);
        if (segmentSqrDist < minSqrDist) {
          segmentIndex = i;
          minProj = segmentProj;
          minSqrDist = segmentSqrDist;
        }
      }
      sqrDistance = minSqrDist;
      return minProj;
    }

    /// <summary>
    /// http://stackoverflow.com/questions/1165647/how-to-determine-if-a-list-of-polygon-points-are-in-clockwise-order
    /// </summary>
    public static bool PointsAreCounterClockwise(Vector2[] points) {
      // Sums (x2-x1)(y2+y1) over each closed edge. For (0,0),(1,0),(0,1) the terms are 0, -1 and
      // 0, so the sum is -1 and the points read as counterclockwise. A degenerate chain sums to 0
      // and returns false.
      float sum = 0;
      for (int i = 0; i < points.Length; ++i) {
        int j = (i + 1) % points.Length;
        sum += (points[j].x - points[i].x) * (points[j].y + points[i].y);
      }
      return sum < 0;
    }

    /// <summary>
    /// Returns if point c is on left of right side of directed line from a to b. Returns a negative number if c is to the
    /// right, a positive number if c is to the left, or zero if c is on the line.
    /// </summary>
    public static float SideOfLine(Vector2 a, Vector2 b, Vector2 c) {
      // Equals the cross product (b-a)×(c-a). For a=(0,0), b=(1,0), c=(0,1) it gives 0 + 1·1 = 1,
      // so c is on the left.
      return (c.x - a.x) * (-b.y + a.y) + (c.y - a.y) * (b.x - a.x);
    }

    public static bool IsConvex(Vector2 a, Vector2 b, Vector2 c) {
      // b is tested against the directed line from a to c. For a=(0,0), b=(1,0), c=(1,1) it lies
      // to the right, which is the convex case for a left turn.
      return Float.Smaller (SideOfLine(a, c, b), 0);
    }

    public static bool IsConcave(Vector2 prev, Vector2 cur, Vector2 next) {
      Vector2 vec1 = new Vector2(cur.x - prev.x, cur.y - prev.y);
      Vector2 vec2 = new Vector2(next.x - cur.x, next.y - cur.y);
      // Cross product of the incoming and outgoing edges. With prev (0,0), cur (1,0), next (1,-1)
      // it is 1·(-1) - 0 = -1, so this right turn counts as concave. Collinear vertices give 0 and
      // are not concave.
      float crossVector = (vec1.x * vec2.y - vec1.y * vec2.x);
      if (crossVector < 0) {
        return true;
      }
      return false;
    }

    public static List<int> ComputeConcaveVertices(Vector2[] points, int startIndex, int length) {
      List<int> vertices = new List<int>();
      // The range points[startIndex..startIndex+length-1] is treated as its own closed loop; i is
      // its last index. For startIndex 4 and length 3, vertex 4 uses prev 6, and vertex 6 uses
      // next 4. The returned indices are absolute, and length 0 yields an empty list.
      for (int i = startIndex + length - 1, j = startIndex; j <= i; j++) {
        int nextIndex = (j == i ? startIndex : j + 1);
        int prevIndex = (j == startIndex ? i : j - 1);
        Vector2 cur = points[j];
        Vector2 next = points[nextIndex];
        Vector2 prev = points[prevIndex];
        if (IsConcave(prev, cur, next)) {
          vertices.Add(j);
        }
      }
      return vertices;
    }

    public static List<int> ComputeConvexVertices(Vector2[] points, int startIndex, int length) {
      List<int> vertices = new List<int>();
      // Uses the same range walk as ComputeConcaveVertices but keeps the complement, so collinear
      // vertices end up here.
      for (int i = startIndex + length - 1, j = startIndex; j <= i; j++) {
        int nextIndex = (j == i ? startIndex : j + 1);
        int prevIndex = (j == startIndex ? i : j - 1);
        Vector2 cur = points[j];
        Vector2 next = points[nextIndex];
        Vector2 prev = points[prevIndex];
        if (!IsConcave(prev, cur, next)) {
          vertices.Add(j);
        }
      }
      return vertices;
    }

    public static bool IntersectsChain(Vector2[] chain, Vector2 v, Vector2 w) {
      for (int i = 0; i < chain.Length; i++) {
        // Each closed-chain edge is checked with SegmentsCross, stopping at the first hit.
        if (LineSegment2.SegmentsCross(v, w, chain[i], chain[(i+1)%chain.Length])) {
          return true;
        }
      }
      return false;
    }

    public static bool IntersectsChain(Vector2[] chain, Vector2 v, Vector2 w, List<LineSegment2> excludedList) {
      for (int i = 0; i < chain.Length; i++) {
        // An edge is skipped when both of its endpoints lie within tolerance on one excluded
        // segment.
        if (!SegmentListContainsSegment(chain[i], chain[(i+1)%chain.Length], excludedList)) {
          if (LineSegment2.SegmentsCross(v, w, chain[i], chain[(i+1)%chain.Length])) {
            return true;
          }
        }
      }
      return false;
    }

    public static bool SegmentListContainsPoint(Vector2 p, List<LineSegment2> list) {
      // Returns true if p lies within tolerance on any listed segment; an empty list yields false.
      foreach (LineSegment2 seg in list) {
        if (LineSegment2.PointOnSegmentWithinTolerance (p, seg.a, seg.b)) {
          return true;
        }
      }
      return false;
    }

    public static bool SegmentListContainsSegment (Vector2 a, Vector2 b, List<LineSegment2> list) {
      foreach (LineSegment2 seg in list) {
        // Both endpoints must lie on the same listed segment, so any sub-segment of a listed
        // segment also matches.
        if (LineSegment2.PointOnSegmentWithinTolerance(a, seg.a, seg.b) && LineSegment2.PointOnSegmentWithinTolerance(b, seg.a, seg.b)) {
          return true;
        }
      }
      return false;
    }

    public static bool IntersectsHull(PolygonWithHoles2 polygon, Vector2 v, Vector2 w) {
      // Only the hull chain is checked; holes are handled by IntersectsHoles.
      return IntersectsChain(polygon.hull, v, w);
    }

    public static bool IntersectsHoles(PolygonWithHoles2 polygon, Vector2 v, Vector2 w) {
      bool intersectsChain = false;
      // numHoles bounds the loop, and the loop stops at the first hole the segment meets.
      for (int i = 0; i < polygon.numHoles; i++) {
        if (IntersectsChain(polygon.holes[i], v, w)) {
          intersectsChain = true;
          break;
        }
      }
      return intersectsChain;
    }

    public static bool InLineOfSight(PolygonWithHoles2 polygon, Vector2 v, Vector2 w) {

      // The boundary tests come first. The midpoint test then rejects a segment that crosses no
      // edge yet runs outside the triangulated area, such as a chord between two hull vertices
      // across a notch.
      if (IntersectsHull(polygon, v, w)) {
        return false;
      }
      if (IntersectsHoles(polygon, v, w)) {
        return false;
      }
      return OverlapPoint(polygon, (v + w) * 0.5f);
    }

    public static bool OverlapPoint(PolygonWithHoles2 polygon, Vector2 point) {
      bool isInside = false;
      // triangles holds index triples into points. A point is inside when any triangle contains
      // it, including points within Triangle2's edge tolerance.
      for (int i = 0; i < polygon.triangles.Length; i += 3) {
        if (Triangle2.OverlapPoint(point, polygon.points[polygon.triangles[i]], 
                                   polygon.points[polygon.triangles[i+1]], polygon.points[polygon.triangles[i+2]])) {
          isInside = true;
          break;
        }
      }
      return isInside;
    }

    public static Mesh PolygonToMesh(PolygonWithHoles2 polygon) {
      // A null polygon yields an empty Mesh.
      Mesh mesh = new Mesh();
      List<Vector3> meshPoints = new List<Vector3>();
      if (polygon != null) {
        for (int i = 0; i < polygon.points.Length; i++) {
          meshPoints.Add(new Vector3(polygon.points[i].x, polygon.points[i].y, 0));
        }
        // Vertices are set before triangles because Unity checks triangle indices against the
        // current vertex count; all triangles go into submesh 0 at z = 0.
        mesh.SetVertices(meshPoints);
        mesh.SetTriangles(polygon.triangles, 0);
      }
      return mesh;
    }

    public static List<PolygonalChain2> GetBoundary (PolygonWithHoles2 polygon) {
      List<PolygonalChain2> boundary = new List<PolygonalChain2>();
      // The hull goes at index 0, followed by the holes in order, which is the layout
      // ProjectToBoundary and RaycastBoundary iterate over.
      boundary.Add(new PolygonalChain2(polygon.hull));
      for (int i = 0; i < polygon.numHoles; i++) {
        boundary.Add(new PolygonalChain2(polygon.holes[i]));
      }
      return boundary;
    }

    public static Vector2[] ReverseChain(Vector2[] chain) {
      // Writes into a new array and leaves the input untouched; reversing the order flips the
      // winding.
      Vector2[] reverse = new Vector2[chain.Length];
      for (int i = 0; i < chain.Length; i++) {
        reverse [i] = chain [chain.Length - i - 1];
      }
      return reverse;
    }

    public static VisibilityGraph ComputeVisibilityGraph(PolygonWithHoles2 polygon) {
      // Hull vertices occupy points[0..numHullPoints-1].
      List<int> vertices = ComputeConcaveVertices(polygon.points, 0, polygon.numHullPoints);
      for (int i = 0; i < polygon.numHoles; i++) {
        // Each hole is a range of the shared points array, defined by holeStartIndices and
        // numPointsPerHole.
        List<int> holeVertices = ComputeConcaveVertices (polygon.points, polygon.holeStartIndices [i], polygon.numPointsPerHole [i]);
        foreach (int vertex in holeVertices) {
          vertices.Add (vertex);
        }
        holeVertices.Clear ();
      }
      VisibilityGraph sightGraph = new VisibilityGraph (vertices);
      // Every ordered pair is tested, so two mutually visible vertices get AddEdge for both (i, j)
      // and (j, i), each weighted by Euclidean distance.
      foreach (int i in sightGraph.Vertices) {
        foreach (int j in sightGraph.Vertices) {
          if (i != j && PolygonTools.InLineOfSight (polygon, polygon.points[i], polygon.points[j])) {
            sightGraph.AddEdge (i, j, Vector2.Distance(polygon.points[i], polygon.points[j]));
          }
        }
      }
      return sightGraph;
    }



  } // end PolygonTools
} // end ZalveTec.Utils
