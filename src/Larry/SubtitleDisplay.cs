/*
 * Shows one subtitle line in a text box and fades its canvas group in or out. SetVisibilityState
 * only builds the fade and returns it; the caller must run the enumerator, as SubtitlesView does
 * in a coroutine. Start hides the content at once. Enabling the object moves it to the end of its
 * parent's children, and disabling moves it to the start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ZalveTec.Utils;

namespace ZalveTec.Larry {

    public class SubtitleDisplay : MonoBehaviour {

        [Header("References")]
        [SerializeField] private TextMeshProUGUI subtitleTextbox;
        
        [Space]
        [SerializeField] private CanvasGroup contentGroup;
        [SerializeField] private RectTransform contentTransform;

        [Header("Config")]
        [SerializeField] private float showDuration;
        [SerializeField] private float hideDuration;

        private Transform cachedTransform;

        void Awake() {
            cachedTransform = gameObject.GetComponent<Transform>();
        }

        void Start() {
            //Hide on start-time
            IEnumerator operation = getHideAnimation(0f);
            // Stepping the enumerator until it ends runs the zero-length hide fully inside Start,
            // with no coroutine.
            while(operation.MoveNext()){}
        }

        void OnEnable() {
            // Under one UI parent the last sibling is drawn above the others, so an enabled
            // subtitle sits on top.
            cachedTransform.SetAsLastSibling();
        }

        void OnDisable() {
            cachedTransform.SetAsFirstSibling();
        }

        public void Copy(SubtitleTextData textData) {
            subtitleTextbox.color = textData.Color;
            subtitleTextbox.SetText(textData.Text);
        }

        public void Clear() {
            subtitleTextbox.color = Color.white;
            subtitleTextbox.SetText(string.Empty);
        }

        public IEnumerator SetVisibilityState(VisibilityStateEnum visibilityState) {
            switch (visibilityState) {
                    case VisibilityStateEnum.Show : return getShowAnimation(showDuration);
                    case VisibilityStateEnum.Hide : return getHideAnimation(hideDuration);
            }
            // Any value other than Show or Hide gets an operation that does nothing.
            return TweenOperations.emptyOperation();
        }

        private IEnumerator getShowAnimation(float duration) {
            return TweenOperations.runParallelOperations(
                TweenOperations.fadeCanvasGroup(contentGroup, 0f, 1f, duration)
            );
        }

        private IEnumerator getHideAnimation(float duration) {
            return TweenOperations.runParallelOperations(
                TweenOperations.fadeCanvasGroup(contentGroup, 1f, 0f, duration)
            );
        }
    }
}
