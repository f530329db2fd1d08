/*
 * Immutable record of one hole for triangulation: the hole's index plus a bridge index and bridge
 * position, each set once in the constructor.
 */
using UnityEngine;
 
namespace ZalveTec.Utils {
  public class PolygonTriangulatorHoleData {
    public readonly int holeIndex;
    public readonly int bridgeIndex;
    public readonly Vector2 bridgePoint;
 
    public PolygonTriangulatorHoleData(int holeIndex, int bridgeIndex, Vector2 bridgePoint) {
      this.holeIndex = holeIndex;
      this.bridgeIndex = bridgeIndex;
      this.bridgePoint = bridgePoint;
    }
  }
} // end namespace ZalveTec.Utils
