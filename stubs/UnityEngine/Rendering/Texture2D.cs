// Stand-in for UnityEngine.Texture2D (engine rendering): a texture with its size and, once written, its pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Keeps size and format in fields and the pixels in one RGBA byte buffer that Pixels makes on
    /// first use and makes anew, zeroed, whenever the size no longer matches; SetPixel wraps or
    /// clamps coordinates by wrapMode before writing, and EncodeToPNG deflates the rows top first
    /// into IHDR, IDAT and IEND chunks, each with a CRC-32. The mipChain argument is ignored, so no
    /// mip levels exist, unlike Unity, where true builds a mip chain.
    /// </summary>
    public class Texture2D : Texture
    {
        [SerializeField]
        private int m_Width;

        [SerializeField]
        private int m_Height;

        [SerializeField]
        private TextureFormat m_Format;

        // RGBA bytes, row 0 at the bottom as the engine counts; made on first write.
        private byte[] pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            m_Format = textureFormat;
        }

        public override int width
        {
            get { return m_Width; }
        }

        public override int height
        {
            get { return m_Height; }
        }

        public TextureFormat format
        {
            get { return m_Format; }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (m_Width <= 0 || m_Height <= 0)
            {
                return;
            }
            x = Wrap(x, m_Width);
            y = Wrap(y, m_Height);
            int i = (y * m_Width + x) * 4;
            byte[] p = Pixels();
            p[i] = ToByte(color.r);
            p[i + 1] = ToByte(color.g);
            p[i + 2] = ToByte(color.b);
            p[i + 3] = ToByte(color.a);
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which uploads the set pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        // Copies from the active render target; nothing is ever drawn, so the area reads as opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            byte[] p = Pixels();
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = Math.Max(destY, 0); y < Math.Min(destY + h, m_Height); y++)
            {
                for (int x = Math.Max(destX, 0); x < Math.Min(destX + w, m_Width); x++)
                {
                    int i = (y * m_Width + x) * 4;
                    p[i] = 0;
                    p[i + 1] = 0;
                    p[i + 2] = 0;
                    p[i + 3] = 255;
                }
            }
        }

        // Takes the size from a PNG or JPEG header; the picture itself is not decoded (a blank texture).
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (!ReadImageSize(data, out w, out h))
            {
                return false;
            }
            m_Width = w;
            m_Height = h;
            m_Format = TextureFormat.RGBA32;
            pixels = null;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            byte[] p = Pixels();
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt(header, 0, m_Width);
            WriteInt(header, 4, m_Height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                int stride = m_Width * 4;
                for (int row = m_Height - 1; row >= 0; row--)
                {
                    z.WriteByte(0);
                    z.Write(p, row * stride, stride);
                }
            }
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        internal override Object CloneObject(Dictionary<Object, Object> map)
        {
            Texture2D copy = (Texture2D)base.CloneObject(map);
            copy.pixels = pixels != null ? (byte[])pixels.Clone() : null;
            return copy;
        }

        internal static bool ReadImageSize(byte[] data, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (data == null)
            {
                return false;
            }
            if (data.Length >= 24 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71)
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return w > 0 && h > 0;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    int marker = data[i + 1];
                    bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (startOfFrame)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + ((data[i + 2] << 8) | data[i + 3]);
                }
            }
            return false;
        }

        private byte[] Pixels()
        {
            int size = Math.Max(m_Width, 0) * Math.Max(m_Height, 0) * 4;
            if (pixels == null || pixels.Length != size)
            {
                pixels = new byte[size];
            }
            return pixels;
        }

        private int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                return Math.Min(Math.Max(v, 0), size - 1);
            }
            int m = v % size;
            return m < 0 ? m + size : m;
        }

        private static byte ToByte(float f)
        {
            return (byte)Math.Round(Math.Min(Math.Max(f, 0f), 1f) * 255f);
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteInt(length, 0, data.Length);
            stream.Write(length, 0, 4);
            byte[] typeAndData = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                typeAndData[i] = (byte)type[i];
            }
            Array.Copy(data, 0, typeAndData, 4, data.Length);
            stream.Write(typeAndData, 0, typeAndData.Length);
            byte[] crc = new byte[4];
            WriteInt(crc, 0, (int)Crc32(typeAndData));
            stream.Write(crc, 0, 4);
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}
