using System;

namespace Fentera.Decals
{
    /// <summary>
    /// The G-buffer targets a decal's material writes to, read from its material tags.
    /// </summary>
    [Flags]
    public enum DeferredDecalBufferRequirements
    {
        None = 0,
        Albedo = 1 << 0,
        SpecSmoothness = 1 << 1,
        Normal = 1 << 2,
        Emission = 1 << 3
    }
}
