// Stand-in for the engine's BoxCollider (real: a box in the transform's space answers ray and sphere queries;
// the sphere sweep is a ray against the box grown by the radius).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override bool raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            return cast(ray, 0f, maxDistance, out hit);
        }

        internal override bool sphereCast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            return cast(ray, radius, maxDistance, out hit);
        }

        private bool cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            Vector3 scale = transform.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(m_Size.x) * 0.5f, Mathf.Abs(m_Size.y) * 0.5f, Mathf.Abs(m_Size.z) * 0.5f);
            // With a radius, the corners and edges of this grown box reach past the rounded shape
            // a swept sphere really traces, so this can hit where Unity's SphereCast misses. The
            // contact point is then clamped back onto the ungrown box.
            Vector3 grown = half + new Vector3(grow(radius, scale.x), grow(radius, scale.y), grow(radius, scale.z));
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float lo = m_Center[i] - grown[i], hi = m_Center[i] + grown[i];
                if (d[i] == 0f)
                {
                    if (o[i] < lo || o[i] > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2)
                {
                    float t = t1;
                    t1 = t2;
                    t2 = t;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    axis = i;
                }
                tExit = Mathf.Min(tExit, t2);
            }
            if (axis < 0 || tEnter > tExit || tEnter < 0f || tEnter > maxDistance)
            {
                return false;
            }
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            Vector3 contact = o + d * tEnter;
            for (int i = 0; i < 3; i++)
            {
                contact[i] = Mathf.Clamp(contact[i], m_Center[i] - half[i], m_Center[i] + half[i]);
            }
            hit.m_Point = transform.localToWorldMatrix.MultiplyPoint3x4(contact);
            hit.m_Normal = toLocal.transpose.MultiplyVector(n).normalized;
            hit.m_Distance = tEnter;
            hit.m_FaceID = -1;
            hit.m_Collider = this;
            return true;
        }

        private static float grow(float radius, float scale)
        {
            return radius == 0f || scale == 0f ? 0f : radius / Mathf.Abs(scale);
        }
    }
}
