/*
 * Keeps a previous button and a next button in step with the CBScrollRect on the same GameObject.
 * Clicking a button calls the scroll rect's Prev or Next. Every scroll event the scroll rect
 * raises calls onScrollRectPositionChanged, which enables or disables each button and shows or
 * hides its extra GameObjects. Start runs that callback once, so the buttons match the starting
 * position before any scroll happens.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
    [RequireComponent(typeof(CBScrollRect))]
    public class CBScrollRectButtons : UIBehaviour
    {
        [Header("References")]
        [SerializeField] Button prevButton;
        [SerializeField] GameObject[] prevButtonGameObjects;
        [Space]
        [SerializeField] Button nextButton;
        [SerializeField] GameObject[] nextButtonGameObjects;

        CBScrollRect cachedScrollRect;

        /// <summary>
        /// Awake runs before OnEnable, so the cached scroll rect already exists when OnEnable
        /// subscribes to it.
        /// </summary>
        protected override void Awake()
        {
            cachedScrollRect = gameObject.GetComponent<CBScrollRect>();
        }

        protected override void Start()
        {
            onScrollRectPositionChanged(cachedScrollRect.CurrentElement, cachedScrollRect.MaxElement);
        }

        protected override void OnEnable()
        {
            cachedScrollRect.ScrollToElementEvent += onScrollRectPositionChanged;
            cachedScrollRect.ScrollToPreviousElementEvent += onScrollRectPositionChanged;
            cachedScrollRect.ScrollToNextElementEvent += onScrollRectPositionChanged;

            prevButton.onClick.AddListener(cachedScrollRect.Prev);
            nextButton.onClick.AddListener(cachedScrollRect.Next);
        }

        protected override void OnDisable()
        {
            // OnDisable and OnDestroy remove the same handlers. Removing a C# event handler that
            // is not subscribed does nothing, so running both is harmless.
            cachedScrollRect.ScrollToElementEvent -= onScrollRectPositionChanged;
            cachedScrollRect.ScrollToPreviousElementEvent -= onScrollRectPositionChanged;
            cachedScrollRect.ScrollToNextElementEvent -= onScrollRectPositionChanged;

            prevButton.onClick.RemoveListener(cachedScrollRect.Prev);
            nextButton.onClick.RemoveListener(cachedScrollRect.Next);
        }

        protected override void OnDestroy()
        {
            cachedScrollRect.ScrollToElementEvent -= onScrollRectPositionChanged;
            cachedScrollRect.ScrollToPreviousElementEvent -= onScrollRectPositionChanged;
            cachedScrollRect.ScrollToNextElementEvent -= onScrollRectPositionChanged;

            prevButton.onClick.RemoveListener(cachedScrollRect.Prev);
            nextButton.onClick.RemoveListener(cachedScrollRect.Next);
        }

        /// <summary>
        /// Pages are zero-based and maxPage acts as a count. With maxPage 3, page 0 disables only
        /// prev, page 1 enables both and page 2 disables only next. With maxPage 0 or 1, both
        /// buttons are disabled.
        /// </summary>
        void onScrollRectPositionChanged(int currentPage, int maxPage)
        {
            Graphic prevButtonTarget = prevButton.targetGraphic;
            bool prevButtonIsInteractable = currentPage > 0;

            prevButton.interactable = prevButtonIsInteractable;
            // raycastTarget follows interactable, so a disabled button's graphic stops catching
            // pointer hits.
            prevButtonTarget.raycastTarget = prevButtonIsInteractable;

            foreach (GameObject go in prevButtonGameObjects)
            {
                // The extra GameObjects are shown only while their button is interactable.
                go.SetActive(prevButton.interactable);
            }

            Graphic nextButtonTarget = nextButton.targetGraphic;
            bool nextButtonIsInteractable = currentPage < maxPage - 1;

            nextButton.interactable = nextButtonIsInteractable;
            nextButtonTarget.raycastTarget = nextButtonIsInteractable;

            foreach (GameObject go in nextButtonGameObjects)
            {
                go.SetActive(nextButton.interactable);
            }
        }
    }
}
