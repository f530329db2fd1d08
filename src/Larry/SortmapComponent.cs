/*
 * Keeps a character's outfit drawn in depth order, in the editor too: Start gathers the distinct,
 * non-null renderers of the outfit's animators, and each LateUpdate gives them all the sorting
 * order that SortmapController returns for the character's position.
 */
using ZalveTec.AI;
using ZalveTec.Utils;
using System.Collections.Generic;
using UnityEngine;
using IteratorAlignmentEnum = System.Collections.Generic.IEnumerable<ZalveTec.AI.AgentAlignmentEnum>;

namespace ZalveTec.Larry
{
  [ExecuteInEditMode]
  [RequireComponent(typeof(CharacterOutfit))]
  public class SortmapComponent : MonoBehaviour
  {
    private Transform cachedTransform;
    private CharacterOutfit cachedCharacterOutfit;
    private List<Renderer> cachedOutfitRenderer;

    /// <summary>
    /// Static, so it is filled once with the AgentAlignmentEnum values and shared by every
    /// instance.
    /// </summary>
    private static IteratorAlignmentEnum AlignmentEnumIterator = null;

    private void Awake()
    {
      if (AlignmentEnumIterator == null)
      {
        AlignmentEnumIterator = EnumUtilities.GetValues<AgentAlignmentEnum>();
      }
      cachedTransform = gameObject.GetComponent<Transform>();
      cachedCharacterOutfit = gameObject.GetComponent<CharacterOutfit>();
      cachedOutfitRenderer = new List<Renderer>();
    }

    private void Start()
    {
      // Collected in Start, which Unity calls after the Awake of the objects loaded with it, so
      // the outfit has already run its own Awake.
      foreach (CharacterAnimator cAnimator in cachedCharacterOutfit.GetAnimators())
      {
        Renderer animatorRenderer = cAnimator.GetRenderer();
        // Animators can share one renderer; the Contains check keeps each renderer once, and
        // animators without a renderer are skipped.
        if (animatorRenderer != null && !cachedOutfitRenderer.Contains(animatorRenderer))
        {
          cachedOutfitRenderer.Add(animatorRenderer);
        }
      }
    }

    private void LateUpdate()
    {
      int orderInLayer = SortmapController.GetOrderInLayer(cachedTransform.position);
      // Only renderers collected in Start are updated, so ones added to the outfit later keep
      // their own sorting order.
      foreach (Renderer animatorRenderer in cachedOutfitRenderer)
      {
        animatorRenderer.sortingOrder = orderInLayer;
      }
    }
  }
}
