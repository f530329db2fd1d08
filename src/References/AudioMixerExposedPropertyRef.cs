/*
 * Serializable pairing of an AudioMixer and the name of one of its exposed parameters, with float
 * access to that parameter.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace ZalveTec.References
{
    [System.Serializable]
    public class AudioMixerExposedPropertyRef
    {
        [SerializeField]
        private AudioMixer mixer;

        [SerializeField]
        private string exposedProperty;

        public AudioMixer Mixer
        {
            get
            {
                return mixer;
            }
        }

        public string ExposedProperty
        {
            get
            {
                return exposedProperty;
            }
        }

        /// <summary>
        /// Sets the exposed parameter by name. Unlike the other references, this class does not
        /// derive from CBRef.
        /// </summary>
        public void SetFloat(float value)
        {
            mixer.SetFloat(exposedProperty, value);
        }

        /// <summary>
        /// Returns whether the mixer found the parameter. The value is written to the out argument.
        /// </summary>
        public bool GetFloat(out float value)
        {
            return mixer.GetFloat(exposedProperty, out value);
        }

        /// <summary>
        /// Clears the float set on the parameter through the mixer.
        /// </summary>
        public void ClearFloat()
        {
            mixer.ClearFloat(exposedProperty);
        }
    }
}
