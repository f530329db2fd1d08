/*
 * Stereo implementation of ACameraComponent that mirrors every request from CameraSystem onto a
 * left and a right camera. Both eyes therefore always share activation, clipping planes, clear
 * settings and, when forceAspectRatio is set, aspect ratio. Camera returns null because there is
 * no single camera to expose; the eye cameras are reachable through LeftCamera and RightCamera.
 */
using ZalveTec.Extensions;
using UnityEngine;

namespace ZalveTec.Cameras
{
    public class EyeCameraComponent : ACameraComponent
    {
        #region Properties
        public Camera LeftCamera { get { return leftCamera; } }
        public Camera RightCamera { get { return rightCamera; } }

        /// <summary>
        /// Anything that reads Camera from this component, such as a canvas assigning worldCamera,
        /// receives null.
        /// </summary>
        public override Camera Camera { get { return null; } }

        #endregion

        #region Data

        [Header("References")]
        [SerializeField] Camera leftCamera;
        [SerializeField] Camera rightCamera;

        [Header("Config")]
        [SerializeField] bool forceAspectRatio;
        #endregion

        #region ACameraComponent

        internal override void Enable()
        {
            // Both eye objects are switched together, so one eye is never left rendering on its
            // own.
            leftCamera.gameObject.SetActive(true);
            rightCamera.gameObject.SetActive(true);
        }

        internal override void Disable()
        {
            leftCamera.gameObject.SetActive(false);
            rightCamera.gameObject.SetActive(false);
        }

        internal override void SetClippingPlanes(float nearClipping, float farClipping)
        {
            leftCamera.nearClipPlane = nearClipping;
            leftCamera.farClipPlane = farClipping;
            rightCamera.nearClipPlane = nearClipping;
            rightCamera.farClipPlane = farClipping;
        }

        internal override void SetClearColor(Color clearColor)
        {
            leftCamera.clearFlags = CameraClearFlags.SolidColor;
            leftCamera.backgroundColor = clearColor;
            rightCamera.clearFlags = CameraClearFlags.SolidColor;
            rightCamera.backgroundColor = clearColor;
        }

        internal override void SetClearSkybox(Material clearMaterial)
        {
            leftCamera.clearFlags = CameraClearFlags.Skybox;
            // Each eye has its own Skybox component, so the material is set on both.
            leftCamera.gameObject.GetComponent<Skybox>(true).material = clearMaterial;
            rightCamera.clearFlags = CameraClearFlags.Skybox;
            rightCamera.gameObject.GetComponent<Skybox>(true).material = clearMaterial;
        }

        /// <summary>
        /// Both eyes receive the same ratio, and neither is changed while forceAspectRatio is off.
        /// </summary>
        internal override void SetAspectRatio(float aspectRatio)
        {
            if (forceAspectRatio)
            {
                leftCamera.SetAspectRatio(aspectRatio);
                rightCamera.SetAspectRatio(aspectRatio);
            }
        }
        #endregion
    }
}
