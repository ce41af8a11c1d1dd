using System;

namespace Fentera.Data
{
    /// <summary>
    /// The state of one challenge objective (ObjectiveChannel.Objective.StateType as int).
    /// </summary>
    [Serializable]
    public class ObjectiveData
    {
        public int State;
    }
}
