// Stand-in for the engine's UnityEngine.AssetBundle family: a bundle is a JSON asset list (format in AssetLoader.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();
        private List<KeyValuePair<string, Object>> m_assets;
        private string m_path;

        private AssetBundle()
        {
        }

        public bool isStreamedSceneAssetBundle
        {
            get { return m_assets.Count > 0 && m_assets.TrueForAll(a => a.Value is SceneTemplate); }
        }

        public static AssetBundle LoadFromFile(string a_path)
        {
            string full = Path.GetFullPath(a_path);
            if (s_loaded.Exists(b => b.m_path == full))
            {
                Debug.LogError("The AssetBundle '" + a_path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            if (!File.Exists(full))
            {
                Debug.LogError("Unable to open archive file: " + a_path);
                return null;
            }
            AssetBundle bundle = new AssetBundle { m_path = full, name = Path.GetFileName(a_path) };
            try
            {
                bundle.m_assets = AssetLoader.Load(File.ReadAllText(full));
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + a_path + "': " + e.Message);
                return null;
            }
            s_loaded.Add(bundle);
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string a_path)
        {
            // The file is read and parsed at once, inside this call, and only the request's
            // completion waits for the next frame, whereas Unity loads in the background.
            AssetBundleCreateRequest request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(a_path) };
            EngineLoop.CompleteNextFrame(request);
            return request;
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles()
        {
            return s_loaded.ToArray();
        }

        public static void UnloadAllAssetBundles(bool a_unloadAllObjects)
        {
            foreach (AssetBundle b in s_loaded.ToArray())
            {
                b.Unload(a_unloadAllObjects);
            }
        }

        public bool Contains(string a_name)
        {
            return Find(a_name, typeof(Object)) != null;
        }

        public string[] GetAllAssetNames()
        {
            // These are the entry names exactly as written in the JSON, not Unity's lowercase
            // project asset paths.
            return m_assets.FindAll(a => !(a.Value is SceneTemplate)).ConvertAll(a => a.Key).ToArray();
        }

        public string[] GetAllScenePaths()
        {
            return m_assets.FindAll(a => a.Value is SceneTemplate).ConvertAll(a => a.Key).ToArray();
        }

        public Object LoadAsset(string a_name)
        {
            return Find(a_name, typeof(Object));
        }

        public Object LoadAsset(string a_name, Type a_type)
        {
            return Find(a_name, a_type);
        }

        public T LoadAsset<T>(string a_name) where T : Object
        {
            return (T)Find(a_name, typeof(T));
        }

        public AssetBundleRequest LoadAssetAsync(string a_name)
        {
            return LoadAssetAsync(a_name, typeof(Object));
        }

        public AssetBundleRequest LoadAssetAsync<T>(string a_name)
        {
            return LoadAssetAsync(a_name, typeof(T));
        }

        public AssetBundleRequest LoadAssetAsync(string a_name, Type a_type)
        {
            Object asset = Find(a_name, a_type);
            return Request(asset == null ? new Object[0] : new[] { asset });
        }

        public Object[] LoadAllAssets()
        {
            return LoadAllAssets(typeof(Object));
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return Array.ConvertAll(LoadAllAssets(typeof(T)), o => (T)o);
        }

        public Object[] LoadAllAssets(Type a_type)
        {
            List<Object> found = new List<Object>();
            foreach (KeyValuePair<string, Object> a in m_assets)
            {
                Object match = Match(a.Value, a_type);
                if (match != null)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            return Request(LoadAllAssets());
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>()
        {
            return Request(LoadAllAssets(typeof(T)));
        }

        public AssetBundleRequest LoadAllAssetsAsync(Type a_type)
        {
            return Request(LoadAllAssets(a_type));
        }

        public void Unload(bool a_unloadAllLoadedObjects)
        {
            s_loaded.Remove(this);
            if (a_unloadAllLoadedObjects && m_assets != null)
            {
                foreach (KeyValuePair<string, Object> a in m_assets)
                {
                    EngineLoop.DestroyNow(a.Value);
                }
            }
            m_destroyed = true;
        }

        private static AssetBundleRequest Request(Object[] a_assets)
        {
            // Callers get the assets already found before this request is made; only its done
            // state waits for the next frame.
            AssetBundleRequest request = new AssetBundleRequest { allAssets = a_assets, asset = a_assets.Length > 0 ? a_assets[0] : null };
            EngineLoop.CompleteNextFrame(request);
            return request;
        }

        private Object Find(string a_name, Type a_type)
        {
            string key = Key(a_name);
            foreach (KeyValuePair<string, Object> a in m_assets)
            {
                if (Key(a.Key) == key)
                {
                    Object match = Match(a.Value, a_type);
                    if (match != null)
                    {
                        return match;
                    }
                }
            }
            return null;
        }

        private static string Key(string a_name)
        {
            return Path.GetFileNameWithoutExtension(a_name ?? string.Empty).ToLowerInvariant();
        }

        private static Object Match(Object a_asset, Type a_type)
        {
            if (a_asset is SceneTemplate || IsNull(a_asset))
            {
                return null;
            }
            if (a_type.IsInstanceOfType(a_asset))
            {
                return a_asset;
            }
            return a_asset is GameObject go && (a_type.IsInterface || typeof(Component).IsAssignableFrom(a_type)) ? go.GetComponent(a_type) : null;
        }

        internal static Object FindLoaded(string a_name)
        {
            foreach (AssetBundle b in s_loaded)
            {
                Object found = b.Find(a_name, typeof(Object));
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal static void InstantiateScene(string a_sceneName)
        {
            string key = Key(a_sceneName);
            foreach (AssetBundle b in s_loaded)
            {
                foreach (KeyValuePair<string, Object> a in b.m_assets)
                {
                    if (a.Value is SceneTemplate scene && Key(a.Key) == key)
                    {
                        foreach (GameObject root in scene.m_roots)
                        {
                            GameObject clone = Cloner.CloneTree(root, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
                            EngineLoop.MakeLive(clone);
                        }
                        return;
                    }
                }
            }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }

        public Object[] allAssets { get; internal set; }
    }

    public class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, string[]> m_dependencies;

        internal AssetBundleManifest(Dictionary<string, string[]> a_dependencies)
        {
            m_dependencies = a_dependencies;
        }

        public string[] GetAllAssetBundles()
        {
            return new List<string>(m_dependencies.Keys).ToArray();
        }

        public string[] GetAllAssetBundlesWithVariant()
        {
            return Array.FindAll(GetAllAssetBundles(), b => b.Contains("."));
        }

        public string[] GetDirectDependencies(string a_bundleName)
        {
            return m_dependencies.TryGetValue(a_bundleName, out string[] deps) ? (string[])deps.Clone() : new string[0];
        }

        public string[] GetAllDependencies(string a_bundleName)
        {
            List<string> all = new List<string>();
            Stack<string> todo = new Stack<string>(GetDirectDependencies(a_bundleName));
            while (todo.Count > 0)
            {
                string dep = todo.Pop();
                if (dep != a_bundleName && !all.Contains(dep))
                {
                    all.Add(dep);
                    foreach (string d in GetDirectDependencies(dep))
                    {
                        todo.Push(d);
                    }
                }
            }
            return all.ToArray();
        }
    }
}
