using System;

namespace Fentera.Data
{
    /// <summary>
    /// Statistics kept for a companion.
    /// </summary>
    [Serializable]
    public class CompanionStatsData
    {
    }
}
