/*
 * State machine switched by explicit ChangeState calls; requesting the current state does nothing,
 * and a refused change is logged as an error.
 */
using UnityEngine;

namespace ZalveTec.FSM
{
    public class StateDrivenFSM<T, U> : AStateMachine<T, U> where U : MonoBehaviour
    {
        public void ChangeState(T state)
        {
            if (!activeState.Equals(state) && !changeState(state))
            {
                Debug.LogError(string.Format("{0} statemachine couldn't change state [From: {1}, To: {2}]", gameObject.name, activeState, state));
            }
        }
    }
}
