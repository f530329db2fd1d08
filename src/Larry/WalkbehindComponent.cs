/*
 * Stores a serialized y coordinate next to the SpriteRenderer of the same object, which the
 * private property fetches on first access and caches.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
  [ExecuteInEditMode]
  [RequireComponent(typeof(SpriteRenderer))]
  public class WalkbehindComponent : MonoBehaviour
  {
    [SerializeField] private float yCoordinate = default;

    private SpriteRenderer cachedSpriteRenderer = null;
    private SpriteRenderer CachedSpriteRenderer
    {
      get
      {
        // Unity's overloaded null check is also true for a destroyed renderer, so one that was
        // destroyed is fetched again.
        if (cachedSpriteRenderer == null)
        {
          cachedSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        }
        return cachedSpriteRenderer;
      }
    }
  }
}
