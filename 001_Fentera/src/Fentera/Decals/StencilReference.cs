namespace Fentera.Decals
{
    /// <summary>
    /// The stencil value a decal material tests against (its _StencilRef), a mask over the 8-bit
    /// stencil buffer. Everything sets every bit, so the decal lands on every surface.
    /// </summary>
    public enum StencilReference
    {
        Everything = 0xFF
    }
}
