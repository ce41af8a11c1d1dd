using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hand of cards that can slide out of view: shown cards sit in Container, hidden ones in
/// HiddenContainer, and showing or hiding deals every card across.
/// </summary>
public class HideableHand : MonoBehaviour
{
    [SerializeField] protected CardContainer m_container;
    [SerializeField] protected CardContainer m_hiddenContainer;
    [SerializeField] private float m_dealDuration = 0.5f;

    private List<Card> m_cards = new List<Card>();
    private bool m_shown;

    public CardContainer Container
    {
        get { return m_container; }
    }

    public CardContainer HiddenContainer
    {
        get { return m_hiddenContainer; }
    }

    /// <summary>
    /// Starts the hand hidden and empty: cards an earlier Init added through AddCard are
    /// destroyed.
    /// </summary>
    public virtual void Init()
    {
        for (int i = m_cards.Count - 1; i >= 0; i--)
        {
            Card card = m_cards[i];
            if (card == null)
            {
                continue;
            }
            if (card.Container != null)
            {
                card.Container.RemoveCard(card);
            }
            Destroy(card.gameObject);
        }
        m_cards.Clear();
        m_shown = false;
    }

    /// <summary>
    /// Gives a_card to the hand: into Container when the hand is shown, otherwise into
    /// HiddenContainer.
    /// </summary>
    public void AddCard(Card a_card)
    {
        if (a_card == null)
        {
            return;
        }

        if (!m_cards.ContainsRef(a_card))
        {
            m_cards.Add(a_card);
        }

        CardContainer target = m_shown ? m_container : m_hiddenContainer;
        if (a_card.Container != target)
        {
            Card.Deal(a_card, target, m_shown ? m_dealDuration : 0f);
        }
    }

    /// <summary>
    /// Deals every hidden card into view; an instant show moves them without flight.
    /// </summary>
    public void ShowHand(bool a_instant = false)
    {
        m_shown = true;
        MoveAll(m_hiddenContainer, m_container, a_instant);
    }

    /// <summary>
    /// Deals every shown card out of view; an instant hide moves them without flight.
    /// </summary>
    public void HideHand(bool a_instant = false)
    {
        m_shown = false;
        MoveAll(m_container, m_hiddenContainer, a_instant);
    }

    private void MoveAll(CardContainer a_from, CardContainer a_to, bool a_instant)
    {
        if (a_from == null || a_to == null)
        {
            return;
        }

        float duration = a_instant ? 0f : m_dealDuration;
        // Copied, since each deal removes the card from a_from.
        List<Card> cards = new List<Card>(a_from.Cards);
        for (int i = 0; i < cards.Count; i++)
        {
            Card.Deal(cards[i], a_to, duration);
        }
    }
}
