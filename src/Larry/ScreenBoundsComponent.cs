/*
 * Describes a rectangle in the inspector as a center and half-extents and hands it out as a
 * Bounds.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
  public class ScreenBoundsComponent : MonoBehaviour
  {
    [Header("Bounds")]
    [SerializeField] private Vector3 center = Vector3.zero;
    [SerializeField] private Vector3 extents = new Vector3(16, 9, 0);

    /// <summary>
    /// Converting to Vector2 drops z, so the default extents (16,9,0) give a Bounds of size
    /// (32,18,0).
    /// </summary>
    private Vector2 size { get { return extents * 2; } }

    public Bounds GetBounds()
    {
      return new Bounds(center, size);
    }
  }
}
