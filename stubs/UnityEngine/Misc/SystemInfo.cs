// Stand-in for the engine's SystemInfo (plain: a machine that copies render textures to textures).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static Rendering.CopyTextureSupport copyTextureSupport { get { return Rendering.CopyTextureSupport.RTToTexture; } }
    }
}
