/*
 * Drives one inventory slot's visuals: background and icon sprites, a notification object, and a
 * scale animation between 1 and 1.2 run as a coroutine. Pointer enter and exit set or clear the
 * EventSystem selection. The resulting select and deselect events are forwarded up the hierarchy
 * from the parent through handlers in LarryInputModule. Select and Deselect share one coroutine
 * slot, so only one scale animation runs at a time.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZalveTec.Utils;
using ZalveTec.Extensions;
using System.Collections.Generic;

namespace ZalveTec.Larry
{
    [RequireComponent(typeof(Transform))]
    public class InventoryItemButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [Header("References")]
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private GameObject notificationObject;

        [Header("Config")]
        [SerializeField]
        private float selectEasingDuration;
        [SerializeField]
        private float deselectEasingDuration;
        [SerializeField]
        private Easing.Type selectEasingType;
        [SerializeField]
        private Easing.Type deselectEasingType;

        /// <summary>
        /// Set in Awake; the scale coroutine and the event forwarding both depend on it.
        /// </summary>
        private Transform cachedTransform;

        private Coroutine currentScaleOperation = null;

        private void Awake()
        {
            cachedTransform = gameObject.GetComponent<Transform>();
        }

        public void SetBackgroundSprite(Sprite backgroundSprite)
        {
            // Assigns only when the sprite changes, leaving the image untouched on repeated calls
            // with the same sprite.
            if(backgroundImage.overrideSprite != backgroundSprite)
            {
                backgroundImage.overrideSprite = backgroundSprite;
            }
        }

        public void SetItemSprite(Sprite itemSprite)
        {
            if (iconImage.overrideSprite != itemSprite)
            {
                iconImage.overrideSprite = itemSprite;
            }
        }

        public void Select()
        {
            // Stopping the running animation first keeps a select and a deselect from fighting
            // over localScale.
            if(currentScaleOperation != null)
            {
                StopCoroutine(currentScaleOperation);
                currentScaleOperation = null;
            }
            currentScaleOperation = StartCoroutine(scaleOperation(cachedTransform, Vector3.one, Vector3.one * 1.2f, selectEasingDuration, selectEasingType));
        }

        public void Deselect()
        {
            if (currentScaleOperation != null)
            {
                StopCoroutine(currentScaleOperation);
                currentScaleOperation = null;
            }
            currentScaleOperation = StartCoroutine(scaleOperation(cachedTransform, Vector3.one * 1.2f, Vector3.one, deselectEasingDuration, deselectEasingType));
        }

        public void SetNotificationState(bool state)
        {
            notificationObject.SetActive(state);
        }

        private static IEnumerator scaleOperation(Transform transform, Vector3 currentScale, Vector3 targetScale, float easingDuration, Easing.Type easingType)
        {
            if(easingDuration > 0f)
            {
                Easing.Function easingFunc = Easing.GetFunction(easingType);

                // Starts partway when the button already sits between the two scales. An
                // InverseLerp result of 0.5 with a 0.2 s duration starts t at 0.1, leaving 0.1 s
                // of easing.
                float t = transform.localScale.InverseLerp(currentScale, targetScale) * easingDuration;
                while (t < easingDuration)
                {
                    t = t + Time.deltaTime;

                    transform.localScale = Vector3.Lerp(currentScale, targetScale, easingFunc.Invoke(0, 1, t / easingDuration));
                    yield return null;
                }
            }
            // Runs after the loop as well, since the last step's t can overshoot the duration.
            // With a zero or negative duration the scale snaps here at once.
            transform.localScale = targetScale;
        }
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

        public void OnSelect(BaseEventData eventData)
        {
            // ExecuteHierarchy starts at the parent, so the button's own object is skipped and the
            // first ancestor that handles the event receives it.
            ExecuteEvents.ExecuteHierarchy(cachedTransform.parent.gameObject, eventData, LarryInputModule.inventorySelectHandler);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            ExecuteEvents.ExecuteHierarchy(cachedTransform.parent.gameObject, eventData, LarryInputModule.inventoryDeselectHandler);
        }
    }
}
