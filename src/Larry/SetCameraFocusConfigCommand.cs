/*
 * Action command that either hands its LarryCameraFocusConfig to LarryCameraSystem or clears the
 * system's current focus config, as clearConfig chooses. Skipping runs the same change.
 */
using UnityEngine;
using UnityEngine.Playables;

using ZalveTec.Actions;
using ZalveTec.Cameras;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Camera/Set Camera Config")]
    public class SetCameraFocusConfigCommand : CBCommand, CBComponent<LarryCameraSystem>
    {
        [SerializeField]
        private bool clearConfig = false;

        [SerializeField]
        private LarryCameraFocusConfig config;

        /// <summary>
        /// Static and fetched lazily in StartExecution, so every instance shares it.
        /// </summary>
        private static LarryCameraSystem larryCameraSystem;


        public void RegisterSystem(LarryCameraSystem System)
        {
            larryCameraSystem = System;
        }


        /// <summary>
        /// Empty, because there are no exposed references to resolve.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }
        public override void StartExecution()
        {
            if (larryCameraSystem == null)
                RegisterSystem(SystemManager.GetSystem<LarryCameraSystem>());

            if (clearConfig == false)
                larryCameraSystem.SetFocusConfig(config);
            else if (clearConfig == true)
                larryCameraSystem.ClearFocusConfig();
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
