// Stand-in for the engine's UnityEngine.GameObject: components, active state, layer/tag, scene membership and lookups.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal int m_scene;
        private Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string a_name) : this(a_name, false)
        {
        }

        public GameObject(string a_name, params Type[] a_components) : this(a_name, false)
        {
            foreach (Type t in a_components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string a_name, bool a_isAsset)
        {
            name = a_name;
            m_isAsset = a_isAsset;
            m_transform = new Transform();
            m_transform.gameObject = this;
            m_components.Add(m_transform);
            if (!a_isAsset)
            {
                m_scene = SceneManager.ActiveHandle;
                EngineLoop.Register(this);
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any integer is accepted, whereas Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted as a tag and CompareTag only compares strings, whereas Unity
        /// reports a tag that is not defined in the project as an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool isStatic { get; set; }

        public Scene scene
        {
            get { return new Scene(m_isAsset ? 0 : transform.root.gameObject.m_scene); }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = m_transform.m_parent;
                return m_activeSelf && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy);
            }
        }

        internal bool IsLive
        {
            get { return !m_isAsset && !m_destroyed && activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            m_activeSelf = value;
            if (!m_isAsset && before != activeInHierarchy)
            {
                EngineLoop.HierarchyActiveChanged(this, !before);
            }
        }

        public bool CompareTag(string a_tag)
        {
            return tag == a_tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type a_type)
        {
            foreach (object attr in a_type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent req = (RequireComponent)attr;
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && t != a_type && GetComponent(t) == null && !t.IsAbstract)
                    {
                        AddComponent(t);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(a_type, true);
            c.gameObject = this;
            m_components.Add(c);
            if (!m_isAsset)
            {
                EngineLoop.ComponentAdded(c);
            }
            return c;
        }

        public Component GetComponent(Type a_type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && a_type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> a_results)
        {
            a_results.Clear();
            Collect(a_results, false, false);
        }

        public Component[] GetComponents(Type a_type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && a_type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        private void Collect<T>(List<T> a_results, bool a_children, bool a_includeInactive)
        {
            if (!a_includeInactive && a_children && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c is T t)
                {
                    a_results.Add(t);
                }
            }
            if (a_children)
            {
                foreach (Transform child in m_transform.m_children)
                {
                    child.gameObject.Collect(a_results, true, a_includeInactive);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool a_includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, true, a_includeInactive);
            return list.Count > 0 ? list[0] : default(T);
        }

        public Component GetComponentInChildren(Type a_type, bool a_includeInactive = false)
        {
            Component[] all = GetComponentsInChildren(a_type, a_includeInactive);
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool a_includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, true, a_includeInactive);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> a_results)
        {
            GetComponentsInChildren(false, a_results);
        }

        public void GetComponentsInChildren<T>(bool a_includeInactive, List<T> a_results)
        {
            a_results.Clear();
            Collect(a_results, true, a_includeInactive);
        }

        public Component[] GetComponentsInChildren(Type a_type, bool a_includeInactive = false)
        {
            List<Component> list = new List<Component>();
            Collect(list, true, a_includeInactive);
            list.RemoveAll(c => !a_type.IsInstanceOfType(c));
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            T[] all = GetComponentsInParent<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInParent<T>(bool a_includeInactive = false)
        {
            List<T> list = new List<T>();
            for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
            {
                if (a_includeInactive || t.gameObject.activeInHierarchy)
                {
                    t.gameObject.Collect(list, false, true);
                }
            }
            return list.ToArray();
        }

        public void SendMessage(string a_methodName, object a_value = null, SendMessageOptions a_options = SendMessageOptions.RequireReceiver)
        {
            if (!Messages.Send(this, a_methodName, a_value) && a_options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + a_methodName + " has no receiver!");
            }
        }

        public void SendMessage(string a_methodName, SendMessageOptions a_options)
        {
            SendMessage(a_methodName, null, a_options);
        }

        public void BroadcastMessage(string a_methodName, SendMessageOptions a_options)
        {
            BroadcastMessage(a_methodName, null, a_options);
        }

        public void BroadcastMessage(string a_methodName, object a_value = null, SendMessageOptions a_options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Transform t in GetComponentsInChildren<Transform>())
            {
                received |= Messages.Send(t.gameObject, a_methodName, a_value);
            }
            if (!received && a_options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + a_methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string a_methodName, object a_value = null, SendMessageOptions a_options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
            {
                received |= Messages.Send(t.gameObject, a_methodName, a_value);
            }
            if (!received && a_options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessageUpwards " + a_methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string a_name)
        {
            bool isPath = a_name.Contains("/");
            string path = a_name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (!isPath)
                {
                    if (go.name == a_name)
                    {
                        return go;
                    }
                }
                else if (ReferenceEquals(go.transform.m_parent, null))
                {
                    Transform found = slash < 0 ? (go.name == path ? go.transform : null) : (path.Substring(0, slash) == go.name ? go.transform.Find(path.Substring(slash + 1)) : null);
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType a_type)
        {
            GameObject go = new GameObject(a_type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = a_type.ToString() };
            go.AddComponent<MeshRenderer>();
            // Only cubes and spheres get a collider here, while Unity also gives capsules and
            // cylinders a CapsuleCollider and planes and quads a MeshCollider; each call also
            // makes its own new Mesh with only a name set, and no material is assigned.
            if (a_type == PrimitiveType.Cube)
            {
                go.AddComponent<BoxCollider>();
            }
            else if (a_type == PrimitiveType.Sphere)
            {
                go.AddComponent<SphereCollider>();
            }
            return go;
        }
    }
}
