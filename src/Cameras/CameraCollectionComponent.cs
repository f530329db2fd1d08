/*
 * A scene-placed set of cameras that CameraSystem can make active as a group. It registers with
 * the system in Awake and becomes the active collection on enable if activateWhenEnabled is set.
 * It hands control back when disabled (only with deactivateWhenDisabled) or when destroyed, in
 * both cases only if it is still the active one. The Use flags tell the system which of the UI,
 * post-UI, clear and fade slots this collection overrides; main cameras are always taken from it.
 */
using UnityEngine;
using ZalveTec.Utils;
using ZalveTec.Systems;

namespace ZalveTec.Cameras
{
    public class CameraCollection : MonoBehaviour, CBComponent<CameraSystem>
    {
        #region Properties
        public CameraComponentList MainCameras { get { return mainCameras; } }

        public bool UseUICamera { get { return useUICamera == true; } }
        public ACameraComponent UICamera { get { return uiCamera; } }

        public bool UsePostUICamera { get { return usePostUICamera == true; } }
        public ACameraComponent PostUICamera { get { return postUICamera; } }

        public bool UseClearCamera { get { return useClearCamera == true; } }
        public ACameraComponent ClearCamera { get { return clearCamera; } }

        public bool UseFadeCamera { get { return useFadeCamera == true; } }
        public ACameraComponent FadeCamera { get { return fadeCamera; } }
        #endregion

        #region Data

        [Header("Main Cameras Config")]
        [SerializeField] [ReorderableList(false)] CameraComponentList mainCameras;

        [Header("UI Cameras Config")]
        [SerializeField] bool useUICamera;
        [SerializeField] ACameraComponent uiCamera;

        [SerializeField] bool usePostUICamera;
        [SerializeField] ACameraComponent postUICamera;

        [Header("Clear Camera Config")]
        [SerializeField] bool useClearCamera;
        [SerializeField] ACameraComponent clearCamera;

        [Header("Fade Camera Config")]
        [SerializeField] bool useFadeCamera;
        [SerializeField] ACameraComponent fadeCamera;

        [Header("Config")]
        [SerializeField] bool activateWhenEnabled;
        [SerializeField] bool deactivateWhenDisabled;

        CameraSystem cameraSystem;
        #endregion

        #region CBComponents

        /// <summary>
        /// Keeps the first system it is given; later calls are ignored.
        /// </summary>
        public void RegisterSystem(CameraSystem System)
        {
            if (cameraSystem == null)
            {
                cameraSystem = System;
            }
        }

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            RegisterSystem(SystemManager.GetSystem<CameraSystem>());
        }

        private void OnEnable()
        {
            if (activateWhenEnabled)
            {
                cameraSystem.SetCameraCollection(this);
            }
        }

        private void OnDisable()
        {
            // The identity check stops a collection that has already been replaced from clearing
            // another collection's cameras.
            if (deactivateWhenDisabled && cameraSystem.GetCameraCollection() == this)
            {
                cameraSystem.ClearCameraCollection();
            }
        }

        /// <summary>
        /// Unlike OnDisable this runs whatever deactivateWhenDisabled says, so a destroyed
        /// collection is never left active.
        /// </summary>
        private void OnDestroy()
        {
            if(cameraSystem.GetCameraCollection() == this)
            {
                cameraSystem.ClearCameraCollection();
            }
        }
        #endregion
    }

    /// <summary>
    /// Gives ReorderableList&lt;ACameraComponent&gt; a concrete serializable type, used for fields
    /// and as the MainCamerasChangedEvent argument.
    /// </summary>
    [System.Serializable]
    public class CameraComponentList : ReorderableList<ACameraComponent>
    {

    }
}
