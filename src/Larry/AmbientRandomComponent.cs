/*
 * Registers an object with the shared AudioSystem as a source of randomly timed ambient effects.
 * StartRandomAmbient runs on enable, and StopRandomAmbient runs on disable and on destroy. The
 * system reads the effect group, volume, wait and pitch bounds and fades back through this
 * component. It reads the object's pose through the Transform that Awake caches, and Unity runs
 * Awake before OnEnable.
 */
using UnityEngine;

using ZalveTec.Utils;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class AmbientRandomComponent : MonoBehaviour, CBComponent<AudioSystem>
    {
        [SerializeField, UniqueIdentifier]
        private string id;

        [Header("References for Random SFX"), SerializeField]
        private SFXGroup ambientRandomSfx;

        [Header("Config"), SerializeField]
        private float volume;
        /// <summary>
        /// Plain public fields that other code reads directly. Nothing in this class keeps the
        /// minimum below the maximum.
        /// </summary>
        public float MinWaitTime;
        public float MaxWaitTime;
        /// <summary>
        /// The defaults 0.95 and 1.05 sit 0.05 on either side of 1.
        /// </summary>
        public float lowPitchRange = 0.95f;
        public float highPitchRange = 1.05f;

        [Space, SerializeField]
        private AudioFadeConfig fadeInConfig;
        [Space, SerializeField]
        private AudioFadeConfig fadeOutConfig;

        private Transform cachedTransform;

        public string ID { get { return id; } }

        /// <summary>
        /// False when no SFXGroup is assigned in the inspector, so callers can tell an empty source
        /// apart before reading AmbientRandomSfx.
        /// </summary>
        public bool HasAmbientRandomSounds { get { return ambientRandomSfx != null; } }
        public SFXGroup AmbientRandomSfx { get { return ambientRandomSfx; } }
        public float Volume { get { return volume; } }

        public AudioFadeConfig FadeInConfig { get { return fadeInConfig; } }
        public AudioFadeConfig FadeOutConfig { get { return fadeOutConfig; } }

        public Vector3 Position { get { return cachedTransform.position; } }
        public Quaternion Rotation { get { return cachedTransform.rotation; } }

        /// <summary>
        /// Shared by all instances: the first Awake fills it and later instances reuse it.
        /// </summary>
        private static AudioSystem audioSystem;


        public void RegisterSystem(AudioSystem System)
        {
            audioSystem = System;
        }


        private void Awake()
        {
            if (audioSystem == null)
                RegisterSystem(SystemManager.GetSystem<AudioSystem>());

            cachedTransform = gameObject.GetComponent<Transform>();
        }
        private void OnEnable()
        {
            audioSystem.StartRandomAmbient(this);

        }
        private void OnDisable()
        {
            audioSystem.StopRandomAmbient(this);
        }
        private void OnDestroy()
        {
            audioSystem.StopRandomAmbient(this);
        }
    }
}
