// Stand-in for the engine's ControllerColliderHit (plain: the type of the character controller's hit message;
// nothing sends it).
namespace UnityEngine
{
    public class ControllerColliderHit
    {
    }
}
