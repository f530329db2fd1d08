/*
 * Blends a toward b per channel by t, writing into the referenced colour.
 */
using UnityEngine;

public static class ColorExtension
{
    public static Color Lerp(ref Color color, Color a, Color b, float t)
    {
        for (int i = 0; i < 4; ++i)
        {
            color[i] = a[i] + (b[i] - a[i]) * t;
        }

        return color;
    }
}
