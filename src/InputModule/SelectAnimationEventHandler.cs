/*
 * Scales a transform up or down with an eased tween when this object is selected or deselected.
 * Each event stops any running tween before starting its own, so only one tween drives the
 * transform at a time.
 */
using ZalveTec.Utils;
using static ZalveTec.Utils.Easing;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
    public class SelectAnimationEventHandler:MonoBehaviour,ISelectHandler,IDeselectHandler
    {
        [Header ( "References" )]
        [SerializeField]
        Transform animatedTransform;

        [Header ( "Config" )]

        [SerializeField]
        float selectScale;

        [SerializeField]
        float selectDuration;

        [SerializeField]
        Type selectEasingType;

        [Space]
        [SerializeField]
        float deselectScale;

        [SerializeField]
        float deselectDuration;

        [SerializeField]
        Type deselectEasingType;

        Coroutine activeCoroutine;

        public void OnSelect ( BaseEventData eventData )
        {
            if ( activeCoroutine != null ) {
                StopCoroutine ( activeCoroutine );
                activeCoroutine = null;
            }

            // The select tween is given the deselect scale as its start and the select scale as
            // its end, whatever the current scale is, for example 1 to 1.2 over selectDuration.
            activeCoroutine = StartCoroutine ( TweenOperations.scale ( animatedTransform, Vector3.one * deselectScale, Vector3.one * selectScale, selectDuration,
                                                                       selectEasingType ) );
        }

        public void OnDeselect ( BaseEventData eventData )
        {
            if ( activeCoroutine != null ) {
                StopCoroutine ( activeCoroutine );
                activeCoroutine = null;
            }

            // Mirrors OnSelect, with the two scales swapped and the deselect duration and easing
            // used.
            activeCoroutine = StartCoroutine ( TweenOperations.scale ( animatedTransform, Vector3.one * selectScale, Vector3.one * deselectScale, deselectDuration,
                                                                       deselectEasingType ) );
        }
    }
}
