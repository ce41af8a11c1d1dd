using System;
using UnityEngine;

/// <summary>
/// Container class that hold a Bundle Link string. Fields and properties of this type will be filled in by Unity's serialization.
/// </summary>
[Serializable]
public class AssetBundleLinkContainer
{
    public string m_assetBundleLink;

    public AssetBundleLinkContainer()
    {
    }

    public string AssetBundleLink
    {
        get { return m_assetBundleLink; }
        set { m_assetBundleLink = value; }
    }

    /// <summary>
    /// Checks whether link isn't pointing to an existing asset.
    /// </summary>
    public bool IsNull
    {
        get
        {
            // A link counts as set only when it is non-empty and RefToAsset returns a non-empty
            // name for it.
            if (!string.IsNullOrEmpty(m_assetBundleLink))
            {
                var className = AssetBundleManager.RefToAsset(m_assetBundleLink);
                if (!string.IsNullOrEmpty(className))
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Load the type of asset and return it (or null if the bundle doesn't exist).
    /// </summary>
    /// <typeparam name="T">The type of asset to load.</typeparam>
    /// <returns>An instance of the loaded asset.</returns>
    public T Resolve<T>() where T : UnityEngine.Object
    {
        if (IsNull)
            return null;

        // If this is a component, then find the prefab first and find the individual component.
        if (typeof(Component).IsAssignableFrom(typeof(T)))
        {
            // Load the prefab then grab the matching component from it.
            var prefab = AssetBundleManager.Instance.LoadAsset<GameObject>(AssetBundleLink);
            // Returns null when the prefab has no component of type T.
            return prefab == null ? null : prefab.GetComponent<T>();
        }

        return AssetBundleManager.Instance.LoadAsset<T>(AssetBundleLink);
    }

    /// <summary>
    /// Gives "null" for an unset link, otherwise the name returned by RefToAsset.
    /// </summary>
    public override string ToString()
    {
        return IsNull ? "null" : AssetBundleManager.RefToAsset(m_assetBundleLink);
    }
}
