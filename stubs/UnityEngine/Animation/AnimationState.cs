// Stand-in for the engine's legacy AnimationState and WrapMode (real: one clip's playing flag, time, speed and wrap mode on an Animation).
namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationState
    {
        private readonly Animation owner;
        private WrapMode wrapModeValue = WrapMode.Default;
        internal bool playing;
        internal int startFrame = -1;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner;
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public bool enabled { get { return playing; } set { playing = value; } }
        public float length { get { return clip == null ? 0f : clip.length; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        /// <summary>The state's wrap mode; Default takes the Animation's.</summary>
        public WrapMode wrapMode
        {
            get { return wrapModeValue == WrapMode.Default && owner != null ? owner.wrapMode : wrapModeValue; }
            set { wrapModeValue = value; }
        }

        /// <summary>Advances the time; a state that plays once stops and rewinds when its length has passed.</summary>
        internal void Advance(float dt)
        {
            time += dt * speed;
            WrapMode mode = wrapMode;
            if ((mode == WrapMode.Default || mode == WrapMode.Once) && (speed >= 0f ? time >= length : time <= 0f))
            {
                playing = false;
                time = 0f;
            }
        }
    }
}
