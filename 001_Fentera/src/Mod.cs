/*
 * A component on a mod's prefab that carries the mod's name, dependencies, localized title and
 * description, tags, preview image and publishing data. It also serves as the asset load context
 * while that mod's assets are registered. Its name gives the bundle folder, so
 * MakeAssetBundlePath("Castle") yields "mod/castle/" and bundle names are appended to that. During
 * loading, AddWarning logs duplicate-key conflicts and keyless assets and sets the Conflict or
 * Error flag; nothing in this class clears them again.
 */
using System;
using UnityEngine;

public class Mod : MonoBehaviour, IStringLibraryOwner, IAsset, AssetManager.IAssetLoadContext
{
    /// <summary>
    /// Path of the prefab inside each mod's "mod" bundle that holds this component; ModManager
    /// loads it by this path.
    /// </summary>
    public static readonly string ModAssetPath = "Assets/Mod.prefab";
    [SerializeField]
    string m_modName;
    [SerializeField]
    string[] m_modDependencies = new string[0];
    [SerializeField]
    StringLink m_title;
    [SerializeField]
    StringLink m_description;
    [SerializeField]
    string[] m_tags = new string[0];
    [SerializeField]
    Texture2D m_previewImage;
    /// <summary>
    /// Hidden from the inspector, so these three are meant to be written through their public
    /// setters rather than edited by hand.
    /// </summary>
    [SerializeField, HideInInspector]
    ulong m_publishedFileId;
    [SerializeField, HideInInspector]
    int m_svnBuild;
    [SerializeField, HideInInspector]
    string m_version;

    /// <summary>
    /// Only stored and exposed here for the asset manager; this class never invokes them.
    /// </summary>
    AssetManager.AssetLoadDelegate m_onBeginLoad;
    AssetManager.AssetLoadDelegate m_onCompleteLoad;

    /// <summary>
    /// Not serialized, so both flags start false on every load and are raised only by AddWarning or
    /// the public setters.
    /// </summary>
    bool m_error;
    bool m_conflict;

    public string ModName
    {
        get
        {
            return m_modName;
        }

        set
        {
            m_modName = value;
        }
    }

    public string[] ModDependencies
    {
        get
        {
            return m_modDependencies;
        }
    }

    public StringLink Title
    {
        get
        {
            return m_title;
        }
    }

    public StringLink Description
    {
        get
        {
            return m_description;
        }
    }

    public Texture2D PreviewImage
    {
        get
        {
            return m_previewImage;
        }
    }

    public string[] Tags
    {
        get
        {
            return m_tags;
        }
    }

    public ulong PublishedFileId
    {
        get
        {
            return m_publishedFileId;
        }

        set
        {
            m_publishedFileId = value;
        }
    }

    public int SVNBuild
    {
        get
        {
            return m_svnBuild;
        }

        set
        {
            m_svnBuild = value;
        }
    }

    public string Version
    {
        get
        {
            return m_version;
        }

        set
        {
            m_version = value;
        }
    }

    public bool Error
    {
        get
        {
            return m_error;
        }

        set
        {
            m_error = value;
        }
    }

    public bool Conflict
    {
        get
        {
            return m_conflict;
        }

        set
        {
            m_conflict = value;
        }
    }

    public static string MakeAssetBundleName(string a_modName, string a_bundleName)
    {
        return MakeAssetBundlePath(a_modName) + a_bundleName;
    }

    /// <summary>
    /// Returns an empty string for a null or empty name, so MakeAssetBundleName then yields the
    /// bare bundle name. Otherwise the name is lowercased, e.g. "MyMod" gives "mod/mymod/" and
    /// MakeAssetBundleName("MyMod", "mod") gives "mod/mymod/mod".
    /// </summary>
    public static string MakeAssetBundlePath(string a_modName)
    {
        if (string.IsNullOrEmpty(a_modName))
            return string.Empty;

        return "mod/" + a_modName.ToLower() + "/";
    }

    public StringLibrary StringLibrary
    {
        get
        {
            // Looks the component up on the same GameObject on every access and yields null if
            // none is attached.
            return GetComponent<LocalStringLibrary>();
        }
    }

    /// <summary>
    /// The mod name as typed, unlike BundlePath, which lowercases it.
    /// </summary>
    public string AssetId
    {
        get
        {
            return m_modName;
        }
    }

    public string AssetGuid
    {
        get
        {
            // Mods have no asset GUID, so this is always null.
            return null;
        }
    }

    public AssetManager.AssetLoadDelegate OnBeginLoad
    {
        get
        {
            return m_onBeginLoad;
        }

        set
        {
            m_onBeginLoad = value;
        }
    }

    public AssetManager.AssetLoadDelegate OnCompleteLoad
    {
        get
        {
            return m_onCompleteLoad;
        }

        set
        {
            m_onCompleteLoad = value;
        }
    }

    public string BundlePath
    {
        get
        {
            return MakeAssetBundlePath(ModName);
        }
    }

    public bool CanReplaceExistingAssets
    {
        get
        {
            return true;
        }
    }

    public void AddWarning<T>(AssetManager.AssetLoadWarningType a_warningType, IAssetQuery<T> a_assetLibrary, string a_assetKey, IAsset a_asset, IAsset a_otherAsset) where T : UnityEngine.Object, IAsset
    {
        switch (a_warningType)
        {
            case AssetManager.AssetLoadWarningType.Conflict:
                // A duplicate only counts as a conflict when the other asset is not bookmarked in
                // the library; a bookmarked duplicate passes without logging or flagging.
                if (!a_assetLibrary.IsBookmarked(a_otherAsset))
                {
                    Debug.LogError("Duplicate asset in library : " + a_assetKey + " - " + (a_asset as UnityEngine.Object) + " and  " + (a_otherAsset as UnityEngine.Object), a_asset as UnityEngine.Object);

                    Conflict = true;
                }
                break;
            case AssetManager.AssetLoadWarningType.Error:
                Debug.LogError("Asset added to library without a key : " + (a_asset as UnityEngine.Object), a_asset as UnityEngine.Object);
                Error = true;
                break;
            // Any warning type other than Conflict or Error throws.
            default:
                throw new NotSupportedException();
        }
    }
}
