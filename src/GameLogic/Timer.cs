/*
 * Measures one interval against a time source and raises OnElapsed once. The caller must call
 * Start, then call Update repeatedly, for example every frame, because the timer never checks
 * itself.
 */
using UnityEngine;

namespace ZalveTec.GameLogic
{
    public class Timer
    {
        public delegate void elapsedDelegate();

        public delegate float getTimeDelegate();

        private float duration;

        private float start;

        private bool isRunning;

        //getTime thunks
        private getTimeDelegate getTime;

        /// <summary>
        /// getTime supplies the clock. Any monotonic source works, such as game time or a test
        /// clock.
        /// </summary>
        public Timer(float duration,
                     getTimeDelegate getTime)
        {
            this.duration = duration;
            start         = 0f;
            isRunning     = false;
            this.getTime  = getTime;
        }

        /// <summary>
        /// Defaults to Time.realtimeSinceStartup, which keeps advancing when the game is paused or
        /// time-scaled.
        /// </summary>
        public Timer(float duration)
        {
            this.duration = duration;
            start         = 0f;
            isRunning     = false;
            getTime       = () => Time.realtimeSinceStartup;
        }

        public event elapsedDelegate OnElapsed;

        public void Start()
        {
            start     = getTime();
            IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
        }

        public void Update()
        {
            // If no handler is subscribed, the timer keeps running and nothing fires. Clearing
            // IsRunning first makes the event fire only once per Start.
            if (IsRunning && IsElapsed() && OnElapsed != null)
            {
                IsRunning = false;
                OnElapsed();
            }
        }

        public bool IsRunning { get => isRunning; private set => isRunning = value; }

        public bool IsElapsed()
        {
            // The comparison is strict. With start 10 and duration 2, it returns false at 12 and
            // true just after. It does not check IsRunning.
            return getTime() - start > duration;
        }
    }
}
