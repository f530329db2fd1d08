/*
 * Every frame after updates, and in the editor too, samples the tint color at this object's
 * position from TintmapController and writes it to the _Color property of the attached renderer
 * through one static property block.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
  [ExecuteInEditMode]
  [RequireComponent(typeof(MeshRenderer))]
  public class MeshRendererTintmapComponent : MonoBehaviour
  {
    private Transform cachedSamplePoint;
    private Renderer cachedRenderer;
    private static MaterialPropertyBlock PropertyBlock = null;

    private void Awake()
    {
      if (PropertyBlock == null)
      {
        PropertyBlock = new MaterialPropertyBlock();
      }
      cachedSamplePoint = gameObject.GetComponent<Transform>();
      cachedRenderer = gameObject.GetComponent<MeshRenderer>();
    }

    private void LateUpdate()
    {
      Color colorFromMap = TintmapController.GetColor(cachedSamplePoint.position);

      // Reading the renderer's current block first keeps its other per-renderer properties, which
      // would otherwise be wiped when the block is set back with only _Color.
      cachedRenderer.GetPropertyBlock(PropertyBlock);
      PropertyBlock.SetColor("_Color", colorFromMap);
      cachedRenderer.SetPropertyBlock(PropertyBlock);
    }
  }
}
