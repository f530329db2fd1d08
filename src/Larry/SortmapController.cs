/*
 * Scene-wide access point, found by a scene search on first use and then cached, that turns a
 * position's y value into a sorting order through the assigned SortmapData.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
  public class SortmapController : MonoBehaviour
  {
    [SerializeField] private SortmapData sortMap = default;

    private static SortmapController instance = null;
    public static SortmapController Instance
    {
      get
      {
        if (instance == null)
        {
          instance = GameObject.FindObjectOfType<SortmapController>();
        }
        return instance;
      }
    }

    public static int GetOrderInLayer(Vector3 position)
    {
      if (Instance.sortMap != null)
      {
        return Instance.sortMap.GetOrderInLayer(position.y);
      }
      // With no sort map assigned every object gets sorting order 1, so all of them share one
      // depth.
      return 1;
    }
  }
}
