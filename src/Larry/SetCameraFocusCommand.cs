/*
 * Command that moves the camera focus to a scene LarryCameraFocusBounds box, or clears the focus,
 * over a duration with easing. The box is an exposed reference, so ResolveReferences must run
 * before StartExecution; an unresolved box makes StartExecution do nothing. Wait returns the wait
 * flag, and IsDone reports whether the system's focus update has stopped running.
 */
using UnityEngine;
using UnityEngine.Playables;

using ZalveTec.Actions;
using ZalveTec.Cameras;
using ZalveTec.Utils;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Camera/Set Camera Focus")]
    public class SetCameraFocusCommand : CBCommand, CBComponent<LarryCameraSystem>
    {
        [SerializeField]
        private bool clearFocus = false;

        [SerializeField]
        private ExposedReference<LarryCameraFocusBounds> focusBounds;
        /// <summary>
        /// Filled by ResolveReferences; stays null when the reference is unset or cannot be
        /// resolved.
        /// </summary>
        private LarryCameraFocusBounds resolvedFocusBounds;

        [SerializeField]
        private float duration = 0f;
        [SerializeField]
        private Easing.Type easingType = Easing.Type.EaseInOutQuad;

        [SerializeField]
        private bool wait = false;

        /// <summary>
        /// Static and fetched lazily, so every instance of this command shares it.
        /// </summary>
        private static LarryCameraSystem larryCameraSystem;



        public void RegisterSystem(LarryCameraSystem System)
        {
            larryCameraSystem = System;
        }


        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedFocusBounds = focusBounds.Resolve(resolver);
        }
        public override bool Wait()
        {
            return wait;
        }
        /// <summary>
        /// Reads the static system that StartExecution fetches. It is true as soon as no focus
        /// update is running.
        /// </summary>
        public override bool IsDone()
        {
            return !larryCameraSystem.IsFocusUpdataRunning;
        }
        public override void StartExecution()
        {
            if (larryCameraSystem == null)
                RegisterSystem(SystemManager.GetSystem<LarryCameraSystem>());

            if (clearFocus == false)
            {
                // With no resolved box, the focus is left as it is.
                if (resolvedFocusBounds != null)
                    larryCameraSystem.ApplyFocus(resolvedFocusBounds.GetBounds(), duration, easingType);
            }
            else if (clearFocus == true)
                larryCameraSystem.ClearFocus(duration, easingType);
        }
        /// <summary>
        /// Makes the same choice as StartExecution but passes a duration of 0 instead of the
        /// configured one, so the change is applied without the timed transition.
        /// </summary>
        public override void SkipExecution()
        {
            if (larryCameraSystem == null)
                RegisterSystem(SystemManager.GetSystem<LarryCameraSystem>());

            if (clearFocus == false)
            {
                if (resolvedFocusBounds != null)
                    larryCameraSystem.ApplyFocus(resolvedFocusBounds.GetBounds(), 0f, easingType);
            }
            else if (clearFocus == true)
                larryCameraSystem.ClearFocus(0f, easingType);
        }
    }
}
