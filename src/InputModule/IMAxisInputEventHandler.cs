/*
 * Extra handler for the custom input module that reads two named input axes each frame and sends
 * nonzero input as an axis event up the target's hierarchy. It finds the module on its own object
 * in Awake, registers on enable, and unregisters on disable and destroy.
 */
using ZalveTec.References;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
	public class IMAxisInputEventHandler :MonoBehaviour,ICBInputModuleEventHandler
	{
        [SerializeField]
        [InputAxis]
        string horizontalAxisInput;

        [SerializeField]
        [InputAxis]
        string verticalAxisInput;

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
            Vector2 axisInput = ( Vector2.right * UnityEngine.Input.GetAxis ( horizontalAxisInput ) ) + ( Vector2.up * UnityEngine.Input.GetAxis ( verticalAxisInput ) );
            // Zero input on both axes sends nothing; otherwise the result reports whether a
            // receiver marked the event used.
            if ( axisInput.sqrMagnitude > 0 ) {
                BaseEventData eventData = new AxisInputEventData ( eventSystem, axisInput );
                ExecuteEvents.ExecuteHierarchy ( gameObject, eventData, CBEventHandler.axisInputHandler );
                return eventData.used;
            }

            return false;
        }
	}
}
