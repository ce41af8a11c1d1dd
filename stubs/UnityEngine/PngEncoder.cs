// Stand-in helper for the engine's PNG encoding (Texture2D.EncodeToPNG, ScreenCapture): writes real 8-bit RGBA PNG bytes.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class PngEncoder
    {
        private static uint[] s_crcTable;

        public static byte[] Encode(int a_width, int a_height, Color[] a_pixels)
        {
            byte[] raw = new byte[a_height * (a_width * 4 + 1)];
            int offset = 0;
            for (int y = a_height - 1; y >= 0; y--)
            {
                raw[offset++] = 0;
                for (int x = 0; x < a_width; x++)
                {
                    Color color = a_pixels != null ? a_pixels[y * a_width + x] : new Color(0f, 0f, 0f, 1f);
                    raw[offset++] = ToByte(color.r);
                    raw[offset++] = ToByte(color.g);
                    raw[offset++] = ToByte(color.b);
                    raw[offset++] = ToByte(color.a);
                }
            }

            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                zlib.Write(raw, 0, raw.Length);
            }

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)a_width);
            WriteBigEndian(header, 4, (uint)a_height);
            header[8] = 8;
            // Bit depth 8 with colour type 6 makes every image 8-bit RGBA, whereas Unity's
            // EncodeToPNG leaves out the alpha channel for RGB24 textures.
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte ToByte(float a_value)
        {
            return (byte)System.Math.Clamp((int)System.MathF.Round(a_value * 255f), 0, 255);
        }

        private static void WriteChunk(Stream a_stream, string a_type, byte[] a_data)
        {
            byte[] chunk = new byte[a_data.Length + 12];
            WriteBigEndian(chunk, 0, (uint)a_data.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)a_type[i];
            }
            System.Array.Copy(a_data, 0, chunk, 8, a_data.Length);
            WriteBigEndian(chunk, 8 + a_data.Length, Crc(chunk, 4, a_data.Length + 4));
            a_stream.Write(chunk, 0, chunk.Length);
        }

        private static void WriteBigEndian(byte[] a_buffer, int a_offset, uint a_value)
        {
            a_buffer[a_offset] = (byte)(a_value >> 24);
            a_buffer[a_offset + 1] = (byte)(a_value >> 16);
            a_buffer[a_offset + 2] = (byte)(a_value >> 8);
            a_buffer[a_offset + 3] = (byte)a_value;
        }

        private static uint Crc(byte[] a_buffer, int a_offset, int a_count)
        {
            if (s_crcTable == null)
            {
                s_crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    s_crcTable[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = a_offset; i < a_offset + a_count; i++)
            {
                crc = s_crcTable[(crc ^ a_buffer[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
