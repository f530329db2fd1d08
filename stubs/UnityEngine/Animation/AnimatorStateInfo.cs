// Stand-in for the engine's AnimatorStateInfo (real: the hashes, length and time of the state an Animator layer plays).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private int m_FullPath;
        private int m_Name;
        private float m_Length;
        private float m_NormalizedTime;
        private float m_Speed;
        private bool m_Loop;

        internal AnimatorStateInfo(int fullPath, int shortName, float length, float normalizedTime, float speed, bool loop)
        {
            m_FullPath = fullPath;
            m_Name = shortName;
            m_Length = length;
            m_NormalizedTime = normalizedTime;
            m_Speed = speed;
            m_Loop = loop;
        }

        public int fullPathHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_Name; } }
        public float length { get { return m_Length; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return m_Loop; } }

        /// <summary>Whether the name, bare ("Run") or with its layer ("Base Layer.Run"), is this state's.</summary>
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return (hash == m_FullPath || hash == m_Name) && (m_FullPath != 0 || m_Name != 0);
        }
    }
}
