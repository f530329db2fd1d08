// Stand-in for the engine's legacy Animation (real: its clips as AnimationStates, which play for their clip's length as Update advances them; nothing is animated).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] private AnimationClip m_Animation;
        [SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
        [SerializeField] private WrapMode m_WrapMode = WrapMode.Default;
        [SerializeField] private bool m_PlayAutomatically = true;

        private List<AnimationState> stateList;

        /// <summary>The default clip.</summary>
        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

        public bool isPlaying { get { return states().Exists(s => s.playing); } }

        public AnimationState this[string name] { get { return states().Find(s => s.name == name); } }

        private List<AnimationState> states()
        {
            if (stateList == null)
            {
                stateList = new List<AnimationState>();
                foreach (AnimationClip c in m_Animations ?? new AnimationClip[0])
                {
                    if (c != null && !stateList.Exists(s => s.name == c.name))
                    {
                        stateList.Add(new AnimationState(this, c, c.name));
                    }
                }
                if (m_Animation != null && !stateList.Exists(s => s.name == m_Animation.name))
                {
                    stateList.Add(new AnimationState(this, m_Animation, m_Animation.name));
                }
            }
            return stateList;
        }

        private void Start()
        {
            if (m_PlayAutomatically && m_Animation != null)
            {
                Play(m_Animation.name);
            }
        }

        /// <summary>
        /// Only each state's time and playing flag change here. No clip curves are sampled, so no
        /// property of any object moves. In Unity, the legacy Animation applies each playing clip's
        /// curves to the animated objects every frame.
        /// </summary>
        private void Update()
        {
            foreach (AnimationState s in states())
            {
                if (s.playing && s.startFrame != Time.frameCount)
                {
                    s.Advance(Time.deltaTime);
                }
            }
        }

        /// <summary>Plays the named clip and stops the others; a clip that is playing already goes on from its time.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + animation + "' to this animation.", this);
                return false;
            }
            foreach (AnimationState s in states())
            {
                if (s != state && s.playing)
                {
                    s.playing = false;
                    s.time = 0f;
                }
            }
            if (!state.playing)
            {
                state.playing = true;
                state.time = state.speed >= 0f ? 0f : state.length;
                state.startFrame = Time.frameCount;
            }
            return true;
        }

        /// <summary>Stops the named clip and rewinds it.</summary>
        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                state.playing = false;
                state.time = 0f;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.playing;
        }

        public IEnumerator GetEnumerator()
        {
            return states().ToArray().GetEnumerator();
        }
    }
}
