/*
 * Extra handler for the custom input module that turns the press of a named button into a submit
 * event sent up the target's hierarchy. It registers with the module on its own object while
 * enabled.
 */
using ZalveTec.References;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
	public class IMSubmitEventHandler :MonoBehaviour,ICBInputModuleEventHandler
	{
        [Header ( "Button Configs" )]
        [SerializeField]
        [InputAxis]
        string submitButton;

		ICBInputModule inputModule;

		void Awake()
        {
            inputModule = gameObject.GetComponent<ICBInputModule> ();
        }
        
        void OnEnable()
        {
            inputModule.AddInputEvent ( this );
        }

        void OnDisable()
        {
            inputModule.RemoveInputEvent ( this );
        }

        void OnDestroy()
        {
            inputModule.RemoveInputEvent ( this );
        }

        public bool Execute(EventSystem eventSystem, GameObject gameGameObject )
        {
            if ( UnityEngine.Input.GetButtonDown(submitButton) ) {
                BaseEventData baseEventData = new BaseEventData ( eventSystem );
                // ExecuteHierarchy stops at the first object in the target's ancestry that has a
                // submit handler.
                ExecuteEvents.ExecuteHierarchy ( gameGameObject, baseEventData, ExecuteEvents.submitHandler );
            }
            
            return false;
		}
	}
}
