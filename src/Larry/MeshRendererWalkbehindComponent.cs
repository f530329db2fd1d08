/*
 * Stores a serialized y coordinate next to the MeshRenderer of the same object, which the private
 * property fetches on first access and caches.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
  [ExecuteInEditMode]
  [RequireComponent(typeof(MeshRenderer))]
  public class MeshRendererWalkbehindComponent : MonoBehaviour
  {
    [SerializeField] private float yCoordinate = default;

    private MeshRenderer cachedMeshRenderer = null;
    private MeshRenderer CachedMeshRenderer
    {
      get
      {
        // Unity's overloaded null check is also true for a destroyed renderer, so one that was
        // destroyed is fetched again.
        if (cachedMeshRenderer == null)
        {
          cachedMeshRenderer = gameObject.GetComponent<MeshRenderer>();
        }
        return cachedMeshRenderer;
      }
    }
  }
}
