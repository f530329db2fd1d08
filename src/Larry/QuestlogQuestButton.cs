/*
 * Expandable quest entry that animates its LayoutElement's preferred height whenever its toggle
 * changes. The toggle listener is attached only while the component is enabled. Each change stops
 * any running height animation and starts a new one, from the current preferred height toward the
 * collapsed or expanded target.
 */
using ZalveTec.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
    [RequireComponent(typeof(LayoutElement))]
    public class QuestlogQuestButton : MonoBehaviour
    {
        public Toggle Toggle
        {
            get { return toggle; }
        }

        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private RectTransform contentRectTransform;

        [Header("Config")]
        [SerializeField]
        private float toggleStateDuration = 0.3f;

        private LayoutElement cachedLayoutElement;
        private Coroutine activeCoroutine;

        private void Awake()
        {
            cachedLayoutElement = gameObject.GetComponent<LayoutElement>();
        }

        private void OnEnable()
        {
            toggle.onValueChanged.AddListener(setToggleState);
        }

        private void OnDisable()
        {
            toggle.onValueChanged.RemoveListener(setToggleState);
        }

        private void OnDestroy()
        {
            toggle.onValueChanged.RemoveListener(setToggleState);
        }

        private void setToggleState(bool state)
        {
            if (activeCoroutine != null)
            {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }

            // The target is minHeight when the toggle is off and minHeight plus the content's
            // preferred height when it is on; for example, minHeight 40 and content 120 give 160
            // when expanding and 40 when collapsing.
            var destination = cachedLayoutElement.minHeight;
            if (state)
            {
                destination += LayoutUtility.GetPreferredHeight(contentRectTransform);
            }

            // Starting from the current preferredHeight means a toggle pressed mid-animation
            // reverses smoothly from wherever the height is.
            var operation = LayoutElementOperations.setPreferredHeightOperation(
                cachedLayoutElement, cachedLayoutElement.preferredHeight,
                destination, toggleStateDuration);

            activeCoroutine = StartCoroutine(operation);
        }
    }
}
