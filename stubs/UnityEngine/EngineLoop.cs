// Stand-in for the engine's player loop: scene registry, lifecycle messages, frame order and end-of-frame destruction; host hooks.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_assets = new List<Object>();
        private static readonly List<(Object obj, float due)> s_destroyQueue = new List<(Object, float)>();
        private static readonly List<AsyncOperation> s_completeNextFrame = new List<AsyncOperation>();

        public static void Configure(string a_dataPath, string a_assetsPath)
        {
            Application.Configure(a_dataPath, a_assetsPath);
        }

        public static void Step()
        {
            Input.BeginFrame();
            Time.BeginFrame();
            foreach (AsyncOperation op in s_completeNextFrame.ToArray())
            {
                s_completeNextFrame.Remove(op);
                op.Complete();
            }
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_started && mb.m_awoken && mb.enabled && mb.gameObject.IsLive && !mb.m_destroyed)
                {
                    mb.m_started = true;
                    if (Messages.Call(mb, "Start", null, false) is System.Collections.IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            while (Time.StepFixed())
            {
                Broadcast("FixedUpdate");
                Coroutines.Run(Coroutines.Wait.FixedUpdate);
            }
            Time.EndFixed();
            Broadcast("Update");
            Invokes.Run();
            Coroutines.Run(Coroutines.Wait.NextFrame);
            Animator.UpdateAll(Time.deltaTime);
            AI.NavMeshAgent.UpdateAll(Time.deltaTime);
            Broadcast("LateUpdate");
            ProcessDestroyQueue();
            if (GUIInput.HasClick)
            {
                // A click reaches OnGUI only as a MouseUp pass, with no MouseDown pass and no
                // Layout pass before it, whereas Unity sends both MouseDown and MouseUp and runs a
                // Layout pass ahead of each event.
                Event.current = new Event { type = EventType.MouseUp };
                Broadcast("OnGUI");
                GUIInput.EndClickPass();
            }
            if (GUIInput.HasKeys)
            {
                Event.current = new Event { type = EventType.KeyDown };
                Broadcast("OnGUI");
            }
            foreach (EventType guiPass in new[] { EventType.Layout, EventType.Repaint })
            {
                Event.current = new Event { type = guiPass };
                Broadcast("OnGUI");
            }
            GUIScreen.EndFrame();
            Coroutines.Run(Coroutines.Wait.EndOfFrame);
            ProcessDestroyQueue();
        }

        public static void Reset()
        {
            // An object made while the scene and the assets are torn down (by an OnDisable or OnDestroy) goes with them,
            // also one made under an object already torn down.
            for (int pass = 0; pass < 8; pass++)
            {
                bool destroyed = false;
                foreach (GameObject go in s_objects.ToArray())
                {
                    Transform parent = go.transform.m_parent;
                    if (!go.m_destroyed && (ReferenceEquals(parent, null) || parent.gameObject.m_destroyed))
                    {
                        DestroyNow(go);
                        destroyed = true;
                    }
                }
                foreach (Object o in s_assets.ToArray())
                {
                    if (!Object.IsNull(o))
                    {
                        DestroyNow(o);
                        destroyed = true;
                    }
                }
                if (!destroyed)
                {
                    break;
                }
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_assets.Clear();
            s_destroyQueue.Clear();
            s_completeNextFrame.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Animator.ResetAll();
            AI.NavMeshAgent.ResetAll();
            Time.Reset();
            GUIInput.Reset();
            PlayerPrefs.ClearCache();
            Application.Reset();
            SceneManager.Reset();
            AssetBundle.UnloadAllAssetBundles(true);
            Resources.ClearCache();
            GUIScreen.Reset();
        }

        private static void Broadcast(string a_message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_started && mb.enabled && !mb.m_destroyed && mb.gameObject.IsLive)
                {
                    System.Reflection.MethodInfo m = Messages.Find(mb.GetType(), a_message, false);
                    if (m != null)
                    {
                        Messages.Invoke(mb, m, null);
                    }
                }
            }
        }

        internal static void Register(GameObject a_go)
        {
            s_objects.Add(a_go);
        }

        internal static void RegisterAsset(Object a_obj)
        {
            s_assets.Add(a_obj);
        }

        internal static void CompleteNextFrame(AsyncOperation a_op)
        {
            s_completeNextFrame.Add(a_op);
        }

        internal static GameObject[] SceneObjects()
        {
            return s_objects.FindAll(g => !g.m_destroyed).ToArray();
        }

        internal static void MakeLive(GameObject a_root)
        {
            foreach (Transform t in a_root.GetComponentsInChildren<Transform>(true))
            {
                GameObject go = t.gameObject;
                go.m_isAsset = false;
                go.m_scene = SceneManager.ActiveHandle;
                s_objects.Add(go);
                foreach (Component c in go.m_components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        s_behaviours.Add(mb);
                    }
                }
            }
            if (a_root.activeInHierarchy)
            {
                HierarchyActiveChanged(a_root, true);
            }
        }

        internal static void ComponentAdded(Component a_component)
        {
            if (a_component is MonoBehaviour mb)
            {
                s_behaviours.Add(mb);
                if (mb.gameObject.IsLive)
                {
                    Activate(mb);
                }
            }
        }

        private static void Activate(MonoBehaviour a_mb)
        {
            if (!a_mb.m_awoken)
            {
                a_mb.m_awoken = true;
                Messages.Call(a_mb, "Awake", null, false);
            }
            RefreshEnabled(a_mb);
        }

        internal static void RefreshEnabled(MonoBehaviour a_mb)
        {
            if (a_mb.m_destroyed || !a_mb.m_awoken)
            {
                return;
            }
            bool on = a_mb.enabled && a_mb.gameObject.IsLive;
            if (on != a_mb.m_onEnabled)
            {
                a_mb.m_onEnabled = on;
                Messages.Call(a_mb, on ? "OnEnable" : "OnDisable", null, false);
            }
        }

        internal static void HierarchyActiveChanged(GameObject a_go, bool a_activated)
        {
            if (a_go.m_isAsset)
            {
                return;
            }
            List<GameObject> affected = new List<GameObject>();
            CollectAffected(a_go, true, affected);
            foreach (GameObject go in affected)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_destroyed)
                    {
                        if (a_activated && go.IsLive)
                        {
                            Activate(mb);
                        }
                        else if (!a_activated)
                        {
                            RefreshEnabled(mb);
                            Coroutines.StopAll(mb);
                        }
                    }
                }
            }
        }

        private static void CollectAffected(GameObject a_go, bool a_isRoot, List<GameObject> a_into)
        {
            if (!a_isRoot && !a_go.m_activeSelf)
            {
                return;
            }
            a_into.Add(a_go);
            foreach (Transform child in a_go.transform.m_children)
            {
                CollectAffected(child.gameObject, false, a_into);
            }
        }

        internal static void QueueDestroy(Object a_obj, float a_delay)
        {
            s_destroyQueue.Add((a_obj, a_delay > 0f ? Time.time + a_delay : float.NegativeInfinity));
        }

        private static void ProcessDestroyQueue()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<(Object obj, float due)> ready = s_destroyQueue.FindAll(e => e.due <= Time.time);
                if (ready.Count == 0)
                {
                    break;
                }
                s_destroyQueue.RemoveAll(e => e.due <= Time.time);
                foreach ((Object obj, float due) e in ready)
                {
                    DestroyNow(e.obj);
                }
            }
            s_objects.RemoveAll(g => g.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }

        internal static void DestroyNow(Object a_obj)
        {
            if (Object.IsNull(a_obj))
            {
                return;
            }
            switch (a_obj)
            {
                case GameObject go:
                    if (go.IsLive)
                    {
                        go.m_activeSelf = false;
                        HierarchyActiveChanged(go, false);
                    }
                    go.transform.m_parent?.m_children.Remove(go.transform);
                    go.transform.m_parent = null;
                    DestroyTree(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        mb.enabled = false;
                        DestroyBehaviour(mb);
                    }
                    c.gameObject?.m_components.Remove(c);
                    c.m_destroyed = true;
                    break;
                default:
                    if (a_obj is ScriptableObject)
                    {
                        Messages.Call(a_obj, "OnDisable", null, false);
                        Messages.Call(a_obj, "OnDestroy", null, false);
                    }
                    a_obj.m_destroyed = true;
                    s_assets.Remove(a_obj);
                    break;
            }
        }

        private static void DestroyTree(GameObject a_go)
        {
            foreach (Component c in a_go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    DestroyBehaviour(mb);
                }
                c.m_destroyed = true;
            }
            foreach (Transform child in a_go.transform.m_children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            a_go.m_destroyed = true;
            if (a_go.m_isAsset)
            {
                s_assets.Remove(a_go);
            }
        }

        private static void DestroyBehaviour(MonoBehaviour a_mb)
        {
            if (a_mb.m_destroyed)
            {
                return;
            }
            Coroutines.StopAll(a_mb);
            Invokes.Cancel(a_mb, null);
            if (a_mb.m_awoken && !a_mb.gameObject.m_isAsset)
            {
                Messages.Call(a_mb, "OnDestroy", null, false);
            }
            a_mb.m_destroyed = true;
        }

        internal static Object[] FindObjects(Type a_type, bool a_all)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in s_objects)
            {
                if (!go.m_destroyed && (a_all || go.activeInHierarchy))
                {
                    AddMatches(go, a_type, found);
                }
            }
            foreach (Object o in s_assets)
            {
                if (!o.m_destroyed && (a_all || !(o is GameObject)))
                {
                    if (o is GameObject prefab)
                    {
                        foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true))
                        {
                            AddMatches(t.gameObject, a_type, found);
                        }
                    }
                    else if (a_type.IsInstanceOfType(o))
                    {
                        found.Add(o);
                    }
                }
            }
            Object[] result = typeof(Object).IsAssignableFrom(a_type) ? (Object[])Array.CreateInstance(a_type, found.Count) : new Object[found.Count];
            found.CopyTo(result);
            return result;
        }

        private static void AddMatches(GameObject a_go, Type a_type, List<Object> a_into)
        {
            if (a_type.IsInstanceOfType(a_go))
            {
                a_into.Add(a_go);
            }
            foreach (Component c in a_go.m_components)
            {
                if (!c.m_destroyed && a_type.IsInstanceOfType(c))
                {
                    a_into.Add(c);
                }
            }
        }
    }
}
