using System;

namespace Fentera.Data
{
    /// <summary>
    /// The hero's chosen look. Each option keeps a flag telling whether the player has chosen it,
    /// so a default value can be told apart from a choice of that same value.
    /// </summary>
    [Serializable]
    public class CustomisationData
    {
        public int Gender;
        public bool GenderSet;
        public int Ethnicity;
        public bool EthnicitySet;
        public int Style;
        public bool StyleSet;
        public int Sigil;
        public bool SigilSet;
        public int Colour;
        public bool ColourSet;
        public int HairColour;
        public bool HairColourSet;
    }
}
