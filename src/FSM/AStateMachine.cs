/*
 * Generic state machine component mapping state keys of type T to behaviour components. Awake
 * creates the map and calls Initialize; behaviours are then added with AddBehaviour, and
 * SetInitialState starts the machine, after which no more behaviours can be added. Subclasses
 * switch states through changeState, which disables and exits the old behaviour before enabling
 * and entering the new one. The machine itself enables a behaviour only for the active state, and
 * destroying the machine exits that state and destroys every behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalveTec.FSM
{
    public abstract class AStateMachine<T, U> : MonoBehaviour where U : MonoBehaviour
    {
        /// <summary>
        /// Set by SetInitialState and cleared on destroy; while true, AddBehaviour and
        /// SetInitialState refuse to act.
        /// </summary>
        protected bool active = false;
        protected T activeState;

        protected Dictionary<T, AStateBehaviour<T, U>> States;

        public static V Create<V>(GameObject g) where V : AStateMachine<T, U>
        {
            return g.AddComponent<V>();
        }

        public T CurrentState
        {
            get { return activeState; }
        }

        void Awake()
        {
            States = new Dictionary<T, AStateBehaviour<T, U>>();
            Initialize();
        }

        void OnDestroy()
        {
            // Exit all states & destroy state behaviours
            foreach (KeyValuePair<T, AStateBehaviour<T, U>> item in States)
            {
                if (item.Key.Equals(activeState))
                {
                    // The active behaviour exits toward default(T), since there is no next state.
                    item.Value.Exit(default(T));
                    item.Value.enabled = false;
                }

                Destroy(item.Value);
            }

            States.Clear();
            active = false;
        }

        protected virtual void Initialize() { }

        /// <summary>
        /// Enables this component and the active state's behaviour; activeState must already have a
        /// registered behaviour, or the dictionary lookup throws.
        /// </summary>
        public void Enable()
        {
            enabled = true;

            AStateBehaviour<T, U> activeBehaviour = States[activeState];
            if (activeBehaviour != null)
            {
                activeBehaviour.enabled = true;
            }
        }

        public void Disable()
        {
            enabled = false;

            AStateBehaviour<T, U> activeBehaviour = States[activeState];
            if (activeBehaviour != null)
            {
                activeBehaviour.enabled = false;
            }
        }

        /// <summary>
        /// If the state already has a behaviour, that one is kept and returned cast to V, which is
        /// null when it is of another type. After start, the call logs a warning and returns null.
        /// </summary>
        public V AddBehaviour<V>(T state, U controller = null) where V : AStateBehaviour<T, U>
        {
            AStateBehaviour<T, U> result = null;

            if (!active)
            {
                if (!States.TryGetValue(state, out result))
                {
                    result = AStateBehaviour<T, U>.CreateBehaviour<V>(this, controller);
                    result.Initialize();

                    States.Add(state, result);
                }
            }
            else
            {
                Debug.LogWarning("Unable to add a behaviour to state machine [ " + gameObject.name + " ]. Because it was already started.");
                result = null;
            }

            return (result as V);
        }

        /// <summary>
        /// The initial behaviour's Enter receives the state itself as fromState. An unregistered
        /// state still marks the machine as started but leaves activeState unchanged.
        /// </summary>
        public void SetInitialState(T state)
        {
            if (!active)
            {
                active = true;

                if (States.ContainsKey(state))
                {
                    AStateBehaviour<T, U> newState = States[state];
                    newState.enabled = true;

                    newState.Enter(state);
                    activeState = state;
                }
            }
            else
            {
                Debug.LogWarning("Unable to set initial state of state machine [" + gameObject.name + " ]. Because it was already started.");
            }
        }

        protected bool changeState(T state)
        {
            // Returns false with no side effects if the machine is not started or either state has
            // no behaviour. The old behaviour is disabled before Exit(new) and the new one enabled
            // before Enter(old), so Enter sees the previous state.
            if (active && States.ContainsKey(state) && States.ContainsKey(activeState))
            {
                AStateBehaviour<T, U> currentState = null;
                currentState = States[activeState];
                currentState.enabled = false;
                currentState.Exit(state);

                currentState = States[state];
                currentState.enabled = true;
                currentState.Enter(activeState);

                activeState = state;
                return true;
            }

            return false;
        }
    }
}
