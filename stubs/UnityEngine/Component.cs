// Stand-in for the engine's UnityEngine.Component: a part of a GameObject; lookups and messages go through its object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject?.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            // Any string is stored as the tag here, whereas Unity throws for a tag that is not
            // defined in its tag list.
            set { gameObject.tag = value; }
        }

        /// <summary>
        /// Any tag string simply compares equal or unequal here, whereas Unity reports an error for
        /// a tag that is not defined in its tag list.
        /// </summary>
        public bool CompareTag(string a_tag)
        {
            return gameObject.tag == a_tag;
        }

        public Component GetComponent(Type a_type)
        {
            return gameObject.GetComponent(a_type);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public void GetComponents<T>(List<T> a_results)
        {
            gameObject.GetComponents(a_results);
        }

        public Component[] GetComponents(Type a_type)
        {
            return gameObject.GetComponents(a_type);
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool a_includeInactive)
        {
            return gameObject.GetComponentInChildren<T>(a_includeInactive);
        }

        public Component GetComponentInChildren(Type a_type)
        {
            return gameObject.GetComponentInChildren(a_type, false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool a_includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(a_includeInactive);
        }

        public void GetComponentsInChildren<T>(List<T> a_results)
        {
            gameObject.GetComponentsInChildren(false, a_results);
        }

        public void GetComponentsInChildren<T>(bool a_includeInactive, List<T> a_results)
        {
            gameObject.GetComponentsInChildren(a_includeInactive, a_results);
        }

        public Component[] GetComponentsInChildren(Type a_type, bool a_includeInactive = false)
        {
            return gameObject.GetComponentsInChildren(a_type, a_includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>(bool a_includeInactive = false)
        {
            return gameObject.GetComponentsInParent<T>(a_includeInactive);
        }

        public void SendMessage(string a_methodName)
        {
            gameObject.SendMessage(a_methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string a_methodName, object a_value)
        {
            gameObject.SendMessage(a_methodName, a_value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string a_methodName, SendMessageOptions a_options)
        {
            gameObject.SendMessage(a_methodName, null, a_options);
        }

        public void SendMessage(string a_methodName, object a_value, SendMessageOptions a_options)
        {
            gameObject.SendMessage(a_methodName, a_value, a_options);
        }

        public void BroadcastMessage(string a_methodName, SendMessageOptions a_options)
        {
            gameObject.BroadcastMessage(a_methodName, null, a_options);
        }

        public void BroadcastMessage(string a_methodName, object a_value = null, SendMessageOptions a_options = SendMessageOptions.RequireReceiver)
        {
            gameObject.BroadcastMessage(a_methodName, a_value, a_options);
        }

        public void SendMessageUpwards(string a_methodName, object a_value = null, SendMessageOptions a_options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessageUpwards(a_methodName, a_value, a_options);
        }
    }
}
