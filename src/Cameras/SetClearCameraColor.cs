/*
 * Command that sets the clear camera's solid background colour through CameraSystem. It looks the
 * system up on first use into a static field shared by all instances.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Systems;
using ZalveTec.Actions;

namespace ZalveTec.Cameras
{
    [CBStatementMenuEntry("Global/Camera/Set Clear Camera Color")]
    public class SetClearCameraColor : CBCommand, CBComponent<CameraSystem>
    {
        #region Data

        [SerializeField] Color clearClor;
        static CameraSystem cameraSystem = null;
        #endregion

        #region CBComponent
        public void RegisterSystem(CameraSystem System)
        {
            cameraSystem = System;
        }
        #endregion

        #region CommandMegthods

        /// <summary>
        /// Empty because the colour is a plain serialized value with no exposed references to bind.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
        {
            if (cameraSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<CameraSystem>());
            }

            // Switches the clear mode to SolidColor, replacing any skybox set earlier.
            cameraSystem.SetClearColor(clearClor);
        }

        /// <summary>
        /// Skipping still applies the colour.
        /// </summary>
        public override void SkipExecution()
        {
            StartExecution();
        }
        #endregion
    }
}
