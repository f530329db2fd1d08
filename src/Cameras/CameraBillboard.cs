/*
 * Keeps this object turned toward the first main camera. Awake fetches the CameraSystem, and
 * OnEnable subscribes to main-camera changes and syncs at once with the current list. OnDisable
 * and OnDestroy unsubscribe and drop the target. LateUpdate then turns the transform toward the
 * target each frame.
 */
using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.Cameras
{
    public class CameraBillboard : MonoBehaviour
    {
        #region Data
        Transform targetTransform;
        Transform localTransform;

        CameraSystem cameraSystem;
        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            cameraSystem = SystemManager.GetSystem<CameraSystem>();
            localTransform = gameObject.GetComponent<Transform>();
        }

        private void OnEnable()
        {
            cameraSystem.MainCamerasChangedEvent += onMainCameraChanged;
            onMainCameraChanged(cameraSystem.MainCameras);
        }

        private void OnDisable()
        {
            cameraSystem.MainCamerasChangedEvent -= onMainCameraChanged;
            onMainCameraChanged(null);
        }

        private void OnDestroy()
        {
            cameraSystem.MainCamerasChangedEvent -= onMainCameraChanged;
            onMainCameraChanged(null);
        }

        private void LateUpdate()
        {
            // With no main cameras the target is null, and the last rotation is simply kept.
            if(targetTransform != null)
            {
                localTransform.LookAt(targetTransform, Vector3.up);
            }
        }
        #endregion

        #region ClassFunctions

        /// <summary>
        /// Only entry 0 of the list is used; a null or empty list clears the target.
        /// </summary>
        private void onMainCameraChanged(CameraComponentList cameraList)
        {
            Transform targetTransform = null;
            if(cameraList != null && cameraList.Count > 0)
            {
                targetTransform = cameraList[0].gameObject.GetComponent<Transform>();
            }

            this.targetTransform = targetTransform;
        }
        #endregion
    }
}
