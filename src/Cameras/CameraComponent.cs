/*
 * Single-camera implementation of ACameraComponent that applies each request from CameraSystem
 * directly to one referenced Camera. Enabling and disabling toggle the camera's whole GameObject,
 * and the clear settings switch the camera's clear flags. Aspect ratio is applied only when
 * forceAspectRatio is set on this component.
 */
using ZalveTec.Extensions;
using UnityEngine;

namespace ZalveTec.Cameras
{
    public class CameraComponent : ACameraComponent
    {
        #region Properties

        public override Camera Camera { get { return camera; } }

        #endregion

        #region Data

        [Header("References")]
        [SerializeField] Camera camera;

        [Header("Config")]
        [SerializeField] bool forceAspectRatio;
        #endregion

        #region ACameraComponent

        internal override void Enable()
        {
            // Switches the camera's GameObject, so any other components on that object are
            // activated or deactivated with it.
            camera.gameObject.SetActive(true);
        }

        internal override void Disable()
        {
            camera.gameObject.SetActive(false);
        }

        internal override void SetClippingPlanes(float nearClipping, float farClipping)
        {
            camera.nearClipPlane = nearClipping;
            camera.farClipPlane = farClipping;
        }

        internal override void SetClearColor(Color clearColor)
        {
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = clearColor;
        }

        internal override void SetClearSkybox(Material clearMaterial)
        {
            camera.clearFlags = CameraClearFlags.Skybox;
            // The skybox material goes on the Skybox component of the camera's own GameObject, not
            // on the scene's render settings.
            camera.gameObject.GetComponent<Skybox>(true).material = clearMaterial;
        }

        internal override void SetAspectRatio(float aspectRatio)
        {
            if (forceAspectRatio)
            {
                camera.SetAspectRatio(aspectRatio);
            }
        }
        #endregion
    }
}
