namespace Fentera.EnvironmentalStates
{
    /// <summary>
    /// Who holds the level; faction dependencies show their object only for an exact match.
    /// </summary>
    public enum EnvironmentStateFaction
    {
        None,
        Corrupted,
    }
}
