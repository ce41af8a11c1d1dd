using Fentera.Data;
using UnityEngine;

public abstract class CardSortMethod : MonoBehaviour
{
    public virtual void Config (CardSortConfig a_config) {}

    /// <summary>
    /// Only evenly-distribute data adds a component. Any other data type adds nothing and is not
    /// loaded.
    /// </summary>
    public static void Load (Card a_card, CardSortMethodData a_data)
    {
        CardSortMethod sortMethod = null;
        if (a_data is CardSortMethodEvenlyDistributeData)
        {
            sortMethod = a_card.gameObject.AddComponent<CardSortMethodEvenlyDistribute>();
        }

        if (sortMethod != null)
        {
            sortMethod.Load(a_data);
        }
    }

    protected virtual void Load (CardSortMethodData a_data) {}

    public virtual CardSortMethodData Save ()
    {
        return null;
    }
}
