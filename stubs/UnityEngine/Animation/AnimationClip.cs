// Stand-in for the engine's AnimationClip (real: an asset with a name and a length in seconds; it holds no curves).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length = 1f;

        /// <summary>The length in seconds.</summary>
        public float length { get { return m_Length; } }
    }
}
