/*
 * Tints a character's outfit by where it stands, in the editor too: Start gathers the distinct,
 * non-null renderers of the outfit's animators, and each LateUpdate samples one color from
 * TintmapController at this object's position and writes it to _Color on each of them.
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
  public class TintmapComponent : MonoBehaviour
  {
    private Transform cachedSamplePoint;
    private CharacterOutfit cachedCharacterOutfit;
    private List<Renderer> cachedOutfitRenderer;
    /// <summary>
    /// One static scratch block serves all instances, because SetPropertyBlock copies its values
    /// into the renderer, so each renderer can reuse it in turn.
    /// </summary>
    private static MaterialPropertyBlock PropertyBlock = null;

    /// <summary>
    /// Static, so it is filled once with the AgentAlignmentEnum values and shared by every
    /// instance.
    /// </summary>
    private static IteratorAlignmentEnum AlignmentEnumIterator = null;

    private void Awake()
    {
      if (PropertyBlock == null)
      {
        PropertyBlock = new MaterialPropertyBlock();
      }
      if (AlignmentEnumIterator == null)
      {
        AlignmentEnumIterator = EnumUtilities.GetValues<AgentAlignmentEnum>();
      }
      cachedSamplePoint = gameObject.GetComponent<Transform>();
      cachedCharacterOutfit = gameObject.GetComponent<CharacterOutfit>();
      cachedOutfitRenderer = new List<Renderer>();
    }

    private void Start()
    {
      foreach (CharacterAnimator cAnimator in cachedCharacterOutfit.GetAnimators())
      {
        Renderer animatorRenderer = cAnimator.GetRenderer();
        // Animators can share one renderer; the Contains check keeps it once so it is not tinted
        // twice, and animators without a renderer are skipped.
        if (animatorRenderer != null && !cachedOutfitRenderer.Contains(animatorRenderer))
        {
          cachedOutfitRenderer.Add(animatorRenderer);
        }
      }
    }

    private void LateUpdate()
    {
      // Sampled once per frame at a single point and applied to every renderer, so the whole
      // outfit gets the same tint.
      Color colorFromMap = TintmapController.GetColor(cachedSamplePoint.position);
      foreach (Renderer animatorRenderer in cachedOutfitRenderer)
      {
        // Reading each renderer's own block first keeps its other per-renderer properties when
        // only _Color is replaced.
        animatorRenderer.GetPropertyBlock(PropertyBlock);
        PropertyBlock.SetColor("_Color", colorFromMap);
        animatorRenderer.SetPropertyBlock(PropertyBlock);
      }
    }
  }
}
