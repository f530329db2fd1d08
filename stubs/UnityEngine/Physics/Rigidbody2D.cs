// Stand-in for the engine's Rigidbody2D (real: MovePosition sets the transform's x and y at once; there is no
// simulation).
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }
}
