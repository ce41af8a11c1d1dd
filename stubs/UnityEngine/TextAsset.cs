// Stand-in for the engine's UnityEngine.TextAsset: text content of an asset.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_text;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string a_text)
        {
            m_text = a_text ?? string.Empty;
        }

        public string text
        {
            get { return m_text; }
        }

        public byte[] bytes
        {
            // These are the text's UTF-8 bytes; Unity returns the asset's raw bytes.
            get { return Encoding.UTF8.GetBytes(m_text); }
        }

        public override string ToString()
        {
            return m_text;
        }
    }
}
