using System;

namespace Fentera.Data
{
    /// <summary>
    /// Saved state of a voice clip.
    /// </summary>
    [Serializable]
    public class VoiceClipData
    {
    }
}
