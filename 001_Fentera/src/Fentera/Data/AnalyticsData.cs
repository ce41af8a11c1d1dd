using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// Analytics gathered during a run that must survive a save and continue.
    /// </summary>
    [Serializable]
    public class AnalyticsData
    {
        /// <summary>
        /// Ids of the encounters played so far.
        /// </summary>
        public List<string> EncounterIds = new List<string>();
    }
}
