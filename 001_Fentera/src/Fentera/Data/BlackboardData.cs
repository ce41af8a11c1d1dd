using System;

namespace Fentera.Data
{
    /// <summary>
    /// A blackboard's saved variable values, as JSON.
    /// </summary>
    [Serializable]
    public class BlackboardData
    {
        public string Json;
    }
}
