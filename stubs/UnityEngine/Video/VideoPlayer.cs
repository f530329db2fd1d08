// Stand-in for the engine's video player (plain: shows nothing; playing lasts the clip's length).
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        [SerializeField] private double m_Length;

        public double length { get { return m_Length; } }
    }

    public class VideoPlayer : Behaviour
    {
        [SerializeField] private VideoClip m_Clip;
        [SerializeField] private bool m_IsLooping;
        private float startTime = -1f;

        public VideoClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool isLooping { get { return m_IsLooping; } set { m_IsLooping = value; } }

        public bool isPlaying
        {
            get { return startTime >= 0f && (m_IsLooping || (m_Clip != null && Time.time - startTime < m_Clip.length)); }
        }

        public void Play()
        {
            // Starts at once, where the engine prepares an unprepared clip first.
            startTime = Time.time;
        }

        public void Stop()
        {
            startTime = -1f;
        }
    }
}
