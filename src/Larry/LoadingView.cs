/*
 * Drives a full-screen overlay that fades in when a scene or screen change starts and fades out
 * when it finishes. The ScreenSystem is held in a static field and resolved in Awake. Its four
 * events all route to one coroutine slot, so starting a fade stops the previous one. Start snaps
 * the overlay to transparent by draining a zero-length fade synchronously.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;

using ZalveTec.Systems;

using ZalveTec.Databases;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
	public class LoadingView : MonoBehaviour, 
		CBComponent<ScreenSystem>
	{
		[Header("References")]
		[SerializeField] private CanvasGroup canvasGroup;

		[Header("Config")]
		[SerializeField] private float showDuration;
		[SerializeField] private float hideDuration;

		// Private
		private Coroutine activeCoroutine;

		// ---------------------------- STATIC ----------------------------
		private static ScreenSystem screenSystem;

		public void RegisterSystem(ScreenSystem System) { screenSystem = System; }
		// ---------------------------- STATIC ----------------------------

		void Awake()
		{
			if (screenSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
			}

			// The object is kept across scene loads, so the overlay that fades in as a scene
			// change starts is still there to fade out once the new scene has loaded.
			DontDestroyOnLoad(gameObject);
		}

		void Start()
		{
			// The fade is drained without yielding, so the overlay is already transparent in its
			// first frame.
			IEnumerator operations = hideOperation(0f);

			while (operations.MoveNext()) {}
		}

		void OnEnable()
		{
			// Screen System
			screenSystem.SceneChangeStartedEvent += onSceneChangeStarted;
			screenSystem.SceneChangeFinishedEvent += onSceneChangeFinished;

			screenSystem.ScreenChangeStartedEvent += onScreenChangeStarted;
			screenSystem.ScreenChangeFinishedEvent += onScreenChangeFinished;
		}

		void OnDisable()
		{
			// Screen System
			screenSystem.SceneChangeStartedEvent -= onSceneChangeStarted;
			screenSystem.SceneChangeFinishedEvent -= onSceneChangeFinished;

			screenSystem.ScreenChangeStartedEvent -= onScreenChangeStarted;
			screenSystem.ScreenChangeFinishedEvent -= onScreenChangeFinished;
		}

		void OnDestroy()
		{
			// Screen System
			screenSystem.SceneChangeStartedEvent -= onSceneChangeStarted;
			screenSystem.SceneChangeFinishedEvent -= onSceneChangeFinished;

			screenSystem.ScreenChangeStartedEvent -= onScreenChangeStarted;
			screenSystem.ScreenChangeFinishedEvent -= onScreenChangeFinished;
		}

		private IEnumerator showOperation(float duration)
		{
			// Both fades are given fixed ends of 0 and 1 rather than the current alpha of the
			// CanvasGroup.
			return TweenOperations.fadeCanvasGroup(canvasGroup, 0f, 1f, duration);
		}

		private IEnumerator hideOperation(float duration)
		{
			return TweenOperations.fadeCanvasGroup(canvasGroup, 1f, 0f, duration);
		}

		private void onSceneChangeStarted()
		{
			// Only one fade runs at a time: the current one is stopped before the opposite one
			// starts.
			if (activeCoroutine != null)
			{
				StopCoroutine(activeCoroutine);
				activeCoroutine = null;
			}

			activeCoroutine = StartCoroutine(showOperation(showDuration));
		}

		private void onSceneChangeFinished()
		{
			if (activeCoroutine != null)
			{
				StopCoroutine(activeCoroutine);
				activeCoroutine = null;
			}

			activeCoroutine = StartCoroutine(hideOperation(hideDuration));
		}

		/// <summary>
		/// Screen changes get the same fade as scene changes, and the target screen reference is
		/// not used.
		/// </summary>
		private void onScreenChangeStarted(CBDatabaseRef targetScreenRef)
		{
			if (activeCoroutine != null)
			{
				StopCoroutine(activeCoroutine);
				activeCoroutine = null;
			}

			activeCoroutine = StartCoroutine(showOperation(showDuration));
		}

		private void onScreenChangeFinished(CBDatabaseRef targetScreenRef)
		{
			if (activeCoroutine != null)
			{
				StopCoroutine(activeCoroutine);
				activeCoroutine = null;
			}

			activeCoroutine = StartCoroutine(hideOperation(hideDuration));
		}
	}
}
