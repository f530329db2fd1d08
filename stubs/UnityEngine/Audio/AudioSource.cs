// Stand-in for the engine's AudioSource (real: clip, volume, pitch and loop, and playing while the clip's length has not passed on the unscaled clock; plain: the output is a sine at the volume, no sound is made).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;

        private bool playing;
        private float startPosition;
        private float startClock;
        private readonly List<float> oneShotEnds = new List<float>();

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        public bool loop
        {
            get { return m_Loop; }
            set
            {
                position();
                m_Loop = value;
            }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set
            {
                float now = position();
                m_Pitch = Mathf.Clamp(value, -3f, 3f);
                rebase(now);
            }
        }

        /// <summary>The playback position in seconds.</summary>
        public float time
        {
            get { return position(); }
            set { rebase(value); }
        }

        /// <summary>Whether the clip, or a one-shot, is still sounding.</summary>
        public bool isPlaying
        {
            get
            {
                position();
                oneShotEnds.RemoveAll(end => end <= Time.unscaledTime);
                return playing || oneShotEnds.Count > 0;
            }
        }

        private void rebase(float pos)
        {
            startPosition = pos;
            startClock = Time.unscaledTime;
        }

        /// <summary>The position now; a clip that has run out without loop stops here.</summary>
        private float position()
        {
            if (!playing)
            {
                return startPosition;
            }
            float length = m_Clip == null ? 0f : m_Clip.length;
            float pos = startPosition + (Time.unscaledTime - startClock) * Mathf.Abs(m_Pitch);
            if (length <= 0f)
            {
                playing = false;
                rebase(0f);
                return 0f;
            }
            if (pos >= length)
            {
                if (!m_Loop)
                {
                    playing = false;
                    rebase(0f);
                    return 0f;
                }
                pos %= length;
                rebase(pos);
            }
            return pos;
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }

        /// <summary>Plays the clip from the start; a disabled source does not play.</summary>
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (m_Clip == null)
            {
                playing = false;
                return;
            }
            playing = true;
            rebase(0f);
        }

        /// <summary>Plays the clip once over what already plays, at the source's pitch.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            float rate = Mathf.Abs(m_Pitch);
            oneShotEnds.Add(Time.unscaledTime + (rate > 0f ? clip.length / rate : float.PositiveInfinity));
        }

        /// <summary>Stops the clip and the one-shots and rewinds.</summary>
        public void Stop()
        {
            playing = false;
            rebase(0f);
            oneShotEnds.Clear();
        }

        /// <summary>Fills the buffer with what the source outputs: a 440 Hz sine at the volume while it plays, else silence.</summary>
        public void GetOutputData(float[] samples, int channel)
        {
            bool sounding = isPlaying;
            float rate = m_Clip != null && m_Clip.frequency > 0 ? m_Clip.frequency : 44100f;
            float t0 = Time.unscaledTime;
            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = sounding ? m_Volume * Mathf.Sin(2f * Mathf.PI * 440f * (t0 + i / rate)) : 0f;
            }
        }
    }
}
