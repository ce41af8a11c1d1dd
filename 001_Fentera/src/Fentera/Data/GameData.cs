using System;

namespace Fentera.Data
{
    /// <summary>
    /// Game-wide data kept outside the profiles.
    /// </summary>
    [Serializable]
    public class GameData
    {
    }
}
