/*
 * Drives a UI cursor made of a main icon, a context icon and an item panel, and animates each
 * change with scale tweens. Setting the cursor or context sprite shrinks the icon, swaps the
 * sprite and grows it back. Switching modes shrinks one content panel, swaps which panel is active
 * and grows the other. Each kind of animation keeps its own coroutine handle, and a new request
 * stops the running coroutine first, so only the latest request of each kind plays. Item and item
 * background sprites change instantly.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using ZalveTec.Utils;

namespace ZalveTec.Larry {
    public class Cursor : MonoBehaviour {
        [Header("References")]
        [SerializeField]
        private RectTransform cursorTransform;
        [Space]
        [SerializeField]
        private RectTransform cursorIconTransform;
        [SerializeField]
        private Image cursorIconImage;
        [Space]
        [SerializeField]
        private RectTransform contextContentTransform;
        [SerializeField]
        private RectTransform contextIconTransform;
        [SerializeField]
        private Image contextIconImage;
        [Space]
        [SerializeField]
        private RectTransform itemContentTransform;
        [SerializeField]
        private RectTransform itemTransform;
        [SerializeField]
        private Image itemIconImage;
        [SerializeField]
        private Image itemBackgroundImage;

        [Header("Config")]
        [SerializeField]
        private float fadeoutDuration;
        [SerializeField]
        private float fadeinDuration;
        [SerializeField]
        private Easing.Type fadeoutEasingType;
        [SerializeField]
        private Easing.Type fadeinEasingType;

        /// <summary>
        /// Handles of running tweens; each is stopped before a new tween of the same kind starts.
        /// </summary>
        private Coroutine cursorCoroutine;
        private Coroutine contextCoroutine;
        private Coroutine switchCoroutine;
        private Coroutine itemHotspotHighlightCoroutine;

        /// <summary>
        /// Last requested sprites; asking again for the same sprite starts no animation.
        /// </summary>
        private Sprite cursorSprite;
        private Sprite contextSprite;

        public RectTransform CursorTransform => cursorTransform;

        public void SetCursorSprite(Sprite cursorSprite) {
            if(this.cursorSprite != cursorSprite) {
                if(cursorCoroutine != null) {
                    StopCoroutine(cursorCoroutine);
                    cursorCoroutine = null;
                }

                this.cursorSprite = cursorSprite;
                cursorCoroutine = StartCoroutine(switchImage(cursorIconTransform, cursorIconImage, this.cursorSprite));
            }
        }

        public void SetContextSprite(Sprite contextSprite) {
            if(this.contextSprite != contextSprite) {
                if(contextCoroutine != null) {
                    StopCoroutine(contextCoroutine);
                    contextCoroutine = null;
                }

                this.contextSprite = contextSprite;
                contextCoroutine = StartCoroutine(switchImage(contextIconTransform, contextIconImage, this.contextSprite));
            }
        }

        public void SetItemSprite(Sprite itemIcon) {
            itemIconImage.overrideSprite = itemIcon;
        }

        public void SetItemBackgroundSprite(Sprite itemBackgroundIcon) {
            itemBackgroundImage.overrideSprite = itemBackgroundIcon;
        }

        /// <summary>
        /// Stops only the mode switch, so a running item highlight tween may keep going while the
        /// item panel fades out.
        /// </summary>
        public void SwitchToContext() {
            if(switchCoroutine != null) {
                StopCoroutine(switchCoroutine);
                switchCoroutine = null;
            }
            switchCoroutine = StartCoroutine(switchMode(itemContentTransform, contextContentTransform));
        }

        /// <summary>
        /// Selected grows the item from scale 1 to 1.2 with the fade-in settings; otherwise it
        /// shrinks from 1.2 to 1 with the fade-out settings. Each tween begins at its fixed start
        /// scale, so an interrupted highlight jumps to that scale.
        /// </summary>
        public void SwitchToItem(bool hotspotSelected) {
            if(switchCoroutine != null) {
                StopCoroutine(switchCoroutine);
                switchCoroutine = null;
            }

            if(itemHotspotHighlightCoroutine != null) {
                StopCoroutine(itemHotspotHighlightCoroutine);
                itemHotspotHighlightCoroutine = null;
            }

            switchCoroutine = StartCoroutine(switchMode(contextContentTransform, itemContentTransform));

            if(hotspotSelected) {
                itemHotspotHighlightCoroutine = StartCoroutine(TweenOperations.scale(itemTransform, Vector3.one * 1f, Vector3.one * 1.2f, fadeinDuration, fadeinEasingType));
            } else {
                itemHotspotHighlightCoroutine = StartCoroutine(TweenOperations.scale(itemTransform, Vector3.one * 1.2f, Vector3.one * 1f, fadeoutDuration, fadeoutEasingType));
            }
        }

        /// <summary>
        /// Shrinks only when the shown sprite differs, and grows back only when the new sprite is
        /// not null, so clearing a sprite leaves the icon at zero scale.
        /// </summary>
        private IEnumerator switchImage(RectTransform transform, Image iconImage, Sprite iconSprite) {
            if(iconImage.overrideSprite != iconSprite) {
                yield return TweenOperations.scale(transform, Vector3.one, Vector3.zero, fadeoutDuration, fadeoutEasingType);
            }

            iconImage.overrideSprite = iconSprite;

            if(iconImage.overrideSprite != null) {
                yield return TweenOperations.scale(transform, Vector3.zero, Vector3.one, fadeinDuration, fadeinEasingType);
            }
        }

        /// <summary>
        /// The active objects are swapped only after the shrink has finished, and the target then
        /// grows from zero.
        /// </summary>
        private IEnumerator switchMode(RectTransform currentTransform, RectTransform targetTransform) {
            yield return TweenOperations.scale(currentTransform, Vector3.one, Vector3.zero, fadeoutDuration, fadeoutEasingType);

            currentTransform.gameObject.SetActive(false);
            targetTransform.gameObject.SetActive(true);

            yield return TweenOperations.scale(targetTransform, Vector3.zero, Vector3.one, fadeinDuration, fadeinEasingType);
        }
    }
}
