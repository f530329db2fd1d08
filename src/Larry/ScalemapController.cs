/*
 * Scene-wide access point, found by a scene search on first use and then cached, that turns a
 * position's y value into a scale percentage through the assigned ScalemapData.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
  [ExecuteInEditMode]
  public class ScalemapController : MonoBehaviour
  {
    [SerializeField] private ScalemapData scaleMap = default;

    private static ScalemapController instance = null;
    public static ScalemapController Instance
    {
      get
      {
        if (instance == null)
        {
          instance = GameObject.FindObjectOfType<ScalemapController>();
        }
        return instance;
      }
    }

    public static float GetScale(Vector3 position)
    {
      // Only the y coordinate is passed on, so objects at the same height get the same scale
      // whatever their x.
      if (Instance.scaleMap != null)
      {
        return Instance.scaleMap.GetScale(position.y);
      }
      // With no scale map assigned, 100 is returned, which ScalemapComponent turns into a local
      // scale of 1.
      return 100;
    }
  }
}
