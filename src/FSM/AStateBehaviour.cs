/*
 * Base component for one state's behaviour. It is created disabled on the state machine's
 * GameObject and wired to the machine and an optional controller; the machine enables it while its
 * state is active and calls Enter and Exit around that period.
 */
using UnityEngine;

namespace ZalveTec.FSM
{
    public abstract class AStateBehaviour<T, U> : MonoBehaviour where U : MonoBehaviour
    {
        [ReadOnly]
        protected AStateMachine<T, U> stateMachine;
        [ReadOnly]
        protected U controller;

        public virtual void Initialize() { }

        public virtual void Enter(T fromState) { }
        public virtual void Exit(T toState) { }

        public static V CreateBehaviour<V>(AStateMachine<T, U> stateMachine, U controller = null) where V : AStateBehaviour<T, U>
        {
            V result = stateMachine.gameObject.AddComponent<V>();
            result.enabled = false;
            result.stateMachine = stateMachine;
            result.controller = controller;
            return result;
        }
    }
}
