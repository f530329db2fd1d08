using UnityEngine;

namespace ZalveTec.Utils
{
    public static partial class Pick
    {
        /// <summary>
        /// Builds the picking ray from the config's anchor: a transform's forward direction in world
        /// space, or the ray through the anchor's (or the mouse's) screen point from the picking
        /// camera. False when the anchor or camera it needs is missing.
        /// </summary>
        public static bool BuildRay(PickingConfig pick, out Ray ray)
        {
            ray = emptyRay;

            if (pick.AnchorType == PickingAnchorTypeEnum.Transform)
            {
                if (pick.PickingAnchor == null)
                {
                    return false;
                }

                if (pick.Space == PickingSpaceEnum.WorldSpace)
                {
                    ray = new Ray(pick.PickingAnchor.position, pick.PickingAnchor.forward);
                    return true;
                }

                if (pick.PickingCamera == null)
                {
                    return false;
                }

                ray = pick.PickingCamera.ScreenPointToRay(pick.PickingAnchor.position);
                return true;
            }

            if (pick.PickingCamera == null)
            {
                return false;
            }

            ray = pick.PickingCamera.ScreenPointToRay(UnityEngine.Input.mousePosition);
            return true;
        }

        public static Collider ByRay(LayerMask Layer, Ray ray, float length, out PickInfo info)
        {
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, length, Layer.value))
            {
                info = new PickInfo(hit);
                return hit.collider;
            }

            info = emptyInfo;
            return null;
        }

        public static Collider BySphere(LayerMask Layer, Ray ray, float radius, float length, out PickInfo info)
        {
            RaycastHit hit;
            if (Physics.SphereCast(ray, radius, out hit, length, Layer.value))
            {
                info = new PickInfo(hit);
                return hit.collider;
            }

            info = emptyInfo;
            return null;
        }
    }
}
