// Stand-in for the engine's Collision (plain: the type of the 3D collision messages; nothing sends them).
namespace UnityEngine
{
    public class Collision
    {
    }
}
