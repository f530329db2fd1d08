/*
 * Every frame, and in the editor too, scales this object uniformly by the value ScalemapController
 * returns for its position.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
  [ExecuteInEditMode]
  public class ScalemapComponent : MonoBehaviour
  {
    private Transform cachedTransform;

    private void Awake()
    {
      cachedTransform = gameObject.GetComponent<Transform>();
    }

    public void SetScale(float scale)
    {
      // The scale is a percentage: 100 gives a local scale of (1,1,1), and 50 gives (0.5,0.5,0.5).
      cachedTransform.localScale = Vector3.one * scale / 100.0f;
    }

    private void LateUpdate()
    {
      SetScale(ScalemapController.GetScale(cachedTransform.position));
    }
  }
}
