using System;
using System.Collections.Generic;
using UnityEngine;

namespace Colorblind
{
    /// <summary>
    /// The colour a widget takes for each kind of colour blindness; the normal colour is used for
    /// full colour vision and for any mode without its own entry.
    /// </summary>
    [CreateAssetMenu]
    public class ColorblindMapping : ScriptableObject
    {
        public enum ColorblindMode
        {
            None,
            Protanopia,
            Deuteranopia,
            Tritanopia
        }

        [Serializable]
        public class ModeColor
        {
            public ColorblindMode Mode;
            public Color Color = Color.white;
        }

        [SerializeField]
        private Color m_normalColor = Color.white;

        [SerializeField]
        private List<ModeColor> m_modeColors = new List<ModeColor>();

        /// <summary>
        /// The colour blindness mode the game is currently showing colours for.
        /// </summary>
        public static ColorblindMode CurrentMode { get; set; }

        public Color GetCurrentColor()
        {
            if (CurrentMode != ColorblindMode.None)
            {
                for (int i = 0; i < m_modeColors.Count; i++)
                {
                    ModeColor modeColor = m_modeColors[i];
                    if (modeColor != null && modeColor.Mode == CurrentMode)
                    {
                        return modeColor.Color;
                    }
                }
            }
            return m_normalColor;
        }
    }
}
