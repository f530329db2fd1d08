/*
 * Animates one snoop marker by scaling it. When shown, it grows from zero and then pulses; when
 * hidden, it shrinks back to zero. Visibility combines two inputs: the global snoop state from the
 * shared SnoopSystem, taken from its event and read once on enable, and the hotspot state the
 * owner passes to SetHotspotState. updateState shows the marker only when the global state is Show
 * and the hotspot is not disabled. It starts a new animation only when that result changes, first
 * stopping any animation still running.
 */
using ZalveTec.Systems;
using ZalveTec.Utils;
using System.Collections;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class SnoopComponent : MonoBehaviour, CBComponent<SnoopSystem>
	{
        [Header("Config")]
        [SerializeField] private float showDuration;
        [SerializeField] private float hideDuration;
        [SerializeField] private float idleDuration;
        [SerializeField] private Easing.Type showEasingType;
        [SerializeField] private Easing.Type hideEasingType;
        [SerializeField] private Easing.Type idleEasingType;

        [Header("RunTime Data")]
        [ReadOnly, SerializeField]
        private EnableStateEnum hotspotState;
        [ReadOnly, SerializeField]
        private VisibilityStateEnum snoopState;
        /// <summary>
        /// The last visibility applied, compared in updateState so an unchanged result does not
        /// restart an animation.
        /// </summary>
        [ReadOnly, SerializeField]
        private VisibilityStateEnum visibilityState;

        private Transform cachedTransform;
        private static SnoopSystem snoopSystem;

        /// <summary>
        /// Handle to the running show or hide coroutine, so a change can stop it before starting
        /// the opposite one.
        /// </summary>
        private Coroutine activeStateCorountine;

        public void RegisterSystem(SnoopSystem System)
        {
            snoopSystem = System;
        }

        private void Awake()
        {  
            if (snoopSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<SnoopSystem>());
            }

            cachedTransform = gameObject.GetComponent<Transform>();

            // Starts at zero scale, which matches the Hide state recorded next.
            cachedTransform.localScale = Vector3.zero;
            visibilityState = VisibilityStateEnum.Hide;
        }

        private void OnEnable()
        {
            snoopSystem.SnoopStateChangedEvent += onSnoopStateChangedEvent;
            // Reads the current global state at once so the marker does not wait for the next
            // change event.
            onSnoopStateChangedEvent(snoopSystem.GetSnoopState());
        }

        private void OnDisable()
        {
            snoopSystem.SnoopStateChangedEvent -= onSnoopStateChangedEvent;
        }

        private void OnDestroy()
        {
            snoopSystem.SnoopStateChangedEvent -= onSnoopStateChangedEvent;
        }

        public void SetHotspotState(EnableStateEnum hotspotState)
        {
            // Repeats of the same state are ignored, so the animation is not restarted.
            if (this.hotspotState != hotspotState)
            {
                this.hotspotState = hotspotState;
                updateState();
            }
        }

        private IEnumerator showSnoop()
        {
            yield return TweenOperations.scale(cachedTransform,
                                               Vector3.zero,
                                               Vector3.one,
                                               showDuration,
                                               showEasingType);
            // After growing, pulses between full scale and 10% larger over idleDuration.
            yield return TweenOperations.loopScale(cachedTransform,
                                                  Vector3.one,
                                                  Vector3.one * 1.1f,
                                                  idleDuration,
                                                  idleEasingType);
        }

        private IEnumerator hideSnoop()
        {
            yield return TweenOperations.scale(cachedTransform,
                                               Vector3.one,
                                               Vector3.zero,
                                               hideDuration,
                                               hideEasingType);
        }

        private void updateState()
        {
            var tTargetState = snoopState;
            // Example: global Show with hotspot Disable gives Hide, and global Hide with hotspot
            // Enable also gives Hide.
            if (hotspotState == EnableStateEnum.Disable)
            {
                tTargetState = VisibilityStateEnum.Hide;
            }

            if (visibilityState != tTargetState)
            { 
                // Stopping first keeps two tweens from driving the scale at the same time.
                if (activeStateCorountine != null)
                {
                    StopCoroutine(activeStateCorountine);
                    activeStateCorountine = null;
                }

                visibilityState = tTargetState;
                
                switch (visibilityState)
                {
                    case VisibilityStateEnum.Show:
                        activeStateCorountine = StartCoroutine(showSnoop());
                        break;
                    case VisibilityStateEnum.Hide:
                        activeStateCorountine = StartCoroutine(hideSnoop());
                        break;
                }
            }
        }

        private void onSnoopStateChangedEvent(VisibilityStateEnum snoopState)
        {
            // Keeps the global state apart from visibilityState, so a later hotspot change can be
            // combined with it.
            if (this.snoopState != snoopState)
            {
                this.snoopState = snoopState;
                updateState();
            }
        }
    } 
}
