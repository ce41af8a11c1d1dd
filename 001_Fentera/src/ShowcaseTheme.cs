using UnityEngine;

/// <summary>
/// Describes colours for setting up showcase panels.
/// </summary>
public class ShowcaseTheme : ScriptableObject
{
    public UIShowcasePanelLayout LayoutPrefab;
    public Texture2D HeadingTexture;
    public Color HeadingSpriteColour;
    public Color OverlayColour;
    /// <summary>
    /// The other colours are used at runtime; this one is not.
    /// </summary>
    public Color BackgroundColour; // Only used in editor debug
    public bool UseColour = true;
}
