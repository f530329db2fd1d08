/*
 * Fades a looping ambient AudioSource in when this component is enabled and out when it is
 * disabled. Enabling stops any running fade-out and runs StartAtmo, which activates AtmoObject,
 * plays from volume 0 and ramps up to the configured volume. Disabling stops any fade-in and
 * either runs StopAtmo, which ramps back to 0 before stopping and deactivating, or cuts the sound
 * at once. Coroutines are started and stopped by name, so those strings must match the method
 * names.
 */
using System.Collections;
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    public class DSA_AtmoAudioSystem : MonoBehaviour
    {
        /* Public variables */

        public GameObject AtmoObject;

        /* Private variables */

        [SerializeField]
        private float volume;
        [SerializeField]
        private AudioFadeConfig fadeInConfig;
        [SerializeField]
        private AudioFadeConfig fadeOutConfig;

        /// <summary>
        /// The AudioSource is looked up again on every access, so AtmoObject must carry one for as
        /// long as this component uses it.
        /// </summary>
        private AudioSource atmoLoop { get { return AtmoObject.GetComponent<AudioSource>(); } }

        public float Volume
        {
            get { return volume; }
        }

        public AudioFadeConfig FadeInConfig
        {
            get { return fadeInConfig; }
        }

        public AudioFadeConfig FadeOutConfig
        {
            get { return fadeOutConfig; }
        }

        public void OnEnable()
        {
            StopCoroutine("StopAtmo");
            StartCoroutine("StartAtmo");
        }

        public void OnDisable()
        {
            StopCoroutine("StartAtmo");
            // Coroutines cannot run on an inactive GameObject, so when the whole object is being
            // deactivated the sound is stopped immediately instead of faded.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("StopAtmo");
            }
            else
            {
                StopAtmoImmediately();
            }
        }

        public void OnDestroy()
        {
            StopAtmoImmediately();
        }

        private void StopAtmoImmediately()
        {
            if (AtmoObject == null)
            {
                return;
            }
            atmoLoop.Stop();
            AtmoObject.SetActive(false);
        }

        private IEnumerator StartAtmo()
        {
            AtmoObject.SetActive(true);
            atmoLoop.loop = true;
            atmoLoop.volume = 0;
            atmoLoop.Play();
            IEnumerator operation = AudioSourceOperations.FadeVolume(atmoLoop, 0, Volume, FadeInConfig.Duration, FadeInConfig.Easing);
            // Steps the fade once per frame until the FadeVolume enumerator is exhausted.
            while (operation.MoveNext())
            {
                yield return null;
            }
        }

        private IEnumerator StopAtmo()
        {
            IEnumerator operation = AudioSourceOperations.FadeVolume(atmoLoop, Volume, 0, FadeOutConfig.Duration, FadeOutConfig.Easing);
            while (operation.MoveNext())
            {
                yield return null;
            }
            atmoLoop.Stop();
            AtmoObject.SetActive(false);
        }
    }
}
