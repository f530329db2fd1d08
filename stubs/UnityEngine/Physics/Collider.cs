// Stand-in for the engine's 3D Collider base component (real: the shape answers ray and sphere queries in world
// space from its transform; there is no simulation, so no contacts or trigger messages).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>The nearest hit of the ray (direction normalized) within maxDistance; a ray that starts inside misses.</summary>
        internal virtual bool raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            return false;
        }

        /// <summary>The first touch of a sphere of the given radius swept along the ray.</summary>
        internal virtual bool sphereCast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            return raycast(ray, maxDistance, out hit);
        }

        /// <summary>Whether a query with the layer mask sees this collider: alive, enabled, in an active object.</summary>
        internal bool seenBy(int layerMask)
        {
            return IsAlive(this) && m_Enabled && gameObject.activeInHierarchy && (layerMask & (1 << gameObject.layer)) != 0;
        }

        internal static IEnumerable<T> AllLive<T>() where T : Component
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => IsAlive(c)).ToList();
        }
    }
}
