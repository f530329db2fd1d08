// Stand-in for the engine's RenderTexture (plain: a size and the colour its last camera cleared it to).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;
        [SerializeField] private int m_DepthBuffer;
        internal Color content = Color.black;

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            m_DepthBuffer = depth;
        }

        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }

        /// <summary>The render target that ReadPixels reads; null is the screen.</summary>
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer) { name = "TempBuffer" };
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (active == temp)
            {
                active = null;
            }
        }
    }
}
