/*
 * Command that makes a scene CameraCollection the active one in CameraSystem. ResolveReferences
 * binds the collection from the exposed reference. StartExecution looks up the shared system on
 * first use and hands the collection over.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Cameras
{
    [CBStatementMenuEntry("Global/Camera/SetCamera")]
    public class SetCamera : CBCommand, CBComponent<CameraSystem>
    {
        #region Data

        [SerializeField] ExposedReference<CameraCollection> cameraComponent = default(ExposedReference<CameraCollection>);
        CameraCollection resolvedCameraComponent = null;
        /// <summary>
        /// Static and filled lazily, so every SetCamera command shares one system reference.
        /// </summary>
        static CameraSystem cameraSystem = null;
        #endregion

        #region CBComponent
        public void RegisterSystem(CameraSystem System)
        {
            cameraSystem = System;
        }
        #endregion

        #region CommandMegthods

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedCameraComponent = cameraComponent.Resolve(resolver);
        }

        public override void StartExecution()
        {
            if (cameraSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<CameraSystem>());
            }

            // A reference that resolves to null clears the active collection, returning the
            // overridden slots to their defaults.
            cameraSystem.SetCameraCollection(resolvedCameraComponent);
        }

        /// <summary>
        /// Skipping performs the same switch, so the camera state ends up the same whether the
        /// command runs or is skipped.
        /// </summary>
        public override void SkipExecution()
        {
            StartExecution();
        }
        #endregion
    }
}
