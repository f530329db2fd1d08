// Stand-in for the engine's Texture base class (plain: a size; the subclasses keep the content).
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }

        /// <summary>The plain colour a render target holds after a camera cleared it; black for anything else.</summary>
        internal static Color ContentOf(Texture t)
        {
            RenderTexture rt = t as RenderTexture;
            return rt != null ? rt.content : Color.black;
        }
    }
}
