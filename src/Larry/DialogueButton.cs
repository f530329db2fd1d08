/*
 * Wraps one dialogue option's Button and TextMeshPro label. SetText applies the colour, then the
 * text. Button exposes the reference so callers can attach click listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ZalveTec.Larry
{
    public class DialogueButton : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] Button button;
        [SerializeField] TextMeshProUGUI textbox;

        public Button Button { get { return button; } }

        public void SetText(string text, Color color)
        {
            textbox.color = color;
            textbox.SetText(text);
        }
    }
}
