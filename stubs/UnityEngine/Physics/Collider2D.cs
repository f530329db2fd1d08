// Stand-in for the engine's 2D Collider base component (real: the shape, placed by its transform and offset,
// answers point and ray queries in the world's x/y plane; there is no simulation).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] private Vector2 m_Offset = Vector2.zero;

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        /// <summary>The outlines in world x/y: each path a closed polygon, inside by the even-odd rule.</summary>
        internal virtual List<Vector2[]> worldPaths()
        {
            return new List<Vector2[]>();
        }

        /// <summary>Local points moved by the offset and carried through the transform into world x/y.</summary>
        internal Vector2[] toWorld(Vector2[] local)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector2[] world = new Vector2[local.Length];
            for (int i = 0; i < local.Length; i++)
            {
                world[i] = m.MultiplyPoint3x4(new Vector3(local[i].x + m_Offset.x, local[i].y + m_Offset.y, 0f));
            }
            return world;
        }

        internal bool overlapPoint(Vector2 p)
        {
            bool inside = false;
            foreach (Vector2[] path in worldPaths())
            {
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        /// <summary>The first crossing of the ray (direction normalized) with an outline; a ray that starts inside hits at once.</summary>
        internal bool raycast(Vector2 origin, Vector2 direction, float distance, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = -direction;
            if (overlapPoint(origin))
            {
                return true;
            }
            bool found = false;
            t = distance;
            foreach (Vector2[] path in worldPaths())
            {
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    Vector2 a = path[j], e = path[i] - a;
                    float denom = direction.x * e.y - direction.y * e.x;
                    if (Mathf.Abs(denom) < 1e-12f)
                    {
                        continue;
                    }
                    Vector2 w = a - origin;
                    float s = (w.x * e.y - w.y * e.x) / denom, u = (w.x * direction.y - w.y * direction.x) / denom;
                    if (s < 0f || s > t || u < 0f || u > 1f)
                    {
                        continue;
                    }
                    t = s;
                    found = true;
                    Vector2 n = new Vector2(e.y, -e.x).normalized;
                    normal = Vector2.Dot(n, direction) > 0f ? -n : n;
                }
            }
            return found;
        }

        /// <summary>Whether a query with the layer mask sees this collider: alive, enabled, in an active object.</summary>
        internal bool seenBy(int layerMask)
        {
            return isActiveAndEnabled && (layerMask & (1 << gameObject.layer)) != 0;
        }
    }
}
