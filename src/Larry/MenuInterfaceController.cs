/*
 * Owns one dialogue view, opening it when a dialogue starts and closing it when the dialogue ends.
 * While a cutscene runs, the interface is disabled. Awake resolves the systems and instantiates
 * the view into a dictionary keyed by interface. The two cutscene events share one handler, which
 * reads the actual cutscene state, and Start calls that handler once to apply the initial state.
 */
using System.Collections;

using UnityEngine;

using ZalveTec.Systems;
using ZalveTec.GlobalState;

using ZalveTec.Actions;

namespace ZalveTec.Larry
{
	public class MenuInterfaceController : AInterfaceController,
		CBComponent<DialogueSystem>,
		CBComponent<InputSystem>
	{
		private enum InterfaceModeEnum
		{
			Inactive = 0,
			Standalone = 1,
			Interface = 2
		}

		[Header("Prefabs")]
		[SerializeField] private DialogueView dialogueViewPrefab;

		// ---------------------------- STATIC ----------------------------
		private static DialogueSystem dialogueSystem;
		private static InputSystem inputSystem;

		public void RegisterSystem(DialogueSystem System) { dialogueSystem = System; }
		public void RegisterSystem(InputSystem System) { inputSystem = System; }
		// ---------------------------- STATIC ----------------------------

		void Awake()
		{
			if (globalStateSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
			}

			if (actionSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ActionSystem>());
			}

			if (dialogueSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<DialogueSystem>());
			}

			Transform dialogueViewParent = gameObject.GetComponent<Transform>();

			// Views are keyed by the int value of InterfaceEnum. The dialogue view is instantiated
			// as a child of this object, so it is destroyed along with it.
			interfaceViewDict = new System.Collections.Generic.Dictionary<int, AInterfaceView>()
			{
				{ (int)InterfaceEnum.Dialogue, Object.Instantiate(dialogueViewPrefab, dialogueViewParent) }
			};
		}

		void OnEnable()
		{
			// Start and end both go to one handler that asks the action system directly, so the
			// handler does not depend on which event fired or in what order.
			actionSystem.CutsceneStartedEvent += onCutsceneStateChangedState;
			actionSystem.CutsceneEndedEvent += onCutsceneStateChangedState;

			// Dialogue System
			dialogueSystem.StartDialogueEvent += onStartDialogueEvent;
			dialogueSystem.EndDialogueEvent += onEndDialogueEvent;
		}

		void OnDisable()
		{
			actionSystem.CutsceneStartedEvent -= onCutsceneStateChangedState;
			actionSystem.CutsceneEndedEvent -= onCutsceneStateChangedState;

			// Dialogue System
			dialogueSystem.StartDialogueEvent -= onStartDialogueEvent;
			dialogueSystem.EndDialogueEvent -= onEndDialogueEvent;
		}

		void OnDestroy()
		{
			actionSystem.CutsceneStartedEvent -= onCutsceneStateChangedState;
			actionSystem.CutsceneEndedEvent -= onCutsceneStateChangedState;

			// Dialogue System
			dialogueSystem.StartDialogueEvent -= onStartDialogueEvent;
			dialogueSystem.EndDialogueEvent -= onEndDialogueEvent;
		}

		void Start()
		{
			// Applies the disabled state once in case a cutscene was already running before the
			// subscriptions were made.
			onCutsceneStateChangedState();
		}

		private IEnumerator openInterface(InterfaceEnum targetInterface)
		{
			// Yields whatever showInterface returns, so the opening runs inside the coroutine
			// given to executeCoroutine.
			yield return showInterface(targetInterface);
		}

		private IEnumerator closeInterface(InterfaceEnum targetInterface)
		{
			yield return hideInterface(targetInterface);
		}
		
		private void onCutsceneStateChangedState()
		{
			bool isCutsceneRunning = actionSystem.IsCutsceneRunning();

			updateDisabledState(isCutsceneRunning);
		}

		private void onStartDialogueEvent(DialogueContext context)
		{
			// The dialogue context is not needed to open the view.
			executeCoroutine(openInterface(InterfaceEnum.Dialogue));
		}

		private void onEndDialogueEvent()
		{
			executeCoroutine(closeInterface(InterfaceEnum.Dialogue));
		}
	}
}
