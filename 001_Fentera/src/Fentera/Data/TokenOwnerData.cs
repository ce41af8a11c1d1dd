using System;

namespace Fentera.Data
{
    /// <summary>
    /// A token won during the run and not yet banked, by the id of its owner.
    /// </summary>
    [Serializable]
    public class TokenOwnerData
    {
        public string Id;
        public TokenInstanceData TokenInstanceData;
    }
}
