/*
 * Adds a loudness reading to AudioSource: the root mean square of the latest 256 output samples on
 * channel 0. For example, all samples at 0.5 give 0.5.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
    public static class AudioSourceExtension
    {
        /// <summary>
        /// One buffer shared by all calls and overwritten each time.
        /// </summary>
        private static float[] outputData = new float[VOLUME_SAMPLES];
        private const int VOLUME_SAMPLES = 256;
        public static float GetClipVolume(this AudioSource audioSource)
        {
            audioSource.GetOutputData(outputData, 0);
            float sum = 0.0f;
            for (int i = 0; i < VOLUME_SAMPLES; i++)
            {
                sum += outputData[i] * outputData[i];
            }
            return Mathf.Sqrt(sum / VOLUME_SAMPLES);
        }
    }
}
