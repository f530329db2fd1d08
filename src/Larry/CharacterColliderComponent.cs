/*
 * Keeps a character's box collider shaped to its animator bounds, and switched on only while the
 * character's current hotspot is active. On enable it subscribes to the character component's
 * hotspot-change event. The handler then moves a second subscription onto that hotspot's state
 * event, so either event can toggle the box. Each late update resizes the box while it is on. The
 * followed hotspot is what GetHotspotComponent reports, which is how a hit on this box resolves to
 * a hotspot.
 */
using UnityEngine;

using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    [RequireComponent (typeof (BoxCollider2D))]
    public class CharacterColliderComponent : AHotspotColliderComponent
    {
        [Header("References")]
        [SerializeField]
        private BoxCollider2D               characterCollider           = null;
        [SerializeField]
        private Transform                   characterTransform          = null;
        [SerializeField]
        private CharacterComponent          characterComponent          = null;
        [SerializeField]
        private CharacterAnimationController     characterAnimatorController  = null;

        [Header("RunTime Data")]
        [SerializeField][ReadOnly]
        private HotspotComponent            currentHotspot              = null;

        private Transform                   cachedTransform             = null;

        //======================================================================
        #region AHotspotColliderComponent Methods
        //======================================================================

        public override HotspotComponent GetHotspotComponent()
        {
            // Null while the character has no hotspot or this component is disabled, so a hit then
            // resolves to no hotspot.
            return currentHotspot;
        }

        #endregion

        //======================================================================
        #region Unity Methods
        //======================================================================

        private void Awake()
        {
            cachedTransform = gameObject.GetComponent<Transform>();
        }

        private void OnEnable()
        {
            characterComponent.HotspotChangedEvent += onHotspotChangedEvent;
            // Syncs with the hotspot already set, since the event only reports later changes.
            onHotspotChangedEvent( characterComponent.GetHotspotComponent() );
        }

        private void OnDisable()
        {
            characterComponent.HotspotChangedEvent -= onHotspotChangedEvent;
            // Passing null drops the subscription on the followed hotspot and turns the box off.
            onHotspotChangedEvent( null );
        }

        private void OnDestroy()
        {
            characterComponent.HotspotChangedEvent -= onHotspotChangedEvent;
            onHotspotChangedEvent( null );
        }
        
        private void LateUpdate()
        {
            Bounds animatorBounds;
            // Resizing is skipped while the box is off or no animator bounds are available, so the
            // last size is kept.
            if (characterCollider.enabled && characterAnimatorController.GetAnimatorBounds( out animatorBounds ))
            {
                Vector2 size    = animatorBounds.size;
                characterCollider.size = size;
                // The offset is the bounds centre relative to the character transform, with z
                // dropped: centre (3, 2, 0) and character at (1, 0, 0) give offset (2, 2).
                characterCollider.offset = animatorBounds.center - characterTransform.position;
            }

            // Rotates this object every frame so that its x axis points along world right.
            cachedTransform.right = Vector3.right;
        }

        #endregion

        //======================================================================
        #region Event Handling
        //======================================================================

        private void onHotspotChangedEvent( HotspotComponent hotspot )
        {
            // Subscriptions move only on a real change, so repeated calls with the same hotspot
            // never subscribe twice.
            if (currentHotspot != hotspot)
            {
                if (currentHotspot != null)
                {
                    currentHotspot.HotspotStateChangedEvent -= onHotspotEnabled;
                }

                currentHotspot = hotspot;

                if (currentHotspot != null)
                {
                    currentHotspot.HotspotStateChangedEvent += onHotspotEnabled;
                }
            }

            // Runs even when the hotspot is unchanged and re-reads IsActive; a null hotspot turns
            // the box off.
            onHotspotEnabled(  (currentHotspot != null && currentHotspot.IsActive) ? EnableStateEnum.Enable : EnableStateEnum.Disable );
        }

        private void onHotspotEnabled( EnableStateEnum state )
        {
            switch (state)
            {
                case EnableStateEnum.Enable :
                    characterCollider.enabled = true;
                    break;
                case EnableStateEnum.Disable :
                    characterCollider.enabled = false;
                    break;
            }
        }

        #endregion
    }
}
