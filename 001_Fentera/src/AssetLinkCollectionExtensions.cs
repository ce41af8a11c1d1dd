using System.Collections.Generic;

/// <summary>
/// Resolves a collection of links whose asset type follows from the link type (a CardLink list
/// gives cards), so callers need not name both the link and the asset type.
/// </summary>
public static class AssetLinkCollectionExtensions
{
    /// <summary>
    /// The linked asset of each link, in order; a null link gives a null entry.
    /// </summary>
    public static IEnumerable<T> Resolve<T>(this IEnumerable<AssetLink<T>> a_links) where T : UnityEngine.Object, IAsset
    {
        return AssetLinkEnumerableExtensions.Resolve<AssetLink<T>, T>(a_links);
    }
}
