/*
 * Base class for components that respond when a character enters or leaves an area collider.
 */
using UnityEngine;

using ZalveTec.Databases;

namespace ZalveTec.Larry
{
    public abstract class ACharacterAreaComponent : MonoBehaviour
    {
        public abstract void Enter(CBDatabaseRef characterRef);
        public abstract void Exit(CBDatabaseRef characterRef);
    }
}
