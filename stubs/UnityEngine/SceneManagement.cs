// Stand-in for the engine's UnityEngine.SceneManagement: named scenes holding root objects; scenes found in loaded JSON bundles are instantiated on load.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly int m_handle;

        internal Scene(int a_handle)
        {
            m_handle = a_handle;
        }

        public int handle
        {
            get { return m_handle; }
        }

        public string name
        {
            get { return SceneManager.Info(m_handle)?.m_name; }
        }

        public string path
        {
            get { return SceneManager.Info(m_handle)?.m_path; }
        }

        public int buildIndex
        {
            get { return SceneManager.Info(m_handle)?.m_buildIndex ?? -1; }
        }

        public bool isLoaded
        {
            get { return SceneManager.Info(m_handle)?.m_loaded ?? false; }
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public bool IsValid()
        {
            return SceneManager.Info(m_handle) != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            // An invalid or unloaded scene gives an empty array here, where Unity throws an
            // ArgumentException.
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (ReferenceEquals(go.transform.m_parent, null) && go.m_scene == m_handle)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene a_a, Scene a_b)
        {
            return a_a.m_handle == a_b.m_handle;
        }

        public static bool operator !=(Scene a_a, Scene a_b)
        {
            return a_a.m_handle != a_b.m_handle;
        }

        public override bool Equals(object a_other)
        {
            return a_other is Scene s && s.m_handle == m_handle;
        }

        public override int GetHashCode()
        {
            return m_handle;
        }
    }

    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            internal int m_handle;
            internal string m_name;
            internal string m_path;
            internal bool m_loaded;
            // The first scene is the build's scene 0; a scene loaded from a bundle has no index in the build.
            internal int m_buildIndex = -1;
        }

        internal const int DontDestroyOnLoadHandle = -1;
        private static readonly List<SceneInfo> s_scenes = new List<SceneInfo>();
        private static readonly SceneInfo s_dontDestroy = new SceneInfo { m_handle = DontDestroyOnLoadHandle, m_name = "DontDestroyOnLoad", m_path = "", m_loaded = true };
        private static int s_nextHandle = 1;
        private static int s_active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount
        {
            get { return s_scenes.Count; }
        }

        internal static int ActiveHandle
        {
            get
            {
                if (s_scenes.Count == 0)
                {
                    SceneInfo first = NewScene("Main");
                    first.m_buildIndex = 0;
                    s_active = first.m_handle;
                }
                return s_active;
            }
        }

        internal static SceneInfo Info(int a_handle)
        {
            return a_handle == DontDestroyOnLoadHandle ? s_dontDestroy : s_scenes.Find(s => s.m_handle == a_handle);
        }

        private static SceneInfo NewScene(string a_name)
        {
            SceneInfo info = new SceneInfo { m_handle = s_nextHandle++, m_name = a_name, m_path = "Assets/" + a_name + ".unity", m_loaded = true };
            s_scenes.Add(info);
            return info;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveHandle);
        }

        public static bool SetActiveScene(Scene a_scene)
        {
            SceneInfo info = Info(a_scene.handle);
            if (info == null || !info.m_loaded || info == s_dontDestroy)
            {
                return false;
            }
            s_active = info.m_handle;
            return true;
        }

        public static Scene GetSceneAt(int a_index)
        {
            return new Scene(s_scenes[a_index].m_handle);
        }

        public static Scene GetSceneByName(string a_name)
        {
            SceneInfo info = s_scenes.Find(s => s.m_name == a_name || s.m_path == a_name);
            return new Scene(info?.m_handle ?? 0);
        }

        public static Scene CreateScene(string a_name)
        {
            s_active = ActiveHandle;
            return new Scene(NewScene(a_name).m_handle);
        }

        public static void LoadScene(string a_sceneName)
        {
            LoadScene(a_sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string a_sceneName, LoadSceneMode a_mode)
        {
            if (a_mode == LoadSceneMode.Single)
            {
                foreach (SceneInfo old in s_scenes.ToArray())
                {
                    Unload(old);
                }
            }
            SceneInfo info = NewScene(System.IO.Path.GetFileNameWithoutExtension(a_sceneName));
            int previous = s_active;
            s_active = info.m_handle;
            // The scene's objects are created at once, inside this call; Unity's LoadScene
            // finishes the load in the next frame.
            AssetBundle.InstantiateScene(a_sceneName);
            if (a_mode == LoadSceneMode.Additive && Info(previous) != null)
            {
                s_active = previous;
            }
            else
            {
                Time.LevelLoaded();
            }
            sceneLoaded?.Invoke(new Scene(info.m_handle), a_mode);
        }

        public static AsyncOperation LoadSceneAsync(string a_sceneName, LoadSceneMode a_mode = LoadSceneMode.Single)
        {
            // The load is already complete when this returns, and only the operation waits a
            // frame; Unity loads over later frames.
            LoadScene(a_sceneName, a_mode);
            AsyncOperation op = new AsyncOperation();
            EngineLoop.CompleteNextFrame(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string a_sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(a_sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene a_scene)
        {
            // Any loaded scene is unloaded here, even the last one; Unity refuses to unload the
            // only loaded scene and returns null.
            SceneInfo info = s_scenes.Find(s => s.m_handle == a_scene.handle);
            if (info != null)
            {
                Unload(info);
            }
            AsyncOperation op = new AsyncOperation();
            EngineLoop.CompleteNextFrame(op);
            return op;
        }

        private static void Unload(SceneInfo a_info)
        {
            foreach (GameObject root in new Scene(a_info.m_handle).GetRootGameObjects())
            {
                EngineLoop.DestroyNow(root);
            }
            a_info.m_loaded = false;
            s_scenes.Remove(a_info);
            if (s_active == a_info.m_handle)
            {
                // With no scene left, the active handle becomes 0, which is an invalid scene;
                // Unity always keeps one scene loaded.
                s_active = s_scenes.Count > 0 ? s_scenes[0].m_handle : 0;
            }
        }

        internal static void Reset()
        {
            s_scenes.Clear();
            s_active = 0;
            sceneLoaded = null;
        }
    }
}
