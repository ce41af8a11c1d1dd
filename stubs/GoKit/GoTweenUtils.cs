// Stand-in for GoKit's GoTweenUtils: ease functions (t, start, change, duration) and the unclamped colour lerp.
using System;
using UnityEngine;

public static class GoTweenUtils
{
    private const float k_back = 1.70158f;

    public static Func<float, float, float, float, float> easeFunctionForType(GoEaseType a_easeType)
    {
        Func<float, float> curve = curveForType(a_easeType);
        return (a_t, a_b, a_c, a_d) => a_b + a_c * curve(a_t / a_d);
    }

    public static Color unclampedColorLerp(Color a_start, Color a_diff, float a_value)
    {
        return new Color(a_start.r + a_diff.r * a_value, a_start.g + a_diff.g * a_value, a_start.b + a_diff.b * a_value, a_start.a + a_diff.a * a_value);
    }

    private static Func<float, float> curveForType(GoEaseType a_easeType)
    {
        switch (a_easeType)
        {
            case GoEaseType.SineIn: return p => 1f - MathF.Cos(p * MathF.PI * 0.5f);
            case GoEaseType.SineOut: return p => MathF.Sin(p * MathF.PI * 0.5f);
            case GoEaseType.SineInOut: return p => 0.5f - 0.5f * MathF.Cos(p * MathF.PI);
            case GoEaseType.QuadIn: return p => powIn(p, 2f);
            case GoEaseType.QuadOut: return p => powOut(p, 2f);
            case GoEaseType.QuadInOut: return p => inOut(p, q => powIn(q, 2f));
            case GoEaseType.CubicIn: return p => powIn(p, 3f);
            case GoEaseType.CubicOut: return p => powOut(p, 3f);
            case GoEaseType.CubicInOut: return p => inOut(p, q => powIn(q, 3f));
            case GoEaseType.QuartIn: return p => powIn(p, 4f);
            case GoEaseType.QuartOut: return p => powOut(p, 4f);
            case GoEaseType.QuartInOut: return p => inOut(p, q => powIn(q, 4f));
            case GoEaseType.QuintIn: return p => powIn(p, 5f);
            case GoEaseType.QuintOut: return p => powOut(p, 5f);
            case GoEaseType.QuintInOut: return p => inOut(p, q => powIn(q, 5f));
            case GoEaseType.ExpoIn: return expoIn;
            case GoEaseType.ExpoOut: return p => 1f - expoIn(1f - p);
            case GoEaseType.ExpoInOut: return p => inOut(p, expoIn);
            case GoEaseType.CircIn: return circIn;
            case GoEaseType.CircOut: return p => 1f - circIn(1f - p);
            case GoEaseType.CircInOut: return p => inOut(p, circIn);
            case GoEaseType.ElasticIn: return elasticIn;
            case GoEaseType.ElasticOut: return p => 1f - elasticIn(1f - p);
            case GoEaseType.ElasticInOut: return p => inOut(p, elasticIn);
            case GoEaseType.Punch: return p => (p <= 0f || p >= 1f) ? 0f : MathF.Sin(p * MathF.PI * 3f) * (1f - p);
            case GoEaseType.BackIn: return backIn;
            case GoEaseType.BackOut: return p => 1f - backIn(1f - p);
            case GoEaseType.BackInOut: return p => inOut(p, backIn);
            case GoEaseType.BounceIn: return p => 1f - bounceOut(1f - p);
            case GoEaseType.BounceOut: return bounceOut;
            case GoEaseType.BounceInOut: return p => inOut(p, q => 1f - bounceOut(1f - q));
            default: return p => p;
        }
    }

    private static float powIn(float a_p, float a_power)
    {
        return MathF.Pow(a_p, a_power);
    }

    private static float powOut(float a_p, float a_power)
    {
        return 1f - MathF.Pow(1f - a_p, a_power);
    }

    private static float inOut(float a_p, Func<float, float> a_in)
    {
        return a_p < 0.5f ? 0.5f * a_in(a_p * 2f) : 1f - 0.5f * a_in((1f - a_p) * 2f);
    }

    private static float expoIn(float a_p)
    {
        return a_p <= 0f ? 0f : MathF.Pow(2f, 10f * (a_p - 1f));
    }

    private static float circIn(float a_p)
    {
        return 1f - MathF.Sqrt(MathF.Max(0f, 1f - a_p * a_p));
    }

    private static float elasticIn(float a_p)
    {
        if (a_p <= 0f || a_p >= 1f)
        {
            return a_p <= 0f ? 0f : 1f;
        }
        const float k_period = 0.3f;
        float shifted = a_p - 1f;
        return -MathF.Pow(2f, 10f * shifted) * MathF.Sin((shifted - k_period / 4f) * (2f * MathF.PI) / k_period);
    }

    private static float backIn(float a_p)
    {
        return a_p * a_p * ((k_back + 1f) * a_p - k_back);
    }

    private static float bounceOut(float a_p)
    {
        const float k_n = 7.5625f;
        if (a_p < 1f / 2.75f)
        {
            return k_n * a_p * a_p;
        }
        if (a_p < 2f / 2.75f)
        {
            a_p -= 1.5f / 2.75f;
            return k_n * a_p * a_p + 0.75f;
        }
        if (a_p < 2.5f / 2.75f)
        {
            a_p -= 2.25f / 2.75f;
            return k_n * a_p * a_p + 0.9375f;
        }
        a_p -= 2.625f / 2.75f;
        return k_n * a_p * a_p + 0.984375f;
    }
}
