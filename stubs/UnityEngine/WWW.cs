// Stand-in for the engine's UnityEngine.WWW: reads file:// URLs and local paths; the network is not reachable: http(s) is served from
// the folder that $FENTERA_WWW_ROOT names (<root>/<host>/<path>, the query left out), and without it fails with an error.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private const string k_rootVariable = "FENTERA_WWW_ROOT";

        private readonly byte[] m_bytes = new byte[0];

        public WWW(string a_url)
        {
            url = a_url;
            try
            {
                Uri uri = new Uri(a_url, UriKind.RelativeOrAbsolute);
                string root = Environment.GetEnvironmentVariable(k_rootVariable);
                if (uri.IsAbsoluteUri && !uri.IsFile && string.IsNullOrEmpty(root))
                {
                    error = "Cannot resolve destination host";
                }
                else if (uri.IsAbsoluteUri && !uri.IsFile)
                {
                    m_bytes = File.ReadAllBytes(Path.Combine(root, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
                }
                else
                {
                    m_bytes = File.ReadAllBytes(uri.IsAbsoluteUri ? uri.LocalPath : a_url);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string url { get; }

        public string error { get; }

        public bool isDone
        {
            get { return true; }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public void Dispose()
        {
        }
    }
}
