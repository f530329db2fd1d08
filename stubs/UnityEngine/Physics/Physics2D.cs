// Stand-in for the engine's 2D Physics queries (real: points and rays in world x/y against the enabled 2D
// colliders of the active objects whose layer is in the mask; several results come front first, by increasing
// z of their objects; there is no simulation).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each query filters the live 2D colliders by the mask and orders them by z. OverlapPoint
    /// therefore returns the front-most collider that overlaps the point, and Raycast keeps the
    /// nearest hit, with the lower-z collider winning a tie.
    /// </summary>
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static IEnumerable<Collider2D> seen(int layerMask)
        {
            return Collider.AllLive<Collider2D>().Where(c => c.seenBy(layerMask)).OrderBy(c => c.transform.position.z);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = default(RaycastHit2D);
            Vector2 dir = direction.normalized;
            if (dir == Vector2.zero || distance < 0f)
            {
                return best;
            }
            foreach (Collider2D c in seen(layerMask))
            {
                float t;
                Vector2 normal;
                if (c.raycast(origin, dir, distance, out t, out normal) && (best.m_Collider == null || t < best.m_Distance))
                {
                    best.m_Point = origin + dir * t;
                    best.m_Normal = normal;
                    best.m_Distance = t;
                    best.m_Fraction = float.IsInfinity(distance) || distance == 0f ? 0f : t / distance;
                    best.m_Collider = c;
                }
            }
            return best;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return seen(layerMask).FirstOrDefault(c => c.overlapPoint(point));
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return seen(layerMask).Where(c => c.overlapPoint(point)).ToArray();
        }

        public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            int n = 0;
            foreach (Collider2D c in seen(layerMask))
            {
                if (n >= results.Length)
                {
                    break;
                }
                if (c.overlapPoint(point))
                {
                    results[n++] = c;
                }
            }
            return n;
        }
    }
}
