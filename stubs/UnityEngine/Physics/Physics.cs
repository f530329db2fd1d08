// Stand-in for the engine's 3D Physics queries (real: rays and sphere sweeps against the enabled colliders of
// the active objects whose layer is in the mask; there is no simulation).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every query makes one pass over the live colliders that the mask lets through, then sorts
    /// their hits by distance: Raycast and SphereCast take the nearest, and the All variants return
    /// the whole list. A zero direction or a negative maxDistance finds nothing.
    /// </summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        /// <summary>Each seen collider's nearest hit, nearest first (radius 0 is a ray).</summary>
        private static List<RaycastHit> cast(Ray ray, float radius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero || maxDistance < 0f)
            {
                return hits;
            }
            foreach (Collider c in Collider.AllLive<Collider>())
            {
                RaycastHit hit;
                if (c.seenBy(layerMask) && (radius > 0f ? c.sphereCast(ray, radius, maxDistance, out hit) : c.raycast(ray, maxDistance, out hit)))
                {
                    hits.Add(hit);
                }
            }
            // RaycastAll and SphereCastAll come out nearest first here, unlike Unity, which gives
            // them in no set order.
            return hits.OrderBy(h => h.distance).ToList();
        }

        private static bool first(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return first(cast(ray, 0f, maxDistance, layerMask), out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return cast(ray, 0f, maxDistance, layerMask).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return first(cast(ray, Mathf.Max(radius, 1e-6f), maxDistance, layerMask), out hitInfo);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return cast(ray, Mathf.Max(radius, 1e-6f), maxDistance, layerMask).ToArray();
        }
    }
}
