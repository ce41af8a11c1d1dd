using UnityEngine;

namespace Fentera.Platform
{
    /// <summary>
    /// A representation of a current platform on XBoxOne
    /// </summary>
	public class XBoxPlatform : DefaultPlatform
    {
        // Dev Tool XML reference
        [SerializeField]
        private TextAsset m_eventManifest;
    }
}
