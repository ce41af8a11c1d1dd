/*
 * Loads game assets from Unity asset bundles into typed libraries, each indexing its assets by id
 * and by guid, and exposes them through a scene singleton. Start waits for AssetBundleManager to
 * initialize, loads every library in AllAssetLibraries order, bookmarks that base state, and then
 * lets ModManager load mods before IsLoading turns false. LoadModAssets restores the bookmark,
 * reloads the assets of each mod listed in the current save slot using the mod as load context,
 * and reinitializes global blackboards if any blackboard library changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class AssetManager : MonoBehaviour, IGlobalSingleton
{
    public delegate void AssetLoadDelegate();


    /// <summary>
    /// Error means an asset had an empty id or guid. Conflict means its key was already present in
    /// the target dictionary.
    /// </summary>
    public enum AssetLoadWarningType
    {
        Error,
        Conflict
    }


    /// <summary>
    /// Per load pass, each library goes through BeginLoad, then waits while IsLoading, then runs
    /// CompleteLoad. SetBookmark and RevertToBookmark snapshot and restore its contents.
    /// </summary>
    public interface IAssetLibrary
    {
        string BundleName
        {
            get;
        }

        bool IsLoading
        {
            get;
        }

        bool HasBeenModified
        {
            get;
        }



        void BeginLoad(IAssetLoadContext a_context);


        void CompleteLoad(IAssetLoadContext a_context);


        void SetBookmark();


        void RevertToBookmark();
    }


    /// <summary>
    /// BundlePath prefixes each library's bundle name. CanReplaceExistingAssets decides whether a
    /// duplicate key overwrites the stored asset. AddWarning receives key problems.
    /// </summary>
    public interface IAssetLoadContext
    {
        AssetLoadDelegate OnBeginLoad
        {
            get;
        }

        AssetLoadDelegate OnCompleteLoad
        {
            get;
        }

        string BundlePath
        {
            get;
        }

        bool CanReplaceExistingAssets
        {
            get;
        }

        void AddWarning<T>(AssetLoadWarningType a_warningType, IAssetQuery<T> a_assetLibrary, string a_assetKey, IAsset a_asset, IAsset a_otherAsset) where T : UnityEngine.Object, IAsset;
    }


    /// <summary>
    /// Used for the base-game load and for Add without a context. It has no callbacks, an empty
    /// path prefix and no replacement, and it logs warnings as errors.
    /// </summary>
    public class DefaultAssetLoadContext : IAssetLoadContext
    {
        public AssetLoadDelegate OnBeginLoad
        {
            get
            {
                return null;
            }
        }

        public AssetLoadDelegate OnCompleteLoad
        {
            get
            {
                return null;
            }
        }

        public string BundlePath
        {
            get
            {
                return string.Empty;
            }
        }

        public bool CanReplaceExistingAssets
        {
            get
            {
                return false;
            }
        }


        public void AddWarning<T>(AssetLoadWarningType a_warningType, IAssetQuery<T> a_assetLibrary, string a_assetKey, IAsset a_asset, IAsset a_otherAsset) where T : UnityEngine.Object, IAsset
        {
            switch (a_warningType)
            {
                case AssetLoadWarningType.Error:
                    Debug.LogError("Asset added to library without a key : " + (a_asset as UnityEngine.Object), a_asset as UnityEngine.Object);
                    break;
                case AssetLoadWarningType.Conflict:
                    Debug.LogError("Duplicate asset in library : " + a_assetKey + " - " + (a_asset as UnityEngine.Object) + " and  " + (a_otherAsset as UnityEngine.Object), a_asset as UnityEngine.Object);
                    break;
                default:
                    // Reached only for an enum value without a case here.
                    throw new NotSupportedException();
            }
        }
    }


    /// <summary>
    /// Keeps two views of the same assets, one keyed by AssetId and one by AssetGuid, plus a
    /// snapshot of both.
    /// </summary>
    public class AssetLibrary<T> : IAssetQuery<T>, IAssetLibrary where T : UnityEngine.Object, IAsset
    {
        private Dictionary<string, T> m_assetsById = new Dictionary<string, T>();
        private Dictionary<string, T> m_assetsByGuid = new Dictionary<string, T>();

        /// <summary>
        /// SetBookmark fills these with copies of the dictionaries. The asset objects are shared;
        /// only the key-to-asset entries are snapshotted.
        /// </summary>
        private Dictionary<string, T> m_bookmarkAssetsById = new Dictionary<string, T>();
        private Dictionary<string, T> m_bookmarkAssetsByGuid = new Dictionary<string, T>();

        /// <summary>
        /// Pending bundle load between BeginLoad and CompleteLoad. It is null when no bundle file
        /// was found or after CompleteLoad.
        /// </summary>
        private AssetBundleLoadAllAssetsOperation m_load;
        private string m_bundleName;
        /// <summary>
        /// Set when Add stores or replaces an entry. Only RevertToBookmark clears it.
        /// </summary>
        private bool m_hasBeenModified;


        public AssetLibrary(string a_bundleName)
        {
            m_bundleName = a_bundleName;
        }


        /// <summary>
        /// Lists only assets with a non-empty AssetId, because assets without one never enter
        /// m_assetsById.
        /// </summary>
        public IEnumerable<T> Assets
        {
            get
            {
                return m_assetsById.Values;
            }
        }


        public string BundleName
        {
            get
            {
                return m_bundleName;
            }
        }


        public bool IsLoading
        {
            get
            {
                // False when BeginLoad found no bundle file, so LoadAssets moves on without
                // waiting.
                return m_load != null && !m_load.IsDone();
            }
        }


        public bool HasBeenModified
        {
            get
            {
                return m_hasBeenModified;
            }
        }


        /// <summary>
        /// When T derives from Component, the bundle is read as GameObjects and each object's T
        /// component is taken instead.
        /// </summary>
        private bool IsComponent
        {
            get
            {
                var assetType = typeof(T);
                var componentType = typeof(Component);
                return componentType.IsAssignableFrom(assetType);
            }
        }


        /// <summary>
        /// Checks for the file at BaseDownloadingURL + context path + bundle name. For example, an
        /// empty prefix and "cards" checks BaseDownloadingURL + "cards". If no file exists, m_load
        /// stays null and the library is skipped this pass.
        /// </summary>
        public void BeginLoad(IAssetLoadContext a_context)
        {
            string bundlePath = a_context.BundlePath + m_bundleName;
            var instance = AssetBundleManager.Instance;
            string path = instance.BaseDownloadingURL + bundlePath;
            if (System.IO.File.Exists(path))
            {
                m_load = AssetBundleManager.Instance.LoadAllAssetsAsync(bundlePath, (IsComponent) ? typeof(GameObject) : typeof(T));
            }
        }


        /// <summary>
        /// Adds every loaded asset and skips GameObjects lacking a T. Then it drops m_load so the
        /// next pass starts fresh.
        /// </summary>
        public void CompleteLoad(IAssetLoadContext a_context)
        {
            if (m_load == null)
            {
                return;
            }

            if (IsComponent)
            {
                var assets = m_load.GetAllAssets<GameObject>();
                if (assets != null)
                {
                    foreach (var asset in assets)
                    {
                        var component = asset.GetComponent<T>();
                        if (component != null)
                        {
                            Add(component, a_context);
                        }
                    }
                }
            }
            else
            {
                var assets = m_load.GetAllAssets<T>();
                if (assets != null)
                {
                    foreach (var asset in assets)
                    {
                        Add(asset, a_context);
                    }
                }
            }

            m_load = null;
        }


        public void SetBookmark()
        {
            m_bookmarkAssetsById = new Dictionary<string, T>(m_assetsById);
            m_bookmarkAssetsByGuid = new Dictionary<string, T>(m_assetsByGuid);
        }


        /// <summary>
        /// Also resets HasBeenModified, so afterwards it reports only changes made after the
        /// revert.
        /// </summary>
        public void RevertToBookmark()
        {
            m_assetsById = new Dictionary<string, T>(m_bookmarkAssetsById);
            m_assetsByGuid = new Dictionary<string, T>(m_bookmarkAssetsByGuid);
            m_hasBeenModified = false;
        }


        /// <summary>
        /// Checks by guid only, against the last snapshot.
        /// </summary>
        public bool IsBookmarked(IAsset a_asset)
        {
            return m_bookmarkAssetsByGuid.ContainsKey(a_asset.AssetGuid);
        }


        public T GetById(string a_key)
        {
            return Get(m_assetsById, a_key);
        }


        public T GetByGuid(string a_key)
        {
            return Get(m_assetsByGuid, a_key);
        }


        /// <summary>
        /// The guid lookup wins, and the id is tried only when the guid is empty or unknown. For
        /// example, a link whose guid is no longer present but whose id is still present resolves
        /// by id.
        /// </summary>
        public T Get(string a_id, string a_guid)
        {
            T asset = Get(m_assetsByGuid, a_guid);
            if (object.ReferenceEquals(asset, null))
            {
                asset = Get(m_assetsById, a_id);
            }
            return asset;
        }


        /// <summary>
        /// Returns null for a null or empty key, or for a key that is not present.
        /// </summary>
        private T Get(Dictionary<string, T> a_assets, string a_key)
        {
            T asset;
            if (!(string.IsNullOrEmpty(a_key) || !a_assets.TryGetValue(a_key, out asset)))
            {
                return asset;
            }

            return null;
        }


        /// <summary>
        /// Uses the default context, so a duplicate key is logged and never replaces the existing
        /// entry.
        /// </summary>
        public void Add(T a_asset)
        {
            Add(a_asset, new DefaultAssetLoadContext());
        }


        /// <summary>
        /// Id and guid are inserted independently. An asset with an empty guid is still findable by
        /// id, and a conflict in one dictionary does not stop the other insert.
        /// </summary>
        private void Add(T a_asset, IAssetLoadContext a_context)
        {
            Add(m_assetsById, a_asset.AssetId, a_asset, a_context);
            Add(m_assetsByGuid, a_asset.AssetGuid, a_asset, a_context);
        }


        /// <summary>
        /// A duplicate key always raises a Conflict warning. The stored asset changes only when the
        /// context's CanReplaceExistingAssets returns true; the default context keeps the first
        /// asset.
        /// </summary>
        private void Add(Dictionary<string, T> a_assets, string a_key, T a_asset, IAssetLoadContext a_context)
        {
            if (string.IsNullOrEmpty(a_key))
            {
                a_context.AddWarning(AssetLoadWarningType.Error, this, a_key, a_asset, null);
                return;
            }

            T existingValueForKey;
            if (!a_assets.TryGetValue(a_key, out existingValueForKey))
            {
                a_assets.Add(a_key, a_asset);
                m_hasBeenModified = true;
            }
            else
            {
                a_context.AddWarning(AssetLoadWarningType.Conflict, this, a_key, a_asset, existingValueForKey);

                if (a_context.CanReplaceExistingAssets)
                {
                    a_assets[a_key] = a_asset;
                    m_hasBeenModified = true;
                }
            }
        }
    }


    /// <summary>
    /// Set in Awake and cleared in OnDestroy. A second AssetManager would overwrite it.
    /// </summary>
    private static AssetManager m_instance;
    private bool m_assetsLoaded;


    public static AssetManager Instance
    {
        get
        {
            return m_instance;
        }
    }


    public bool IsLoading
    {
        get
        {
            return !m_assetsLoaded;
        }
    }


    /// <summary>
    /// Fixed order in which every pass loads, bookmarks and reverts. A library missing from this
    /// list is never loaded.
    /// </summary>
    private IEnumerable<IAssetLibrary> AllAssetLibraries
    {
        get
        {
            yield return m_cards;
            yield return m_cardMarks;
            yield return m_cardAppearances;
            yield return m_tokenAppearances;
            yield return m_traits;
            yield return m_traitCategories;
            yield return m_challengeSets;
            yield return m_challengeBlackboards;
            yield return m_encounterBlackboards;
            yield return m_otherGlobalBlackboards;
            yield return m_cardSets;
            yield return m_addons;
            yield return m_addonSets;
            yield return m_spices;
            yield return m_scenes;
            yield return m_sceneSets;
            yield return m_mapLayoutSets;
            yield return m_mapLayoutDefinitions;
            yield return m_dungeonDifficulties;
            yield return m_chanceShuffleDifficulties;
            yield return m_wheelSpinDifficulties;
            yield return m_pendulumSwingDifficulties;
            yield return m_aiRefs;
            yield return m_creatureRefs;
            yield return m_trialOutcomes;
            yield return m_shardTypes;
            yield return m_challengeStringLibraries;
        }
    }


    private void Awake()
    {
        m_instance = this;
    }


    private void OnDestroy()
    {
        m_instance = null;
    }


    /// <summary>
    /// Bookmarking before mods load makes the bookmark hold only base-game assets, which
    /// LoadModAssets later restores.
    /// </summary>
    private IEnumerator Start()
    {
        while (AssetBundleManager.Instance == null || !AssetBundleManager.Instance.IsInitialized())
        {
            yield return null;
        }

        var loadContext = new DefaultAssetLoadContext();
        yield return StartCoroutine(LoadAssets(loadContext));

        SetBookmark();

        yield return StartCoroutine(ModManager.Instance.LoadMods());

        m_assetsLoaded = true;
    }


    public IEnumerator LoadModAssets()
    {
        // Captured before the revert, because RevertToBookmark clears HasBeenModified. This way,
        // blackboards changed by previously loaded mods still trigger reinitialization even when
        // the new mod set changes none.
        bool wereGlobalBBsModified = m_challengeBlackboards.HasBeenModified || m_encounterBlackboards.HasBeenModified || m_otherGlobalBlackboards.HasBeenModified;

        RevertToBookmark();

        ModManager modManager = ModManager.Instance;
        var saveSlotData = ProfileManager.Instance.SaveSlotData;
        // Mods load in the order the save slot lists them, so a later mod meets keys from earlier
        // ones as conflicts. Names that GetMod doesn't find are skipped.
        if (saveSlotData != null && saveSlotData.Mods.Count > 0)
        {
            for (int i = 0; i < saveSlotData.Mods.Count; ++i)
            {
                var modState = saveSlotData.Mods[i];
                
                Mod mod = modManager.GetMod(modState.Name);
                if (mod != null)
                {
                    // Each found mod's Error and Conflict flags are cleared before its assets load
                    // again.
                    mod.Error = mod.Conflict = false;
                    yield return LoadAssets(mod);
                }
            }
        }

        if ( wereGlobalBBsModified || m_challengeBlackboards.HasBeenModified || m_encounterBlackboards.HasBeenModified || m_otherGlobalBlackboards.HasBeenModified )
        {
            GlobalBlackboardManager.Init();
        }
    }


    /// <summary>
    /// Each library is started and finished before the next begins, so bundles load one at a time,
    /// yielding a frame while IsLoading.
    /// </summary>
    private IEnumerator LoadAssets(IAssetLoadContext a_context)
    {
        if (a_context.OnBeginLoad != null)
        {
            a_context.OnBeginLoad();
        }

        foreach (IAssetLibrary assetLibrary in AllAssetLibraries)
        {
            assetLibrary.BeginLoad(a_context);

            while (assetLibrary.IsLoading)
            {
                yield return null;
            }
            
            assetLibrary.CompleteLoad(a_context);
        }

        if (a_context.OnCompleteLoad != null)
        {
            a_context.OnCompleteLoad();
        }
    }


    private void SetBookmark()
    {
        foreach (IAssetLibrary assetLibrary in AllAssetLibraries)
        {
            assetLibrary.SetBookmark();
        }
    }


    private void RevertToBookmark()
    {
        foreach (IAssetLibrary assetLibrary in AllAssetLibraries)
        {
            assetLibrary.RevertToBookmark();
        }
    }

    /// <summary>
    /// Unlike ReferenceEquals, this uses Unity's overloaded null check on the stored instance.
    /// </summary>
    public bool HasInstance { get { return m_instance != null; } }
}
