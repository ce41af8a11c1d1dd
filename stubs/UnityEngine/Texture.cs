// Stand-in for the engine's UnityEngine.Texture family: sizes, sampling settings and (for Texture2D) pixels kept as plain state.
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        R16 = 9,
        DXT1 = 10,
        DXT5 = 12,
        RGBA4444 = 13,
        BGRA32 = 14,
        RHalf = 15,
        RGHalf = 16,
        RGBAHalf = 17,
        RFloat = 18,
        RGFloat = 19,
        RGBAFloat = 20
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Shadowmap = 3,
        RGB565 = 4,
        ARGB4444 = 5,
        ARGB1555 = 6,
        Default = 7,
        ARGB2101010 = 8,
        DefaultHDR = 9,
        ARGBFloat = 11,
        RGFloat = 12,
        RGHalf = 13,
        RFloat = 14,
        RHalf = 15,
        R8 = 16
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        private Color[] m_pixels;

        public Texture2D(int a_width, int a_height) : this(a_width, a_height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int a_width, int a_height, TextureFormat a_format, bool a_mipChain)
        {
            // The format and mip chain arguments are ignored; every texture keeps one Color per
            // pixel and has no mip levels.
            width = a_width;
            height = a_height;
            m_pixels = new Color[a_width * a_height];
        }

        public void SetPixel(int a_x, int a_y, Color a_color)
        {
            if (a_x >= 0 && a_y >= 0 && a_x < width && a_y < height)
            {
                m_pixels[a_y * width + a_x] = a_color;
            }
        }

        public void Apply()
        {
        }

        public void ReadPixels(Rect a_source, int a_destX, int a_destY)
        {
            // Pixels are filled with opaque black, where Unity copies them from the active render
            // target.
            Color background = new Color(0f, 0f, 0f, 1f);
            for (int y = 0; y < (int)a_source.height; y++)
            {
                for (int x = 0; x < (int)a_source.width; x++)
                {
                    SetPixel(a_destX + x, a_destY + y, background);
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            return PngEncoder.Encode(width, height, m_pixels);
        }
    }

    public sealed class Cubemap : Texture
    {
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int a_width, int a_height, int a_depth) : this(a_width, a_height, a_depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int a_width, int a_height, int a_depth, RenderTextureFormat a_format)
        {
            width = a_width;
            height = a_height;
            depth = a_depth;
            format = a_format;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        public bool Create()
        {
            return true;
        }

        public static RenderTexture GetTemporary(int a_width, int a_height, int a_depthBuffer)
        {
            // Each call makes a new texture, and ReleaseTemporary does nothing; Unity reuses
            // pooled temporaries.
            return new RenderTexture(a_width, a_height, a_depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture a_temp)
        {
        }
    }
}
