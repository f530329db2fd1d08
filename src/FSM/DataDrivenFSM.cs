/*
 * A state machine that changes state by itself from registered transitions instead of explicit
 * calls. Transitions are added for each source state before the machine starts, either automatic
 * or guarded by a condition delegate, and are kept in insertion order. Each LateUpdate walks from
 * the active state, taking the first usable transition of each state it reaches, so several hops
 * can happen in one frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.FSM
{
    public class DataDrivenFSM<T, U> : AStateMachine<T, U> where U : MonoBehaviour
    {
        /// <summary>
        /// Base transition: stores the target and is never usable unless a subclass overrides
        /// UseTransition.
        /// </summary>
        private abstract class Transition
        {
            private T toState;

            public Transition(T toState)
            {
                this.toState = toState;
            }

            public T TargetState { get { return toState; } }
            public virtual bool UseTransition { get { return false; } }
        }

        private class AutomaticTransition : Transition
        {
            public AutomaticTransition(T toState) : base(toState) { }

            public override bool UseTransition { get { return true; } }
        }

        private class ConditionalTransition : Transition
        {
            private TransitionCondition check;

            public ConditionalTransition(T toState, TransitionCondition check) : base(toState)
            {
                this.check = check;
            }

            /// <summary>
            /// The condition delegate runs each time UseTransition is read, which is once per check
            /// in LateUpdate.
            /// </summary>
            public override bool UseTransition { get { return check(); } }
        }
        public delegate bool TransitionCondition();

        /// <summary>
        /// Maps each source state to its transitions in the order they were added; that order
        /// decides priority.
        /// </summary>
        private Dictionary<T, List<Transition>> transitionMap;
        /// <summary>
        /// The states reached in the current LateUpdate; kept between frames so none allocates.
        /// </summary>
        private readonly HashSet<T> visited = new HashSet<T>();

        private void addTransition(T from, Transition transition)
        {
            // Calls made after SetInitialState are ignored silently.
            if (!active)
            {
                List<Transition> transitions = null;
                if (!transitionMap.TryGetValue(from, out transitions))
                {
                    transitions = new List<Transition>();
                    transitionMap.Add(from, transitions);
                }

                transitions.Add(transition);
            }
        }

        public void AddTransition(T from, T to, TransitionCondition condition)
        {
            this.addTransition(from, new ConditionalTransition(to, condition));
        }

        public void AddTransition(T[] from, T to, TransitionCondition condition)
        {
            // One transition object is shared by every listed source state, so all of them use the
            // same condition delegate.
            Transition transition = new ConditionalTransition(to, condition);

            int fromlen = from.Length;
            for (int i = 0; i < fromlen; ++i)
            {
                this.addTransition(from[i], transition);
            }
        }

        public void AddAutomaticTransition(T from, T to)
        {
            this.addTransition(from, new AutomaticTransition(to));
        }

        public void AddAutomaticTransition(T[] from, T to)
        {
            Transition transition = new AutomaticTransition(to);

            int fromlen = from.Length;
            for (int i = 0; i < fromlen; ++i)
            {
                this.addTransition(from[i], transition);
            }
        }

        /// <summary>
        /// Runs from the base Awake, so the map exists before any transition can be added.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            transitionMap = new Dictionary<T, List<Transition>>();
        }

        /// <summary>
        /// Follows transitions in a chain within one frame. After each successful change, the new
        /// state's transitions are checked, until none fires or changeState fails. Before start,
        /// changeState returns false, so nothing moves. A state already reached this frame is not
        /// entered again, so a cycle such as automatic A to B and B to A stops for this frame.
        /// </summary>
        void LateUpdate()
        {
            T candidate = activeState;
            List<Transition> transitions = null;
            visited.Clear();
            visited.Add(candidate);

            // The conditions short-circuit from left to right, and the chosen target is recorded
            // as visited before changeState is tried. For example, automatic A to B plus
            // conditional B to C whose check returns true moves A to B to C within one frame.
            while (transitionMap.TryGetValue(candidate, out transitions) && getTransition(transitions, out candidate) && visited.Add(candidate) && changeState(candidate))
            {

            }
        }

        /// <summary>
        /// Returns the target of the first transition whose UseTransition is true; if none is
        /// usable, targetState is default(T) and false is returned, which ends the chain.
        /// </summary>
        private bool getTransition(List<Transition> transitions, out T targetState)
        {
            if (transitions != null)
            {
                int tlen = transitions.Count;
                for (int i = 0; i < tlen; ++i)
                {
                    Transition check = transitions[i];
                    if (check.UseTransition)
                    {
                        targetState = check.TargetState;
                        return true;
                    }
                }
            }

            targetState = default(T);
            return false;
        }
    }
}
