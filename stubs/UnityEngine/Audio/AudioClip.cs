// Stand-in for the engine's AudioClip (real: an asset with a name, a length in seconds, a sample rate and a channel count; it holds no sound).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length;
        [SerializeField] private int m_Frequency = 44100;
        [SerializeField] private int m_Channels = 1;

        private AudioClip()
        {
        }

        /// <summary>The length in seconds.</summary>
        public float length { get { return m_Length; } }
        public int frequency { get { return m_Frequency; } }
        public int channels { get { return m_Channels; } }
        public int samples { get { return (int)(m_Length * m_Frequency); } }
    }
}
