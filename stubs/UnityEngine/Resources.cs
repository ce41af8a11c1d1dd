// Stand-in for the engine's UnityEngine.Resources: loads <assets folder>/Resources/<path>.json (format in AssetLoader.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, List<KeyValuePair<string, Object>>> s_cache = new Dictionary<string, List<KeyValuePair<string, Object>>>();

        private static string Root
        {
            get { return Path.Combine(Application.dataPath, "Resources"); }
        }

        public static Object Load(string a_path)
        {
            return Load(a_path, typeof(Object));
        }

        public static T Load<T>(string a_path) where T : Object
        {
            return (T)Load(a_path, typeof(T));
        }

        public static Object Load(string a_path, Type a_type)
        {
            foreach (KeyValuePair<string, Object> a in LoadFile(Path.Combine(Root, a_path + ".json")))
            {
                Object match = Match(a.Value, a_type);
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }

        public static Object[] LoadAll(string a_path)
        {
            return LoadAll(a_path, typeof(Object));
        }

        public static T[] LoadAll<T>(string a_path) where T : Object
        {
            return Array.ConvertAll(LoadAll(a_path, typeof(T)), o => (T)o);
        }

        public static Object[] LoadAll(string a_path, Type a_type)
        {
            List<Object> found = new List<Object>();
            string dir = Path.Combine(Root, a_path);
            List<string> files = new List<string>();
            if (Directory.Exists(dir))
            {
                files.AddRange(Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
            }
            else
            {
                files.Add(dir + ".json");
            }
            foreach (string file in files)
            {
                foreach (KeyValuePair<string, Object> a in LoadFile(file))
                {
                    Object match = Match(a.Value, a_type);
                    if (match != null)
                    {
                        found.Add(match);
                    }
                }
            }
            return found.ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type a_type)
        {
            return EngineLoop.FindObjects(a_type, true);
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return (T[])EngineLoop.FindObjects(typeof(T), true);
        }

        /// <summary>
        /// Nothing is unloaded in this stub: the operation is only handed to
        /// EngineLoop.CompleteNextFrame, and loaded assets stay in s_cache; in Unity, assets that
        /// are no longer referenced are freed.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            EngineLoop.CompleteNextFrame(op);
            return op;
        }

        private static List<KeyValuePair<string, Object>> LoadFile(string a_file)
        {
            string full = Path.GetFullPath(a_file);
            if (!s_cache.TryGetValue(full, out List<KeyValuePair<string, Object>> assets))
            {
                assets = File.Exists(full) ? AssetLoader.Load(File.ReadAllText(full)) : new List<KeyValuePair<string, Object>>();
                s_cache[full] = assets;
            }
            return assets;
        }

        private static Object Match(Object a_asset, Type a_type)
        {
            if (Object.IsNull(a_asset) || a_asset is SceneTemplate)
            {
                return null;
            }
            if (a_type.IsInstanceOfType(a_asset))
            {
                return a_asset;
            }
            return a_asset is GameObject go && (a_type.IsInterface || typeof(Component).IsAssignableFrom(a_type)) ? go.GetComponent(a_type) : null;
        }

        internal static void ClearCache()
        {
            s_cache.Clear();
        }
    }
}
