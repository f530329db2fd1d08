/*
 * Base type for colliders that can report which hotspot they stand for.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
    public abstract class AHotspotColliderComponent : MonoBehaviour
    {
        public abstract HotspotComponent GetHotspotComponent();    
    }
}
