// Stand-in for the engine's UIBehaviour, EventSystem and BaseRaycaster (plain: no drawing; selection,
// module switching and raycasts through the registered raycasters are real).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnRectTransformDimensionsChange() { }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        public bool IsDestroyed()
        {
            return this == null;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        [SerializeField] private GameObject m_FirstSelected;
        [SerializeField] private bool m_sendNavigationEvents = true;
        [SerializeField] private int m_DragThreshold = 10;

        private readonly List<BaseInputModule> m_SystemInputModules = new List<BaseInputModule>();
        private BaseInputModule m_CurrentInputModule;
        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private BaseEventData m_DummyData;

        /// <summary>The last enabled EventSystem.</summary>
        public static EventSystem current
        {
            // This stub returns the EventSystem enabled most recently, or the one the setter last
            // moved to the end of the list. Unity returns the first system in its list: the
            // earliest one enabled, unless the setter moved another to the front.
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[systems.Count - 1] : null;
            }
            set
            {
                if (value != null && systems.Remove(value))
                {
                    systems.Add(value);
                }
            }
        }

        public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }
        public BaseInputModule currentInputModule { get { return m_CurrentInputModule; } }
        public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }
        /// <summary>
        /// Always true in this stub. In Unity it follows the application's focus, which it updates
        /// through OnApplicationFocus.
        /// </summary>
        public bool isFocused { get { return true; } }

        private BaseEventData baseEventDataCache
        {
            get
            {
                if (m_DummyData == null)
                {
                    m_DummyData = new BaseEventData(this);
                }
                return m_DummyData;
            }
        }

        public void UpdateModules()
        {
            m_SystemInputModules.Clear();
            foreach (BaseInputModule m in GetComponents<BaseInputModule>())
            {
                if (m.IsActive())
                {
                    m_SystemInputModules.Add(m);
                }
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, baseEventDataCache);
        }

        /// <summary>Deselects the current object and selects the new one, sending OnDeselect and OnSelect.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected)
                {
                    return;
                }
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(PointerInputModule.kMouseLeftId);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return m_CurrentInputModule != null && m_CurrentInputModule.IsPointerOverGameObject(pointerId);
        }

        /// <summary>Asks every active registered raycaster; the results come nearest (drawn last) first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster raycaster in BaseRaycaster.all.ToArray())
            {
                if (raycaster != null && raycaster.IsActive())
                {
                    raycaster.Raycast(eventData, raycastResults);
                }
            }
            raycastResults.Sort(compare);
        }

        private static int compare(RaycastResult a, RaycastResult b)
        {
            // When two results come from different raycasters, this stub compares only
            // sortOrderPriority and then renderOrderPriority. Unity first checks both event
            // cameras and, when both exist and their depths differ, puts the result from the
            // camera of higher depth ahead.
            if (a.module != b.module)
            {
                int priority = b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
                if (priority != 0)
                {
                    return priority;
                }
                priority = b.module.renderOrderPriority.CompareTo(a.module.renderOrderPriority);
                if (priority != 0)
                {
                    return priority;
                }
            }
            // This stub compares sorting layers by their raw ids. Unity compares the layer values
            // it gets from SortingLayer.GetLayerValueFromID, so two layers whose ids and order
            // differ can sort the other way here.
            if (a.sortingLayer != b.sortingLayer)
            {
                return b.sortingLayer.CompareTo(a.sortingLayer);
            }
            if (a.sortingOrder != b.sortingOrder)
            {
                return b.sortingOrder.CompareTo(a.sortingOrder);
            }
            if (a.depth != b.depth && a.module != null && b.module != null && a.module.rootRaycaster == b.module.rootRaycaster)
            {
                return b.depth.CompareTo(a.depth);
            }
            if (a.distance != b.distance)
            {
                return a.distance.CompareTo(b.distance);
            }
            return a.index.CompareTo(b.index);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            systems.Remove(this);
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            if (m_CurrentInputModule != null)
            {
                m_CurrentInputModule.DeactivateModule();
                m_CurrentInputModule = null;
            }
            systems.Remove(this);
            base.OnDisable();
        }

        protected override void Start()
        {
            base.Start();
            if (m_CurrentSelected == null && m_FirstSelected != null)
            {
                SetSelectedGameObject(m_FirstSelected);
            }
        }

        private void changeEventModule(BaseInputModule module)
        {
            if (m_CurrentInputModule == module)
            {
                return;
            }
            if (m_CurrentInputModule != null)
            {
                m_CurrentInputModule.DeactivateModule();
            }
            if (module != null)
            {
                module.ActivateModule();
            }
            m_CurrentInputModule = module;
        }

        /// <summary>Only the current EventSystem runs: it updates its modules, switches to the first that wants to be active, and lets the current one process.</summary>
        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            m_SystemInputModules.RemoveAll(m => m == null);
            foreach (BaseInputModule module in m_SystemInputModules.ToArray())
            {
                module.UpdateModule();
            }
            bool changedModule = false;
            foreach (BaseInputModule module in m_SystemInputModules)
            {
                if (module.IsModuleSupported() && module.ShouldActivateModule())
                {
                    if (m_CurrentInputModule != module)
                    {
                        changeEventModule(module);
                        changedModule = true;
                    }
                    break;
                }
            }
            if (m_CurrentInputModule == null)
            {
                foreach (BaseInputModule module in m_SystemInputModules)
                {
                    if (module.IsModuleSupported())
                    {
                        changeEventModule(module);
                        changedModule = true;
                        break;
                    }
                }
            }
            if (!changedModule && m_CurrentInputModule != null)
            {
                m_CurrentInputModule.Process();
            }
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> all = new List<BaseRaycaster>();

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        public abstract Camera eventCamera { get; }

        public virtual int sortOrderPriority { get { return int.MinValue; } }
        public virtual int renderOrderPriority { get { return int.MinValue; } }

        public BaseRaycaster rootRaycaster
        {
            get
            {
                BaseRaycaster root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    BaseRaycaster r = t.GetComponent<BaseRaycaster>();
                    if (r != null)
                    {
                        root = r;
                    }
                }
                return root;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!all.Contains(this))
            {
                all.Add(this);
            }
        }

        protected override void OnDisable()
        {
            all.Remove(this);
            base.OnDisable();
        }
    }
}
