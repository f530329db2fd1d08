/*
 * Holds one legacy animation reference set in the inspector and plays it when Play is called
 * through the ExposeMethod attribute.
 */
using ZalveTec.References;
using UnityEngine;
public class AnimationTest : MonoBehaviour
{
  #pragma warning disable 0649
  [SerializeField] private LegacyAnimationRef animationRef;
  #pragma warning restore 0649

  private void Start()
  {
  }

  [ExposeMethod]
  public void Play()
  {
    // The field must be assigned in the inspector, because nothing else in this class sets it.
    animationRef.Play();
  }
}
