// Stand-in for NGUI's NGUIText: the colour encoding used in label markup.
using UnityEngine;

public static class NGUIText
{
    public static string EncodeColor(Color a_color)
    {
        int r = Mathf.RoundToInt(Mathf.Clamp01(a_color.r) * 255f);
        int g = Mathf.RoundToInt(Mathf.Clamp01(a_color.g) * 255f);
        int b = Mathf.RoundToInt(Mathf.Clamp01(a_color.b) * 255f);
        return r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
    }
}
