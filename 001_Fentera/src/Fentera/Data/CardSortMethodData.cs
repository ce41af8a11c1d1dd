using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// Base of the saved sort methods; the runtime type picks the CardSortMethod component that
    /// Load adds to a card.
    /// </summary>
    [Serializable]
    public class CardSortMethodData
    {
    }
}
