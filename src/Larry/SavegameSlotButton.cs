/*
 * Drives one save slot's UI. Its main button reports selection to callers, selecting fades in a
 * group of save, load and delete buttons, and deselecting fades it out. Only one fade runs at a
 * time, tracked in activeCoroutine. Slot details are shown with SetMetaData and hidden with
 * ClearMetaData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.Settings;
using ZalveTec.Utils;
using ZalveTec.Localisation;
using System;

namespace ZalveTec.Larry
{
    public class SavegameSlotButton : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private Button button;

        [Space]

        [SerializeField]
        private CanvasGroup buttonGroup;

        [SerializeField]
        private Button saveButton;

        [SerializeField]
        private Button loadButton;

        [SerializeField]
        private Button deleteButton;

        [Space]

        [SerializeField]
        private Image thumbnailImage;

        [SerializeField]
        private GameObject metaDataContainer;

        [SerializeField]
        private TextMeshProUGUI locationTextbox;

        [SerializeField]
        private TextMeshProUGUI timeTextbox;

        [SerializeField]
        private TextMeshProUGUI scoreTextbox;

        [Header("Config")]
        [SerializeField]
        private float selectDuration;

        [SerializeField]
        private Easing.Type selectEasingType;

        [SerializeField]
        private float deselectDuration;

        [SerializeField]
        private Easing.Type deselectEasingType;

        /// <summary>
        /// The running fade, which is stopped before a new one starts so that two fades never drive
        /// the group's alpha at once.
        /// </summary>
        private Coroutine activeCoroutine = null;

        public Button.ButtonClickedEvent OnSelectEvent { get { return button.onClick; } }

        public Button SaveButton { get { return saveButton; } }

        public Button LoadButton { get { return loadButton; } }

        public Button DeleteButton { get { return deleteButton; } }

        private void Start()
        {
            // Steps the deselect enumerator to its end within this call instead of starting a
            // coroutine, so the action buttons start hidden and blocked without a visible fade.
            System.Collections.IEnumerator deselect = deselectOperation(0.0f);
            while (deselect.MoveNext())
            {
            }
        }

        public void Select ()
        {
            if (activeCoroutine != null)
            {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }

            activeCoroutine = StartCoroutine(selectOperation(selectDuration));
        }

        public void Deselect()
        {
            if (activeCoroutine != null)
            {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }

            activeCoroutine = StartCoroutine(deselectOperation(deselectDuration));
        }

        /// <summary>
        /// This method has no yield, so it runs as an ordinary method. The interactable and raycast
        /// flags change as soon as it is called, and only the returned fade runs over time. The
        /// fade always starts from the fixed alpha passed in, whatever the current alpha is.
        /// </summary>
        private System.Collections.IEnumerator selectOperation(float duration)
        {
            buttonGroup.interactable = buttonGroup.blocksRaycasts = true;
            return TweenOperations.fadeCanvasGroup(buttonGroup, 0.0f, 1.0f, duration);
        }

        private System.Collections.IEnumerator deselectOperation(float duration)
        {
            buttonGroup.interactable = buttonGroup.blocksRaycasts = false;
            return TweenOperations.fadeCanvasGroup(buttonGroup, 1.0f, 0.0f, duration);
        }

        /// <summary>
        /// The score is shown as a plain integer, so 1250 displays as "1250".
        /// </summary>
        public void SetMetaData(Sprite thumbnailSprite, string locationText, string timeText, int score)
        {
            thumbnailImage.overrideSprite = thumbnailSprite;

            locationTextbox.SetText(locationText);

            timeTextbox.SetText(timeText);

            scoreTextbox.SetText(string.Format("{0}", score));

            metaDataContainer.SetActive(true);
        }

        public void ClearMetaData()
        {
            // A null override makes the Image fall back to its own sprite.
            thumbnailImage.overrideSprite = null;

            locationTextbox.SetText(string.Empty);

            timeTextbox.SetText(string.Empty);

            scoreTextbox.SetText(string.Empty);

            metaDataContainer.SetActive(false);
        }
    }
}
