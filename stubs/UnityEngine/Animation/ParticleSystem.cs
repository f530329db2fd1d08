// Stand-in for the engine's ParticleSystem (plain: it keeps whether it plays and emits, for itself and its child systems, but simulates no particles, so particleCount stays 0).
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] private bool m_PlayOnAwake = true;

        private bool playing;

        public bool isPlaying { get { return playing; } }
        public bool isEmitting { get { return playing; } }
        public bool isStopped { get { return !playing; } }

        /// <summary>The particles alive: none, as the stand-in simulates none.</summary>
        public int particleCount { get { return 0; } }

        private void Awake()
        {
            if (m_PlayOnAwake)
            {
                playing = true;
            }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in systems(withChildren))
            {
                ps.playing = true;
            }
        }

        public void Stop()
        {
            Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in systems(withChildren))
            {
                ps.playing = false;
            }
        }

        private ParticleSystem[] systems(bool withChildren)
        {
            return withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
