/*
 * Points the Canvas on this object at the UI camera and updates it whenever CameraSystem changes
 * that slot. Awake fetches the system and caches the Canvas. OnEnable subscribes and applies the
 * current UI camera at once, so a canvas enabled late still gets it. OnDisable and OnDestroy
 * unsubscribe.
 */
using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.Cameras
{
    [RequireComponent(typeof(Canvas))]
    public class UICameraCanvas : MonoBehaviour, CBComponent<CameraSystem>
    {
        #region Data

        Canvas cachedCanvas = null;
        /// <summary>
        /// Per instance here, unlike the static field in PostUICameraCanvas; RegisterSystem keeps
        /// the first value.
        /// </summary>
        CameraSystem cameraSystem = null;

        #endregion

        #region CBComponent
        public void RegisterSystem(CameraSystem System)
        {
            if(cameraSystem == null)
            {
                cameraSystem = System;
            }
        }
        #endregion

        #region MonoBehaviour
        private void Awake()
        {
            RegisterSystem(SystemManager.GetSystem<CameraSystem>());
            cachedCanvas = gameObject.GetComponent<Canvas>();
        }

        private void OnEnable()
        {
            cameraSystem.UICameraChangedEvent += onUICameraSet;
            onUICameraSet(cameraSystem.UICamera);
        }

        private void OnDisable()
        {
            cameraSystem.UICameraChangedEvent -= onUICameraSet;
        }

        private void OnDestroy()
        {
            cameraSystem.UICameraChangedEvent -= onUICameraSet;
        }

        #endregion

        #region ClassMethods

        private void onUICameraSet(ACameraComponent cameraComponent)
        {
            // Null is ignored, leaving the last assigned worldCamera in place.
            if(cameraComponent != null)
            {
                cachedCanvas.worldCamera = cameraComponent.Camera;
            }
        }
        #endregion
    }
}
