namespace Fentera.Settings.Models
{
    /// <summary>
    /// The languages the game's text is available in.
    /// </summary>
    public enum TextLanguage
    {
        English = 0,
        French,
        German,
        Spanish,
        Russian,
        Japanese,
        Korean,
        Italian,
        PortugueseBrazil,
        ChineseSimplified,
        Polish,
        SpanishLatinAmerica,
    }
}
