/*
 * Action command that either sets LarryCameraSystem's focus target from its inspector value or
 * clears the current target, as clearTargets chooses. Skipping runs the same change.
 */
using UnityEngine;
using UnityEngine.Playables;

using ZalveTec.Actions;
using ZalveTec.Cameras;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Camera/Set Camera Targets")]
    public class SetCameraFocusTargetsCommand : CBCommand, CBComponent<LarryCameraSystem>
    {
        [SerializeField]
        private bool clearTargets = false;

        [SerializeField]
        private LarryCameraFocusTarget targets;

        /// <summary>
        /// Static and fetched lazily in StartExecution, so every instance shares it.
        /// </summary>
        private static LarryCameraSystem larryCameraSystem;


        public void RegisterSystem(LarryCameraSystem System)
        {
            larryCameraSystem = System;
        }


        /// <summary>
        /// Empty, because the targets value is serialized directly rather than held as an exposed
        /// reference.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }
        public override void StartExecution()
        {
            if (larryCameraSystem == null)
                RegisterSystem(SystemManager.GetSystem<LarryCameraSystem>());

            if (clearTargets == false)
                larryCameraSystem.SetFocusTarget(targets);
            else if (clearTargets == true)
                larryCameraSystem.ClearFocusTarget();
        }
        /// <summary>
        /// Skipping has the same effect as running, since the change is made at once.
        /// </summary>
        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
