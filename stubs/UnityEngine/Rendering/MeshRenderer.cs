// Stand-in for the engine's MeshRenderer (plain: draws nothing; its bounds come from the MeshFilter's mesh).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        internal override bool localBounds(out Bounds local)
        {
            local = default(Bounds);
            MeshFilter filter = gameObject.GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null)
            {
                return false;
            }
            local = filter.sharedMesh.bounds;
            return true;
        }
    }
}
