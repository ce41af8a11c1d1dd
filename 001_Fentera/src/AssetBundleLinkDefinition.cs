using System;

/// <summary>
/// The bundle link that will appear as a pop-up in the inspector, allowing the user to select an asset with the given attributes.
/// </summary>
[Serializable]
public abstract class AssetBundleLinkDefinition : AssetBundleLinkContainer
{
    /// <summary>
    /// Subclasses supply the same values AssetBundleLinkAttribute takes: the type, the default
    /// bundle and the required flag.
    /// </summary>
    protected abstract Type LinkType { get; }
    protected abstract string LinkDefaultBundle { get; }
    protected abstract bool LinkRequired { get; }
}
