/*
 * Abstract camera wrapper that CameraSystem drives. Subclasses map enabling, clipping planes,
 * clear mode and aspect ratio onto one or more Unity cameras, and Camera exposes a single camera
 * where there is one.
 */
using UnityEngine;

namespace ZalveTec.Cameras
{
    public abstract class ACameraComponent : MonoBehaviour
    {
        #region properties

        public abstract Camera Camera { get; }

        #endregion

        #region member functions

        internal abstract void Enable();

        internal abstract void Disable();

        internal abstract void SetClippingPlanes(float nearClipping, float farClipping);

        internal abstract void SetClearColor(Color clearColor);

        internal abstract void SetClearSkybox(Material clearMaterial);

        internal abstract void SetAspectRatio(float aspectRatio);

        #endregion
    }
}
