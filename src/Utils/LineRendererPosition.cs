/*
 * Each frame, pins one point of the line renderer on this object (the one at index) to a target
 * transform.
 */
using UnityEngine;

namespace ZalveTec.Utils 
{
    [RequireComponent(typeof(LineRenderer))]
    public class LineRendererPosition : MonoBehaviour
    {
        #region inspector attributes
        [Header("Config")]
        [SerializeField] private int index;
        [SerializeField] private Transform targetTransform;  
        #endregion

        #region private attributes
        LineRenderer cachedLineRenderer;
        #endregion

        #region Unity lifecycle
        private void Awake()
        {
            cachedLineRenderer = gameObject.GetComponent<LineRenderer>();
        }

        private void LateUpdate() {
            if(targetTransform != null)
            { 
                var pos = targetTransform.localPosition;
                // A world-space line takes the target's world position; otherwise the target's
                // localPosition is used. LateUpdate runs after Update moves objects, so the point
                // follows the target within the same frame.
                if(cachedLineRenderer.useWorldSpace)
                {
                    pos = targetTransform.position; 
                }
                cachedLineRenderer.SetPosition(index, pos);            
            }
        }
        #endregion
    }
}
