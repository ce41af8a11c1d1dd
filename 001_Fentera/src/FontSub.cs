using System;

/// <summary>
/// A font under a key: a proxy font that labels use, or the font a language puts behind that
/// proxy.
/// </summary>
[Serializable]
public class FontSub
{
    public string Key;
    public UIFont Font;
}
