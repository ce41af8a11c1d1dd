/*
 * An asset of named text colour entries. GetTextColour looks an entry up by key, and
 * ApplyColourScheme combines that entry's colour with a label's own HSB colour.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "ColourScheme", menuName = "UI/Colour Schemes", order = 100)]
public class UIColourScheme : ScriptableObject
{
    [System.Serializable]
    public struct ColourScheme
    {
        public string Key;
        public Color Value;
        public bool UseLabelSaturation;
        public bool UseLabelBrightness;
        [Range(0f, 1f)]
        public float BrightnessIncrease;
    }

    public ColourScheme[] m_textColours;

    public IEnumerable<ColourScheme> TextColours
    {
        get
        {
            if (m_textColours != null)
            {
                foreach (var colour in m_textColours)
                    yield return colour;
            }
        }
    }

    public static Color ApplyColourScheme(HSBColor a_color, ColourScheme a_colourScheme)
    {
        // With neither flag set, the scheme colour is returned unchanged. Otherwise the hue comes
        // from the scheme, the brightness can be the label's plus BrightnessIncrease, and the
        // saturation is capped at the label's (label s 0.3 with scheme s 0.8 gives s 0.3).
        if (a_colourScheme.UseLabelBrightness || a_colourScheme.UseLabelSaturation)
        {
            var newColour = HSBColor.FromColor(a_colourScheme.Value);

            if (a_colourScheme.UseLabelBrightness)
            {
                newColour.b = a_color.b + a_colourScheme.BrightnessIncrease;
            }

            if (a_colourScheme.UseLabelSaturation)
            {
                newColour.s = Mathf.Min(a_color.s, newColour.s);
            }

            return newColour.ToColor();
        }
        else
        {
            return a_colourScheme.Value;
        }
    }

    public ColourScheme GetTextColour(string a_key)
    {
        // An unknown key, or a null array, yields a default entry with a null key and an all-zero
        // colour.
        return TextColours.FirstOrDefault(c => c.Key == a_key);
    }
}
