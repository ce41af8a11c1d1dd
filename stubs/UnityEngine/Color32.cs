// Stand-in for the engine's UnityEngine.Color32: an RGBA byte colour convertible to and from Color.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte a_r, byte a_g, byte a_b, byte a_a)
        {
            r = a_r;
            g = a_g;
            b = a_b;
            a = a_a;
        }

        public static implicit operator Color32(Color a_c)
        {
            return new Color32(ToByte(a_c.r), ToByte(a_c.g), ToByte(a_c.b), ToByte(a_c.a));
        }

        public static implicit operator Color(Color32 a_c)
        {
            return new Color(a_c.r / 255f, a_c.g / 255f, a_c.b / 255f, a_c.a / 255f);
        }

        public static Color32 Lerp(Color32 a_a, Color32 a_b, float a_t)
        {
            a_t = Mathf.Clamp01(a_t);
            return new Color32((byte)(a_a.r + (a_b.r - a_a.r) * a_t), (byte)(a_a.g + (a_b.g - a_a.g) * a_t), (byte)(a_a.b + (a_b.b - a_a.b) * a_t), (byte)(a_a.a + (a_b.a - a_a.a) * a_t));
        }

        private static byte ToByte(float a_f)
        {
            return (byte)MathF.Round(Mathf.Clamp01(a_f) * 255f);
        }

        public override string ToString()
        {
            return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
        }
    }
}
