// Stand-in for the engine's image file encoding (real: writes and reads 8-bit PNG files for Texture2D).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class PngCodec
    {
        private static readonly byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] crcTable;

        #region encode
        /// <summary>An RGBA PNG of the pixels (rows from the bottom, as a texture holds them).</summary>
        internal static byte[] Encode(int width, int height, Color32[] pixels)
        {
            byte[] raw = new byte[height * (width * 4 + 1)];
            int k = 0;
            for (int row = 0; row < height; row++)
            {
                raw[k++] = 0;
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    Color32 p = pixels[y * width + x];
                    raw[k++] = p.r;
                    raw[k++] = p.g;
                    raw[k++] = p.b;
                    raw[k++] = p.a;
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(signature, 0, signature.Length);
            byte[] header = new byte[13];
            putInt(header, 0, width);
            putInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            writeChunk(png, "IHDR", header);
            writeChunk(png, "IDAT", zlib(raw));
            writeChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] zlib(byte[] data)
        {
            MemoryStream z = new MemoryStream();
            z.WriteByte(0x78);
            z.WriteByte(0x9C);
            using (DeflateStream d = new DeflateStream(z, CompressionLevel.Optimal, true))
            {
                d.Write(data, 0, data.Length);
            }
            uint a = 1, b = 0;
            foreach (byte v in data)
            {
                a = (a + v) % 65521;
                b = (b + a) % 65521;
            }
            byte[] adler = new byte[4];
            putInt(adler, 0, (int)((b << 16) | a));
            z.Write(adler, 0, 4);
            return z.ToArray();
        }

        private static void writeChunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            putInt(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            Buffer.BlockCopy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            byte[] crc = new byte[4];
            putInt(crc, 0, (int)crc32(body));
            s.Write(crc, 0, 4);
        }

        private static void putInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static uint crc32(byte[] data)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int i = 0; i < 8; i++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte v in data)
            {
                crc = crcTable[(crc ^ v) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
        #endregion

        #region decode
        /// <summary>Reads a non-interlaced 8-bit PNG (grey, RGB, palette, grey+alpha, RGBA); false for anything else.</summary>
        internal static bool Decode(byte[] data, out int width, out int height, out Color32[] pixels, out bool hasAlpha)
        {
            width = height = 0;
            pixels = null;
            hasAlpha = false;
            try
            {
                return decode(data, out width, out height, out pixels, out hasAlpha);
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                return false;
            }
        }

        private static bool decode(byte[] data, out int width, out int height, out Color32[] pixels, out bool hasAlpha)
        {
            width = height = 0;
            pixels = null;
            hasAlpha = false;
            if (data == null || data.Length < 8)
            {
                return false;
            }
            for (int i = 0; i < 8; i++)
            {
                if (data[i] != signature[i])
                {
                    return false;
                }
            }
            int colorType = -1, depth = 0, interlace = 0;
            byte[] palette = null, transparency = null;
            MemoryStream idat = new MemoryStream();
            int at = 8;
            while (at + 8 <= data.Length)
            {
                int len = getInt(data, at);
                string type = Encoding.ASCII.GetString(data, at + 4, 4);
                int body = at + 8;
                if (len < 0 || body + len > data.Length)
                {
                    return false;
                }
                if (type == "IHDR")
                {
                    width = getInt(data, body);
                    height = getInt(data, body + 4);
                    depth = data[body + 8];
                    colorType = data[body + 9];
                    interlace = data[body + 12];
                }
                else if (type == "PLTE")
                {
                    palette = new byte[len];
                    Buffer.BlockCopy(data, body, palette, 0, len);
                }
                else if (type == "tRNS")
                {
                    transparency = new byte[len];
                    Buffer.BlockCopy(data, body, transparency, 0, len);
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, body, len);
                }
                else if (type == "IEND")
                {
                    break;
                }
                at = body + len + 4;
            }
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (channels == 0 || depth != 8 || interlace != 0 || width <= 0 || height <= 0 || idat.Length < 2 || (colorType == 3 && palette == null))
            {
                return false;
            }
            int stride = width * channels;
            byte[] raw = new byte[height * (stride + 1)];
            using (DeflateStream d = new DeflateStream(new MemoryStream(idat.ToArray(), 2, (int)idat.Length - 2), CompressionMode.Decompress))
            {
                int read = 0, n;
                while (read < raw.Length && (n = d.Read(raw, read, raw.Length - read)) > 0)
                {
                    read += n;
                }
                if (read < raw.Length)
                {
                    return false;
                }
            }
            byte[] prev = new byte[stride], cur = new byte[stride];
            pixels = new Color32[width * height];
            hasAlpha = colorType == 4 || colorType == 6 || transparency != null;
            for (int row = 0; row < height; row++)
            {
                int filter = raw[row * (stride + 1)];
                Buffer.BlockCopy(raw, row * (stride + 1) + 1, cur, 0, stride);
                unfilter(filter, cur, prev, channels);
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    pixels[y * width + x] = pixel(cur, x * channels, colorType, palette, transparency);
                }
                byte[] t = prev;
                prev = cur;
                cur = t;
            }
            return true;
        }

        private static void unfilter(int filter, byte[] cur, byte[] prev, int bpp)
        {
            for (int i = 0; i < cur.Length; i++)
            {
                int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                int add;
                switch (filter)
                {
                    case 1: add = a; break;
                    case 2: add = b; break;
                    case 3: add = (a + b) / 2; break;
                    case 4:
                        int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                        add = pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                        break;
                    case 0: add = 0; break;
                    default: throw new InvalidDataException("PNG filter " + filter);
                }
                cur[i] = (byte)(cur[i] + add);
            }
        }

        private static Color32 pixel(byte[] row, int i, int colorType, byte[] palette, byte[] trns)
        {
            switch (colorType)
            {
                case 0: return new Color32(row[i], row[i], row[i], 255);
                case 2: return new Color32(row[i], row[i + 1], row[i + 2], 255);
                case 3:
                    int e = row[i];
                    return new Color32(palette[e * 3], palette[e * 3 + 1], palette[e * 3 + 2], trns != null && e < trns.Length ? trns[e] : (byte)255);
                case 4: return new Color32(row[i], row[i], row[i], row[i + 1]);
                default: return new Color32(row[i], row[i + 1], row[i + 2], row[i + 3]);
            }
        }

        private static int getInt(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
        #endregion
    }
}
