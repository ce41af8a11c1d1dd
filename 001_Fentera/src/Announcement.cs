/// <summary>
/// Bundles what is needed to show one announcement: a string reader and library for its text, a
/// colour scheme key, icon data and format parameters. The four constructors differ only in whether
/// the colour key and icon are given. A missing colour key falls back to DefaultColourSchemeKey,
/// and a missing icon becomes a fresh IconData whose sprite name starts as defaultIcon. Encounters
/// queue these and can move them from one behaviour to another.
/// </summary>
public class Announcement
{
    public static readonly string DefaultColourSchemeKey = "#ANN";

    [System.Serializable]
    public class IconData
    {
        public static readonly string defaultIcon = "icon_info_small";

        public NodeCanvas.Framework.BBParameter<string> SpriteName = new NodeCanvas.Framework.BBParameter<string>(defaultIcon);
    }

    public IStringLibraryReader Reader;
    public StringLibrary Library;
    public string ColourSchemeKey;
    public IconData Icon;
    public object[] Params;

    public Announcement(IStringLibraryReader a_reader, StringLibrary a_lib, params object[] a_params)
    {
        Reader = a_reader;
        Library = a_lib;
        ColourSchemeKey = DefaultColourSchemeKey;
        Icon = new IconData();
        Params = a_params;
    }

    /// <summary>
    /// Passing one string right after a_lib selects this overload, so that string becomes the
    /// colour key, not a format parameter.
    /// </summary>
    public Announcement(IStringLibraryReader a_reader, StringLibrary a_lib, string a_colourSchemeKey, params object[] a_params)
    {
        Reader = a_reader;
        Library = a_lib;
        ColourSchemeKey = a_colourSchemeKey;
        Icon = new IconData();
        Params = a_params;
    }

    public Announcement(IStringLibraryReader a_reader, StringLibrary a_lib, IconData a_iconData, params object[] a_params)
    {
        Reader = a_reader;
        Library = a_lib;
        ColourSchemeKey = DefaultColourSchemeKey;
        Icon = a_iconData;
        Params = a_params;
    }

    public Announcement(IStringLibraryReader a_reader, StringLibrary a_lib, IconData a_iconData, string a_colourSchemeKey, params object[] a_params)
    {
        Reader = a_reader;
        Library = a_lib;
        ColourSchemeKey = a_colourSchemeKey;
        Icon = a_iconData;
        Params = a_params;
    }
}
