/*
 * Action command that either hands its aspect-ratio config to LarryCameraSystem or clears the
 * system's current one, as clearConfig chooses. Skipping the command applies the same change.
 */
using UnityEngine;
using UnityEngine.Playables;

using ZalveTec.Actions;
using ZalveTec.Cameras;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Camera/Set Camera Aspect Ratio Config")]
    public class SetCameraAspectRatioConfigCommand : CBCommand, CBComponent<LarryCameraSystem>
    {
        [SerializeField]
        private bool clearConfig = false;

        [SerializeField]
        private LarryCameraAspectRatioConfig config;

        /// <summary>
        /// Static and fetched lazily in StartExecution, so every instance of this command shares
        /// it.
        /// </summary>
        private static LarryCameraSystem larryCameraSystem;


        public void RegisterSystem(LarryCameraSystem System)
        {
            larryCameraSystem = System;
        }


        /// <summary>
        /// Empty, because this command holds no exposed references.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }
        public override void StartExecution()
        {
            if (larryCameraSystem == null)
                RegisterSystem(SystemManager.GetSystem<LarryCameraSystem>());

            // clearConfig false sets the config and true clears it; exactly one branch runs.
            if (clearConfig == false)
                larryCameraSystem.SetAspectRatioConfig(config);
            else if (clearConfig == true)
                larryCameraSystem.ClearAspectRatioConfig();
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
