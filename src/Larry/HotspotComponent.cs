/*
 * Describes one interactive spot in a scene: its hover text, cursor, walk-to and look-at points,
 * and the actions for interacting, examining and dropping items on it. Whether it is active comes
 * from an optional bool expression. That expression is evaluated through a single
 * ExpressionSystem, shared by every hotspot and fetched lazily from SystemManager. While enabled,
 * the hotspot registers for changes of the expression and re-raises them as
 * HotspotStateChangedEvent with an Enable or Disable value, which collider components listen to.
 * Action lookups return HotspotActionRef wrappers that pair an action with an immediate flag.
 */
using UnityEngine;
using System;

using ZalveTec.AI;
using ZalveTec.Actions;
using ZalveTec.Cameras;
using ZalveTec.Databases;
using ZalveTec.Expressions;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    public class HotspotComponent : MonoBehaviour, CBComponent<ExpressionSystem>
    {
        /// <summary>
        /// Carries the new state, evaluated at the time of the change.
        /// </summary>
        public delegate void HotspotEnabledDelegate( EnableStateEnum state );

        //======================================================================
        #region Events
        //======================================================================

        public event HotspotEnabledDelegate  HotspotStateChangedEvent = null;

        #endregion

        //======================================================================
        #region Inspector
        //======================================================================

        [Header("Hotspot Properties")]
        [SerializeField, CBDatabaseRefType(typeof(TextDatabase))]
        private CBDatabaseRef   hoverText               = null;
        /// <summary>
        /// Exposed through its own getter, next to the hoverText database reference.
        /// </summary>
        [SerializeField]
        private CBStringExpressionData hoverTextExpression      = null;

        /// <summary>
        /// When unset, IsActive depends only on negateExpression and no change callback is
        /// registered.
        /// </summary>
        [SerializeField]
        private CBBoolExpressionData isActiveExpression          = null;

        /// <summary>
        /// Inverts the expression; with no expression set, it makes the hotspot permanently
        /// inactive.
        /// </summary>
        [SerializeField]
        private bool            negateExpression         = false;

        [Header("Character Alignment")]
        [SerializeField]
        private Waypoint        walkToPoint       = null;
        [SerializeField]
        private LookAtPoint     lookAtPoint       = null;
        [SerializeField]
        private bool            overrideWaypointAlignment       = false;
        [SerializeField]
        private AgentAlignmentEnum alignment;

        [Header("Cursor")]
        [SerializeField, CBDatabaseRefType(typeof(CursorsDatabase))]
        private CBDatabaseRef   cursor                  = null;

        [Header("Hotspot Actions")]
        [SerializeField]
        private HotspotActionRef    onInteract                  = null;
        /// <summary>
        /// Raw action that OnQuickInteract wraps, as immediate, in a HotspotActionRef.
        /// </summary>
        [SerializeField]
        private CBBaseAction        onQuickInteract             = null;
        [SerializeField]
        private HotspotActionRef    onExamine                   = null;
        [SerializeField]
        private bool                useAnyItemDropped               = false;
        /// <summary>
        /// Fallback action for items with no entry in onItemDrop, used only when useAnyItemDropped
        /// is set.
        /// </summary>
        [SerializeField, ConditionalReadOnly("useAnyItemDropped", false)]
        private HotspotActionRef    onAnyItemDropped            = null;

        [Header("Item Actions")]
        [SerializeField, ReorderableList (false)]
        private HotspotItemActionRefList    onItemDrop;

        #endregion

        //======================================================================
        #region Data
        //======================================================================

        private static ExpressionSystem         expressionSystem            = null;

        /// <summary>
        /// Cache for OnQuickInteract, filled on first read.
        /// </summary>
        private HotspotActionRef                onQuickInteractRef          = null;

        #endregion

        //======================================================================
        #region CBComponent Methods
        //======================================================================

        public void RegisterSystem( ExpressionSystem expressionSystem )
        {
            // The field is static, so registering from any instance replaces the system for all
            // hotspots.
            HotspotComponent.expressionSystem = expressionSystem;
        }

        private ExpressionSystem ExpressionSystem
        {
            get
            {
                if(expressionSystem == null)
                {
                    // Fetched on demand when nothing is registered; if the lookup yields null,
                    // that null is returned.
                    RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
                }
                return expressionSystem;
            }
        }

        #endregion

        //======================================================================
        #region Public Methods
        //======================================================================

        public bool IsActive
        {
            get
            {
                // No expression gives !negateExpression. Otherwise the result is the expression's
                // value, inverted when negateExpression is set, so true with negation yields
                // false.
                if (isActiveExpression == null)
                {
                    return !negateExpression;
                }

                if (negateExpression)
                {
                    return !ExpressionSystem.Evaluate(isActiveExpression);
                }

                return ExpressionSystem.Evaluate(isActiveExpression);
            }
        }

        public Vector3 GetLookAtPosition()
        {
            if( lookAtPoint != null )
            {
                return lookAtPoint.Position; 
            }

            // Falls back to the walk-to waypoint's position, so walkToPoint must be set whenever
            // lookAtPoint is not.
            return WalkToPoint.gameObject.transform.position;
        }

        public CBStringExpressionData GetHoverTextExpression()
        {
            return hoverTextExpression;
        }

        public CBDatabaseRef GetHoverTextReference()
        {
            return hoverText;
        }

        public Waypoint WalkToPoint
        {
            get
            {
                return walkToPoint;
            }
        }

        public CBDatabaseRef Cursor
        {
            get
            {
                return cursor;
            }
        }

        public HotspotActionRef OnInteract
        {
            get
            {
                return onInteract;
            }
        }
 
        public HotspotActionRef OnQuickInteract
        {
            get
            {
                // Computed once and cached: onInteract by default, or onQuickInteract wrapped as
                // immediate when it is set. After the cache is filled, later changes to either
                // field are not picked up, unless the cached value was null.
                if (onQuickInteractRef == null)
                {
                    onQuickInteractRef = onInteract;

                    if (onQuickInteract != null)
                    {
                        onQuickInteractRef = new HotspotActionRef (onQuickInteract, true);
                    }
                }

                return onQuickInteractRef;
            }
        }
 
        public HotspotActionRef OnExamine
        {
            get
            {
                return onExamine;
            }
        }

        public bool OnItemDropped( CBDatabaseRef itemRef, out HotspotActionRef hotspotActionRef )
        { 
            // Starts from the any-item fallback, so an item with no matching entry still gets
            // onAnyItemDropped when that option is enabled.
            hotspotActionRef = (useAnyItemDropped) ? onAnyItemDropped : null ;

            foreach( HotspotItemActionRef itemActionRef in onItemDrop )
            {
                // Entries are matched by KeyId, and the first match wins and replaces the
                // fallback. Example: with entries for keys 3 and 5, dropping item 5 returns the
                // key-5 action, whether or not the fallback is set.
                if (itemActionRef.Item.KeyId == itemRef.KeyId)
                {
                    hotspotActionRef = new HotspotActionRef(itemActionRef);
                    break;
                }
            }

            // True when either a matching entry or a non-null fallback was found.
            return (hotspotActionRef != null);
        }

        #endregion

        //======================================================================
        #region Unity Methods
        //======================================================================

        private void Awake() 
        {
            if(expressionSystem == null) {
                // Fetched in Awake so that it is in place before OnEnable registers the callback.
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }
        }

        private void OnEnable()
        {
            if (isActiveExpression != null)
            {
                // Only hotspots with an expression listen for changes; deregistration in OnDisable
                // and OnDestroy mirrors this.
                ExpressionSystem.RegisterExpressionChangedCallback(isActiveExpression, onActiveStateChanged);
            }
        }

        private void OnDisable()
        {
            // Reading ExpressionSystem here can trigger a fresh lookup through the getter.
            if (isActiveExpression != null && ExpressionSystem != null)
            {
                ExpressionSystem.DeregisterExpressionChangedCallback(isActiveExpression, onActiveStateChanged);
            }
        }

        private void OnDestroy()
        {
            if (isActiveExpression != null && ExpressionSystem != null)
            {
                ExpressionSystem.DeregisterExpressionChangedCallback(isActiveExpression, onActiveStateChanged);
            }
        }

        #endregion

        //======================================================================
        #region Event Handling
        //======================================================================

        private void onActiveStateChanged()
        {
            Debug.Log("OnActiveStateChanged: " + gameObject.name);

            // Nothing is evaluated when nobody listens. Otherwise IsActive is re-read, so
            // negateExpression applies to the reported state.
            if (HotspotStateChangedEvent != null)
            {
                EnableStateEnum state = EnableStateEnum.Disable;

                if (IsActive)
                {
                    state = EnableStateEnum.Enable;
                }

                Debug.Log("State is " + state);

                HotspotStateChangedEvent( state );
            }
        }

        #endregion
    }

    /// <summary>
    /// Serializable pairing of an action with a flag saying whether it runs immediately.
    /// </summary>
    [Serializable]
    public class HotspotActionRef
    {
        [SerializeField]
        private CBBaseAction   linkedAction          = null;
        [SerializeField]
        private bool            isImmediate          = false;

        public HotspotActionRef()
        {
            linkedAction = null;
            isImmediate  = false;
        }

        public HotspotActionRef( CBBaseAction action, bool isImmediate )
        {
            this.linkedAction = action;
            this.isImmediate  = isImmediate;
        }

        /// <summary>
        /// Copies the action and flag from an item entry, leaving out the item key.
        /// </summary>
        public HotspotActionRef( HotspotItemActionRef itemActionRef )
        {
            linkedAction = itemActionRef.LinkedAction;
            isImmediate  = itemActionRef.IsImmediate;
        }

        public CBBaseAction LinkedAction
        {
            get
            {
                return linkedAction;
            }
        }

        public bool IsImmediate
        {
            get
            {
                return isImmediate;
            }
        }
    }

    /// <summary>
    /// Serializable entry that maps one item, referenced by key, to the action run when that item
    /// is dropped.
    /// </summary>
    [Serializable]
    public class HotspotItemActionRef
    {
        [SerializeField, CBDatabaseRefType(typeof(ItemDatabase))]
        private CBDatabaseRef   item        = null;
        [SerializeField]
        private CBBaseAction   linkedAction = null;
        [SerializeField]
        private bool            isImmediate = false;

        public HotspotItemActionRef()
        {
        }

        public CBDatabaseRef Item
        {
            get
            {
                return item;
            }
        }

        public CBBaseAction LinkedAction
        {
            get
            {
                return linkedAction;
            }
        }

        public bool IsImmediate
        {
            get
            {
                return isImmediate;
            }
        }
    }

    /// <summary>
    /// Closes the reorderable list over item entries for the onItemDrop field.
    /// </summary>
    [Serializable]
    public class HotspotItemActionRefList : ReorderableList<HotspotItemActionRef>
    {
    }
}
