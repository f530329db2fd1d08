/*
 * Wraps Unity's Screen API for reading and changing resolution and fullscreen. It also maps a
 * brightness between -1 and 1 onto the ColorGrading brightness of a post-processing profile, using
 * the configured minimum and maximum.
 */
using ZalveTec.Systems;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace ZalveTec.Larry
{
    [DisallowMultipleComponent]
    public class SettingsSystem : CBSystem
	{
        [Header("Settings References")]
        [SerializeField] private PostProcessProfile postProfile = null;
        [SerializeField] private float minBrightness = -2f;
        [SerializeField] private float maxBrightness = 2f;

        public Resolution GetResolution()
        {
            return Screen.currentResolution;
        }

        public Resolution[] GetSupportedResolutions()
        {
            return Screen.resolutions;
        }

        public bool GetScreenFullScreen()
        {
            return Screen.fullScreen;
        }

        /// <summary>
        /// Builds the resolution from the game window's size; Screen.currentResolution, returned by
        /// GetResolution, can differ.
        /// </summary>
        public Resolution GetScreenResolution()
        {
            Resolution tResolution = new Resolution()
            {
                width = Screen.width,
                height = Screen.height
            };
            return tResolution;
        }

        public void ApplyScreenResolution(int width, int height, bool fullScreen)
        {
            Screen.SetResolution(width, height, fullScreen);
        }

        /// <summary>
        /// The brightness that ApplyBrightness set, read back from the profile in its -1..1 scale.
        /// </summary>
        public float GetBrightness()
        {
            ColorGrading tColorGrading;
            if (postProfile.TryGetSettings(out tColorGrading))
            {
                // Example with the range -2..2: a profile value of 1 gives InverseLerp 0.75, which
                // maps to 0.5. Profile values outside the range clamp to -1 or 1.
                return Mathf.Lerp(-1, 1, Mathf.InverseLerp(minBrightness, maxBrightness, tColorGrading.brightness.value));
            }
            // Returned when the profile has no ColorGrading; ApplyBrightness then changes nothing.
            return 1f;
        }

        public void ApplyBrightness(float brightness)
        {
            ColorGrading tColorGrading;
            if (postProfile.TryGetSettings(out tColorGrading))
            {
                // Example: 0.5 gives InverseLerp 0.75 and then 1 on the -2..2 range. Override
                // marks the setting as overridden with that value.
                brightness = Mathf.Lerp(minBrightness, maxBrightness, Mathf.InverseLerp(-1, 1, brightness));
                tColorGrading.brightness.Override(brightness);
            }
        }
    } 
}
