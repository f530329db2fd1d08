// Stand-in for the engine's PlayableDirector and PlayState (real: play state and time, advanced by Update and stopped when the duration has passed; it plays no timeline).
namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }

    public sealed class PlayableDirector : Behaviour
    {
        [SerializeField] private double m_Duration;

        private double timeValue;
        private int playFrame = -1;

        public PlayState state { get; private set; }

        /// <summary>The length of what the director plays, in seconds.</summary>
        public double duration { get { return m_Duration; } }

        public double time { get { return timeValue; } set { timeValue = value; } }

        public void Play()
        {
            if (state != PlayState.Playing)
            {
                state = PlayState.Playing;
                playFrame = Time.frameCount;
            }
        }

        public void Pause()
        {
            state = PlayState.Paused;
        }

        public void Resume()
        {
            Play();
        }

        /// <summary>Stops and rewinds to the start.</summary>
        public void Stop()
        {
            state = PlayState.Paused;
            timeValue = 0;
        }

        private void Update()
        {
            if (state != PlayState.Playing || playFrame == Time.frameCount)
            {
                return;
            }
            timeValue += Time.deltaTime;
            if (timeValue >= m_Duration)
            {
                Stop();
            }
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
