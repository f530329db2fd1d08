/*
 * Fades a UI Graphic's colour alpha one frame at a time, returning true once done. It rebuilds
 * elapsed time from the current alpha, so alpha is the only state kept between calls.
 */
using ZalveTec.Utils;
using UnityEngine;
using UnityEngine.UI;

public static class GraphicExtension
{
    public static bool FadeIn(this Graphic graphic, float duration)
    {
        var color = graphic.color;

        if (Float.Greater(duration, 0))
        {
            float timer = color.a * duration;

            if (Float.Smaller(timer, duration))
            {
                timer += Time.deltaTime;
                color.a = Mathf.Clamp(timer / duration, 0, 1);
                // Color is a struct, so the changed copy must be written back for the graphic to
                // change.
                graphic.color = color;
                return false;
            }
        }

        color.a = 1;
        graphic.color = color;
        return true;
    }

    public static bool FadeOut(this Graphic graphic, float duration)
    {
        var color = graphic.color;

        if (Float.Greater(duration, 0))
        {
            float timer = (1 - color.a) * duration;

            if (Float.Smaller(timer, duration))
            {
                timer += Time.deltaTime;
                color.a = Mathf.Clamp(1 - timer / duration, 0, 1);
                graphic.color = color;
                return false;
            }
        }

        // Reached when the fade is complete or Float.Greater rejects the duration; alpha snaps to
        // 0.
        color.a = 0;
        graphic.color = color;
        return true;
    }
}
