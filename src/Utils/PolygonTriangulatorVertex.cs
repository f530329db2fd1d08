/*
 * Triangulation vertex with a fixed position and index; the isConvex flag stays writable after
 * construction.
 */
using UnityEngine;
 
namespace ZalveTec.Utils {
  public class PolygonTriangulatorVertex {
    public readonly Vector2 position;
    public readonly int index;
    public bool isConvex;
 
    public PolygonTriangulatorVertex(Vector2 position, int index, bool isConvex) {
      this.position = position;
      this.index = index;
      this.isConvex = isConvex;
    }
  }
}
