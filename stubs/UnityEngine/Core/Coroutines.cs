// Stand-in for the engine's coroutine scheduler and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitingFor;
        internal float resumeTime;
        internal int resumeFrame;
        internal Coroutines.Phase resumePhase;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// The scheduler in this stub has no fixed-step phase, so a yielded WaitForFixedUpdate falls
    /// through to the default case in ready(). That case resumes it on the next frame's Update
    /// pass. Unity resumes it right after the next physics step instead.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float waitUntil = -1f;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f)
                {
                    waitUntil = Time.realtimeSinceStartup + waitTime;
                }
                bool wait = Time.realtimeSinceStartup < waitUntil - 0.0001f;
                if (!wait)
                {
                    waitUntil = -1f;
                }
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting { get { return predicate(); } }
    }

    public static class Coroutines
    {
        public enum Phase { Update, EndOfFrame }

        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in running.Where(c => ReferenceEquals(c.owner, owner) && match(c)).ToArray())
            {
                c.done = true;
                running.Remove(c);
            }
        }

        internal static void Clear()
        {
            running.Clear();
        }

        internal static void Resume(Phase phase)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || !running.Contains(c))
                {
                    continue;
                }
                if (!Object.IsAlive(c.owner) || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    running.Remove(c);
                    continue;
                }
                if (ready(c, phase))
                {
                    step(c);
                }
            }
        }

        private static bool ready(Coroutine c, Phase phase)
        {
            object w = c.waitingFor;
            if (w is WaitForEndOfFrame)
            {
                return phase == Phase.EndOfFrame && Time.frameCount >= c.resumeFrame;
            }
            if (phase != Phase.Update)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= c.resumeTime - 0.0001f;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).done;
            }
            if (w is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)w).keepWaiting;
            }
            if (w is AsyncOperation)
            {
                return ((AsyncOperation)w).isDone;
            }
            return Time.frameCount >= c.resumeFrame;
        }

        private static void step(Coroutine c)
        {
            while (true)
            {
                if (c.done)
                {
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.owner);
                    finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is CustomYieldInstruction)
                {
                    if (!((CustomYieldInstruction)y).keepWaiting)
                    {
                        continue;
                    }
                    c.waitingFor = y;
                    return;
                }
                if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.waitingFor = y;
                c.resumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds)
                {
                    c.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.resumeFrame = Time.frameCount;
                }
                else if (y is Coroutine && ((Coroutine)y).done)
                {
                    continue;
                }
                return;
            }
        }

        private static void finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }
    }
}
