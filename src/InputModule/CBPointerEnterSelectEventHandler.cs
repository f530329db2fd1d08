/*
 * Keeps this selectable selected in the EventSystem for as long as the pointer is over it. The
 * pointer callbacks set a flag, and LateUpdate reselects the object each frame while the flag
 * holds and the selectable is interactable.
 */
using ZalveTec.References;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveTec.InputModule
{
    [RequireComponent(typeof(Selectable))]
    public class CBPointerEnterSelectEventHandler :
        UIBehaviour,
        IPointerEnterHandler,
        IPointerExitHandler
    {
        [Header ( "RunTime Data" )]
        [SerializeField]
        [ReadOnly]
        bool pointerState;

        Selectable cachedSelectable;
        
        protected override void Awake()
        {
            cachedSelectable = gameObject.GetComponent<Selectable> ();
        }

        void LateUpdate()
        {
            // Reselecting every frame overrides any other selection made during the frame while
            // the pointer hovers here.
            if ( pointerState && cachedSelectable.IsInteractable () ) {
                EventSystem.current.SetSelectedGameObject ( gameObject );
            }
        }

		public void OnPointerEnter(PointerEventData eventData )
		{
            pointerState = true;
        }

		public void OnPointerExit(PointerEventData eventData )
		{
            pointerState = false;
        }
    }
}
