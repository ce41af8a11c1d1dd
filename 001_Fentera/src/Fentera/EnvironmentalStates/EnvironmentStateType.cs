using System;

namespace Fentera.EnvironmentalStates
{
    /// <summary>
    /// The weather and time of day of a level. A flag set: a state matches a request when all of
    /// its flags are inside the requested ones.
    /// </summary>
    [Flags]
    public enum EnvironmentStateType
    {
        None = 0,
        Day = 1 << 0,
        Morning = 1 << 1,
        Night = 1 << 2,
        Rain = 1 << 3,
        Sunset = 1 << 4,
        Corruption = 1 << 5,
        Random = 1 << 6,
    }
}
