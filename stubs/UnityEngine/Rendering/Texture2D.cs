// Stand-in for the engine's Texture2D (real: a pixel array that is read, written, encoded and loaded; nothing is
// uploaded to a graphics card; EncodeToJPG writes PNG bytes, which LoadImage reads back).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Texture2D, the pixels live only in a Color32 array and are never sent to a
    /// graphics card. A new texture starts white, GetPixel and SetPixel go straight to the array,
    /// and encoding and decoding go through PngCodec.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;
        [SerializeField] private TextureFormat m_Format = TextureFormat.RGBA32;
        [SerializeField] private Color32[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// Unlike Unity, which makes mipmap levels when mipChain is true, this stub ignores
        /// mipChain and builds no mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Format = textureFormat;
            resize(width, height);
        }

        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }

        private void resize(int w, int h)
        {
            m_Width = Math.Max(0, w);
            m_Height = Math.Max(0, h);
            m_Pixels = new Color32[m_Width * m_Height];
            Fill(Color.white);
        }

        /// <summary>The pixels, rows from the bottom; a texture loaded from data without pixels is white.</summary>
        private Color32[] pixels()
        {
            if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
            {
                Color32[] old = m_Pixels;
                m_Pixels = new Color32[m_Width * m_Height];
                for (int i = 0; i < m_Pixels.Length; i++)
                {
                    m_Pixels[i] = old != null && i < old.Length ? old[i] : new Color32(255, 255, 255, 255);
                }
            }
            return m_Pixels;
        }

        private Color32 stored(Color c)
        {
            Color32 p = c;
            if (m_Format == TextureFormat.RGB24)
            {
                p.a = 255;
            }
            return p;
        }

        internal void Fill(Color c)
        {
            Color32[] p = pixels();
            Color32 value = stored(c);
            for (int i = 0; i < p.Length; i++)
            {
                p[i] = value;
            }
        }

        private static int wrap(int v, int size)
        {
            int m = v % size;
            return m < 0 ? m + size : m;
        }

        #region pixels
        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0)
            {
                return Color.clear;
            }
            return pixels()[wrap(y, m_Height) * m_Width + wrap(x, m_Width)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (m_Width == 0 || m_Height == 0)
            {
                return;
            }
            pixels()[wrap(y, m_Height) * m_Width + wrap(x, m_Width)] = stored(color);
        }

        /// <summary>Bilinear sample at normalized coordinates, with pixel centres at (i + 0.5) / size and repeat wrapping.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            if (m_Width == 0 || m_Height == 0)
            {
                return Color.clear;
            }
            float fx = u * m_Width - 0.5f, fy = v * m_Height - 0.5f;
            int x0 = Mathf.FloorToInt(fx), y0 = Mathf.FloorToInt(fy);
            float tx = fx - x0, ty = fy - y0;
            Color bottom = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color top = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.LerpUnclamped(bottom, top, ty);
        }

        /// <summary>Reads a block from the active render target (the screen when none), which holds one plain colour.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Color c = Texture.ContentOf(RenderTexture.active);
            int w = Mathf.RoundToInt(source.width), h = Mathf.RoundToInt(source.height);
            for (int y = Math.Max(0, destY); y < Math.Min(m_Height, destY + h); y++)
            {
                for (int x = Math.Max(0, destX); x < Math.Min(m_Width, destX + w); x++)
                {
                    pixels()[y * m_Width + x] = stored(c);
                }
            }
        }
        #endregion

        #region encoding
        /// <summary>
        /// The quality argument is ignored, where Unity uses it to set the JPEG compression.
        /// </summary>
        public byte[] EncodeToJPG(int quality)
        {
            return PngCodec.Encode(m_Width, m_Height, pixels());
        }

        /// <summary>
        /// Unlike Unity, which makes the texture non-readable when markNonReadable is true, this
        /// stub ignores the flag and the pixels stay readable.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w, h;
            Color32[] decoded;
            bool alpha;
            if (!PngCodec.Decode(data, out w, out h, out decoded, out alpha))
            {
                return false;
            }
            m_Width = w;
            m_Height = h;
            m_Format = alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            m_Pixels = decoded;
            return true;
        }
        #endregion
    }
}
