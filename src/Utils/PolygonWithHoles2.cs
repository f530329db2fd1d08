using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Utils {
  /// <summary>
  /// A polygon in the xy plane with holes in it, and a triangulation of the area between them.
  /// The hull runs counterclockwise and every hole clockwise (with y up), whatever the order of
  /// the given points, so the walkable area is always on the left of each chain. That is what
  /// PolygonTools.ComputeConcaveVertices relies on: it then finds the hull's reflex corners and the
  /// holes' outward corners, the corners a shortest path bends around.
  /// </summary>
  public class PolygonWithHoles2 {
    /// <summary>
    /// Points closer than this, or a point closer than this to a line, count as touching.
    /// </summary>
    private const float EPSILON = 1e-5f;

    public readonly Vector2[] hull;
    public readonly Vector2[][] holes;
    public readonly int numHoles;

    /// <summary>
    /// The hull's points, then each hole's points in order: hull point i is points[i], point j of
    /// hole h is points[holeStartIndices[h] + j].
    /// </summary>
    public readonly Vector2[] points;
    public readonly int numHullPoints;
    public readonly int[] holeStartIndices;
    public readonly int[] numPointsPerHole;

    /// <summary>
    /// Index triples into points. Each triangle runs clockwise in xy, so as a mesh it faces -z,
    /// towards a camera (or a ray) looking along +z. A hole that lies outside the hull is left out
    /// of the triangulation; its area is not subtracted.
    /// </summary>
    public readonly int[] triangles;

    /// <summary>
    /// Only x and y of the points are used; z is dropped. Null holes mean none.
    /// </summary>
    public PolygonWithHoles2(Vector3[] hull, Vector3[][] holes) {
      this.hull = orient(toXY(hull), true);
      numHoles = holes == null ? 0 : holes.Length;
      this.holes = new Vector2[numHoles][];
      for (int i = 0; i < numHoles; i++) {
        this.holes[i] = orient(toXY(holes[i]), false);
      }

      numHullPoints = this.hull.Length;
      holeStartIndices = new int[numHoles];
      numPointsPerHole = new int[numHoles];
      List<Vector2> allPoints = new List<Vector2>(this.hull);
      for (int i = 0; i < numHoles; i++) {
        holeStartIndices[i] = allPoints.Count;
        numPointsPerHole[i] = this.holes[i].Length;
        allPoints.AddRange(this.holes[i]);
      }
      points = allPoints.ToArray();

      triangles = triangulate();
    }

    #region Construction

    private static Vector2[] toXY(Vector3[] chain) {
      if (chain == null) {
        return new Vector2[0];
      }
      Vector2[] result = new Vector2[chain.Length];
      for (int i = 0; i < chain.Length; i++) {
        result[i] = new Vector2(chain[i].x, chain[i].y);
      }
      return result;
    }

    private static Vector2[] orient(Vector2[] chain, bool counterClockwise) {
      if (chain.Length < 3 || PolygonTools.PointsAreCounterClockwise(chain) == counterClockwise) {
        return chain;
      }
      return PolygonTools.ReverseChain(chain);
    }

    #endregion

    #region Triangulation

    /// <summary>
    /// Ear clipping. Each hole is first joined to the outer ring by a two-way bridge, so the ring
    /// becomes one counterclockwise chain that visits the bridge ends twice; its ears are then cut
    /// off one at a time. Holes are bridged from their rightmost point, the rightmost hole first,
    /// so a bridge never has to cross a hole that is not yet part of the ring.
    /// </summary>
    private int[] triangulate() {
      List<int> result = new List<int>();
      if (numHullPoints < 3) {
        return result.ToArray();
      }

      List<PolygonTriangulatorVertex> ring = new List<PolygonTriangulatorVertex>();
      for (int i = 0; i < numHullPoints; i++) {
        ring.Add(new PolygonTriangulatorVertex(points[i], i, false));
      }

      List<PolygonTriangulatorHoleData> holeData = new List<PolygonTriangulatorHoleData>();
      for (int h = 0; h < numHoles; h++) {
        if (numPointsPerHole[h] < 3) {
          continue;
        }
        int rightmost = holeStartIndices[h];
        for (int i = holeStartIndices[h] + 1; i < holeStartIndices[h] + numPointsPerHole[h]; i++) {
          if (points[i].x > points[rightmost].x) {
            rightmost = i;
          }
        }
        holeData.Add(new PolygonTriangulatorHoleData(h, rightmost, points[rightmost]));
      }
      // Stable order: holes with the same rightmost x keep their index order.
      holeData = sortByBridgeX(holeData);

      foreach (PolygonTriangulatorHoleData hole in holeData) {
        updateConvexity(ring);
        int ringIndex = findBridgeVertex(ring, hole.bridgePoint);
        if (ringIndex < 0) {
          continue;
        }
        ring.InsertRange(ringIndex + 1, bridgedHole(hole, ring[ringIndex]));
      }

      updateConvexity(ring);
      clipEars(ring, result);
      return result.ToArray();
    }

    private static List<PolygonTriangulatorHoleData> sortByBridgeX(List<PolygonTriangulatorHoleData> holeData) {
      List<PolygonTriangulatorHoleData> sorted = new List<PolygonTriangulatorHoleData>();
      foreach (PolygonTriangulatorHoleData hole in holeData) {
        int insertAt = sorted.Count;
        while (insertAt > 0 && sorted[insertAt - 1].bridgePoint.x < hole.bridgePoint.x) {
          insertAt--;
        }
        sorted.Insert(insertAt, hole);
      }
      return sorted;
    }

    /// <summary>
    /// The hole's points from its bridge point once around back to it, then the ring vertex the
    /// bridge leads to, again: inserted right after that ring vertex, the ring walks out along
    /// the bridge, around the hole and back.
    /// </summary>
    private List<PolygonTriangulatorVertex> bridgedHole(PolygonTriangulatorHoleData hole, PolygonTriangulatorVertex ringVertex) {
      int start = holeStartIndices[hole.holeIndex];
      int count = numPointsPerHole[hole.holeIndex];
      int first = hole.bridgeIndex - start;
      List<PolygonTriangulatorVertex> inserted = new List<PolygonTriangulatorVertex>();
      for (int i = 0; i <= count; i++) {
        int index = start + (first + i) % count;
        inserted.Add(new PolygonTriangulatorVertex(points[index], index, false));
      }
      inserted.Add(new PolygonTriangulatorVertex(ringVertex.position, ringVertex.index, false));
      return inserted;
    }

    /// <summary>
    /// Finds the ring vertex that the hole point m can be joined to without the bridge crossing
    /// the ring: a ray from m towards +x hits the ring at i on edge (a, b); of a and b the one with
    /// the larger x, p, is visible from m unless reflex vertices lie in the triangle (m, i, p).
    /// Then the one of those at the smallest angle to the ray is visible. Returns -1 when the
    /// ray hits nothing, that is when m lies outside the ring.
    /// </summary>
    private static int findBridgeVertex(List<PolygonTriangulatorVertex> ring, Vector2 m) {
      int edge = -1;
      float hitX = float.MaxValue;
      for (int i = 0; i < ring.Count; i++) {
        Vector2 a = ring[i].position;
        Vector2 b = ring[(i + 1) % ring.Count].position;
        // Seen from inside a counterclockwise ring, the edges to the right run upwards. Downward
        // edges there are the far side of an earlier bridge or the back of the ring.
        if (a.y > m.y || b.y < m.y || a.y == b.y) {
          continue;
        }
        float x = a.x + (m.y - a.y) * (b.x - a.x) / (b.y - a.y);
        if (x >= m.x - EPSILON && x < hitX) {
          hitX = x;
          edge = i;
        }
      }
      if (edge < 0) {
        return -1;
      }

      int next = (edge + 1) % ring.Count;
      Vector2 hit = new Vector2(hitX, m.y);
      if (samePoint(hit, ring[edge].position)) {
        return occurrenceFacing(ring, edge, m);
      }
      if (samePoint(hit, ring[next].position)) {
        return occurrenceFacing(ring, next, m);
      }

      int candidate = ring[edge].position.x > ring[next].position.x ? edge : next;
      Vector2 p = ring[candidate].position;
      float bestCos = -2f;
      float bestSqrDist = float.MaxValue;
      int best = candidate;
      for (int j = 0; j < ring.Count; j++) {
        Vector2 r = ring[j].position;
        if (ring[j].isConvex || samePoint(r, p) || !inTriangle(r, m, hit, p)) {
          continue;
        }
        Vector2 toR = r - m;
        float sqrDist = toR.sqrMagnitude;
        if (sqrDist <= EPSILON * EPSILON) {
          continue;
        }
        float cos = toR.x / Mathf.Sqrt(sqrDist);
        if (cos > bestCos + EPSILON || (cos > bestCos - EPSILON && sqrDist < bestSqrDist)) {
          bestCos = cos;
          bestSqrDist = sqrDist;
          best = j;
        }
      }
      return occurrenceFacing(ring, best, m);
    }

    /// <summary>
    /// An earlier bridge end stands twice in the ring. Of the copies, the one whose corner opens
    /// towards m must take the new bridge; index itself is kept when it does or no copy does.
    /// </summary>
    private static int occurrenceFacing(List<PolygonTriangulatorVertex> ring, int index, Vector2 m) {
      if (opensTowards(ring, index, m)) {
        return index;
      }
      for (int j = 0; j < ring.Count; j++) {
        if (j != index && samePoint(ring[j].position, ring[index].position) && opensTowards(ring, j, m)) {
          return j;
        }
      }
      return index;
    }

    private static bool opensTowards(List<PolygonTriangulatorVertex> ring, int index, Vector2 m) {
      Vector2 prev = ring[(index + ring.Count - 1) % ring.Count].position;
      Vector2 cur = ring[index].position;
      Vector2 next = ring[(index + 1) % ring.Count].position;
      bool leftOfIncoming = signedDistance(prev, cur, m) >= -EPSILON;
      bool leftOfOutgoing = signedDistance(cur, next, m) >= -EPSILON;
      if (ring[index].isConvex) {
        return leftOfIncoming && leftOfOutgoing;
      }
      return leftOfIncoming || leftOfOutgoing;
    }

    private static void updateConvexity(List<PolygonTriangulatorVertex> ring) {
      for (int i = 0; i < ring.Count; i++) {
        updateConvexity(ring, i);
      }
    }

    private static void updateConvexity(List<PolygonTriangulatorVertex> ring, int i) {
      ring[i].isConvex = turn(ring, i) > 0;
    }

    /// <summary>
    /// 1 for a left turn at ring[i] (a convex corner of a counterclockwise ring), -1 for a right
    /// turn and 0 when the corner is straight, folds back on itself or has a zero-length side.
    /// </summary>
    private static int turn(List<PolygonTriangulatorVertex> ring, int i) {
      Vector2 prev = ring[(i + ring.Count - 1) % ring.Count].position;
      Vector2 cur = ring[i].position;
      Vector2 next = ring[(i + 1) % ring.Count].position;
      Vector2 incoming = cur - prev;
      Vector2 outgoing = next - cur;
      float cross = Vector2Utilities.CrossProduct(incoming, outgoing);
      float tolerance = EPSILON * incoming.magnitude * outgoing.magnitude;
      if (cross > tolerance) {
        return 1;
      }
      if (cross < -tolerance) {
        return -1;
      }
      return 0;
    }

    /// <summary>
    /// Cuts off ears until three vertices are left. When rounding leaves no clean ear, a corner
    /// without area is dropped, or else the first convex corner is cut anyway.
    /// </summary>
    private static void clipEars(List<PolygonTriangulatorVertex> ring, List<int> result) {
      while (ring.Count > 3) {
        int ear = findEar(ring);
        if (ear >= 0) {
          addTriangle(ring, ear, result);
          removeVertex(ring, ear);
          continue;
        }
        int flat = -1;
        int convex = -1;
        for (int i = 0; i < ring.Count && flat < 0; i++) {
          int t = turn(ring, i);
          if (t == 0) {
            flat = i;
          } else if (t > 0 && convex < 0) {
            convex = i;
          }
        }
        if (flat >= 0) {
          removeVertex(ring, flat);
        } else if (convex >= 0) {
          addTriangle(ring, convex, result);
          removeVertex(ring, convex);
        } else {
          return;
        }
      }
      if (ring.Count == 3 && turn(ring, 1) > 0) {
        addTriangle(ring, 1, result);
      }
    }

    /// <summary>
    /// A convex corner is an ear when no other vertex lies in the triangle it makes with its two
    /// neighbours: no reflex or straight vertex in it or on its sides, no convex one strictly
    /// inside. Copies of the triangle's own corners (bridge ends) do not count.
    /// </summary>
    private static int findEar(List<PolygonTriangulatorVertex> ring) {
      for (int i = 0; i < ring.Count; i++) {
        if (!ring[i].isConvex) {
          continue;
        }
        int prevIndex = (i + ring.Count - 1) % ring.Count;
        int nextIndex = (i + 1) % ring.Count;
        Vector2 a = ring[prevIndex].position;
        Vector2 b = ring[i].position;
        Vector2 c = ring[nextIndex].position;
        bool isEar = true;
        for (int j = 0; j < ring.Count && isEar; j++) {
          if (j == prevIndex || j == i || j == nextIndex) {
            continue;
          }
          Vector2 p = ring[j].position;
          if (samePoint(p, a) || samePoint(p, b) || samePoint(p, c)) {
            continue;
          }
          if (ring[j].isConvex ? inTriangleStrictly(p, a, b, c) : inTriangle(p, a, b, c)) {
            isEar = false;
          }
        }
        if (isEar) {
          return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// The corner (prev, i, next) runs counterclockwise; it is stored as (prev, next, i), the
    /// same triangle clockwise.
    /// </summary>
    private static void addTriangle(List<PolygonTriangulatorVertex> ring, int i, List<int> result) {
      result.Add(ring[(i + ring.Count - 1) % ring.Count].index);
      result.Add(ring[(i + 1) % ring.Count].index);
      result.Add(ring[i].index);
    }

    private static void removeVertex(List<PolygonTriangulatorVertex> ring, int i) {
      ring.RemoveAt(i);
      if (ring.Count < 3) {
        return;
      }
      // The two former neighbours now meet, so only their corners change.
      int next = i % ring.Count;
      int prev = (i + ring.Count - 1) % ring.Count;
      updateConvexity(ring, prev);
      updateConvexity(ring, next);
    }

    #endregion

    #region Geometry

    private static bool samePoint(Vector2 a, Vector2 b) {
      return (a - b).sqrMagnitude <= EPSILON * EPSILON;
    }

    /// <summary>
    /// Distance of p from the line through a and b, positive on the left of a to b. 0 when a and
    /// b coincide.
    /// </summary>
    private static float signedDistance(Vector2 a, Vector2 b, Vector2 p) {
      float length = (b - a).magnitude;
      if (length <= 0f) {
        return 0f;
      }
      return Vector2Utilities.CrossProduct(b - a, p - a) / length;
    }

    /// <summary>
    /// Inside or within EPSILON of the sides; either winding.
    /// </summary>
    private static bool inTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c) {
      float ab = signedDistance(a, b, p);
      float bc = signedDistance(b, c, p);
      float ca = signedDistance(c, a, p);
      return (ab >= -EPSILON && bc >= -EPSILON && ca >= -EPSILON) || (ab <= EPSILON && bc <= EPSILON && ca <= EPSILON);
    }

    /// <summary>
    /// Inside and more than EPSILON from every side; either winding.
    /// </summary>
    private static bool inTriangleStrictly(Vector2 p, Vector2 a, Vector2 b, Vector2 c) {
      float ab = signedDistance(a, b, p);
      float bc = signedDistance(b, c, p);
      float ca = signedDistance(c, a, p);
      return (ab > EPSILON && bc > EPSILON && ca > EPSILON) || (ab < -EPSILON && bc < -EPSILON && ca < -EPSILON);
    }

    #endregion
  }
} // end namespace ZalveTec.Utils
