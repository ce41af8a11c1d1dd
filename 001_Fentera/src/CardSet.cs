using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;

/// <summary>
/// A named list of card prefabs kept as an asset, e.g. a starting deck or a set of fallback cards.
/// </summary>
public class CardSet : MonoBehaviour, IAsset, ICardHolder
{
    [SerializeField, HideInInspector]
    private string m_assetGuid;

    [SerializeField]
    private List<CardLink> m_cards = new List<CardLink>();

    private List<Card> m_resolvedCards;

    /// <summary>
    /// The card prefabs, resolved once on first read; links that resolve to nothing are left out.
    /// </summary>
    public List<Card> Cards
    {
        get
        {
            if (m_resolvedCards == null)
            {
                m_resolvedCards = new List<Card>();
                for (int i = 0; i < m_cards.Count; i++)
                {
                    CardLink link = m_cards[i];
                    Card card = link != null ? link.Resolve() : null;
                    if (card != null)
                    {
                        m_resolvedCards.Add(card);
                    }
                }
            }
            return m_resolvedCards;
        }
    }

    /// <summary>
    /// The id is the object's name, so renaming the object changes its id.
    /// </summary>
    public string AssetId
    {
        get { return name; }
    }

    public string AssetGuid
    {
        get { return m_assetGuid; }
    }

    /// <summary>
    /// A saved copy of every card's data, in order.
    /// </summary>
    public CardSetData Save()
    {
        CardSetData data = new CardSetData();
        List<Card> cards = Cards;
        for (int i = 0; i < cards.Count; i++)
        {
            data.CardData.Add(cards[i].Save());
        }
        return data;
    }

    public IEnumerable<Card> GetCards()
    {
        return Cards;
    }
}
