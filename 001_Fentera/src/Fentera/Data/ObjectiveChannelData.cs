using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// A challenge objective channel: the objective it is on and the state of each objective.
    /// </summary>
    [Serializable]
    public class ObjectiveChannelData
    {
        public int Index;
        public List<ObjectiveData> ObjectiveData = new List<ObjectiveData>();
    }
}
