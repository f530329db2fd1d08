/*
 * Every frame, and in the editor too, looks up a sorting order for this object's position from
 * SortmapController and assigns it to every renderer on this object and its children.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Larry
{
  [ExecuteInEditMode]
  public class PreviewSortmapComponent : MonoBehaviour
  {
    private Transform cachedTransform;
    private List<Renderer> cachedRenderer;

    private void Awake()
    {
      cachedTransform = gameObject.GetComponent<Transform>();
      cachedRenderer = new List<Renderer>();
      // The renderer list is filled once here, so renderers added under this object after Awake
      // keep their own sorting order.
      gameObject.GetComponentsInChildren<Renderer>(cachedRenderer);
    }

    private void LateUpdate()
    {
      int orderInLayer = SortmapController.GetOrderInLayer(cachedTransform.position);
      foreach (Renderer sr in cachedRenderer)
      {
        sr.sortingOrder = orderInLayer;
      }
    }
  }
}
