using System;
using System.Collections.Generic;
using System.IO;
using AssetBundles;
using UnityEngine;

/// <summary>
/// Loads asset bundles from the folder at BaseDownloadingURL, keeps them (with the bundles they
/// depend on, as listed by the AssetBundleManifest) loaded and reference counted, and runs the
/// asset and level load operations that are waiting on them.
///
/// An asset bundle link is "bundle:asset", for example "cardart:Assets/Art/Cards/Goblin.png":
/// the bundle's name, which is its file name under BaseDownloadingURL, and the asset's path or
/// name inside that bundle.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
    private const char k_linkSeparator = ':';
    private const string k_manifestAssetName = "AssetBundleManifest";

    private AssetBundleManifest m_assetBundleManifest = null;
    private AssetBundleLoadManifestOperation m_manifestOperation = null;
    private bool m_isInitialized = false;

    private Dictionary<string, LoadedAssetBundle> m_loadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
    private Dictionary<string, string> m_downloadingErrors = new Dictionary<string, string>();
    private Dictionary<string, string[]> m_dependencies = new Dictionary<string, string[]>();
    private List<AssetBundleLoadOperation> m_inProgressOperations = new List<AssetBundleLoadOperation>();
    private Dictionary<string, AssetBundleLoadLevelOperation> m_levelOperations = new Dictionary<string, AssetBundleLoadLevelOperation>();

    public static AssetBundleManager Instance { get; private set; }

    /// <summary>
    /// The folder the bundles are read from, ending with a separator, so a bundle's path is
    /// BaseDownloadingURL + its name.
    /// </summary>
    public string BaseDownloadingURL { get; private set; }

    /// <summary>
    /// Set by the manifest load operation once the manifest bundle has been read.
    /// </summary>
    public AssetBundleManifest AssetBundleManifestObject
    {
        set { m_assetBundleManifest = value; }
    }

    /// <summary>
    /// True once the manifest has been read (or found missing), after which bundles can be loaded
    /// with their dependencies.
    /// </summary>
    public bool IsInitialized()
    {
        return m_isInitialized;
    }

    #region Asset bundle links

    /// <summary>
    /// The asset part of a link, or null when the link has none.
    /// </summary>
    public static string RefToAsset(string a_ref)
    {
        string assetBundleName;
        string assetName;
        RefToBundleAndAsset(a_ref, out assetBundleName, out assetName);
        return assetName;
    }

    /// <summary>
    /// Splits a link into its bundle and asset parts; both are null when the link is empty or has
    /// no separator.
    /// </summary>
    public static void RefToBundleAndAsset(string a_ref, out string a_assetBundleName, out string a_assetName)
    {
        a_assetBundleName = null;
        a_assetName = null;

        if (string.IsNullOrEmpty(a_ref))
        {
            return;
        }

        int separator = a_ref.IndexOf(k_linkSeparator);
        if (separator <= 0)
        {
            return;
        }

        a_assetBundleName = a_ref.Substring(0, separator).Trim();
        a_assetName = a_ref.Substring(separator + 1).Trim();
    }

    #endregion

    #region Loading

    /// <summary>
    /// Loads an asset at once, loading its bundle first if needed. Null when the link, the bundle
    /// or the asset is missing.
    /// </summary>
    public T LoadAsset<T>(string a_assetBundleLink) where T : UnityEngine.Object
    {
        string assetBundleName;
        string assetName;
        RefToBundleAndAsset(a_assetBundleLink, out assetBundleName, out assetName);
        if (string.IsNullOrEmpty(assetBundleName) || string.IsNullOrEmpty(assetName))
        {
            return null;
        }

        return LoadAsset<T>(assetBundleName, assetName);
    }

    public T LoadAsset<T>(string a_assetBundleName, string a_assetName) where T : UnityEngine.Object
    {
        if (!LoadAssetBundle(a_assetBundleName))
        {
            return null;
        }

        string error;
        LoadedAssetBundle bundle = GetLoadedAssetBundle(a_assetBundleName, out error);
        if (bundle == null)
        {
            Debug.LogError(error);
            return null;
        }

        T asset = bundle.m_AssetBundle.LoadAsset<T>(a_assetName);
        if (asset == null)
        {
            Debug.LogWarning("Asset " + a_assetName + " of type " + typeof(T).Name + " not found in asset bundle " + a_assetBundleName);
        }
        return asset;
    }

    /// <summary>
    /// Starts loading an asset. Null when the link is empty or the bundle cannot be loaded.
    /// </summary>
    public AssetBundleLoadAssetOperation LoadAssetAsync<T>(string a_assetBundleLink) where T : UnityEngine.Object
    {
        string assetBundleName;
        string assetName;
        RefToBundleAndAsset(a_assetBundleLink, out assetBundleName, out assetName);
        if (string.IsNullOrEmpty(assetBundleName) || string.IsNullOrEmpty(assetName))
        {
            return null;
        }

        return LoadAssetAsync<T>(assetBundleName, assetName);
    }

    public AssetBundleLoadAssetOperation LoadAssetAsync<T>(string a_assetBundleName, string a_assetName) where T : UnityEngine.Object
    {
        if (!LoadAssetBundle(a_assetBundleName))
        {
            return null;
        }

        AssetBundleLoadAssetOperation operation = new AssetBundleLoadAssetOperationFull(a_assetBundleName, a_assetName, typeof(T));
        StartOperation(operation);
        return operation;
    }

    /// <summary>
    /// Starts loading every asset of a_type in a bundle. Null when the bundle cannot be loaded.
    /// </summary>
    public AssetBundleLoadAllAssetsOperation LoadAllAssetsAsync(string a_assetBundleName, Type a_type)
    {
        if (!LoadAssetBundle(a_assetBundleName))
        {
            return null;
        }

        AssetBundleLoadAllAssetsOperation operation = new AssetBundleLoadAllAssetsOperationFull(a_assetBundleName, a_type);
        StartOperation(operation);
        return operation;
    }

    public AssetBundleLoadOperation LoadLevelAsync(string a_assetBundleLink, bool a_isAdditive, bool a_allowSceneActivation)
    {
        string assetBundleName;
        string levelName;
        RefToBundleAndAsset(a_assetBundleLink, out assetBundleName, out levelName);
        if (string.IsNullOrEmpty(assetBundleName) || string.IsNullOrEmpty(levelName))
        {
            // An operation is still returned; it ends at once, reporting that there is no bundle.
            assetBundleName = string.Empty;
            levelName = a_assetBundleLink ?? string.Empty;
        }

        return LoadLevelAsync(assetBundleName, levelName, a_isAdditive, a_allowSceneActivation);
    }

    /// <summary>
    /// Starts loading a scene from a bundle. A scene that is already being loaded is not loaded
    /// twice: its running operation is returned, and activation is allowed on it if asked for.
    /// </summary>
    public AssetBundleLoadOperation LoadLevelAsync(string a_assetBundleName, string a_levelName, bool a_isAdditive, bool a_allowSceneActivation)
    {
        a_assetBundleName = a_assetBundleName ?? string.Empty;
        a_levelName = a_levelName ?? string.Empty;
        string key = a_assetBundleName + k_linkSeparator + a_levelName;

        AssetBundleLoadLevelOperation operation;
        if (m_levelOperations.TryGetValue(key, out operation))
        {
            if (a_allowSceneActivation)
            {
                operation.AllowSceneActivation = true;
            }
            return operation;
        }

        // A bundle that fails to load leaves its error for the operation to report.
        LoadAssetBundle(a_assetBundleName);

        operation = new AssetBundleLoadLevelOperation(a_assetBundleName, a_levelName, a_isAdditive, a_allowSceneActivation);
        StartOperation(operation);
        m_levelOperations.Add(key, operation);
        return operation;
    }

    /// <summary>
    /// Releases a reference to a bundle, and one to each of its dependencies when a_unloadDependencies
    /// is set. A bundle is unloaded when no references remain; a_unloadAllLoadedObjects also
    /// destroys the assets that were loaded from it.
    /// </summary>
    public void UnloadAssetBundle(string a_assetBundleName, bool a_unloadAllLoadedObjects, bool a_unloadDependencies)
    {
        if (string.IsNullOrEmpty(a_assetBundleName))
        {
            return;
        }

        UnloadAssetBundleInternal(a_assetBundleName, a_unloadAllLoadedObjects);

        string[] dependencies;
        if (a_unloadDependencies && m_dependencies.TryGetValue(a_assetBundleName, out dependencies))
        {
            if (!m_loadedAssetBundles.ContainsKey(a_assetBundleName))
            {
                m_dependencies.Remove(a_assetBundleName);
            }

            foreach (string dependency in dependencies)
            {
                UnloadAssetBundleInternal(dependency, a_unloadAllLoadedObjects);
            }
        }
    }

    /// <summary>
    /// The bundle once it and all its dependencies are loaded; null while waiting or on failure,
    /// with a_error set on failure.
    /// </summary>
    public LoadedAssetBundle GetLoadedAssetBundle(string a_assetBundleName, out string a_error)
    {
        if (m_downloadingErrors.TryGetValue(a_assetBundleName, out a_error))
        {
            return null;
        }

        LoadedAssetBundle bundle;
        if (!m_loadedAssetBundles.TryGetValue(a_assetBundleName, out bundle))
        {
            return null;
        }

        // No dependencies are recorded, only the bundle itself is required.
        string[] dependencies;
        if (!m_dependencies.TryGetValue(a_assetBundleName, out dependencies))
        {
            return bundle;
        }

        // Make sure all dependencies are loaded
        foreach (string dependency in dependencies)
        {
            if (m_downloadingErrors.TryGetValue(dependency, out a_error))
            {
                return null;
            }

            if (!m_loadedAssetBundles.ContainsKey(dependency))
            {
                return null;
            }
        }

        return bundle;
    }

    #endregion

    #region Internals

    /// <summary>
    /// Runs the operation's first update at once and keeps it updating every frame while it needs
    /// it. Returns true if it was kept.
    /// </summary>
    private bool StartOperation(AssetBundleLoadOperation a_operation)
    {
        if (a_operation.Update())
        {
            m_inProgressOperations.Add(a_operation);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes a reference to a bundle, loading it and its dependencies if it is not loaded yet.
    /// Returns false if it could not be loaded.
    /// </summary>
    private bool LoadAssetBundle(string a_assetBundleName)
    {
        if (string.IsNullOrEmpty(a_assetBundleName))
        {
            m_downloadingErrors[string.Empty] = "No asset bundle name given";
            return false;
        }

        // Dependencies come first, so references into them resolve when the bundle is read.
        if (!m_loadedAssetBundles.ContainsKey(a_assetBundleName))
        {
            LoadDependencies(a_assetBundleName);
        }

        return LoadAssetBundleInternal(a_assetBundleName);
    }

    private bool LoadAssetBundleInternal(string a_assetBundleName)
    {
        LoadedAssetBundle bundle;
        if (m_loadedAssetBundles.TryGetValue(a_assetBundleName, out bundle))
        {
            bundle.m_ReferencedCount++;
            return true;
        }

        // A bundle that failed before may have been installed since, so it is tried again.
        bool failedBefore = m_downloadingErrors.Remove(a_assetBundleName);

        string path = BaseDownloadingURL + a_assetBundleName;
        AssetBundle assetBundle = File.Exists(path) ? AssetBundle.LoadFromFile(path) : null;
        if (assetBundle == null)
        {
            string error = File.Exists(path) ? a_assetBundleName + " is not a valid asset bundle." : "Asset bundle " + a_assetBundleName + " not found at " + path;
            m_downloadingErrors.Add(a_assetBundleName, error);
            if (!failedBefore)
            {
                Debug.LogWarning(error);
            }
            return false;
        }

        m_loadedAssetBundles.Add(a_assetBundleName, new LoadedAssetBundle(assetBundle));
        return true;
    }

    /// <summary>
    /// Loads the bundles a bundle depends on, as listed by the manifest. Without a manifest no
    /// dependencies are known.
    /// </summary>
    private void LoadDependencies(string a_assetBundleName)
    {
        if (m_assetBundleManifest == null)
        {
            return;
        }

        string[] dependencies = m_assetBundleManifest.GetAllDependencies(a_assetBundleName);
        if (dependencies.Length == 0)
        {
            return;
        }

        m_dependencies[a_assetBundleName] = dependencies;
        foreach (string dependency in dependencies)
        {
            LoadAssetBundleInternal(dependency);
        }
    }

    private void UnloadAssetBundleInternal(string a_assetBundleName, bool a_unloadAllLoadedObjects)
    {
        LoadedAssetBundle bundle;
        if (!m_loadedAssetBundles.TryGetValue(a_assetBundleName, out bundle))
        {
            return;
        }

        if (--bundle.m_ReferencedCount <= 0)
        {
            bundle.m_AssetBundle.Unload(a_unloadAllLoadedObjects);
            m_loadedAssetBundles.Remove(a_assetBundleName);
        }
    }

    /// <summary>
    /// Reads the manifest bundle if there is one; without it the manager is ready at once, with no
    /// dependencies known.
    /// </summary>
    private void Initialize()
    {
        string manifestBundleName = Utility.AssetBundlesOutputPath;
        if (File.Exists(BaseDownloadingURL + manifestBundleName) && LoadAssetBundleInternal(manifestBundleName))
        {
            m_manifestOperation = new AssetBundleLoadManifestOperation(manifestBundleName, k_manifestAssetName, typeof(AssetBundleManifest));
            StartOperation(m_manifestOperation);
        }
        else
        {
            m_isInitialized = true;
        }
    }

    #endregion

    #region Unity Lifecycle

    private void Awake()
    {
        Instance = this;

        string folder = Application.streamingAssetsPath;
        BaseDownloadingURL = folder.EndsWith("/") || folder.EndsWith("\\") ? folder : folder + "/";

        Initialize();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        for (int i = 0; i < m_inProgressOperations.Count;)
        {
            AssetBundleLoadOperation operation = m_inProgressOperations[i];
            if (operation.Update())
            {
                i++;
            }
            else
            {
                m_inProgressOperations.RemoveAt(i);
            }
        }

        // A scene load stays shared until it has finished.
        if (m_levelOperations.Count > 0)
        {
            List<string> finished = null;
            foreach (KeyValuePair<string, AssetBundleLoadLevelOperation> levelOperation in m_levelOperations)
            {
                if (levelOperation.Value.IsDone())
                {
                    finished = finished ?? new List<string>();
                    finished.Add(levelOperation.Key);
                }
            }

            if (finished != null)
            {
                foreach (string key in finished)
                {
                    m_levelOperations.Remove(key);
                }
            }
        }

        if (m_manifestOperation != null && m_manifestOperation.IsDone())
        {
            m_inProgressOperations.Remove(m_manifestOperation);
            m_manifestOperation = null;
            m_isInitialized = true;
        }
    }

    #endregion
}
