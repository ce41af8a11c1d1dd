using System;
using System.Collections.Generic;

/// <summary>
/// The fonts one language puts behind the proxy fonts, matched by key.
/// </summary>
[Serializable]
public class FontSubSet
{
    public string LanguageCode;
    public List<FontSub> FontSubs = new List<FontSub>();
}
