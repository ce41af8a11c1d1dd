using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where card-getting tasks look for cards: each kind of source (deck, discard, inventory...)
/// lists its cards of a type and names the container that a card built on demand is put in.
/// </summary>
public abstract class GetCardSource : MonoBehaviour
{
    /// <summary>
    /// Whether a task may build a card from the fallback card sets when the source has none.
    /// </summary>
    [SerializeField]
    private bool m_allowFallback;

    /// <summary>
    /// Whether cards built on demand (not dealt from a deck) count as found.
    /// </summary>
    [SerializeField]
    private bool m_includeTransientCards;

    public bool AllowFallback
    {
        get { return m_allowFallback; }
    }

    public bool IncludeTransientCards
    {
        get { return m_includeTransientCards; }
    }

    /// <summary>
    /// The source's cards of a_cardType, in source order.
    /// </summary>
    public abstract IEnumerable<Card> GetSourceCards(CardType a_cardType);

    /// <summary>
    /// The container a card of a_cardType built on demand for this source is put in.
    /// </summary>
    public abstract CardContainer GetBackupContainer(CardType a_cardType);
}
