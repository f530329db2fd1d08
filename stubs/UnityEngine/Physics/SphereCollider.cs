// Stand-in for the engine's SphereCollider (real: a sphere at the transformed centre, its radius scaled by the
// largest scale axis, answers ray and sphere queries).
namespace UnityEngine
{
    /// <summary>
    /// A ray is handled as a sphere cast of radius zero. A cast that starts inside the sphere
    /// widened by the cast radius, or meets it beyond maxDistance, finds nothing.
    /// </summary>
    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override bool raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            return sphereCast(ray, 0f, maxDistance, out hit);
        }

        internal override bool sphereCast(Ray ray, float castRadius, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 s = transform.lossyScale;
            float r = Mathf.Abs(m_Radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            Vector3 c = transform.TransformPoint(m_Center);
            float reach = r + castRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), cc = Vector3.Dot(oc, oc) - reach * reach;
            if (cc < 0f)
            {
                return false;
            }
            float disc = b * b - cc;
            if (disc < 0f)
            {
                return false;
            }
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t > maxDistance)
            {
                return false;
            }
            Vector3 n = (ray.GetPoint(t) - c).normalized;
            hit.m_Point = c + n * r;
            hit.m_Normal = n;
            hit.m_Distance = t;
            hit.m_FaceID = -1;
            hit.m_Collider = this;
            return true;
        }
    }
}
