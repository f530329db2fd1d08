/*
 * Writes the application version, prefixed with "v", into the attached TextMeshPro label once,
 * when the component awakes.
 */
using TMPro;
using UnityEngine;

namespace ZalveTec.TMPro
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class VersionTextbox : MonoBehaviour
    {
        private TextMeshProUGUI cachedTextbox;

        void Awake() {
            cachedTextbox = gameObject.GetComponent<TextMeshProUGUI>();
            cachedTextbox.SetText($"v{Application.version}");
        }
    }
}
