/*
 * A serializable holder for a list of CardData, which starts empty and not null.
 */
using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    [Serializable]
    public class CardSetData
    {
        public List<CardData> CardData = new List<CardData>();
    }
}
