/*
 * Applies titlecard event data to a TextMeshPro text box by copying the colour and text out of the
 * payload, and resets it to white, empty text on Clear. Show and hide operations are built as
 * tween enumerators from the TextMeshPro reveal and conceal helpers.
 */
using System.Collections;
using ZalveTec.Localisation;
using ZalveTec.StyleDef;
using ZalveTec.Utils;
using TMPro;
using UnityEngine;

namespace ZalveTec.Larry {
    public class TitlecardDisplay : MonoBehaviour {
        #region referenes
        [Header("References")]
        [SerializeField] TextMeshProUGUI textbox;
        #endregion

        #region config
        [Header("Config")]
        [SerializeField] float showDuration;
        [SerializeField] float hideDuration;
        #endregion

        //================================================================================
        // Public Methods
        //================================================================================

        public void Copy(TitlecardTextData textData) {
            // Values are copied into the text box, so later reuse of the shared payload by the
            // sender does not change what is displayed.
            textbox.color = textData.Color;
            textbox.SetText(textData.Text);
        }

        public void Clear() {
            // White with empty text is the reset state.
            textbox.color = Color.white;
            textbox.SetText(string.Empty);
        }

        //================================================================================
        // Operations
        //================================================================================

        public IEnumerator GetVisibilityOperation(VisibilityStateEnum state) {
            return TweenOperations.emptyOperation();
        }

        //________ SHOW ________

        IEnumerator getShowOperation(float duration) {
            // Reveals the text box's text over the given duration; it is wrapped in a parallel
            // runner even though there is only one operation.
            IEnumerator revealNameOp = TMPTweenOperations.revealText(textbox, duration);

            return TweenOperations.runParallelOperations(revealNameOp);
        }

        //________ HIDE ________

        IEnumerator getHideOperation(float duration) {
            // Counterpart of the show operation, concealing the text over the given duration.
            IEnumerator concealNameOp = TMPTweenOperations.concealText(textbox, duration);

            return TweenOperations.runParallelOperations(concealNameOp);
        }
    }
}
