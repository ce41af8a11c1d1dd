// Stand-in for the engine's UnityEngine.Gradient: colour and alpha keys evaluated by blending or stepping between keys.
using System;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color a_col, float a_time)
        {
            color = a_col;
            time = a_time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float a_alpha, float a_time)
        {
            alpha = a_alpha;
            time = a_time;
        }
    }

    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] m_colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] m_alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; }

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_colorKeys.Clone(); }
            set
            {
                m_colorKeys = (GradientColorKey[])value.Clone();
                Array.Sort(m_colorKeys, (a_a, a_b) => a_a.time.CompareTo(a_b.time));
            }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_alphaKeys.Clone(); }
            set
            {
                m_alphaKeys = (GradientAlphaKey[])value.Clone();
                Array.Sort(m_alphaKeys, (a_a, a_b) => a_a.time.CompareTo(a_b.time));
            }
        }

        public void SetKeys(GradientColorKey[] a_colorKeys, GradientAlphaKey[] a_alphaKeys)
        {
            colorKeys = a_colorKeys;
            alphaKeys = a_alphaKeys;
        }

        public Color Evaluate(float a_time)
        {
            a_time = Mathf.Clamp01(a_time);
            Color color = Color.white;
            int n = m_colorKeys.Length;
            if (n > 0)
            {
                int i = 0;
                while (i < n && m_colorKeys[i].time < a_time)
                {
                    i++;
                }
                if (i == 0)
                {
                    color = m_colorKeys[0].color;
                }
                else if (i == n)
                {
                    color = m_colorKeys[n - 1].color;
                }
                else if (mode == GradientMode.Fixed)
                {
                    color = m_colorKeys[i].color;
                }
                else
                {
                    GradientColorKey k0 = m_colorKeys[i - 1];
                    GradientColorKey k1 = m_colorKeys[i];
                    color = Color.Lerp(k0.color, k1.color, Mathf.InverseLerp(k0.time, k1.time, a_time));
                }
            }
            float alpha = 1f;
            int m = m_alphaKeys.Length;
            if (m > 0)
            {
                int j = 0;
                while (j < m && m_alphaKeys[j].time < a_time)
                {
                    j++;
                }
                if (j == 0)
                {
                    alpha = m_alphaKeys[0].alpha;
                }
                else if (j == m)
                {
                    alpha = m_alphaKeys[m - 1].alpha;
                }
                else if (mode == GradientMode.Fixed)
                {
                    alpha = m_alphaKeys[j].alpha;
                }
                else
                {
                    GradientAlphaKey k0 = m_alphaKeys[j - 1];
                    GradientAlphaKey k1 = m_alphaKeys[j];
                    alpha = Mathf.Lerp(k0.alpha, k1.alpha, Mathf.InverseLerp(k0.time, k1.time, a_time));
                }
            }
            color.a = alpha;
            return color;
        }
    }
}
