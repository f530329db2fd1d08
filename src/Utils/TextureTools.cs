/*
 * Fills rectangles of pixels on a Texture2D. There are variants for a partial border, an offset
 * shadow with optional blending, and filling the whole texture. Every method writes through
 * SetPixel only, so the caller must call Apply on the texture to upload the result.
 */
using UnityEngine;


namespace ZalveTec.Utils
{
    /*
    Provides basic texture manipulation for drawing rectangular boxes
    on top of a background texture
     */
    public static class TextureTools
    {
        /// <summary>
        /// Fills columns x to x+w-1 and rows y to y+h-1. A width or height of zero or less draws
        /// nothing.
        /// </summary>
        public static void DrawRect(Texture2D tex, int x, int y, int w, int h, Color c)
        {
            for (int i = x; i < x + w; i++)
            {
                for (int j = y; j < y + h; j++)
                {
                    tex.SetPixel(i, j, c);
                }
            }
        }

        public static void DrawRect(Texture2D tex, Rect rect, Color c)
        {
            // The float loop steps one pixel at a time. A fractional start such as 1.5 visits 1.5,
            // 2.5 and so on, which the cast truncates to 1, 2 and onward.
            for (float i = rect.x; i < rect.x + rect.width; i++)
            {
                for (float j = rect.y; j < rect.y + rect.height; j++)
                {
                    tex.SetPixel((int)i, (int)j, c);
                }
            }
        }

        public static void DrawRectBorder(Texture2D tex, Rect rect, Color c, Color borderColor, float borderWidth)
        {
            Color finalColor = c;
            for (float i = rect.x; i < rect.x + rect.width; i++)
            {
                for (float j = rect.y; j < rect.y + rect.height; j++)
                {
                    finalColor = c;

                    // Only the right edge and the rows near rect.y get the border color. For
                    // example, with rect.y 0 and borderWidth 1, rows 0 to 2 are border rows.
                    if (i >= rect.x + rect.width - (borderWidth))
                    {
                        finalColor = borderColor;
                    }
                    if (j < rect.y + borderWidth + 2)
                    {
                        finalColor = borderColor;
                    }
                    tex.SetPixel((int)i, (int)j, finalColor);
                }
            }
        }

        public static void DrawRectShadow(Texture2D tex, Rect rect, Color c, float xoff, float yoff, bool blend)
        {
            // The shadow is the same size as rect, shifted toward lower x and y by the offsets.
            float x = rect.x - xoff, y = rect.y-yoff;

            for (float i = x; i < x + rect.width; i++)
            {
                for (float j = y; j < y+ rect.height; j++)
                {
                    if (blend)
                    {
                        Color oldColor = tex.GetPixel((int)i, (int)j);
                        // Blending averages every channel, alpha included. For example, red
                        // (1,0,0,1) over white gives (1,0.5,0.5,1).
                        tex.SetPixel((int)i, (int)j, (c+oldColor)/2);
                    }
                    else
                    {
                        tex.SetPixel((int)i, (int)j, c);
                    }
                }
            }
        }

        public static void ClearTexture(Texture2D tex, Color c)
        {
            // Every pixel is set one at a time across the full width and height.
            for (int i = 0; i < tex.width; i++)
            {
                for (int j = 0; j < tex.height; j++)
                {
                    tex.SetPixel(i, j, c);
                }
            }
        }
    }
}
