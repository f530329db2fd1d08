/*
 * Base for menu views tied to a controller component. Show and Hide return a fade of the shared
 * CanvasGroup, from alpha 0 to 1 or 1 to 0 over the given duration, for the caller to run.
 */
using UnityEngine;
using System.Collections;
using ZalveTec.Utils;

namespace ZalveTec.Larry { 
	public abstract class AMenuView<T> : MonoBehaviour where T : MonoBehaviour {
		[Header("References")]
		[SerializeField]
		protected T controller;
		[SerializeField]
		protected CanvasGroup group;

		public virtual IEnumerator Show(float duration) {
			return TweenOperations.fadeCanvasGroup(group, 0, 1, duration);
		}

		public virtual IEnumerator Hide(float duration) {
			return TweenOperations.fadeCanvasGroup(group, 1, 0, duration);
		}

		public virtual void EnableInteraction() {
			// Does nothing when no group is assigned.
			if (group != null) {
				group.blocksRaycasts = group.interactable = true;
			}
		}

		public virtual void DisableInteraction() {
			if (group != null) {
				group.blocksRaycasts = group.interactable = false;
			}
		}
	}
}
