using UnityEngine;

namespace ZalveTec.Utils
{
    public class RaycastAnchor : MonoBehaviour
    {
        /// <summary>
        /// The directions the raycaster will cast a raycast.
        /// </summary>
        public enum Direction
        {
            Forward,
            Right,
            Backward,
            Left,
        }

        public Direction[] Directions;
        
        public float MaxLength;
        public LayerMask Layer;
        public RaycastHit[] raycastHits;

        /// <summary>
        /// Caches the transform lookup for the raycast calls below.
        /// </summary>
        private Transform cachedTransform;

        private Transform Transform
        {
            get
            {
                if (cachedTransform == null)
                {
                    cachedTransform = gameObject.GetComponent<Transform>();
                }

                return cachedTransform;
            }
        }

        /// <summary>
        /// Combines the configured directions, relative to this object's transform, into one normalized direction.
        /// </summary>
        /// <returns>The direction.</returns>
        private Vector3 EvaluateDirection()
        {
            // Directions are summed, so Forward plus Right gives a normalized diagonal. Opposite
            // pairs, or an empty array, sum to zero, and normalized then returns a zero vector.
            Vector3 direction = Vector3.zero;

            int dirCount = Directions.Length;
            for (int i = 0; i < dirCount; i++)
            {
                switch (Directions[i])
                {
                    case Direction.Left:
                        direction += Transform.right * -1;
                        break;
                    case Direction.Forward:
                        direction += Transform.forward;
                        break;
                    case Direction.Right:
                        direction += Transform.right;
                        break;
                    case Direction.Backward:
                        direction += Transform.forward * -1.0f;
                        break;
                }
            }
            // A zero direction means the raycasts below detect nothing.
            return direction.normalized;
        }

        public void DoRaycast()
        {
            var dir = EvaluateDirection();
            // Unlike GetNearestHit, this ignores Layer and hits every layer. The results come back
            // unordered.
            raycastHits = Physics.RaycastAll(Transform.position, dir, MaxLength);
        }
        
        /// <summary>
        /// Raycast in the evaluated direction of this object against 'Layer'.
        /// </summary>
        public bool GetNearestHit()
        {
            RaycastHit placeholder;
            return GetNearestHit(out placeholder);
        }

        /// <summary>
        /// Raycast in the evaluated direction of this object against 'Layer'.
        /// </summary>
        /// <param name="hit">OUT parameter. Raycast hit info.</param>
        public bool GetNearestHit(out RaycastHit hit)
        {
            // Only the first hit is reported, limited to Layer and MaxLength.
            return Physics.Raycast(Transform.position, EvaluateDirection(), out hit, MaxLength, Layer.value);
        }

        private void OnDrawGizmos()
        {
            var dir = EvaluateDirection();
            // Debug.DrawRay inside OnDrawGizmos is visible only in the Scene view while gizmos are
            // on.
            Debug.DrawRay(Transform.position, dir * MaxLength);
        }
    }
}
