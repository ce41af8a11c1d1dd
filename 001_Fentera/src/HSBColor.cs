/*
 * Converts between Unity colours and hue, saturation and brightness. The Color constructor goes
 * through FromColor. ToColor clamps saturation and brightness, wraps hue into [0,1) and rebuilds
 * the channels by sextant of the colour wheel, with alpha passed through unchanged.
 */
using System;
using UnityEngine;

/// <summary>
/// A colour as hue, saturation, brightness and alpha, each from 0 to 1.
/// </summary>
[Serializable]
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(float a_h, float a_s, float a_b, float a_a)
    {
        h = a_h;
        s = a_s;
        b = a_b;
        a = a_a;
    }

    public HSBColor(Color a_color)
    {
        this = FromColor(a_color);
    }

    /// <summary>
    /// Brightness is the largest channel, saturation the spread over it, hue the angle on the
    /// colour wheel as a fraction of a turn (red 0, green 1/3, blue 2/3).
    /// </summary>
    public static HSBColor FromColor(Color a_color)
    {
        HSBColor ret = new HSBColor(0.0f, 0.0f, 0.0f, a_color.a);

        float r = a_color.r;
        float g = a_color.g;
        float bl = a_color.b;

        float max = Mathf.Max(r, Mathf.Max(g, bl));
        // When the largest channel is zero or less, hue, saturation and brightness stay zero,
        // which also avoids dividing by max below.
        if (max <= 0.0f)
        {
            return ret;
        }

        float min = Mathf.Min(r, Mathf.Min(g, bl));
        float delta = max - min;

        ret.b = max;
        ret.s = delta / max;

        // A grey has no spread, so its hue stays 0.
        if (delta > 0.0f)
        {
            float hue;
            if (r == max)
            {
                // Example: Color(1, 0.5, 0) has max 1, min 0 and delta 1, so hue is 0.5, and 0.5 /
                // 6 ≈ 0.083.
                hue = (g - bl) / delta;
            }
            else if (g == max)
            {
                hue = 2.0f + (bl - r) / delta;
            }
            else
            {
                hue = 4.0f + (r - g) / delta;
            }

            hue /= 6.0f;
            // Red with more blue than green gives a negative hue. Example: (1, 0, 0.5) gives -0.5
            // / 6, which wraps to ≈ 0.917.
            if (hue < 0.0f)
            {
                hue += 1.0f;
            }

            ret.h = hue;
        }

        return ret;
    }

    /// <summary>
    /// Brightness above 1 is clamped, as a colour channel cannot exceed it.
    /// </summary>
    public Color ToColor()
    {
        float brightness = Mathf.Clamp01(b);
        float saturation = Mathf.Clamp01(s);

        if (saturation <= 0.0f)
        {
            return new Color(brightness, brightness, brightness, a);
        }

        float hue = h - Mathf.Floor(h);
        float sector = hue * 6.0f;
        // The % 6 keeps index in 0 to 5 even if sector rounds up to 6.
        int index = Mathf.FloorToInt(sector) % 6;
        float fraction = sector - Mathf.Floor(sector);

        // Across a sector p is the lowest channel, q falls and t rises. Example: hue 0.083, s 1, b
        // 1 gives sector 0.5, p 0 and t 0.5, so the result is (1, 0.5, 0) again.
        float p = brightness * (1.0f - saturation);
        float q = brightness * (1.0f - saturation * fraction);
        float t = brightness * (1.0f - saturation * (1.0f - fraction));

        switch (index)
        {
            case 0:
                return new Color(brightness, t, p, a);
            case 1:
                return new Color(q, brightness, p, a);
            case 2:
                return new Color(p, brightness, t, a);
            case 3:
                return new Color(p, q, brightness, a);
            case 4:
                return new Color(t, p, brightness, a);
            default:
                return new Color(brightness, p, q, a);
        }
    }

    public override string ToString()
    {
        return "H:" + h + " S:" + s + " B:" + b + " A:" + a;
    }
}
