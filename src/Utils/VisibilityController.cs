/*
 * Tracks whether something is shown, hidden or fading between the two, and drives it by running a
 * show or hide action link. A request maps to a fading state and a final state. If the final state
 * differs from the current one, the current action is stopped, the target action is started or
 * skipped, and a coroutine holds the fading state until that action ends, then sets the final
 * state. Start can apply a configured initial state with the action skipped.
 */
using ZalveTec.Actions;
using ZalveTec.References;
using System.Collections;
using UnityEngine;

namespace ZalveTec.Utils
{
    public class VisibilityController :MonoBehaviour
    {
        [Header ( "References" )]
        [SerializeField]
        CBRequiredActionLink showAction;

        [SerializeField]
        CBRequiredActionLink hideAction;

        [SerializeField]
        [ConditionalReadOnly("useInitialState", false)]
        VisibilityStateEnum initialState;

        [Header("Config")]

        [SerializeField]
        bool useInitialState = true;

        [Header ( "RunTime Data" )]
        [SerializeField]
        [ReadOnly]
        VisibilityControllerStateEnum state;
        public VisibilityControllerStateEnum CurrentState { get { return state; } }

        Coroutine activeCoroutine;

        void Start()
        {
            VisibilityControllerStateEnum startState;
            VisibilityControllerStateEnum targetState;
            // The initial request is compared against the serialized state; if that already equals
            // the requested final state, no action runs at start.
            if ( useInitialState && getStates ( initialState, CurrentState, out startState, out targetState ) ) {
                switchStates ( startState, targetState, true );
            }
        }

        [ExposeMethod]
        public VisibilityControllerStateEnum Toggle ( bool skipAction = false )
        {

            // Only the two settled states toggle. While fading in or out, the current state is
            // returned unchanged and nothing starts.
            VisibilityControllerStateEnum targetState = CurrentState;
            switch ( state ) {
            case VisibilityControllerStateEnum.Shown:
                targetState = SetVisibilityState ( VisibilityStateEnum.Hide, skipAction );
                break;
            case VisibilityControllerStateEnum.Hidden:
                targetState = SetVisibilityState ( VisibilityStateEnum.Show, skipAction );
                break;
            }
            return targetState;
        }

        public VisibilityControllerStateEnum SetVisibilityState ( VisibilityStateEnum visibilityState, bool skipAction = false )
        {
            VisibilityControllerStateEnum startState;
            VisibilityControllerStateEnum targetState;
            // A request for a state already reached does nothing. A request made while fading,
            // even toward the same state, restarts the switch, because a fading state never equals
            // a final one.
            if ( getStates ( visibilityState, CurrentState, out startState, out targetState ) ) {
                switchStates ( startState, targetState, skipAction );
            }

            return targetState;
        }

        void switchStates ( VisibilityControllerStateEnum startState, VisibilityControllerStateEnum targetState, bool skipAction = false )
        {
            const bool SKIP = true;
            
            // Stopping the old wait coroutine first keeps it from later writing its final state
            // over the new one.
            if ( activeCoroutine != null ) {
                StopCoroutine ( activeCoroutine );
                activeCoroutine = null;
            }

            // The action for the current state (show for Shown or FadingIn, hide for Hidden or
            // FadingOut) is stopped if it is still running, before the other action starts.
            var actionLink = getActionLink ( CurrentState );
            if ( actionLink.IsActive() ) {
                actionLink.StopAction();
            }

            var targetActionLink = getActionLink ( targetState );
            if ( targetActionLink != null ) {
                if ( !skipAction ) {
                    targetActionLink.StartAction ();
                }
                else if (skipAction == SKIP) {
                    targetActionLink.SkipAction ();
                }
            }
            
            // The wait coroutine sets the fading state right away and the final state after the
            // action ends.
            activeCoroutine = StartCoroutine ( waitForAction ( targetActionLink, startState, targetState ) );
        }

        CBRequiredActionLink getActionLink ( VisibilityControllerStateEnum state )
        {
            switch ( state ) {
            case VisibilityControllerStateEnum.Shown:
            case VisibilityControllerStateEnum.FadingIn:
                return showAction;
            case VisibilityControllerStateEnum.Hidden:
            case VisibilityControllerStateEnum.FadingOut:
                return hideAction;
            }
            return null;
        }

        IEnumerator waitForAction ( CBRequiredActionLink action, VisibilityControllerStateEnum startState, VisibilityControllerStateEnum targetState )
        {
            state = startState;
            // Activity is checked once per frame, so an action that already finished inside
            // StartAction or SkipAction lets the final state be set during this same call.
            while ( action.IsActive () ) {
                yield return null;
            }

            state = targetState;
        }

        static bool getStates ( VisibilityStateEnum visibilityState, VisibilityControllerStateEnum currentState, out VisibilityControllerStateEnum startState,
                                out VisibilityControllerStateEnum targetState )
        {
            startState = currentState;
            targetState = currentState;

            switch ( visibilityState ) {
            case VisibilityStateEnum.Show:
                startState = VisibilityControllerStateEnum.FadingIn;
                targetState = VisibilityControllerStateEnum.Shown;
                break;
            case VisibilityStateEnum.Hide:
                startState = VisibilityControllerStateEnum.FadingOut;
                targetState = VisibilityControllerStateEnum.Hidden;
                break;
            }

            // For Hide while Shown, the outputs are FadingOut and Hidden with true; for Hide while
            // already Hidden, the result is false.
            return ( targetState != currentState );
        }

    }
}
