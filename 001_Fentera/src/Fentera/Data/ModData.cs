using System;

namespace Fentera.Data
{
    /// <summary>
    /// A mod switched on in a save slot, matched to the installed mod by name.
    /// </summary>
    [Serializable]
    public class ModData
    {
        public string Name;
    }
}
