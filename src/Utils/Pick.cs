/*
 * Picks one GameObject under a PickingConfig. Every ByMode overload funnels into pickObject, which
 * sends Overlap mode to a 2D point test at the mouse's world position, and Ray or Sphere mode to a
 * 3D cast along a ray from BuildRay. The overloads differ only in whether they return the object,
 * one of its components or just whether something was hit, and in whether they pass PickInfo out.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    /// <summary>
    /// Used to pick a single GameObject according to a given picking mode.
    /// </summary>
    public static partial class Pick
    {
        public static T ByMode<T>(PickingConfig pick) where T : Component
        {
            PickInfo info;
            return ByMode<T>(pick, out info);
        }

        /// <summary>
        /// Get the nearest component of type 'T' pick by 'pick'.
        /// </summary>
        /// <typeparam name="T">Component</typeparam>
        /// <param name="pick">Picking data provided by 'BuildPicking'.</param>
        /// <returns>Type of 'Component'</returns>
        public static T ByMode<T>(PickingConfig pick, out PickInfo info) where T : Component
        {
            GameObject gameObj = pickObject(pick, out info);
            // Yields null both when nothing is picked and when the picked object has no T
            // component.
            return gameObj != null ? gameObj.GetComponent<T>() : default(T);
        }

        public static bool ByMode(PickingConfig pick, out GameObject pickedGameObject)
        {
            PickInfo info;
            return ByMode(pick, out pickedGameObject, out info);
        }

        public static bool ByMode(PickingConfig pick, out GameObject pickedGameObject, out PickInfo info)
        {
            info = emptyInfo;
            pickedGameObject = pickObject(pick, out info);
            return (pickedGameObject != null);
        }

        /// <summary>
        /// Check wether 'pick' picks anything according to its picking mode.
        /// </summary>
        /// <param name="pick">Picking data provided by 'BuildPicking'.</param>
        /// <returns>"True" if a collider is within picking range, 'False' otherwise.</returns>
        public static bool ByMode(PickingConfig pick)
        {
            PickInfo info;
            return ByMode(pick, out info);
        }

        public static bool ByMode(PickingConfig pick, out PickInfo info)
        {
            GameObject gameObj = pickObject(pick, out info);
            return (gameObj != null);
        }        

        private static GameObject pickObject(PickingConfig pick, out PickInfo info)
        {
            info = emptyInfo;

            // Any mode other than Overlap, Ray and Sphere falls through to null, with info left
            // empty.
            switch (pick.Mode)
            {
                case PickingModeEnum.Overlap:
                    return pickObject2D(pick, out info);
                case PickingModeEnum.Ray:
                case PickingModeEnum.Sphere:
                    return pickObject3D(pick, out info);
            }
            
            return null;
        }

        private static GameObject pickObject2D(PickingConfig pick, out PickInfo info)
        {
            // The 2D overlap produces no hit data, so info stays the empty default in this mode.
            info = emptyInfo;
            Vector3 mousePos = UnityEngine.Input.mousePosition;
            // ByOverlap takes only x and y of this world point, so its depth plays no part in the
            // test.
            Vector3 worldPos = pick.PickingCamera.ScreenToWorldPoint(mousePos);
            Collider2D collider = ByOverlap(pick.PickingLayer, worldPos);
            return (collider != null) ? collider.gameObject : null;
        }

        private static GameObject pickObject3D(PickingConfig pick, out PickInfo info)
        {
            info = emptyInfo;
            Ray ray;
            // If BuildRay fails, no cast happens and null is returned with info left empty.
            if (BuildRay(pick, out ray))
            {
                Collider collider = null;
                // Mode is checked again because Ray and Sphere share this path; the cast length
                // comes from PickingLength and the sphere radius from SpherecastRadius.
                switch (pick.Mode)
                {
                    case PickingModeEnum.Ray:
                        collider = ByRay(pick.PickingLayer, ray, pick.PickingLength, out info);
                        break;
                    case PickingModeEnum.Sphere:
                        collider = BySphere(pick.PickingLayer, ray, pick.SpherecastRadius, pick.PickingLength, out info);
                        break;
                }

                return (collider != null) ? collider.gameObject : null;
            }

            return null;
        }

        /// <summary>
        /// Convenience overloads that discard the hit info.
        /// </summary>
        public static Collider BySphere(LayerMask Layer, Ray ray, float radius, float length)
        {
            PickInfo info;
            return BySphere(Layer, ray, radius, length, out info);
        }

        public static Collider ByRay(LayerMask Layer, Ray ray, float length)
        {
            PickInfo info;
            return ByRay(Layer, ray, length, out info);
        }

        public static Collider2D ByOverlap(LayerMask Layer, Vector2 position)
        {
            // Physics2D.OverlapPoint returns one collider on the given layers that overlaps the
            // point, or null if there is none.
            return Physics2D.OverlapPoint(position, Layer.value);
        }

        private static Ray emptyRay = new Ray();
        /// <summary>
        /// Shared default PickInfo, handed out whenever no 3D hit data is available.
        /// </summary>
        private static PickInfo emptyInfo = new PickInfo();
    }
}
