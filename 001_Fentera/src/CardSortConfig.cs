/*
 * Config components that, when applied to a card, add a sort-method component of type T to the
 * card's GameObject and configure it from themselves.
 */
using UnityEngine;

[System.Serializable]
public abstract class CardSortConfig : MonoBehaviour
{
    public abstract void ApplyConfig (Card a_card);
}

public abstract class CardSortConfig<T> : CardSortConfig where T : CardSortMethod
{
    public override void ApplyConfig (Card a_card)
    {
        var sortMethod = a_card.gameObject.AddComponent<T>();
        sortMethod.Config(this);
    }
}

public class CardSortConfigEvenlyDistribute : CardSortConfig<CardSortMethodEvenlyDistribute>
{
    public string GroupId;
    public bool Random = true;
}
