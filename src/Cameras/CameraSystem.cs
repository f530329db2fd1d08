/*
 * Central owner of which cameras are active, split into a list of main cameras and single UI,
 * post-UI, clear and fade slots. Each slot setter disables the previous camera, enables the new
 * one, pushes the aspect ratio and either clipping planes (main) or clear settings (clear camera),
 * then raises that slot's event for listeners such as canvases and billboards. Awake seeds runtime
 * values from the defaults and activates the default cameras. A CameraCollection can override
 * slots through SetCameraCollection, which is undone back to the defaults. LateUpdate polls the
 * screen size and broadcasts changes.
 */
using ZalveTec.Actions;
using ZalveTec.Extensions;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;

namespace ZalveTec.Cameras
{
    [CBScriptOrder(-90)]
    public class CameraSystem : CBSystem
    {
        #region Delegates
        /// <summary>
        /// Events carry the new active value, which is null when a slot has been emptied.
        /// </summary>
        public delegate void CameraCollectionDelegate(CameraCollection collection);
        public delegate void CameraListDelegate(CameraComponentList cameraList);
        public delegate void CameraDelegate(ACameraComponent camera);
        public delegate void ScreenSizeChangedDelegate(Vector2 screenSize);
        #endregion

        #region Properties
        public CameraComponentList MainCameras { get { return activeMainCameras; } }
        public ACameraComponent UICamera { get { return activeUICamera; } }
        public ACameraComponent PostUICamera { get { return activePostUICamera; } }
        public ACameraComponent ClearCamera { get { return activeClearCamera; } }
        public ACameraComponent FadeCamera { get { return activeFadeCamera; } }
        public float NearClippingPlane { get { return nearClippingPlane; } }
        public float FarClippingPlane { get { return farClippingPlane; } }
        #endregion

        #region Events
        public event CameraCollectionDelegate CollectionChangdEvent;
        public event CameraListDelegate MainCamerasChangedEvent;
        public event CameraDelegate UICameraChangedEvent;
        public event CameraDelegate PostUICameraChangedEvent;
        public event CameraDelegate ClearCameraChangedEvent;
        public event CameraDelegate FadeCamerChangedEvent;

        public event ScreenSizeChangedDelegate ScreenSizeChangedEvent;
        #endregion

        #region Data

        [Header("Default Cameras")]
        [SerializeField] [ReorderableList(false)] CameraComponentList defaultMainCameras;
        [Space]
        [SerializeField] ACameraComponent defaultUICamera;
        [SerializeField] ACameraComponent defaultPostUICamera;
        [Space]
        [SerializeField] ACameraComponent defaultClearCamera;
        [SerializeField] ACameraComponent defaultFadeCamera;

        /// <summary>
        /// When set, LateUpdate re-applies the ratio to every active camera whenever the screen
        /// size changes.
        /// </summary>
        [SerializeField] bool forceAspectRatio;

        [SerializeField] Material defaultClearSkybox;

        [Header("Default Configs")]
        [SerializeField] float defaultNearClippingPlane = 0.01f;
        [SerializeField] float defaultFarClippingPlane = 20.0f;
        /// <summary>
        /// Used as x divided by y; the default 16 by 9 gives about 1.778.
        /// </summary>
        [SerializeField] Vector2 aspectRatio = new Vector2(16.0f, 9.0f);

        [Space]
        [SerializeField] CameraClearFlags defaultClearFlags = CameraClearFlags.SolidColor;
        [SerializeField] Color defaultClearColor = Color.black;

        [Header("RunTime Data")]
        [SerializeField] [ReadOnly] Vector2 cachedScreenResolution;

        [SerializeField] [ReadOnly] CameraCollection activeCameraCollection;

        [Space]
        [SerializeField] [ReadOnly] CameraComponentList activeMainCameras;
        [Space]
        [SerializeField] [ReadOnly] ACameraComponent activeUICamera;
        [SerializeField] [ReadOnly] ACameraComponent activePostUICamera;
        [Space]
        [SerializeField] [ReadOnly] ACameraComponent activeClearCamera;
        [SerializeField] [ReadOnly] ACameraComponent activeFadeCamera;

        [Space]
        [SerializeField] [ReadOnly] float nearClippingPlane;
        [SerializeField] [ReadOnly] float farClippingPlane;

        [Space]
        [SerializeField] [ReadOnly] CameraClearFlags clearFlag;
        [SerializeField] [ReadOnly] Color clearColor;
        [SerializeField] [ReadOnly] Material clearSkybox;
        #endregion

        #region Monobehaviour

        private void Awake()
        {
            // Runtime values are copied from the defaults before the cameras are set, because the
            // setters read them: SetMainCameras applies the clipping planes and SetClearCamera
            // applies the clear colour or skybox.
            nearClippingPlane = defaultNearClippingPlane;
            farClippingPlane = defaultFarClippingPlane;

            clearFlag = defaultClearFlags;
            clearColor = defaultClearColor;
            clearSkybox = defaultClearSkybox;

            SetMainCameras(defaultMainCameras);
            SetUICamera(defaultUICamera);
            SetPostUICamera(defaultPostUICamera);
            SetClearCamera(defaultClearCamera);
            SetFadeCamera(defaultFadeCamera);
        }

        private void LateUpdate()
        {
            // A resize is any change in width or height; the event below is raised whether or not
            // forceAspectRatio is set.
            if (cachedScreenResolution.x != Screen.width || cachedScreenResolution.y != Screen.height)
            {
                cachedScreenResolution.x = Screen.width;
                cachedScreenResolution.y = Screen.height;

                if (forceAspectRatio)
                {
                    // Example: aspectRatio 16 by 9 gives 16 / 9 ≈ 1.778, passed to every active
                    // camera; each component applies it only if its own forceAspectRatio flag is
                    // set.
                    float aspectRatioInverse = aspectRatio.x / aspectRatio.y;
                    foreach(var cam in activeMainCameras)
                    {
                        cam.SetAspectRatio(aspectRatioInverse);
                    }
                    // The single slots may be empty, so each is null-checked.
                    if (activeClearCamera != null) activeClearCamera.SetAspectRatio(aspectRatioInverse);
                    if (activeUICamera != null) activeUICamera.SetAspectRatio(aspectRatioInverse);
                    if (activePostUICamera != null) activePostUICamera.SetAspectRatio(aspectRatioInverse);
                    if (activeFadeCamera != null) activeFadeCamera.SetAspectRatio(aspectRatioInverse);
                }

                throwScreenSizeChangedEvent();
            }
        }
        #endregion

        #region BehaviourMethods

        /// <summary>
        /// Switching works in two passes: slots the old collection overrode are first restored to
        /// their defaults, then the new collection's chosen slots are applied. Example: if the old
        /// collection used a UI camera and the new one does not, the UI slot ends on
        /// defaultUICamera. Main cameras are always reset and then replaced, so
        /// MainCamerasChangedEvent can fire twice in one switch.
        /// </summary>
        public void SetCameraCollection(CameraCollection component)
        {
            // Passing the already active collection does nothing and raises no event.
            if (activeCameraCollection != component)
            {
                SetDefaultMainCameras();
                if (activeCameraCollection != null)
                {
                    if (activeCameraCollection.UseUICamera)
                    {
                        SetDefaultUICamera();
                    }
                    if (activeCameraCollection.UsePostUICamera)
                    {
                        SetDefaultPostUICamera();
                    }
                    if (activeCameraCollection.UseClearCamera)
                    {
                        SetDefaultClearCamera();
                    }
                    if (activeCameraCollection.UseFadeCamera)
                    {
                        SetDefaultFadeCamera();
                    }
                }

                // Stored before the new slots are applied, so slot-event handlers calling
                // GetCameraCollection already see the new collection.
                activeCameraCollection = component;

                if (activeCameraCollection != null)
                {
                    SetMainCameras(activeCameraCollection.MainCameras);
                    if (activeCameraCollection.UseUICamera)
                    {
                        SetUICamera(activeCameraCollection.UICamera);
                    }
                    if (activeCameraCollection.UsePostUICamera)
                    {
                        SetPostUICamera(activeCameraCollection.PostUICamera);
                    }
                    if (activeCameraCollection.UseClearCamera)
                    {
                        SetClearCamera(activeCameraCollection.ClearCamera);
                    }
                    if (activeCameraCollection.UseFadeCamera)
                    {
                        SetFadeCamera(activeCameraCollection.FadeCamera);
                    }

                    // Raised only for a non-null collection, so clearing the collection produces
                    // only the per-slot events.
                    throwCameraCollectionChangedEvent();
                }
            }
        }

        /// <summary>
        /// Restores every slot the active collection had overridden to its default.
        /// </summary>
        public void ClearCameraCollection()
        {
            SetCameraCollection(null);
        }

        public CameraCollection GetCameraCollection()
        {
            return activeCameraCollection;
        }

        /// <summary>
        /// Pushes the stored clear mode to the clear camera; other flags leave the camera
        /// unchanged, and nothing happens while no clear camera is active.
        /// </summary>
        private void updateClearCamera()
        {
            if(activeClearCamera != null)
            {
                switch(clearFlag)
                {
                    case CameraClearFlags.SolidColor:
                        activeClearCamera.SetClearColor(clearColor);
                        break;
                    case CameraClearFlags.Skybox:
                        activeClearCamera.SetClearSkybox(clearSkybox);
                        break;
                }
            }
        }

        /// <summary>
        /// Re-applies clipping planes and aspect ratio to the main cameras only; the UI, post-UI,
        /// clear and fade cameras keep their own planes.
        /// </summary>
        private void updateCameras()
        {
            foreach(var cam in activeMainCameras)
            {
                if (cam != null)
                {
                    cam.SetClippingPlanes(nearClippingPlane, farClippingPlane);
                    cam.Camera.SetAspectRatio(aspectRatio.x / aspectRatio.y);
                }
            }
        }

        public void SetMainCameras(CameraComponentList cameras)
        {
            // Compared by reference, so passing the same list instance after editing its contents
            // does nothing.
            if(activeMainCameras != cameras)
            {
                // Old cameras are disabled before the new ones are enabled, so a camera present in
                // both lists ends up enabled.
                foreach(var cam in activeMainCameras)
                {
                    if (cam != null)
                    {
                        cam.Disable();
                    }
                }

                activeMainCameras = cameras;

                foreach (var cam in activeMainCameras)
                {
                    // Null entries are skipped in both loops.
                    if (cam != null)
                    {
                        cam.Enable();
                        cam.SetClippingPlanes(nearClippingPlane, farClippingPlane);
                        cam.Camera.SetAspectRatio(aspectRatio.x / aspectRatio.y);
                    }
                }

                throwMainCameraChangedEvent();
            }
        }

        public void SetDefaultMainCameras()
        {
            SetMainCameras(defaultMainCameras);
        }

        /// <summary>
        /// Passing null disables the current UI camera and leaves the slot empty; the event still
        /// fires, with null. The post-UI, clear and fade setters follow the same pattern.
        /// </summary>
        public void SetUICamera(ACameraComponent camera)
        {
            if(activeUICamera != camera)
            {
                if (activeUICamera != null)
                {
                    activeUICamera.Disable();
                    activeUICamera = null;
                }

                activeUICamera = camera;
                if (activeUICamera != null)
                {
                    activeUICamera.Enable();
                    activeUICamera.SetAspectRatio(aspectRatio.x / aspectRatio.y);
                }

                throwUICameraChangedEvent();
            }
        }

        public void SetDefaultUICamera()
        {
            SetUICamera(defaultUICamera);
        }

        public void SetPostUICamera(ACameraComponent camera)
        {
            if (activePostUICamera != camera)
            {
                if (activePostUICamera != null)
                {
                    activePostUICamera.Disable();
                    activePostUICamera = null;
                }

                activePostUICamera = camera;
                if (activePostUICamera != null)
                {
                    activePostUICamera.Enable();
                    activePostUICamera.SetAspectRatio(aspectRatio.x / aspectRatio.y);
                }

                throwPostUICameraChangedEvent();
            }
        }

        public void SetDefaultPostUICamera()
        {
            SetPostUICamera(defaultPostUICamera);
        }

        public void SetClearCamera(ACameraComponent clearCameraComponent)
        {
            if(activeClearCamera != clearCameraComponent)
            {
                if (activeClearCamera != null)
                {
                    activeClearCamera.Disable();
                    activeClearCamera = null;
                }

                activeClearCamera = clearCameraComponent;
                if (activeClearCamera != null)
                {
                    activeClearCamera.Enable();
                    activeClearCamera.SetAspectRatio(aspectRatio.x / aspectRatio.y);
                    // A newly set clear camera immediately takes the stored clear colour or
                    // skybox.
                    updateClearCamera();
                }

                throwClearCameraChangedEvent();
            }
        }

        public void SetDefaultClearCamera()
        {
            SetClearCamera(defaultClearCamera);
        }

        public void SetFadeCamera(ACameraComponent camera)
        {
            if (activeFadeCamera != camera)
            {
                if (activeFadeCamera != null)
                {
                    activeFadeCamera.Disable();
                    activeFadeCamera = null;
                }
                activeFadeCamera = camera;
                if (activeFadeCamera != null)
                {
                    activeFadeCamera.Enable();
                    activeFadeCamera.SetAspectRatio(aspectRatio.x / aspectRatio.y);
                }

                throwFadeCameraChangedEvent();
            }
        }

        public void SetDefaultFadeCamera()
        {
            SetFadeCamera(defaultFadeCamera);
        }

        /// <summary>
        /// The colour is stored even when no clear camera is active, and is applied when one is set
        /// later.
        /// </summary>
        public void SetClearColor(Color clearColor)
        {
            clearFlag = CameraClearFlags.SolidColor;
            this.clearColor = clearColor;
            updateClearCamera();
        }

        public void SetClearSkybox(Material clearSkybox)
        {
            clearFlag = CameraClearFlags.Skybox;
            this.clearSkybox = clearSkybox;
            updateClearCamera();
        }

        /// <summary>
        /// The values are stored as given and also reach main cameras set later through
        /// SetMainCameras.
        /// </summary>
        public void SetClippingPlanes(float near, float far)
        {
            nearClippingPlane = near;
            farClippingPlane = far;
            updateCameras();
        }

        /// <summary>
        /// Each raise method null-checks its event, because invoking an event with no subscribers
        /// throws a NullReferenceException.
        /// </summary>
        private void throwCameraCollectionChangedEvent()
        {
            if (CollectionChangdEvent != null)
            {
                CollectionChangdEvent(activeCameraCollection);
            }
        }

        private void throwMainCameraChangedEvent()
        {
            if(MainCamerasChangedEvent != null)
            {
                MainCamerasChangedEvent(activeMainCameras);
            }
        }

        private void throwUICameraChangedEvent()
        {
            if (UICameraChangedEvent != null)
            {
                UICameraChangedEvent(activeUICamera);
            }
        }

        private void throwPostUICameraChangedEvent()
        {
            if (PostUICameraChangedEvent != null)
            {
                PostUICameraChangedEvent(activePostUICamera);
            }
        }

        private void throwClearCameraChangedEvent()
        {
            if (ClearCameraChangedEvent != null)
            {
                ClearCameraChangedEvent(activeClearCamera);
            }
        }

        private void throwFadeCameraChangedEvent()
        {
            if (FadeCamerChangedEvent != null)
            {
                FadeCamerChangedEvent(activeFadeCamera);
            }
        }

        private void throwScreenSizeChangedEvent()
        {
            if (ScreenSizeChangedEvent != null)
            {
                ScreenSizeChangedEvent(cachedScreenResolution);
            }
        }
        #endregion
    }
}
