/*
 * Marks a walkable area and exposes the PathfindingMap assigned to it in the inspector; ScreenInfo
 * looks these up by walkmap name.
 */
using ZalveTec.AI;
using UnityEngine;

namespace ZalveTec.Larry
{
  public class WalkmapComponent : MonoBehaviour
  {
    [SerializeField] private PathfindingMap linkedMap = default;

    public PathfindingMap LinkedMap { get { return linkedMap; } }
  }
}
