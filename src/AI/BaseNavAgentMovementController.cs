/*
 * Abstract component contract through which movement is applied: moving by direction and distance,
 * reading and setting position, and setting alignment.
 */
using UnityEngine;

namespace ZalveTec.AI
{
    public abstract class BaseNavAgentMovementController : MonoBehaviour
    {
        public abstract void Move(Vector3 direction, float distance);

        public abstract void SetPosition(Vector3 pos);

        public abstract Vector3 GetPosition();

        public abstract void SetAlignment(AgentAlignmentEnum alignment);
    }
}
