/*
 * Serializable sort-method data holding a group id and a Random flag.
 */
using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    [Serializable]
    public class CardSortMethodEvenlyDistributeData : CardSortMethodData
    {
        public string GroupId;

        public bool Random;
    }
}
