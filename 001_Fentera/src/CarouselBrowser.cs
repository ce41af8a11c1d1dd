using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives a carousel of cards: hovering a card turns it to the front, selecting the front card
/// picks it, and a sub carousel of variants of the front card can be stepped through with SubUp
/// and SubDown, each step swapping the front card with the next variant.
/// </summary>
public class CarouselBrowser : MonoBehaviour
{
    public delegate void CardHoverDelegate(Card a_card, bool a_isOver);
    public delegate void VisibilityDelegate(bool a_visible);

    /// <summary>
    /// The groups that take part in the carousel's input beside its container's group, e.g. the
    /// sub carousel's buttons. Attaching input nests them under the container's group so a lock on
    /// the carousel lets selection reach them.
    /// </summary>
    public class InputGroup
    {
        public readonly List<UISelectableGroup> Groups = new List<UISelectableGroup>();
    }

    [SerializeField] private CardContainer m_container;
    [SerializeField] private CardContainer m_subContainer;
    [SerializeField] private CardContainer m_subDiscardContainer;
    [SerializeField] private GameObject m_subUpAttachPoint;
    [SerializeField] private GameObject m_subDownAttachPoint;
    [SerializeField] private float m_rotateDuration = 0.3f;
    [SerializeField] private float m_subDealDuration = 0.3f;

    private InputGroup m_selectableGroup = new InputGroup();
    private bool m_inputAttached;

    public event Card.CardDelegate OnFrontCardSelectedEvent;
    public event CardHoverDelegate OnFrontCardHoveredEvent;
    public event VisibilityDelegate OnSubCardsDisplayed;

    public CardContainer Container
    {
        get { return m_container; }
    }

    public InputGroup SelectableGroup
    {
        get { return m_selectableGroup; }
    }

    public GameObject SubUpAttachPoint
    {
        get { return m_subUpAttachPoint; }
    }

    public GameObject SubDownAttachPoint
    {
        get { return m_subDownAttachPoint; }
    }

    private CarouselLayout Layout
    {
        get { return m_container.Layout as CarouselLayout; }
    }

    /// <summary>
    /// Null while the carousel is empty.
    /// </summary>
    public Card FrontCard
    {
        get
        {
            List<Card> cards = m_container.Cards;
            if (cards.Count == 0)
            {
                return null;
            }
            int index = (Layout != null) ? Layout.FrontCardIndex : 0;
            return cards[Mathf.Clamp(index, 0, cards.Count - 1)];
        }
    }

    public void AttachInput()
    {
        if (m_inputAttached)
        {
            return;
        }
        m_inputAttached = true;

        UISelectableGroup group = m_container.SelectableGroup;
        if (group != null)
        {
            group.SelectAction = OnSelect;
            for (int i = 0; i < m_selectableGroup.Groups.Count; i++)
            {
                group.AddChild(m_selectableGroup.Groups[i]);
            }
        }
        m_container.OnCardHoveredEvent += OnCardHovered;
    }

    public void DetachInput()
    {
        if (!m_inputAttached)
        {
            return;
        }
        m_inputAttached = false;

        UISelectableGroup group = m_container.SelectableGroup;
        if (group != null && group.SelectAction == OnSelect)
        {
            group.SelectAction = null;
        }
        m_container.OnCardHoveredEvent -= OnCardHovered;
    }

    /// <summary>
    /// The first card comes to the front again.
    /// </summary>
    public void ResetBrowser()
    {
        if (Layout != null)
        {
            Layout.ResetLayout();
        }
    }

    /// <summary>
    /// Deals a_cards into the sub carousel as the variants of the front card.
    /// </summary>
    public void SetSubCarousel(List<Card> a_cards)
    {
        if (m_subContainer == null || a_cards == null)
        {
            return;
        }

        for (int i = 0; i < a_cards.Count; i++)
        {
            if (a_cards[i] != null)
            {
                Card.Deal(a_cards[i], m_subContainer, m_subDealDuration);
            }
        }

        if (OnSubCardsDisplayed != null)
        {
            OnSubCardsDisplayed(m_subContainer.Cards.Count > 0);
        }
    }

    /// <summary>
    /// Sends the sub carousel's cards away; DiscardSubCards destroys them later.
    /// </summary>
    public void ClearSubCarousel()
    {
        if (m_subContainer == null)
        {
            return;
        }

        List<Card> cards = new List<Card>(m_subContainer.Cards);
        for (int i = 0; i < cards.Count; i++)
        {
            if (m_subDiscardContainer != null)
            {
                Card.Deal(cards[i], m_subDiscardContainer, 0f);
            }
            else
            {
                DestroyCard(cards[i]);
            }
        }

        if (OnSubCardsDisplayed != null)
        {
            OnSubCardsDisplayed(false);
        }
    }

    /// <summary>
    /// Destroys every sub card, shown or sent away.
    /// </summary>
    public void DiscardSubCards()
    {
        CardContainer[] containers = { m_subContainer, m_subDiscardContainer };
        for (int c = 0; c < containers.Length; c++)
        {
            if (containers[c] == null)
            {
                continue;
            }
            List<Card> cards = new List<Card>(containers[c].Cards);
            for (int i = 0; i < cards.Count; i++)
            {
                DestroyCard(cards[i]);
            }
        }

        if (OnSubCardsDisplayed != null)
        {
            OnSubCardsDisplayed(false);
        }
    }

    /// <summary>
    /// The top sub card takes the front card's place and the front card goes to the bottom of the
    /// sub carousel.
    /// </summary>
    public void SubUp()
    {
        if (m_subContainer == null || m_subContainer.Cards.Count == 0)
        {
            return;
        }
        SwapFront(m_subContainer.TopCard, 0);
    }

    /// <summary>
    /// The bottom sub card takes the front card's place and the front card goes to the top of the
    /// sub carousel.
    /// </summary>
    public void SubDown()
    {
        if (m_subContainer == null || m_subContainer.Cards.Count == 0)
        {
            return;
        }
        SwapFront(m_subContainer.Cards[0], -1);
    }

    private void SwapFront(Card a_subCard, int a_subIndex)
    {
        Card front = FrontCard;
        if (front == null || a_subCard == null)
        {
            return;
        }

        int frontIndex = m_container.Cards.IndexOfRef(front);
        Card.Deal(a_subCard, m_container, m_rotateDuration, frontIndex);
        Card.Deal(front, m_subContainer, m_rotateDuration, a_subIndex);
        m_container.RepositionCards(m_rotateDuration);

        if (OnFrontCardHoveredEvent != null)
        {
            OnFrontCardHoveredEvent(a_subCard, true);
        }
    }

    private void OnCardHovered(CardContainer a_container, Card a_card, bool a_isOver)
    {
        if (a_card == null)
        {
            return;
        }

        if (a_isOver && Layout != null)
        {
            int index = m_container.Cards.IndexOfRef(a_card);
            if (index >= 0 && index != Layout.FrontCardIndex)
            {
                Layout.NextIndex(index, m_container.Cards.Count);
                m_container.RepositionCards(m_rotateDuration);
            }
        }

        if (OnFrontCardHoveredEvent != null)
        {
            OnFrontCardHoveredEvent(a_card, a_isOver);
        }
    }

    private void OnSelect(UISelectable a_selectable)
    {
        Card card = a_selectable != null ? a_selectable.GetComponent<Card>() : null;
        if (card == null)
        {
            return;
        }

        if (card == FrontCard)
        {
            if (OnFrontCardSelectedEvent != null)
            {
                OnFrontCardSelectedEvent(card);
            }
        }
        else
        {
            OnCardHovered(m_container, card, true);
        }
    }

    private void DestroyCard(Card a_card)
    {
        if (a_card == null)
        {
            return;
        }
        if (a_card.Container != null)
        {
            a_card.Container.RemoveCard(a_card);
        }
        Destroy(a_card.gameObject);
    }
}
