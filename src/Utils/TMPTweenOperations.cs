/*
 * Builds coroutines that tween a TextMeshPro label's maxVisibleCharacters between zero and its
 * character count over a duration, revealing or hiding the text character by character. Both
 * public methods measure the text and share one stepping routine, and the caller must run the
 * returned enumerator.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace ZalveTec.Utils
{
    public static class TMPTweenOperations
    {
        public static IEnumerator revealText(TextMeshProUGUI textbox, float duration)
        {
            TMP_TextInfo textInfo = textbox.GetTextInfo(textbox.text);
            IEnumerator coroutine = lerpTextboxCharacters(textbox, 0, textInfo.characterCount, duration);
            return coroutine;
        }

        public static IEnumerator concealText(TextMeshProUGUI textbox, float duration)
        {
            TMP_TextInfo textInfo = textbox.GetTextInfo(textbox.text);
            IEnumerator coroutine = lerpTextboxCharacters(textbox, textInfo.characterCount, 0, duration);
            return coroutine;
        }

        private static IEnumerator lerpTextboxCharacters(TextMeshProUGUI textbox, int startCharacterCount, int targetCharacterCount, float duration)
        {
            textbox.maxVisibleCharacters = startCharacterCount;

            // A zero or negative duration skips straight to the target.
            if (duration > 0) {
                // maxVisibleCharacters was just set to the start value, so this always yields zero
                // progress.
                float progress = Mathf.InverseLerp(startCharacterCount, targetCharacterCount, textbox.maxVisibleCharacters) * duration;

                while (progress < duration) {
                    progress += Time.deltaTime;
                    // The cast truncates, so revealing 10 characters over 1 s shows 5 at 0.5 s.
                    textbox.maxVisibleCharacters = (int)Mathf.Lerp(startCharacterCount, targetCharacterCount, progress / duration);
                    yield return null;
                }
            }

            textbox.maxVisibleCharacters = targetCharacterCount;
        }
    }
}
