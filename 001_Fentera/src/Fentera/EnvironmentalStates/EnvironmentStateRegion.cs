namespace Fentera.EnvironmentalStates
{
    /// <summary>
    /// The part of the world an environment state belongs to.
    /// </summary>
    public enum EnvironmentStateRegion
    {
        None,
    }
}
