/*
 * Abstract contract for action components: an activity query, skipping with an optional force
 * flag, start and stop hooks, and a per-step Process.
 */
namespace ZalveTec.Actions
{
    using UnityEngine;

    public abstract class CBBaseAction : MonoBehaviour
    {
        public abstract bool IsActive();
        public abstract void Skip(bool force = false);
        public abstract void OnStart();
        public abstract void OnStop();
        public abstract void Process();
    }
}
