/*
 * Tracks which hotspot is under the cursor and announces changes through selected and deselected
 * events. Each late update checks the bool expression link and whether a cutscene runs. When the
 * link is true and no cutscene runs, it converts the cursor position to a world point with the
 * first main camera and tests the hotspot layer there; otherwise it clears the selection. The
 * first collider found is asked for its hotspot through AHotspotColliderComponent. The camera is
 * tracked through the camera system's change event, subscribed on enable.
 */
using UnityEngine;

using ZalveTec.Actions;
using ZalveTec.Cameras;
using ZalveTec.Expressions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class HotspotSystem : CBSystem
    {
        /// <summary>
        /// Deselection carries no hotspot; the previous one is known only from the earlier selected
        /// event.
        /// </summary>
        public delegate void HotspotDeselectedDelegate();
        public delegate void HotspotSelectedDelegate( HotspotComponent hotspot );

        //======================================================================
        #region Events
        //======================================================================

        public event HotspotSelectedDelegate     HotspotSelectedEvent            = null;
        public event HotspotDeselectedDelegate   HotspotDeselectedEvent          = null;

        #endregion

        //======================================================================
        #region Inspector Properties
        //======================================================================

        [Header("System dependencies")]
        [SerializeField]
        private ActionSystem                    actionSystem                = null;
        [SerializeField]
        private InputSystem                     inputSystem                 = null;
        [SerializeField]
        private CameraSystem                    cameraSystem                = null;
        /// <summary>
        /// Only colliders on these layers are found by the point test.
        /// </summary>
        [SerializeField]
        private LayerMask                       hotspotLayer;
        /// <summary>
        /// Gates hotspot picking as a whole; when false, the current hotspot is cleared every
        /// frame.
        /// </summary>
        [SerializeField]
        private CBBoolExpressionLink            isActiveExpression          = null;

        [Header("RunTime Data")]
        [SerializeField][ReadOnly]
        private ACameraComponent                currentCamera               = null;
        /// <summary>
        /// Null when nothing is hovered or picking is gated off.
        /// </summary>
        [SerializeField][ReadOnly]
        private HotspotComponent                currentHotspot              = null;

        //======================================================================
        #region Data
        //======================================================================

        private Collider2D[]                    resultCache               = null;

        #endregion

        /// <summary>
        /// Capacity of the overlap buffer. It is read only in Awake, so changes after that have no
        /// effect.
        /// </summary>
        [Header("Config")]
        [SerializeField]
        private int                             raycastMaxResults           = 20;

        #endregion

        //======================================================================
        #region Public Methods
        //======================================================================

        public HotspotComponent GetHotspot()
        {
            return currentHotspot;
        }

        #endregion

        //======================================================================
        #region Unity Methods
        //======================================================================

        private void Awake()
        {
            // Allocated once and reused each frame by the non-allocating overlap query.
            resultCache = new Collider2D[ raycastMaxResults ];
        }

        private void OnEnable()
        {
            cameraSystem.MainCamerasChangedEvent += onMainCamerasChangedEvent;
            // Picks up the cameras already present, since the event reports only later changes.
            onMainCamerasChangedEvent( cameraSystem.MainCameras );
        }
        
        private void OnDisable()
        {
            cameraSystem.MainCamerasChangedEvent -= onMainCamerasChangedEvent;
        }

        private void OnDestroy()
        {
            cameraSystem.MainCamerasChangedEvent -= onMainCamerasChangedEvent;
        }

        private void LateUpdate()
        {
            // A running cutscene also clears the hover, which fires a deselected event if
            // something was hovered.
            if (isActiveExpression.GetValue() && !actionSystem.IsCutsceneRunning() )
            {
                UpdateHotspot();
            }
            else
            {
                ClearHotspot();
            }
        }

        #endregion

        //======================================================================
        #region Hotspot Methods
        //======================================================================
        
        private void UpdateHotspot()
        {
            HotspotComponent newHotspot = raycastHotspot( inputSystem.GetCursorPosition() );

            // Events fire only on change. Moving from A to B raises deselected, then selected with
            // B; from A to nothing, only deselected; from nothing to B, only selected.
            if (currentHotspot != newHotspot)
            {
                if (currentHotspot != null)
                {
                    // Deselected is raised while currentHotspot still refers to the old hotspot.
                    throwHotspotDeselectedEvent();
                }

                currentHotspot = newHotspot;

                if (currentHotspot != null)
                {
                    throwHotspotSelectedEvent();
                }
            }
        }

        private void ClearHotspot()
        {
            if (currentHotspot != null)
            {
                throwHotspotDeselectedEvent();
            }

            currentHotspot = null;
        }

        private HotspotComponent raycastHotspot( Vector3 position )
        {
            if (currentCamera != null && currentCamera.Camera != null)
            {
                Vector3 clickPoint = currentCamera.Camera.ScreenToWorldPoint( position );

                // Returns how many colliders overlap the point, at most the buffer length.
                int results = Physics2D.OverlapPointNonAlloc( clickPoint, resultCache, hotspotLayer );

                if( results >= 1 )
                {
                    // Only the first result is examined. If it has no AHotspotColliderComponent,
                    // the result is null even when other overlapping colliders have one.
                    AHotspotColliderComponent hotspotCollider = resultCache[ 0 ].gameObject.GetComponent< AHotspotColliderComponent >();

                    if( hotspotCollider != null )
                    {
                        // Can itself be null, for example on a character collider whose character
                        // has no hotspot.
                        return hotspotCollider.GetHotspotComponent();
                    }
                }
            }

            return null;
        }

        #endregion

        //======================================================================
        #region Event Handling
        //======================================================================

        private void onMainCamerasChangedEvent( CameraComponentList cameraList )
        {
            ACameraComponent camera = null;
            // A null or empty list leaves no camera, and raycastHotspot then returns null.
            if(cameraList != null && cameraList.Count >= 1)
            {
                camera = cameraList[0];
            }

            if( currentCamera != camera )
            {
               currentCamera = camera; 
            }
        }

        #endregion

        //======================================================================
        #region Internal Methods
        //======================================================================

        private void throwHotspotSelectedEvent()
        {
            // Checking for subscribers avoids invoking a null delegate.
            if(HotspotSelectedEvent != null)
            {
                HotspotSelectedEvent( currentHotspot ); 
            }
        }
        
        private void throwHotspotDeselectedEvent()
        {
            if(HotspotDeselectedEvent != null)
            {
                HotspotDeselectedEvent(); 
            }
        }

        #endregion
    }
}
