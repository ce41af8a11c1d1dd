// Stand-in for the engine's UnityEngine.Color: an RGBA float colour with the engine's named colours and conversions.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float a_r, float a_g, float a_b, float a_a)
        {
            r = a_r;
            g = a_g;
            b = a_b;
            a = a_a;
        }

        public Color(float a_r, float a_g, float a_b)
        {
            r = a_r;
            g = a_g;
            b = a_b;
            a = 1f;
        }

        public float this[int a_index]
        {
            get
            {
                switch (a_index)
                {
                    case 0: return r;
                    case 1: return g;
                    case 2: return b;
                    case 3: return a;
                    default: throw new IndexOutOfRangeException("Invalid Color index(" + a_index + ")!");
                }
            }
            set
            {
                switch (a_index)
                {
                    case 0: r = value; break;
                    case 1: g = value; break;
                    case 2: b = value; break;
                    case 3: a = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Color index(" + a_index + ")!");
                }
            }
        }

        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

        public float grayscale { get { return 0.299f * r + 0.587f * g + 0.114f * b; } }
        public float maxColorComponent { get { return Math.Max(Math.Max(r, g), b); } }

        public Color linear
        {
            get { return new Color(Mathf.GammaToLinearSpace(r), Mathf.GammaToLinearSpace(g), Mathf.GammaToLinearSpace(b), a); }
        }

        public Color gamma
        {
            get { return new Color(Mathf.LinearToGammaSpace(r), Mathf.LinearToGammaSpace(g), Mathf.LinearToGammaSpace(b), a); }
        }

        public static Color Lerp(Color a_a, Color a_b, float a_t) { return LerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t)); }

        public static Color LerpUnclamped(Color a_a, Color a_b, float a_t)
        {
            return new Color(a_a.r + (a_b.r - a_a.r) * a_t, a_a.g + (a_b.g - a_a.g) * a_t, a_a.b + (a_b.b - a_a.b) * a_t, a_a.a + (a_b.a - a_a.a) * a_t);
        }

        public static Color HSVToRGB(float a_h, float a_s, float a_v)
        {
            return HSVToRGB(a_h, a_s, a_v, true);
        }

        public static Color HSVToRGB(float a_h, float a_s, float a_v, bool a_hdr)
        {
            Color result = new Color(a_v, a_v, a_v, 1f);
            if (a_s != 0f)
            {
                float h = (a_h - MathF.Floor(a_h)) * 6f;
                int sector = (int)MathF.Floor(h);
                float f = h - sector;
                float p = a_v * (1f - a_s);
                float q = a_v * (1f - a_s * f);
                float t = a_v * (1f - a_s * (1f - f));
                switch (sector)
                {
                    case 0: result = new Color(a_v, t, p); break;
                    case 1: result = new Color(q, a_v, p); break;
                    case 2: result = new Color(p, a_v, t); break;
                    case 3: result = new Color(p, q, a_v); break;
                    case 4: result = new Color(t, p, a_v); break;
                    default: result = new Color(a_v, p, q); break;
                }
            }
            if (!a_hdr)
            {
                result.r = Mathf.Clamp01(result.r);
                result.g = Mathf.Clamp01(result.g);
                result.b = Mathf.Clamp01(result.b);
            }
            return result;
        }

        public static void RGBToHSV(Color a_rgbColor, out float a_h, out float a_s, out float a_v)
        {
            float max = a_rgbColor.maxColorComponent;
            float min = Math.Min(Math.Min(a_rgbColor.r, a_rgbColor.g), a_rgbColor.b);
            float delta = max - min;
            a_v = max;
            a_s = max > 0f ? delta / max : 0f;
            if (delta <= 0f)
            {
                a_h = 0f;
                return;
            }
            float h;
            if (max == a_rgbColor.r)
            {
                h = (a_rgbColor.g - a_rgbColor.b) / delta;
            }
            else if (max == a_rgbColor.g)
            {
                h = 2f + (a_rgbColor.b - a_rgbColor.r) / delta;
            }
            else
            {
                h = 4f + (a_rgbColor.r - a_rgbColor.g) / delta;
            }
            h /= 6f;
            a_h = h < 0f ? h + 1f : h;
        }

        public static Color operator +(Color a_a, Color a_b) { return new Color(a_a.r + a_b.r, a_a.g + a_b.g, a_a.b + a_b.b, a_a.a + a_b.a); }
        public static Color operator -(Color a_a, Color a_b) { return new Color(a_a.r - a_b.r, a_a.g - a_b.g, a_a.b - a_b.b, a_a.a - a_b.a); }
        public static Color operator *(Color a_a, Color a_b) { return new Color(a_a.r * a_b.r, a_a.g * a_b.g, a_a.b * a_b.b, a_a.a * a_b.a); }
        public static Color operator *(Color a_a, float a_f) { return new Color(a_a.r * a_f, a_a.g * a_f, a_a.b * a_f, a_a.a * a_f); }
        public static Color operator *(float a_f, Color a_a) { return a_a * a_f; }
        public static Color operator /(Color a_a, float a_f) { return new Color(a_a.r / a_f, a_a.g / a_f, a_a.b / a_f, a_a.a / a_f); }
        public static bool operator ==(Color a_lhs, Color a_rhs) { return (Vector4)a_lhs == (Vector4)a_rhs; }
        public static bool operator !=(Color a_lhs, Color a_rhs) { return !(a_lhs == a_rhs); }
        public static implicit operator Vector4(Color a_c) { return new Vector4(a_c.r, a_c.g, a_c.b, a_c.a); }
        public static implicit operator Color(Vector4 a_v) { return new Color(a_v.x, a_v.y, a_v.z, a_v.w); }

        public bool Equals(Color a_other) { return r == a_other.r && g == a_other.g && b == a_other.b && a == a_other.a; }
        public override bool Equals(object a_other) { return a_other is Color && Equals((Color)a_other); }
        public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
        public override string ToString() { return ToString("F3"); }

        public string ToString(string a_format)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "RGBA(" + r.ToString(a_format, c) + ", " + g.ToString(a_format, c) + ", " + b.ToString(a_format, c) + ", " + a.ToString(a_format, c) + ")";
        }
    }
}
