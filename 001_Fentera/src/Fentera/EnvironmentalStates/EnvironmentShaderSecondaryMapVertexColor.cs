namespace Fentera.EnvironmentalStates
{
    /// <summary>
    /// The vertex colour channel that masks the secondary map (sand, snow) on environment shaders;
    /// its index is handed to the shaders as is.
    /// </summary>
    public enum EnvironmentShaderSecondaryMapVertexColor
    {
        Red,
        Green,
        Blue,
        Alpha
    }
}
