/*
 * Movement controller that moves a 2D rigidbody toward the agent's destination at one unit per
 * second, sets position directly on the transform, and only logs alignment changes.
 */
using UnityEngine;

namespace ZalveTec.AI
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class SimpleNavAgentTarget : BaseNavAgentMovementController
    {
        private Rigidbody2D rigidBody;

        private void Awake()
        {
            rigidBody = gameObject.GetComponent<Rigidbody2D>();
        }


        public override void Move(Vector3 dir, float distance)
        {
            // Ignores distance: the step is the normalized direction times Time.deltaTime, applied
            // at the next physics step by MovePosition.
            rigidBody.MovePosition((Vector2)transform.position + ((Vector2)dir.normalized * Time.deltaTime));
        }

        public override Vector3 GetPosition()
        {
            return gameObject.transform.position;
        }

        public override void SetPosition(Vector3 pos)
        {
            gameObject.transform.position = pos;
        }


        public override void SetAlignment(AgentAlignmentEnum alignment)
        {
            Debug.Log("Set Alignment!");
        }
    }
}
