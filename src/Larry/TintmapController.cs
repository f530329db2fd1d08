/*
 * Scene-wide source of tint colors. GetColor asks the assigned TintmapData for the color at a
 * position, limited to the configured layer mask, and returns white when no controller is found or
 * it has no tintmap. The instance is found by a scene search on first use; Awake also registers
 * the controller with the ScreenSystem and caches the layer mask.
 */
using ZalveTec.Databases;
using ZalveTec.References;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
  [ExecuteInEditMode]
  public class TintmapController : MonoBehaviour, CBComponent<ScreenSystem>
  {
    [SerializeField] private LayerRef tintmapLayer = default;
    [SerializeField] private TintmapData tintmap = default;

    private int tintmapLayerMask = default;

    private static ScreenSystem screenSystem = null;

    public void RegisterSystem(ScreenSystem screenSystem)
    {
      TintmapController.screenSystem = screenSystem;
    }

    public void Awake()
    {
      if (screenSystem == null)
      {
        SystemManager.RegisterSystem<ScreenSystem>(this);
      }
      screenSystem.RegisterTintmapController(this);

      // Cached once here, so changes made later to tintmapLayer do not reach GetColor.
      tintmapLayerMask = tintmapLayer.LayerMaskValue;
    }

    public TintmapData Tintmap
    {
      get { return tintmap; }
      // The tintmap can be swapped at runtime, and GetColor reads it on every call.
      set { tintmap = value; }
    }

    private static TintmapController instance = null;
    public static TintmapController Instance
    {
      get
      {
        if (instance == null)
        {
          // FindObjectOfType returns one active controller; when several exist, the first one
          // found is cached and used from then on.
          instance = GameObject.FindObjectOfType<TintmapController>();
        }
        return instance;
      }
    }

    public static Color GetColor(Vector3 position)
    {
      if (Instance != null && Instance.tintmap != null)
      {
        return Instance.Tintmap.GetColor(position, Instance.tintmapLayerMask);
      }
      // White is the fallback when no controller exists in the scene or the cached one has no
      // tintmap assigned.
      return Color.white;
    }
  }
}
