// Stand-in for the engine's UnityEngine.Material and MaterialPropertyBlock: property values, keywords and tags kept in dictionaries; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly ShaderPropertySheet m_properties = new ShaderPropertySheet();
        private readonly HashSet<string> m_keywords = new HashSet<string>();
        private readonly Dictionary<string, string> m_tags = new Dictionary<string, string>();
        private int m_renderQueue = -1;

        private Material()
        {
        }

        public Material(Shader a_shader)
        {
            shader = a_shader;
        }

        public Material(Material a_source)
        {
            name = a_source.name;
            shader = a_source.shader;
            m_renderQueue = a_source.m_renderQueue;
            m_properties.CopyFrom(a_source.m_properties);
            m_keywords.UnionWith(a_source.m_keywords);
            foreach (KeyValuePair<string, string> pair in a_source.m_tags)
            {
                m_tags[pair.Key] = pair.Value;
            }
        }

        public Shader shader { get; set; }

        /// <summary>
        /// With no override this stub always reports 2000, whereas Unity reports the shader's own
        /// queue, which is higher for transparent shaders.
        /// </summary>
        public int renderQueue
        {
            get { return m_renderQueue >= 0 ? m_renderQueue : 2000; }
            set { m_renderQueue = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        /// <summary>
        /// This stub asks only this material's own property sheet, whereas Unity answers by whether
        /// the shader declares the property, whether or not it has been set.
        /// </summary>
        public bool HasProperty(string a_name)
        {
            return m_properties.Has(Shader.PropertyToID(a_name));
        }

        public void SetFloat(string a_name, float a_value)
        {
            SetFloat(Shader.PropertyToID(a_name), a_value);
        }

        public void SetFloat(int a_id, float a_value)
        {
            m_properties.Set(a_id, a_value);
        }

        public float GetFloat(string a_name)
        {
            return GetFloat(Shader.PropertyToID(a_name));
        }

        public float GetFloat(int a_id)
        {
            return m_properties.Get<float>(a_id);
        }

        public void SetColor(string a_name, Color a_value)
        {
            SetColor(Shader.PropertyToID(a_name), a_value);
        }

        public void SetColor(int a_id, Color a_value)
        {
            m_properties.Set(a_id, a_value);
        }

        public Color GetColor(string a_name)
        {
            return GetColor(Shader.PropertyToID(a_name));
        }

        public Color GetColor(int a_id)
        {
            return m_properties.Get<Color>(a_id);
        }

        public void SetVector(string a_name, Vector4 a_value)
        {
            SetVector(Shader.PropertyToID(a_name), a_value);
        }

        public void SetVector(int a_id, Vector4 a_value)
        {
            m_properties.Set(a_id, a_value);
        }

        public void SetMatrix(int a_id, Matrix4x4 a_value)
        {
            m_properties.Set(a_id, a_value);
        }

        public void SetTexture(string a_name, Texture a_value)
        {
            m_properties.Set(Shader.PropertyToID(a_name), a_value);
        }

        public Texture GetTexture(string a_name)
        {
            return m_properties.Get<Texture>(Shader.PropertyToID(a_name));
        }

        public void SetTextureOffset(string a_name, Vector2 a_offset)
        {
            int id = Shader.PropertyToID(a_name + "_ST");
            Vector4 scaleOffset = m_properties.Has(id) ? m_properties.Get<Vector4>(id) : new Vector4(1f, 1f, 0f, 0f);
            m_properties.Set(id, new Vector4(scaleOffset.x, scaleOffset.y, a_offset.x, a_offset.y));
        }

        public Vector2 GetTextureOffset(string a_name)
        {
            Vector4 scaleOffset = m_properties.Get<Vector4>(Shader.PropertyToID(a_name + "_ST"));
            return new Vector2(scaleOffset.z, scaleOffset.w);
        }

        public void EnableKeyword(string a_keyword)
        {
            m_keywords.Add(a_keyword);
        }

        public void DisableKeyword(string a_keyword)
        {
            m_keywords.Remove(a_keyword);
        }

        /// <summary>
        /// This stub ignores a_searchFallbacks and looks only at tags stored on this material,
        /// whereas Unity reads the shader's own tags and, when asked, its fallback shaders' tags.
        /// </summary>
        public string GetTag(string a_tag, bool a_searchFallbacks, string a_defaultValue)
        {
            string value;
            return m_tags.TryGetValue(a_tag, out value) ? value : a_defaultValue;
        }

        /// <summary>
        /// This stub always returns true and activates nothing, whereas Unity sets up the pass for
        /// immediate drawing and can return false when the pass cannot be used.
        /// </summary>
        public bool SetPass(int a_pass)
        {
            return true;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly ShaderPropertySheet m_properties = new ShaderPropertySheet();

        public void SetFloat(string a_name, float a_value)
        {
            m_properties.Set(Shader.PropertyToID(a_name), a_value);
        }

        public float GetFloat(string a_name)
        {
            return m_properties.Get<float>(Shader.PropertyToID(a_name));
        }

        public void SetColor(string a_name, Color a_value)
        {
            m_properties.Set(Shader.PropertyToID(a_name), a_value);
        }

        public Color GetColor(string a_name)
        {
            return m_properties.Get<Color>(Shader.PropertyToID(a_name));
        }

        public void SetVector(string a_name, Vector4 a_value)
        {
            m_properties.Set(Shader.PropertyToID(a_name), a_value);
        }

        public Vector4 GetVector(string a_name)
        {
            return m_properties.Get<Vector4>(Shader.PropertyToID(a_name));
        }

        public void Clear()
        {
            m_properties.Clear();
        }

        internal void CopyFrom(MaterialPropertyBlock a_other)
        {
            m_properties.CopyFrom(a_other.m_properties);
        }
    }
}
