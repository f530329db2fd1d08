// Stand-in for the engine's Collision2D (plain: the type of the 2D collision messages; nothing sends them).
namespace UnityEngine
{
    public class Collision2D
    {
    }
}
