// Stand-in for the engine's Camera (real: the settings and the screen/viewport/world conversions, exact for
// orthographic cameras and a pinhole projection for perspective ones, from the transform's position and rotation,
// ignoring scale; Render draws nothing and only leaves a solid-colour camera's background in its target).
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] private Color m_BackGroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        [SerializeField] private RenderTexture m_TargetTexture;

        #region settings
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }

        /// <summary>Half the height of the view in world units (orthographic).</summary>
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        /// <summary>The vertical view angle in degrees (perspective).</summary>
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }

        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }

        /// <summary>Where on the screen (or target texture) the camera draws, normalized 0..1.</summary>
        public Rect rect { get { return m_NormalizedViewPortRect; } set { m_NormalizedViewPortRect = value; } }

        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Color backgroundColor { get { return m_BackGroundColor; } set { m_BackGroundColor = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

        /// <summary>The viewport in pixels of the target texture, or of the screen when there is none.</summary>
        internal Rect pixelRect
        {
            get
            {
                float w = m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
                float h = m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
                Rect r = m_NormalizedViewPortRect;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
        }

        internal float aspect
        {
            get
            {
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
        }

        /// <summary>Plain: nothing is drawn; a solid-colour camera leaves its background colour in the target texture.</summary>
        public void Render()
        {
            if (m_TargetTexture != null && m_ClearFlags == CameraClearFlags.SolidColor)
            {
                m_TargetTexture.content = m_BackGroundColor;
            }
        }
        #endregion

        #region conversions
        /// <summary>Half the view's width and height at the given distance in front of the camera.</summary>
        private Vector2 halfExtent(float depth)
        {
            float h = m_Orthographic ? m_OrthographicSize : depth * (float)System.Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        /// <summary>Viewport point (x, y normalized, z the distance in front of the camera) to world.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 e = halfExtent(position.z);
            Vector3 local = new Vector3((position.x * 2f - 1f) * e.x, (position.y * 2f - 1f) * e.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 e = halfExtent(local.z);
            float x = e.x == 0f ? 0f : local.x / e.x, y = e.y == 0f ? 0f : local.y / e.y;
            return new Vector3(x * 0.5f + 0.5f, y * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(screenToViewport(position));
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 v = screenToViewport(pos);
            Vector3 onNear = ViewportToWorldPoint(new Vector3(v.x, v.y, m_NearClipPlane));
            Vector3 direction = m_Orthographic ? transform.rotation * Vector3.forward : onNear - transform.position;
            return new Ray(onNear, direction);
        }

        private Vector3 screenToViewport(Vector3 p)
        {
            Rect r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (p.x - r.x) / r.width, r.height == 0f ? 0f : (p.y - r.y) / r.height, p.z);
        }
        #endregion
    }
}
