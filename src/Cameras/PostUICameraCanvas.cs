/*
 * Points the Canvas on this object at the post-UI camera and follows it when CameraSystem swaps
 * that slot. Awake looks up the system and caches the Canvas. OnEnable subscribes and applies the
 * current camera at once, and OnDisable and OnDestroy unsubscribe.
 */
using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.Cameras
{
    [RequireComponent(typeof(Canvas))]
    public class PostUICameraCanvas : MonoBehaviour, CBComponent<CameraSystem>
    {
        #region Data

        Canvas cachedCanvas = null;
        /// <summary>
        /// Static, so every instance shares one system reference and only the first Awake looks it
        /// up.
        /// </summary>
        static CameraSystem cameraSystem = null;

        #endregion

        #region CBComponent
        public void RegisterSystem(CameraSystem System)
        {
            cameraSystem = System;
        }
        #endregion

        #region MonoBehaviour
        private void Awake()
        {
            if(cameraSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<CameraSystem>());
            }
            cachedCanvas = gameObject.GetComponent<Canvas>();
        }

        private void OnEnable()
        {
            cameraSystem.PostUICameraChangedEvent += onPostUICameraSet;
            onPostUICameraSet(cameraSystem.PostUICamera);
        }

        private void OnDisable()
        {
            cameraSystem.PostUICameraChangedEvent -= onPostUICameraSet;
        }

        private void OnDestroy()
        {
            cameraSystem.PostUICameraChangedEvent -= onPostUICameraSet;
        }

        #endregion

        #region ClassMethods

        private void onPostUICameraSet(ACameraComponent cameraComponent)
        {
            // A null camera is ignored, so the canvas keeps its previous worldCamera when the slot
            // is emptied.
            if (cameraComponent != null)
            {
                cachedCanvas.worldCamera = cameraComponent.Camera;
            }
        }
        #endregion
    }
}
