// Stand-in for the engine's Graphics (plain: a copy takes over the plain colour that the source holds).
namespace UnityEngine
{
    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst)
        {
            Texture2D target = dst as Texture2D;
            if (target != null)
            {
                target.Fill(Texture.ContentOf(src));
            }
        }

        /// <summary>Copies the source into the render target, which holds one plain colour.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (dest != null)
            {
                dest.content = Texture.ContentOf(source);
            }
        }
    }
}
