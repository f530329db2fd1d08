/*
 * Marks a spot in a screen and exposes the Waypoint assigned to it in the inspector; ScreenInfo
 * looks these up by position name.
 */
using ZalveTec.AI;
using UnityEngine;

namespace ZalveTec.Larry
{
  public class ScreenPosition : MonoBehaviour
  {
    [SerializeField] private Waypoint waypoint = default;

    public Waypoint Waypoint { get { return waypoint; } }
  }
}
