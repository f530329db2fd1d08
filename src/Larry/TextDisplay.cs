/*
 * Shows a hover text string in a text box and fades its canvas group in or out.
 * GetVisibilityOperation only returns the fade enumerator, which the caller must run;
 * SubtitlesView runs it in a coroutine. Start hides the content at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ZalveTec.Utils;

namespace ZalveTec.Larry {

    public class TextDisplay : MonoBehaviour {

        [Header("References")]
        [SerializeField] private TextMeshProUGUI textbox;
        
        [Space]
        [SerializeField] private CanvasGroup contentGroup;
        [SerializeField] private RectTransform contentTransform;

        [Header("Config")]
        [SerializeField] private float showDuration;
        [SerializeField] private float hideDuration;

        void Start() {
            //Hide on start-time
            IEnumerator operation = getHideOperation(0f);
            // Drains the zero-length hide within Start instead of waiting on a coroutine.
            while(operation.MoveNext()){}
        }

        public void Copy(HoverTextData textData) {
            // The color is applied as given; SubtitlesView sets it from its hover color setting
            // before this call.
            textbox.color = textData.Color;
            textbox.SetText(textData.Text);
        }

        public void Clear() {
            textbox.color = Color.white;
            textbox.SetText(string.Empty);
        }

        public IEnumerator GetVisibilityOperation(VisibilityStateEnum state) {
            switch (state) {
                    case VisibilityStateEnum.Show : return getShowOperation(showDuration);
                    case VisibilityStateEnum.Hide : return getHideOperation(hideDuration);
            }
            // Values other than Show and Hide get an operation that does nothing.
            return TweenOperations.emptyOperation();
        }

        private IEnumerator getShowOperation(float duration) {
            return TweenOperations.fadeCanvasGroup(contentGroup, 0f, 1f, duration);
        }

        private IEnumerator getHideOperation(float duration) {
            return TweenOperations.fadeCanvasGroup(contentGroup, 1f, 0f, duration);
        }
    }
}
