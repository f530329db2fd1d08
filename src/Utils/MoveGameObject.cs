using UnityEngine;

namespace ZalveTec.Utils
{
    public class MoveGameObject : MonoBehaviour
    {
        // Used to determind if the movement of the object should automatically
        // start when the object instantiated. If the variable is false it 
        // expects you to call ContinueMovement to start it
        public bool startAutomatically;
        public Vector3 Direction = new Vector3( 1, 1, 1 );
        public float Speed = 1;

        Vector3 initialPosition;
        Transform cachedTransform;

        bool movementStopped;

        void Start()
        {
            cachedTransform = transform;
            // ResetPosition goes back to the position recorded at Start.
            initialPosition = cachedTransform.position;

            if( startAutomatically )
            {
                movementStopped = false;
            }
            else
            {
                movementStopped = true;
            }
        }

        void Update()
        {
            if( movementStopped == false )
            {
                // Direction is not normalized, so the real speed is Speed × Direction's length.
                cachedTransform.position += Speed * Time.deltaTime * Direction;
            }
        }

        public void StopMovement()
        {
            movementStopped = true;
        }

        public void ContinueMovement()
        {
            movementStopped = false;
        }

        public void ResetPosition()
        {
            cachedTransform.position = initialPosition;
        }
    }
}
