// Stand-in for the engine's MeshCollider (real: the shared mesh's triangles, carried through the transform, answer
// ray queries from either side with the hit triangle, its barycentric weights and the interpolated uv; a sphere
// sweep is the ray plus a test of the triangle edges within the radius).
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        private bool worldTriangles(out Vector3[] verts, out int[] tris)
        {
            verts = null;
            tris = null;
            if (m_Mesh == null)
            {
                return false;
            }
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3[] local = m_Mesh.verticesDirect;
            verts = new Vector3[local.Length];
            for (int i = 0; i < local.Length; i++)
            {
                verts[i] = m.MultiplyPoint3x4(local[i]);
            }
            tris = m_Mesh.triangles;
            return tris.Length >= 3;
        }

        internal override bool raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3[] v;
            int[] tris;
            if (!worldTriangles(out v, out tris))
            {
                return false;
            }
            float best = maxDistance;
            bool found = false;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = v[tris[i]], b = v[tris[i + 1]], c = v[tris[i + 2]];
                Vector3 e1 = b - a, e2 = c - a;
                Vector3 p = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, p);
                if (Mathf.Abs(det) < 1e-12f)
                {
                    continue;
                }
                float inv = 1f / det;
                Vector3 s = ray.origin - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f)
                {
                    continue;
                }
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(ray.direction, q) * inv;
                if (w < 0f || u + w > 1f)
                {
                    continue;
                }
                float t = Vector3.Dot(e2, q) * inv;
                if (t < 0f || t > best)
                {
                    continue;
                }
                best = t;
                found = true;
                Vector3 n = Vector3.Cross(e1, e2).normalized;
                hit.m_Point = ray.GetPoint(t);
                // Both faces of a triangle count here, and the normal is turned toward the ray. By
                // default Unity's Physics.Raycast skips the back faces of a mesh collider unless
                // Physics.queriesHitBackfaces is on.
                hit.m_Normal = Vector3.Dot(n, ray.direction) > 0f ? -n : n;
                hit.m_Distance = t;
                hit.m_Barycentric = new Vector3(1f - u - w, u, w);
                hit.m_FaceID = i / 3;
                hit.m_Collider = this;
                Vector2[] uv = m_Mesh.uvDirect;
                hit.m_UV = uv.Length == v.Length ? uv[tris[i]] * (1f - u - w) + uv[tris[i + 1]] * u + uv[tris[i + 2]] * w : Vector2.zero;
            }
            return found;
        }

        /// <summary>
        /// This is only an estimate, unlike Unity's exact sweep. A ray hit just pulls the distance
        /// back by the radius over the cosine and keeps the ray's own hit point as the contact.
        /// Otherwise only triangle edges are tested, so a sphere that passes within the radius of a
        /// face's inside without nearing an edge is missed.
        /// </summary>
        internal override bool sphereCast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            if (raycast(ray, maxDistance, out hit))
            {
                float cos = Mathf.Abs(Vector3.Dot(hit.m_Normal, ray.direction));
                hit.m_Distance = Mathf.Max(0f, hit.m_Distance - (cos > 1e-6f ? radius / cos : 0f));
                return true;
            }
            Vector3[] v;
            int[] tris;
            if (!worldTriangles(out v, out tris))
            {
                return false;
            }
            float best = float.PositiveInfinity;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                for (int k = 0; k < 3; k++)
                {
                    Vector3 a = v[tris[i + k]], b = v[tris[i + (k + 1) % 3]];
                    float t;
                    Vector3 onEdge;
                    float dist = closest(ray.origin, ray.direction, maxDistance, a, b, out t, out onEdge);
                    if (dist > radius)
                    {
                        continue;
                    }
                    float along = Mathf.Max(0f, t - Mathf.Sqrt(radius * radius - dist * dist));
                    if (along < best && along <= maxDistance)
                    {
                        best = along;
                        hit = default(RaycastHit);
                        hit.m_Point = onEdge;
                        hit.m_Normal = (ray.GetPoint(along) - onEdge).normalized;
                        hit.m_Distance = along;
                        hit.m_FaceID = i / 3;
                        hit.m_Collider = this;
                    }
                }
            }
            return hit.m_Collider != null;
        }

        /// <summary>
        /// The distance between the ray part p + d * s (d a unit vector, 0 &lt;= s &lt;= length) and the segment a..b,
        /// with s and the nearest point of the segment.
        /// </summary>
        private static float closest(Vector3 p, Vector3 d, float length, Vector3 a, Vector3 b, out float s, out Vector3 onEdge)
        {
            Vector3 e = b - a, r = p - a;
            float ee = Vector3.Dot(e, e), de = Vector3.Dot(d, e), dr = Vector3.Dot(d, r), er = Vector3.Dot(e, r);
            float denom = ee - de * de, t;
            s = denom > 1e-12f ? Mathf.Clamp((de * er - dr * ee) / denom, 0f, length) : 0f;
            t = ee > 1e-12f ? (de * s + er) / ee : 0f;
            if (t < 0f || t > 1f)
            {
                t = Mathf.Clamp01(t);
                s = Mathf.Clamp(de * t - dr, 0f, length);
            }
            onEdge = a + e * t;
            return Vector3.Distance(p + d * s, onEdge);
        }
    }
}
