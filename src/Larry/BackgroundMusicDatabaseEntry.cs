/*
 * A database entry holding one music clip and the volume to play it at, both read through getters.
 */
using UnityEngine;

using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    public class BackgroundMusicDatabaseEntry : global::ZalveTec.Databases.DatabaseEntry
    {
        [SerializeField]
        private AudioClip musicClip;

        /// <summary>
        /// Limited to 0–1 in the inspector; defaults to full volume.
        /// </summary>
        [SerializeField, Range(0.0f, 1.0f)]
        private float volume = 1f;

        public AudioClip GetMusicClip()
        {
            return musicClip;
        }

        public float GetVolume()
        {
            return volume;
        }
    }
}
