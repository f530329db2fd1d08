/*
 * Wraps a single serialized AudioClip in a serializable class and exposes the clip through a
 * read-only property. The static class alongside has clip-playing and stopping signatures.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace ZalveTec.Utils {
    [Serializable]
    public class AudioClipRef {
        [SerializeField]
        private AudioClip clip;

        public AudioClipRef() {}

        public AudioClip Clip { get { return clip; }}
    }

    public static class EditorAudioUtil {
        public static void PlayClip(AudioClip clip) {

        }

        public static void StopAllClips() {
            
        }
    }
}
