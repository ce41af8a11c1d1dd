using System;

namespace Fentera.Data
{
    /// <summary>
    /// A trial outcome in play: its asset id and its blackboard values.
    /// </summary>
    [Serializable]
    public class TrialOutcomeData
    {
        public string Id;
        public BlackboardData BlackboardData;
    }
}
