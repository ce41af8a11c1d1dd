// Stand-in for the engine's UnityEngine.ScriptableObject: data objects; CreateInstance runs Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type a_type)
        {
            ScriptableObject so = Create(a_type);
            Wake(so);
            return so;
        }

        public static ScriptableObject CreateInstance(string a_className)
        {
            Type t = TypeFinder.Find(a_className);
            // An unknown class name gives null without any message; Unity also returns null but
            // logs one.
            return t == null ? null : CreateInstance(t);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        internal static ScriptableObject Create(Type a_type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(a_type, true);
            so.name = string.Empty;
            EngineLoop.RegisterAsset(so);
            return so;
        }

        internal static void Wake(ScriptableObject a_so)
        {
            Messages.Call(a_so, "Awake", null, false);
            Messages.Call(a_so, "OnEnable", null, false);
        }
    }
}
