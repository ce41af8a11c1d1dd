using System;

namespace Fentera.Data
{
    /// <summary>
    /// One score entry: the card that earned it and the points.
    /// </summary>
    [Serializable]
    public class ScoreItemData
    {
        public string CardId;
        public int Score;
    }
}
