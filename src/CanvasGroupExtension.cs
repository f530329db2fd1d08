/*
 * Fades a CanvasGroup's alpha one frame at a time, meant to be called every frame until it returns
 * true. It keeps no timer of its own: elapsed time is rebuilt from the current alpha, so the alpha
 * is the only state between calls.
 */
using ZalveTec.Utils;
using UnityEngine;

public static class CanvasGroupExtension
{
    public static bool FadeIn(this CanvasGroup group, float duration)
    {
        if (Float.Greater(duration, 0))
        {
            // Elapsed time is recovered from alpha: with duration 2 and alpha 0.5, timer is 1; one
            // frame of 0.016s makes alpha 0.508.
            float timer = group.alpha * duration;

            if (Float.Smaller(timer, duration))
            {
                timer += Time.deltaTime;
                group.alpha = Mathf.Clamp(timer / duration, 0, 1);
                return false;
            }
        }

        // Reached when the fade is complete or Float.Greater rejects the duration, so alpha snaps
        // to its end value.
        group.alpha = 1;
        return true;
    }

    public static bool FadeOut(this CanvasGroup group, float duration)
    {
        if (Float.Greater(duration, 0))
        {
            float timer = (1 - group.alpha) * duration;

            if (Float.Smaller(timer, duration))
            {
                timer += Time.deltaTime;
                group.alpha = Mathf.Clamp(1 - timer / duration, 0, 1);
                return false;
            }
        }

        group.alpha = 0;
        return true;
    }
}
