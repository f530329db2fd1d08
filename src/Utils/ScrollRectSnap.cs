/*
 * Snaps a ScrollRect's content to whole pages, where a page holds itemsVisibleAtOnce of the active
 * content children. Every page move first refreshes item sizes (updateListItemsSize) and the
 * per-page content anchors (updateListItemPositions). It then either jumps at once (SetPage) or
 * eases the content over scrollDuration in a coroutine (NextPage, PreviousPage, ChangePage), and
 * starting a new move stops the running one. throwPageChangedEvent sets currentPage on each page
 * change and raises PageChangedEvent, which the button helper uses to enable its buttons; the
 * actions helper listens to the next and previous events instead. The redirect component forwards
 * swipe and axis input from another object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Utils;
using UnityEngine.Events;
using UnityEngine.UI;
using ZalveTec.Actions;
using ZalveTec.Extensions;
using ZalveTec.InputModule;
using ZalveTec.References;

namespace ZalveTec.Utils
{
    /// <summary>
    /// Snaps scrollRects, between pages.
    /// Works with trackpad scrolling and mouse wheel scrolling
    /// Usage: Attach to ScrollRect GameObject, set scrollDirection based on ScrollRect scrolling.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    [AddComponentMenu("UI/Extensions/Scroll Rect Snap")]
    public class ScrollRectSnap : MonoBehaviour
    {
        #region Delegates
        public delegate void PageChangeDelegate(int page);
        public delegate void PageScrollDelegate();
        #endregion

        #region Enums
        public enum ScrollDirection { Horizontal, Vertical }

        public enum ScrollState { Waiting, Scrolling }
        #endregion

        #region Events
        /// <summary>
        /// Raised with the zero-based page index when a move to an in-range page starts, before the
        /// content moves, and also when the item count changes.
        /// </summary>
        public event PageChangeDelegate PageChangedEvent;
        /// <summary>
        /// Raised only by NextPage and PreviousPage, and only when the neighbouring page exists;
        /// ChangePage and SetPage never raise these.
        /// </summary>
        public event PageScrollDelegate NextPageScrollEvent;
        public event PageScrollDelegate PreviousPageScrollEvent;
        #endregion

        #region Config Values
        [Header("Config")]
        [SerializeField]
        private ScrollDirection scrollDirection;
        public ScrollDirection Direction { get { return scrollDirection; } }

        /// <summary>
        /// Seconds for an animated page change; zero or less makes the coroutine jump straight to
        /// the target.
        /// </summary>
        [SerializeField]
        private float scrollDuration = 0.3f;

        [SerializeField]
        private Easing.Type scrollEasing = Easing.Type.EaseOutCubic;

        /// <summary>
        /// Items per page. It is also the divisor for item size and page count, so the range keeps
        /// it at least 1.
        /// </summary>
        [SerializeField]
        [Tooltip("Number of items visible in one page of scroll frame.")]
        [Range(1, 100)]
        private int itemsVisibleAtOnce = 1;

        [SerializeField]
        [Tooltip("If you wish to update scrollbar numberOfSteps to number of active children on list.")]
        public bool linkScrollbarSteps = false;

        [SerializeField]
        [Tooltip("Sets minimum width of list items to 1/itemsVisibleAtOnce.")]
        public bool autoLayoutItems = true;
        #endregion

        #region RunTime Data
        [Header("RunTime Data")]
        [SerializeField]
        [ReadOnly]
        private ScrollState scrollState;
        public bool IsScrolling { get { return scrollState == ScrollState.Scrolling; } }

        [SerializeField]
        [ReadOnly]
        private int maxPage;
        /// <summary>
        /// MaxPage is a page count, so the last valid page index is MaxPage - 1.
        /// </summary>
        public int CurrentPage { get { return currentPage; } }

        [SerializeField]
        [ReadOnly]
        private int currentPage;
        public int MaxPage { get { return maxPage; } }

        /// <summary>
        /// Length of one item along the scroll axis, as last computed by updateListItemsSize; one
        /// page spans itemSize * itemsVisibleAtOnce.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private float itemSize;

        /// <summary>
        /// Item count at the last layout refresh. A difference from getItems triggers a rebuild of
        /// the page anchors.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private int itemsCount = 0;

        /// <summary>
        /// Filled once in Awake. A child listed here is not counted, resized or paged.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private List<GameObject> excludedChildGameObjects;
        #endregion

        #region Cached Variables for performance
        protected ScrollRect cachedScrollRect;
        protected RectTransform cachedScrollRectTransform;
        protected Transform listContentTransform;
        protected RectTransform listContentRectTransform;
        /// <summary>
        /// Content size at the last refresh, compared with the live size to detect layout changes.
        /// </summary>
        protected Vector2 listContainerCachedSize;
        /// <summary>
        /// Content local positions measured at the two ends of the scroll range.
        /// </summary>
        protected float listContainerMinPosition;
        protected float listContainerMaxPosition;
        protected float listContainerSize;
        /// <summary>
        /// Content localPosition for each page index. The array is sized to the item count, and
        /// only its first maxPage entries are filled.
        /// </summary>
        protected Vector3[] cachedPageAnchorPositions;
        #endregion

        /// <summary>
        /// The running page animation, kept so that a new page request can stop it first.
        /// </summary>
        private Coroutine currentScrollCoroutine = null;

        private void Awake()
        {
            cachedScrollRect = gameObject.GetComponent<ScrollRect>();
            cachedScrollRectTransform = gameObject.GetComponent<RectTransform>();

            // content is a RectTransform, so the same reference fills both cached fields.
            listContentTransform = cachedScrollRect.content;
            listContentRectTransform = cachedScrollRect.content;

            excludedChildGameObjects = new List<GameObject>();
            // GetComponentsInChildren searches all descendants, not just direct children, and by
            // default finds only components on active objects, so markers on objects that are
            // inactive at this point are not collected.
            ScrollRectSnapIgnore[] activeChildren = cachedScrollRect.content.GetComponentsInChildren<ScrollRectSnapIgnore>();
            foreach (ScrollRectSnapIgnore activeChild in activeChildren)
            {
                // Guards against adding the same object twice when it carries more than one
                // marker.
                if (!excludedChildGameObjects.Contains(activeChild.gameObject))
                {
                    excludedChildGameObjects.Add(activeChild.gameObject);
                }
            }
        }

        /// <summary>
        /// Jumps to page 0 without animation. This is also the first time the sizes and page
        /// anchors are computed.
        /// </summary>
        private void Start() => SetPage(0);

        /// <summary>
        /// Jumps back onto the current page, which also refreshes sizes and anchors after a layout
        /// change.
        /// </summary>
        [ExposeMethod]
        void renewPosition() => SetPage(CurrentPage);

        /// <summary>
        /// Counts direct children of the content that are active themselves and not excluded;
        /// activeSelf ignores whether a parent is inactive.
        /// </summary>
        private int getItems()
        {
            int items = 0;
            foreach (Transform child in listContentTransform)
            {
                if (child.gameObject.activeSelf && !excludedChildGameObjects.Contains(child.gameObject))
                    items++;
            }

            return items;
        }

        /// <summary>
        /// Gives each item an equal share of the viewport's length along the scroll axis; the other
        /// axis keeps the child's current size.
        /// </summary>
        private void updateListItemsSize()
        {
            int items = this.getItems();
            // With autoLayoutItems off, or with no items, the sizes are left untouched.
            if (autoLayoutItems && items > 0)
            {
                float scrollRectSize = 0f;
                float newItemSize = 0f;
                switch (scrollDirection)
                {
                    case ScrollDirection.Horizontal:
                        scrollRectSize = cachedScrollRectTransform.rect.width;
                        // Divides the viewport's width by the number of items visible at once.
                        newItemSize = scrollRectSize / itemsVisibleAtOnce;
                        break;

                    case ScrollDirection.Vertical:
                        scrollRectSize = cachedScrollRectTransform.rect.height;
                        newItemSize = scrollRectSize / itemsVisibleAtOnce;
                        break;
                }

                // Children are rewritten only when the computed size differs from the stored one,
                // for example after the viewport is resized. With a non-zero viewport the first
                // call always runs, because itemSize starts at 0.
                if (itemSize != newItemSize)
                {
                    itemSize = newItemSize;
                    foreach (Transform child in listContentTransform)
                    {
                        if (child.gameObject.activeSelf && !excludedChildGameObjects.Contains(child.gameObject))
                        {
                            GameObject childGO = child.gameObject;
                            RectTransform childRect = childGO.GetComponent<RectTransform>();
                            LayoutElement childLayout = childGO.GetComponent<LayoutElement>(true);

                            // Min and preferred sizes are set together so a layout group cannot
                            // shrink the item below its share; the cross axis copies the child's
                            // current rect size.
                            float size = scrollDirection == ScrollDirection.Horizontal ? itemSize : childRect.rect.width;
                            childLayout.preferredWidth = childLayout.minWidth = size;

                            size = scrollDirection == ScrollDirection.Vertical ? itemSize : childRect.rect.height;
                            childLayout.preferredHeight = childLayout.minHeight = size;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Rebuilds the page anchors only when the content size or the item count has changed since
        /// the last call, so repeated page moves with no layout change skip this work.
        /// </summary>
        private void updateListItemPositions()
        {
            int items = this.getItems();
            Vector2 currentListContainerSize = listContentRectTransform.rect.size;
            if (!currentListContainerSize.Equals(listContainerCachedSize) || items != itemsCount)
            {
                System.Array.Resize<Vector3>(ref cachedPageAnchorPositions, items);
                if (items > 0)
                {
                    // The page count rounds up. For example, 7 items with 3 visible gives 3 pages,
                    // and the last page holds one item.
                    maxPage = Mathf.Max(Mathf.CeilToInt((float)items / (float)itemsVisibleAtOnce), 1);
                    switch (scrollDirection)
                    {
                        case ScrollDirection.Horizontal:
                            // Normalized position 0 brings the left edge into view and gives the
                            // largest content x; 1 gives the smallest. These writes move the
                            // content, and resetPage puts it back below.
                            cachedScrollRect.horizontalNormalizedPosition = 0;
                            listContainerMaxPosition = listContentTransform.localPosition.x;

                            cachedScrollRect.horizontalNormalizedPosition = 1;
                            listContainerMinPosition = listContentTransform.localPosition.x;

                            listContainerSize = listContainerMaxPosition - listContainerMinPosition;

                            for (int i = 0; i < maxPage; i++)
                            {
                                // Each page shifts the content left by one page length. For
                                // example, with max x 0, itemSize 300 and 3 visible, the pages sit
                                // at 0, -900 and -1800.
                                cachedPageAnchorPositions[i] = new Vector3(listContainerMaxPosition - (itemSize * itemsVisibleAtOnce) * i, listContentTransform.localPosition.y, listContentTransform.localPosition.z);
                            }

                            break;

                        case ScrollDirection.Vertical:
                            // Vertical normalized 1 is the top, where content y is smallest, so
                            // page 0 starts at the minimum and each later page adds one page
                            // length.
                            cachedScrollRect.verticalNormalizedPosition = 1;
                            listContainerMinPosition = listContentTransform.localPosition.y;

                            cachedScrollRect.verticalNormalizedPosition = 0;
                            listContainerMaxPosition = listContentTransform.localPosition.y;

                            listContainerSize = listContainerMaxPosition - listContainerMinPosition;

                            for (int i = 0; i < maxPage; i++)
                            {
                                cachedPageAnchorPositions[i] = new Vector3(listContentTransform.localPosition.x, listContainerMinPosition + (itemSize * itemsVisibleAtOnce) * i, listContentTransform.localPosition.z);
                            }

                            break;
                    }

                    this.updateScrollbar(linkScrollbarSteps);
                    // Keeps the current page valid when items were removed. For example, page 4 of
                    // 5 becomes page 1 when the items now fill only 2 pages.
                    currentPage = Mathf.Min(currentPage, maxPage - 1);
                    // Restores the scroll position that the measurement above overwrote, now
                    // placed on the clamped page.
                    resetPage();
                }
                // Listeners are told about a change in item count even without a page change,
                // since MaxPage may have moved.
                if (itemsCount != items) throwPageChangedEvent(currentPage);

                itemsCount = items;
                // Copy writes into the cached size, so the next change of size is seen again.
                listContainerCachedSize.Copy(currentListContainerSize);
            }
        }

        /// <summary>
        /// A numberOfSteps of 0 lets the scrollbar move freely; linking the steps gives it one step
        /// per page.
        /// </summary>
        private void updateScrollbar(bool linkSteps)
        {
            Scrollbar scrollbar = null;
            switch (scrollDirection)
            {
                case ScrollDirection.Horizontal:
                    scrollbar = cachedScrollRect.horizontalScrollbar;
                    break;

                case ScrollDirection.Vertical:
                    scrollbar = cachedScrollRect.verticalScrollbar;
                    break;
            }

            if (scrollbar != null)
                scrollbar.numberOfSteps = linkSteps ? maxPage : 0;
        }

        /// <summary>
        /// Moves the ScrollRect to currentPage through its normalized position. For example, page 1
        /// of 3 is 0.5 horizontally.
        /// </summary>
        private void resetPage()
        {
            switch (scrollDirection)
            {
                case ScrollDirection.Horizontal:
                    cachedScrollRect.horizontalNormalizedPosition = maxPage > 1 ? (float)currentPage / (maxPage - 1) : 0;
                    break;

                case ScrollDirection.Vertical:
                    // Vertical is inverted because 1 is the top: with 3 pages, page 0 gives 1 and
                    // page 2 gives 0.
                    cachedScrollRect.verticalNormalizedPosition = maxPage > 1 ? (float)(maxPage - currentPage - 1) / (maxPage - 1) : 0;
                    break;
            }
        }

        [System.Obsolete("Use NextPage() instead.")]
        public void NextScreen() => NextPage();

        [System.Obsolete("Use NextPage() instead.")]
        public void PreviousScreen() => PreviousPage();

        /// <summary>
        /// Stops any running animation and starts one from the current page to the next. An
        /// out-of-range target only refreshes the layout and leaves the page as it is.
        /// </summary>
        public void NextPage()
        {
            if (currentScrollCoroutine != null) StopCoroutine(currentScrollCoroutine);

            int current = CurrentPage;
            // StartCoroutine runs the coroutine up to its first yield at once, so currentPage
            // already points at the target when this returns, and a second call made during the
            // animation continues from there.
            currentScrollCoroutine = StartCoroutine(scrollToTargetPage(current, current + 1, scrollDuration));

            // Uses the page captured before the call, so the event fires only if a next page
            // existed.
            if (current + 1 < maxPage)
                throwNextPageScrollEvent();
        }

        public void PreviousPage()
        {
            if (currentScrollCoroutine != null) StopCoroutine(currentScrollCoroutine);

            int current = CurrentPage;
            currentScrollCoroutine = StartCoroutine(scrollToTargetPage(current, current - 1, scrollDuration));

            if (current - 1 >= 0)
                throwPreviousPageScrollEvent();
        }

        /// <summary>
        /// Animated move to any page. An invalid index changes only the layout data, and no next or
        /// previous event is raised.
        /// </summary>
        public void ChangePage(int targetPage)
        {
            if (currentScrollCoroutine != null) StopCoroutine(currentScrollCoroutine);

            int current = CurrentPage;
            currentScrollCoroutine = StartCoroutine(scrollToTargetPage(current, targetPage, scrollDuration));
        }

        /// <summary>
        /// Instant counterpart of ChangePage: it stops the animation, refreshes the layout and
        /// places the content on the page's anchor.
        /// </summary>
        public void SetPage(int targetPage)
        {
            if (currentScrollCoroutine != null)
            {
                StopCoroutine(currentScrollCoroutine);
                currentScrollCoroutine = null;
            }

            this.updateListItemsSize();
            this.updateListItemPositions();

            if (targetPage >= 0 && targetPage < maxPage)
            {
                throwPageChangedEvent(targetPage);
                listContentTransform.localPosition = cachedPageAnchorPositions[targetPage];
                this.updateScrollbar(linkScrollbarSteps);
            }
        }

        private IEnumerator scrollToTargetPage(int currentPage, int targetPage, float duration)
        {
            // The snap counts as scrolling for the whole animation. The page changed event fires
            // at the start, before any movement.
            scrollState = ScrollState.Scrolling;

            this.updateListItemsSize();
            this.updateListItemPositions();

            if (targetPage >= 0 && targetPage < maxPage)
            {
                throwPageChangedEvent(targetPage);

                Vector3 initialPosition = listContentTransform.localPosition;
                Vector3 targetPosition = cachedPageAnchorPositions[targetPage];

                if (duration > 0)
                {
                    Easing.Function easingFunc = Easing.GetFunction(scrollEasing);
                    float t = 0;
                    // Loops until the elapsed time passes duration, and the eased factor drives
                    // Vector3.Lerp, which clamps. The assignment after the loop lands exactly on
                    // the anchor. At 60 frames per second, 0.3 seconds takes about 18 frames.
                    while (t <= duration)
                    {
                        t += Time.deltaTime;
                        listContentTransform.localPosition = Vector3.Lerp(initialPosition, targetPosition,
                            easingFunc(0, 1, t / duration));
                        yield return null;
                    }
                }

                listContentTransform.localPosition = targetPosition;
                this.updateScrollbar(linkScrollbarSteps);
            }

            scrollState = ScrollState.Waiting;
        }

        void throwPreviousPageScrollEvent()
        {
            if (PreviousPageScrollEvent != null)
                PreviousPageScrollEvent();
        }
        void throwNextPageScrollEvent()
        {
            if (NextPageScrollEvent != null)
                NextPageScrollEvent();
        }

        void throwPageChangedEvent(int currentPage)
        {
            // Besides the clamp in updateListItemPositions, this is the only write to currentPage;
            // the parameter shadows the field, hence this.currentPage.
            this.currentPage = currentPage;
            if (PageChangedEvent != null)
                PageChangedEvent(currentPage);
        }
    }


    /// <summary>
    /// Runs linked actions when the ScrollRectSnap on the same object raises its next or previous
    /// page events; RequireComponent makes sure that component exists for Awake.
    /// </summary>
    [RequireComponent(typeof(ScrollRectSnap))]
    public class ScrollRectSnapActions : MonoBehaviour
    {
        #region Actions
        [Header("Actions")]
        [SerializeField]
        private CBActionLink OnPreviousPageAction;

        [SerializeField]
        private CBActionLink OnNextPageAction;
        #endregion

        private ScrollRectSnap cachedScrollRectSnap;

        void Awake()
        {
            cachedScrollRectSnap = gameObject.GetComponent<ScrollRectSnap>();
        }

        void OnEnable()
        {
            // Subscribing in OnEnable and removing in OnDisable means the actions run only while
            // this component is enabled. Removing again in OnDestroy is harmless, because removing
            // an absent event handler does nothing.
            cachedScrollRectSnap.NextPageScrollEvent += onNextPageScrollEvent;
            cachedScrollRectSnap.PreviousPageScrollEvent += onPreviousPageScrollEvent;
        }

        void OnDisable()
        {
            cachedScrollRectSnap.NextPageScrollEvent -= onNextPageScrollEvent;
            cachedScrollRectSnap.PreviousPageScrollEvent -= onPreviousPageScrollEvent;
        }

        void OnDestroy()
        {
            cachedScrollRectSnap.NextPageScrollEvent -= onNextPageScrollEvent;
            cachedScrollRectSnap.PreviousPageScrollEvent -= onPreviousPageScrollEvent;
        }

        private void onPreviousPageScrollEvent() => OnPreviousPageAction.StartAction();

        private void onNextPageScrollEvent() => OnNextPageAction.StartAction();
    }

    /// <summary>
    /// Drives a previous and a next button from the ScrollRectSnap on the same object: clicks call
    /// PreviousPage or NextPage, and each page change updates which buttons can be used.
    /// </summary>
    public class ScrollRectSnapButtons : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private Button previousButton;

        [SerializeField]
        private Button nextButton;

        private ScrollRectSnap cachedScrollRectSnap;
        void Awake()
        {
            cachedScrollRectSnap = gameObject.GetComponent<ScrollRectSnap>();
        }

        void OnEnable()
        {
            cachedScrollRectSnap.PageChangedEvent += onPageChangedEvent;
            // Applies the button state right away, since no page change event may arrive until the
            // user acts.
            onPageChangedEvent(cachedScrollRectSnap.CurrentPage);

            previousButton.onClick.AddListener(scrollToPreviousPage);
            nextButton.onClick.AddListener(scrollToNextPage);
        }

        void OnDisable()
        {
            cachedScrollRectSnap.PageChangedEvent -= onPageChangedEvent;

            previousButton.onClick.RemoveListener(scrollToPreviousPage);
            nextButton.onClick.RemoveListener(scrollToNextPage);
        }

        void OnDestroy()
        {
            cachedScrollRectSnap.PageChangedEvent -= onPageChangedEvent;

            previousButton.onClick.RemoveListener(scrollToPreviousPage);
            nextButton.onClick.RemoveListener(scrollToNextPage);
        }

        private void onPageChangedEvent(int page)
        {
            // For example, with 3 pages, page 2 disables next and page 0 disables previous.
            nextButton.interactable = page < cachedScrollRectSnap.MaxPage - 1;
            previousButton.interactable = page > 0;
        }

        private void scrollToPreviousPage() => cachedScrollRectSnap.PreviousPage();

        private void scrollToNextPage() => cachedScrollRectSnap.NextPage();
    }
    /// <summary>
    /// Forwards swipe and axis input received on this object to the matching handler components on
    /// the RedirectTo object. When that object has no such handler, the input is dropped.
    /// </summary>
    public class ScrollRectSnapEventRedirect : MonoBehaviour, ICBSwipeEventHandler, ICBAxisInputHandler
    {
        public ScrollRectSnap RedirectTo;

        public void OnSwipe(SwipeEventData data)
        {
            ScrollRectSnapSwipeHandler svh = RedirectTo.gameObject.GetComponent<ScrollRectSnapSwipeHandler>();
            if (svh != null)
            {
                svh.OnSwipe(data);
            }
        }

        public void OnAxisInput(AxisInputEventData data)
        {
            ScrollRectSnapScrollHandler svh = RedirectTo.gameObject.GetComponent<ScrollRectSnapScrollHandler>();
            if (svh != null)
            {
                svh.OnAxisInput(data);
            }
        }
    }

    /// <summary>
    /// Marker only. Content children carrying it are skipped when ScrollRectSnap counts, sizes and
    /// pages items, provided its Awake found them.
    /// </summary>
    public class ScrollRectSnapIgnore : MonoBehaviour { }
}
