/*
 * Plays a press animation on a transform whenever the attached button is clicked: a tween out to
 * the submit scale, then a tween back to the rest scale. The click listener is added on enable and
 * removed on disable and destroy, and each click restarts the sequence.
 */
using ZalveTec.Utils;
using static ZalveTec.Utils.Easing;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.InputModule
{
    [RequireComponent(typeof(Button))]
    public class SubmitAnimationEventHandler :MonoBehaviour
    {
        [Header ( "References" )]
        [SerializeField]
        Transform animatedTransform;

        [Header ( "Config" )]

        [SerializeField]
        float submitScale;

        [SerializeField]
        float submitDuration;

        [SerializeField]
        Type submitEasingType;

        [Space]
        [SerializeField]
        float desubmitScale;

        [SerializeField]
        float desubmitDuration;

        [SerializeField]
        Type desubmitEasingType;

        Button cachedButton;

        Coroutine activeCoroutine;

        /// <summary>
        /// Awake runs before OnEnable, so the button is cached before the listener is added to it.
        /// </summary>
        void Awake()
        {
            cachedButton = gameObject.GetComponent<Button> ();
        }

        void OnEnable()
        {
            cachedButton.onClick.AddListener ( onSubmit );
        }

        void OnDisable()
        {
            cachedButton.onClick.RemoveListener ( onSubmit );
        }

        void OnDestroy()
        {
            cachedButton.onClick.RemoveListener ( onSubmit );
        }

        void onSubmit()
        {
            // A click during a running animation stops that animation, so two sequences never
            // drive the transform together.
            if ( activeCoroutine != null ) {
                StopCoroutine ( activeCoroutine );
                activeCoroutine = null;
            }
            
            activeCoroutine = StartCoroutine(submitAnimation());
        }

        IEnumerator submitAnimation()
        {
            // runSequentialOperations receives the two tweens in order, out to the submit scale
            // and back to the rest scale, for example 1 to 0.9 and then 0.9 to 1 with scales set
            // that way.
            return TweenOperations.runSequentialOperations ( new IEnumerator[] {
                                                             TweenOperations.scale ( animatedTransform, Vector3.one * desubmitScale, Vector3.one * submitScale,
                                                                                     submitDuration,
                                                                                     submitEasingType ),
                                                             TweenOperations.scale ( animatedTransform, Vector3.one * submitScale, Vector3.one * desubmitScale,
                                                                                     desubmitDuration,
                                                                                     desubmitEasingType )
                                                             } );
        }
    }
}
