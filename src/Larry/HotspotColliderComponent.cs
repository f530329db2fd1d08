/*
 * Enables a polygon collider only while its linked hotspot is active, and reports that hotspot
 * when the collider is hit. On setup the collider takes the hotspot's current state. It then
 * follows the hotspot's state-change event until cleanup unsubscribes.
 */
using UnityEngine;

using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    [RequireComponent (typeof (PolygonCollider2D))]
    public class HotspotColliderComponent : AHotspotColliderComponent
    {
        [Header("References")]
        [SerializeField]
        private HotspotComponent            linkedHotspot           = null;

        private PolygonCollider2D           cachedCollider          = null;

        //======================================================================
        #region AHotspotColliderComponent Methods
        //======================================================================

        public override HotspotComponent GetHotspotComponent()
        {
            return linkedHotspot;
        }

        #endregion

        //======================================================================
        #region Unity Methods
        //======================================================================

        private void Awake()
        {
            setup();
        }

        private void OnEnable()
        {
            setup();
        }

        private void OnDestroy()
        {
            cleanup();
        }

        private void OnDisable()
        {
            cleanup();
        }

        #endregion

        //======================================================================
        #region Hotspot Methods
        //======================================================================

        private void setup()
        {
            cachedCollider = gameObject.GetComponent<PolygonCollider2D>();
            // Requires linkedHotspot to be assigned. The collider starts in the hotspot's current
            // state, because the event reports only later changes.
            cachedCollider.enabled = linkedHotspot.IsActive; 

            // Subscribes after the initial state is set, so later flips arrive through
            // onHotspotEnabled.
            linkedHotspot.HotspotStateChangedEvent += onHotspotEnabled;
        }

        private void cleanup()
        {
            // Called on both disable and destroy; removing a handler that is not subscribed has no
            // effect in C#.
            linkedHotspot.HotspotStateChangedEvent -= onHotspotEnabled;
        }

        #endregion

        //======================================================================
        #region Event Handling
        //======================================================================

        private void onHotspotEnabled( EnableStateEnum state )
        {
            switch (state)
            {
                case EnableStateEnum.Enable :
                    cachedCollider.enabled = true;
                    break;
                case EnableStateEnum.Disable :
                    cachedCollider.enabled = false;
                    break;
                // Any other state value leaves the collider as it is.
                default :
                    break;
            }
        }

        #endregion
    }
}
