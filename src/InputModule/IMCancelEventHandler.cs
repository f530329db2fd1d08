/*
 * Extra handler for the custom input module that turns the press of a named button into a cancel
 * event sent up the target's hierarchy. It finds the module on its own object, registers while
 * enabled, and reports whether a cancel handler used the event.
 */
using ZalveTec.References;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
    public class IMCancelEventHandler :MonoBehaviour,ICBInputModuleEventHandler
    {
        [Header ( "Button Configs" )]
        [SerializeField]
        [InputAxis]
        string cancelButton;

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

        public bool Execute(EventSystem eventSystem, GameObject gameObject )
        {
            // GetButtonDown is true only in the frame the button goes down, so holding the button
            // sends one event.
            if ( UnityEngine.Input.GetButtonDown( cancelButton ) ) {
                BaseEventData baseEventData = new BaseEventData ( eventSystem );
                ExecuteEvents.ExecuteHierarchy ( gameObject, baseEventData, ExecuteEvents.cancelHandler );

                return baseEventData.used;
            }
            
            return false;
        }
    }
}
