// Stand-in for the engine's UnityEngine.Shader: named shader objects, stable property ids and global values kept as plain state.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_propertyIds = new Dictionary<string, int>();
        private static readonly List<Shader> s_shaders = new List<Shader>();
        private static readonly ShaderPropertySheet s_globals = new ShaderPropertySheet();
        private static readonly HashSet<string> s_keywords = new HashSet<string>();

        public Shader()
        {
            s_shaders.Add(this);
        }

        public bool isSupported
        {
            // Always true here; Unity reports whether the shader can run on the current graphics
            // hardware.
            get { return true; }
        }

        public static Shader Find(string a_name)
        {
            s_shaders.RemoveAll(a_shader => a_shader == null);
            // Only Shader objects constructed in this process match; Unity finds the shaders the
            // build includes or has loaded.
            return s_shaders.Find(a_shader => a_shader.name == a_name);
        }

        public static int PropertyToID(string a_name)
        {
            int id;
            if (!s_propertyIds.TryGetValue(a_name, out id))
            {
                id = s_propertyIds.Count + 1;
                s_propertyIds[a_name] = id;
            }
            return id;
        }

        public static void SetGlobalFloat(string a_name, float a_value)
        {
            s_globals.Set(PropertyToID(a_name), a_value);
        }

        public static void SetGlobalInt(string a_name, int a_value)
        {
            s_globals.Set(PropertyToID(a_name), (float)a_value);
        }

        public static void SetGlobalColor(string a_name, Color a_value)
        {
            s_globals.Set(PropertyToID(a_name), a_value);
        }

        public static void SetGlobalTexture(string a_name, Texture a_value)
        {
            s_globals.Set(PropertyToID(a_name), a_value);
        }

        public static void EnableKeyword(string a_keyword)
        {
            s_keywords.Add(a_keyword);
        }

        public static void DisableKeyword(string a_keyword)
        {
            s_keywords.Remove(a_keyword);
        }
    }
}
