// Stand-in for the engine's UnityEngine.Object: identity, destroyed-equals-null, cloning, destruction and lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;
        private int m_instanceId;
        internal string m_name;
        internal bool m_destroyed;

        public Object()
        {
            m_instanceId = ++s_nextId;
        }

        public string name
        {
            get { return this is Component c && c.gameObject is GameObject g ? g.m_name : m_name; }
            set
            {
                if (this is Component c && c.gameObject is GameObject g)
                {
                    g.m_name = value;
                }
                else
                {
                    m_name = value;
                }
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        internal void NewIdentity()
        {
            m_instanceId = ++s_nextId;
            m_destroyed = false;
        }

        internal static bool IsNull(Object a_obj)
        {
            return ReferenceEquals(a_obj, null) || a_obj.m_destroyed;
        }

        public override bool Equals(object a_other)
        {
            if (a_other == null)
            {
                return m_destroyed;
            }
            Object other = a_other as Object;
            return other != null && this == other;
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        public override string ToString()
        {
            return m_destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public static bool operator ==(Object a_a, Object a_b)
        {
            bool aNull = IsNull(a_a);
            bool bNull = IsNull(a_b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a_a, a_b);
        }

        public static bool operator !=(Object a_a, Object a_b)
        {
            return !(a_a == a_b);
        }

        public static implicit operator bool(Object a_obj)
        {
            return !IsNull(a_obj);
        }

        public static Object Instantiate(Object a_original)
        {
            return Cloner.Instantiate(a_original, null, false, null, null);
        }

        public static Object Instantiate(Object a_original, Transform a_parent)
        {
            return Cloner.Instantiate(a_original, a_parent, false, null, null);
        }

        public static Object Instantiate(Object a_original, Transform a_parent, bool a_instantiateInWorldSpace)
        {
            return Cloner.Instantiate(a_original, a_parent, a_instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object a_original, Vector3 a_position, Quaternion a_rotation)
        {
            return Cloner.Instantiate(a_original, null, true, a_position, a_rotation);
        }

        public static Object Instantiate(Object a_original, Vector3 a_position, Quaternion a_rotation, Transform a_parent)
        {
            return Cloner.Instantiate(a_original, a_parent, true, a_position, a_rotation);
        }

        public static T Instantiate<T>(T a_original) where T : Object
        {
            return (T)Cloner.Instantiate(a_original, null, false, null, null);
        }

        public static T Instantiate<T>(T a_original, Transform a_parent) where T : Object
        {
            return (T)Cloner.Instantiate(a_original, a_parent, false, null, null);
        }

        public static T Instantiate<T>(T a_original, Transform a_parent, bool a_worldPositionStays) where T : Object
        {
            return (T)Cloner.Instantiate(a_original, a_parent, a_worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T a_original, Vector3 a_position, Quaternion a_rotation) where T : Object
        {
            return (T)Cloner.Instantiate(a_original, null, true, a_position, a_rotation);
        }

        public static T Instantiate<T>(T a_original, Vector3 a_position, Quaternion a_rotation, Transform a_parent) where T : Object
        {
            return (T)Cloner.Instantiate(a_original, a_parent, true, a_position, a_rotation);
        }

        public static void Destroy(Object a_obj)
        {
            Destroy(a_obj, 0f);
        }

        public static void Destroy(Object a_obj, float a_t)
        {
            if (IsNull(a_obj))
            {
                return;
            }
            EngineLoop.QueueDestroy(a_obj, a_t);
        }

        public static void DestroyImmediate(Object a_obj)
        {
            DestroyImmediate(a_obj, false);
        }

        public static void DestroyImmediate(Object a_obj, bool a_allowDestroyingAssets)
        {
            if (IsNull(a_obj))
            {
                return;
            }
            EngineLoop.DestroyNow(a_obj);
        }

        public static void DontDestroyOnLoad(Object a_target)
        {
            GameObject go = a_target as GameObject ?? (a_target as Component)?.gameObject;
            if (!IsNull(go))
            {
                go.transform.root.gameObject.m_scene = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
            }
        }

        public static Object FindObjectOfType(Type a_type)
        {
            Object[] found = FindObjectsOfType(a_type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type a_type)
        {
            return EngineLoop.FindObjects(a_type, false);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])EngineLoop.FindObjects(typeof(T), false);
        }
    }
}
