// Stand-in for the engine's AudioMixerSnapshot (real: an asset of its mixer's parameter values, which the mixer takes once TransitionTo is called; there is no blend).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        [SerializeField] private AudioMixer m_AudioMixer;
        [SerializeField] private List<AudioMixer.ExposedParameter> m_Values = new List<AudioMixer.ExposedParameter>();

        protected AudioMixerSnapshot()
        {
        }

        public AudioMixer audioMixer { get { return m_AudioMixer; } }

        internal bool TryGetValue(string name, out float value)
        {
            AudioMixer.ExposedParameter p = m_Values == null ? null : m_Values.Find(v => v.name == name);
            value = p == null ? 0f : p.value;
            return p != null;
        }

        /// <summary>Makes this the mixer's snapshot; the stand-in takes its values at once instead of over timeToReach.</summary>
        public void TransitionTo(float timeToReach)
        {
            if (m_AudioMixer != null)
            {
                m_AudioMixer.currentSnapshot = this;
            }
        }
    }
}
