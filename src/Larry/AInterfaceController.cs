/*
 * Base for controllers that show and hide a set of interface views, keyed by the integer value of
 * InterfaceEnum. Subclasses fill interfaceViewDict. showInterface and hideInterface step a view's
 * visibility enumerator one frame at a time and move input focus around it. executeCoroutine keeps
 * at most one such sequence running per controller. The global state and action systems are
 * static, so a registration made through any instance is seen by every subclass instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Larry
{
    using Actions;
    using GlobalState;
    using Systems;
    using Utils;

    public abstract class AInterfaceController : MonoBehaviour, CBComponent<GlobalStateSystem>, CBComponent<ActionSystem>
    {
        #region References

        /// <summary>
        /// The subclass must assign this before updateDisabledState, showInterface or hideInterface
        /// run; keys are (int)InterfaceEnum values.
        /// </summary>
        protected Dictionary<int, AInterfaceView> interfaceViewDict;

        #endregion

        #region Protected Attributes

        protected static GlobalStateSystem globalStateSystem;
        protected static ActionSystem actionSystem;
        #endregion


        #region Monobehaviour Methods
        public void RegisterSystem(GlobalStateSystem System)
        {
            globalStateSystem = System;
        }
        public void RegisterSystem(ActionSystem System)
        {
            actionSystem = System;
        }
        #endregion
        #region Protected Methods

        protected void updateDisabledState(bool disabledState)
        {
            foreach (AInterfaceView appView in interfaceViewDict.Values)
            {
                appView.SetInputDisabled(disabledState);
            }
        }

        private Coroutine activeCoroutine = null;
        /// <summary>
        /// Stops any sequence this controller started earlier before starting the new one, so a
        /// hide started partway through a show replaces it rather than running alongside it.
        /// </summary>
        protected void executeCoroutine(IEnumerator enumator)
        {
            if (activeCoroutine != null)
            {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }
            activeCoroutine = StartCoroutine(enumator);
        }

        protected virtual IEnumerator showInterface(InterfaceEnum targetInterface)
        {
            AInterfaceView appView;
            if (interfaceViewDict.TryGetValue((int)targetInterface, out appView))
            {
                
                IEnumerator animationOp = appView.SetVisibilityState(VisibilityStateEnum.Show);
                // Each MoveNext advances the view's animation by one step and the yield waits a
                // frame. Any value the view yields is dropped, so Unity never waits on it.
                while (animationOp.MoveNext())
                {
                    yield return null;
                }
                // Focus is granted only after the show animation finishes. An unknown key skips
                // everything and the coroutine ends at once.
                appView.SetInputFocus(true);
            }
        }

        protected virtual IEnumerator hideInterface(InterfaceEnum targetInterface)
        {
            AInterfaceView appView;
            if (interfaceViewDict.TryGetValue((int)targetInterface, out appView))
            {
                // Focus is dropped before the hide animation starts, so the fading view takes no
                // input.
                appView.SetInputFocus(false);
                IEnumerator animationOp = appView.SetVisibilityState(VisibilityStateEnum.Hide);
                while (animationOp.MoveNext())
                {
                    yield return null;
                }
            }
        }

        #endregion
    }
}
