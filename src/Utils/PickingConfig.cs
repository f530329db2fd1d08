/*
 * Serializable settings read by Pick and PickAll: Mode chooses overlap, ray or sphere picking,
 * PickingLayer filters the colliders, and PickingLength and SpherecastRadius default to 10 and 5.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    /// <summary>
    /// Configuration class used by the picking system.
    /// </summary>
    [System.Serializable]
    public class PickingConfig
    {
        public PickingAnchorTypeEnum AnchorType;
        public Transform PickingAnchor;
        public Camera PickingCamera;
        public PickingSpaceEnum Space;
        public PickingModeEnum Mode;
        
        public LayerMask PickingLayer;
        public float PickingLength = 10.0f;
        public float SpherecastRadius = 5.0f;
    }
}
