using UnityEngine;

namespace ZalveTec.Actions
{
    public abstract class CBBaseActionInterpreter
    {
        /// <summary>
        /// force requests a skip regardless of the current state; each interpreter decides how to
        /// honour it.
        /// </summary>
        public abstract void Skip(bool force = false);
        public abstract void ReInit();

        /// <summary>
        /// The 'heart' of the interpreter. It iteratively executes the current statement
        /// until an error (false is returned), the statement is to be skipped
        /// or execution needs to pause until some action happened
        /// </summary>
        /// <returns><c>true</c>, if running, <c>false</c> if there has been an error or
        ///          the execution has terminated.</returns>
        public abstract bool Run();
        /// <summary>
        /// Whether all work is done; Run's return value is the other end signal.
        /// </summary>
        public abstract bool HasFinished();

        /// <summary>
        /// Raised when the interpreter reaches cutscene start and end statements.
        /// </summary>
        public delegate void CutsceneStartedDelegate();
        public event CutsceneStartedDelegate CutsceneStartedEvent;

        public delegate void CutsceneEndedDelegate();
        public event CutsceneEndedDelegate CutsceneEndedEvent;

        /// <summary>
        /// Notify subscribers that a cutscene has started.
        /// </summary>
        protected virtual void fireCutsceneStartedEvent()
        {
            // Invoking an event with no subscribers throws NullReferenceException, hence the null
            // checks.
            if (CutsceneStartedEvent != null)
                CutsceneStartedEvent();
        }

        /// <summary>
        /// Notify subscribers that a cutscene has finished.
        /// </summary>
        protected virtual void fireCutsceneEndedEvent()
        {
            if (CutsceneEndedEvent != null)
                CutsceneEndedEvent();
        }
    }
}
