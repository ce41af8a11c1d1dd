using System;

namespace Fentera.EnvironmentalStates
{
    /// <summary>
    /// The looks of the caravan camp. A flag set, so a cycle entry or a combat reward can offer
    /// several looks and one of them is picked.
    /// </summary>
    [Flags]
    public enum EnvironmentStateCaravanType
    {
        None = 0,
        Day = 1 << 0,
        Night = 1 << 1,
        Sunset = 1 << 2,
        ColdOak = 1 << 3,
        Sunrise = 1 << 4,
        Overcast = 1 << 5,
        Storm = 1 << 6,
        Eerie = 1 << 7,
        Twitch = 1 << 8,
    }
}
