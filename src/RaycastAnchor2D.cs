/*
 * Casts a 2D ray from this object's position along a direction built from its own up and right
 * axes, with a length of Length or infinity when Infinite is set. GetDirection and EvaluateLength
 * feed both the Physics2D raycast in GetNearestHit and the debug ray drawn in OnDrawGizmos. The
 * generic GetNearestHit then looks up a component on whatever collider was hit.
 */
using UnityEngine;

public class RaycastAnchor2D : MonoBehaviour
{
    /// <summary>
    /// The directions the raycaster will cast a raycast.
    /// </summary>
    public enum Direction
    {
        Up,
        Down,
        Right,
        Left
    }

    public Direction[] RayDirections;
    public bool Infinite;
    public float Length;

    /// <summary>
    /// Adds one transform axis per listed direction without normalizing, then drops z: Up plus
    /// Right gives a vector about 1.41 long, Up plus Down cancels to zero, and a repeated entry
    /// counts twice.
    /// </summary>
    private Vector2 GetDirection()
    {
        Vector3 direction = Vector3.zero;

        Direction[] directions = RayDirections;
        foreach (Direction dir in directions)
        {
            switch (dir)
            {
                case Direction.Down:
                    direction += transform.up * -1;
                    break;
                case Direction.Up:
                    direction += transform.up;
                    break;
                case Direction.Left:
                    direction += transform.right * -1;
                    break;
                case Direction.Right:
                    direction += transform.right;
                    break;
            }
        }

        return new Vector2(direction.x, direction.y);
    }

    public RaycastHit2D GetNearestHit(LayerMask mask)
    {
        Vector2 origin = new Vector2(transform.position.x, transform.position.y);

        RaycastHit2D result = Physics2D.Raycast(origin, GetDirection(), EvaluateLength(), mask.value);

        return result;
    }

    /// <summary>
    /// Returns default(T) when the ray hits nothing.
    /// </summary>
    public T GetNearestHit<T>(LayerMask mask)
    {
        RaycastHit2D hit = GetNearestHit(mask);

        if (hit.collider != null)
        {
            return hit.collider.gameObject.GetComponent<T>();
        }

        return default(T);
    }

    private float EvaluateLength()
    {
        float length = Length;
        if (Infinite)
        {
            length = Mathf.Infinity;
        }

        return length;
    }

    private void OnDrawGizmos()
    {
        Vector2 origin = new Vector2(transform.position.x, transform.position.y);
        Debug.DrawRay(origin, GetDirection() * EvaluateLength());
    }
}
