using System;

namespace Fentera.Data
{
    /// <summary>
    /// Where a pending token lies in the token bowl.
    /// </summary>
    [Serializable]
    public class TokenInstanceData
    {
        public int BowlIndex;
    }
}
