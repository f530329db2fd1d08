/*
 * Hands this object's ambient clip, volume, fade settings and world pose to the shared
 * AudioSystem. The sound starts when the component is enabled and stops when it is disabled or
 * destroyed. Awake has to run first, because it fetches the system and caches the Transform that
 * Position and Rotation read. Unity calls Awake before OnEnable, so StartAmbient already sees
 * both.
 */
using UnityEngine;

using ZalveTec.Utils;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class AmbientAudioComponent : MonoBehaviour, CBComponent<AudioSystem>
    {
        [SerializeField, UniqueIdentifier]
        private string id;

        [Header("References"), SerializeField]
        private AudioClip ambientSound;
        [Header("Config"), SerializeField]
        private float volume;

        [Space, SerializeField]
        private AudioFadeConfig fadeInConfig;
        [Space, SerializeField]
        private AudioFadeConfig fadeOutConfig;

        private Transform cachedTransform;

        public string ID { get { return id; } }

        public AudioClip Clip { get { return ambientSound; } }
        public float Volume { get { return volume; } }

        public AudioFadeConfig FadeInConfig { get { return fadeInConfig; } }
        public AudioFadeConfig FadeOutConfig { get { return fadeOutConfig; } }

        public Vector3 Position { get { return cachedTransform.position; } }
        public Quaternion Rotation { get { return cachedTransform.rotation; } }

        /// <summary>
        /// Static, so every instance shares one system reference, and RegisterSystem on any
        /// instance replaces it for all of them.
        /// </summary>
        private static AudioSystem audioSystem;


        public void RegisterSystem(AudioSystem System)
        {
            audioSystem = System;
        }


        private void Awake()
        {
            // Only the first instance to wake looks the system up; later instances reuse the
            // stored reference.
            if (audioSystem == null)
                RegisterSystem(SystemManager.GetSystem<AudioSystem>());

            // Position and Rotation read this cached Transform, so they must not be used before
            // Awake has run.
            cachedTransform = gameObject.GetComponent<Transform>();
        }
        private void OnEnable()
        {
            audioSystem.StartAmbient(this);
        }
        private void OnDisable()
        {
            audioSystem.StopAmbient(this);
        }
        private void OnDestroy()
        {
            audioSystem.StopAmbient(this);
        }
    }
}
