using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the cards of a container: position, rotation and scale per card index, in the
/// container's local space, and which cards are visible. The base lays cards out in a straight line
/// one spacing step apart, each turned one rotation step from the last; subclasses override the Calculate methods.
/// </summary>
public class CardContainerLayout : MonoBehaviour
{
    /// <summary>
    /// A mesh that stands in for the cards of a large pile. Once the pile, counting fake cards, is
    /// at the threshold the cards are hidden and only the model shows, scaled to the pile's height.
    /// </summary>
    [Serializable]
    public class PileModel
    {
        [SerializeField]
        private Transform m_model;

        [SerializeField]
        private int m_hideThreshold;

        [SerializeField]
        private float m_heightPerCard = 0.01f;

        private int m_fakeCardCount;

        public int FakeCardCount
        {
            get { return m_fakeCardCount; }
        }

        /// <summary>
        /// True when a pile of a_cardCount real cards is shown by the model alone; a threshold of
        /// zero never hides.
        /// </summary>
        public bool ShouldHide(int a_cardCount)
        {
            return m_hideThreshold > 0 && a_cardCount + m_fakeCardCount >= m_hideThreshold;
        }

        /// <summary>
        /// Cards that are not created but still count towards the pile's height.
        /// </summary>
        public void SetFakeCardCount(int a_count, List<Card> a_cards)
        {
            m_fakeCardCount = Mathf.Max(0, a_count);
            Refresh(a_cards);
        }

        public void Refresh(List<Card> a_cards)
        {
            if (m_model == null)
            {
                return;
            }
            int count = (a_cards != null ? a_cards.Count : 0) + m_fakeCardCount;
            m_model.gameObject.SetActive(count > 0);
            Vector3 scale = m_model.localScale;
            scale.y = Mathf.Max(m_heightPerCard, count * m_heightPerCard);
            m_model.localScale = scale;
        }
    }

    [SerializeField]
    protected Vector3 m_cardSpacing = new Vector3(0.0f, 0.01f, 0.0f);

    /// <summary>
    /// Euler angles each card turns from the one below it.
    /// </summary>
    [SerializeField]
    protected Vector3 m_rotation;

    [SerializeField]
    protected Vector3 m_cardScale = Vector3.one;

    /// <summary>
    /// How many cards from the top are shown; -1 shows them all.
    /// </summary>
    [SerializeField]
    protected int m_visibleCardCount = -1;

    [SerializeField]
    private bool m_useLayoutModel;

    [SerializeField]
    private PileModel m_layoutModel = new PileModel();

    [SerializeField]
    private CardContainerLayoutIndexOffset m_indexOffset;

    /// <summary>
    /// Whether the layout turns flipped cards face down.
    /// </summary>
    [SerializeField]
    private bool m_obeyCardFlip = true;

    public Vector3 CardSpacing
    {
        get { return m_cardSpacing; }
    }

    /// <summary>
    /// Null for layouts without a pile model.
    /// </summary>
    public PileModel LayoutModel
    {
        get { return m_useLayoutModel ? m_layoutModel : null; }
    }

    public CardContainerLayoutIndexOffset IndexOffset
    {
        get { return m_indexOffset; }
    }

    public bool ObeyCardFlip
    {
        get { return m_obeyCardFlip; }
    }

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// With an index offset, the position moves by that many card spacings.
    /// </summary>
    public Vector3 GetPosition(Card a_card, List<Card> a_cards, int a_index)
    {
        Vector3 position = CalculatePosition(a_card, a_cards, a_index);
        if (m_indexOffset != null)
        {
            position += m_cardSpacing * m_indexOffset.Offset;
        }
        return position;
    }

    public Quaternion GetRotation(Card a_card, List<Card> a_cards, int a_index)
    {
        return CalculateRotation(a_card, a_cards, a_index);
    }

    public Vector3 GetScale(Card a_card, List<Card> a_cards)
    {
        return CalculateScale(a_card, a_cards);
    }

    /// <summary>
    /// Hidden containers show nothing; a model pile hides every card; otherwise only the top
    /// m_visibleCardCount cards show when that is set.
    /// </summary>
    public virtual bool GetVisibility(CardContainer a_container, Card a_card, List<Card> a_cards, int a_index)
    {
        if (a_container != null && a_container.HideCards)
        {
            return false;
        }
        PileModel model = LayoutModel;
        if (model != null && model.ShouldHide(a_cards.Count))
        {
            return false;
        }
        if (m_visibleCardCount >= 0)
        {
            return a_index >= a_cards.Count - m_visibleCardCount;
        }
        return true;
    }

    public virtual void OnCardAdded(Card a_card, int a_index, List<Card> a_cards)
    {
        RefreshModel(a_cards);
    }

    public virtual void OnCardRemoved(Card a_card, int a_index, List<Card> a_cards)
    {
        RefreshModel(a_cards);
    }

    public virtual void OnCardArrived(Card a_card, List<Card> a_cards)
    {
    }

    public virtual void OnCardHovered(Card a_card, List<Card> a_cards, bool a_selected)
    {
    }

    public virtual void OnContainerCleared()
    {
        RefreshModel(null);
    }

    protected virtual Vector3 CalculatePosition(Card a_card, List<Card> a_cards, int a_index)
    {
        return m_cardSpacing * a_index;
    }

    protected virtual Quaternion CalculateRotation(Card a_card, List<Card> a_cards, int a_index)
    {
        return Quaternion.Euler(m_rotation * a_index);
    }

    protected virtual Vector3 CalculateScale(Card a_card, List<Card> a_cards)
    {
        return m_cardScale;
    }

    private void RefreshModel(List<Card> a_cards)
    {
        PileModel model = LayoutModel;
        if (model != null)
        {
            model.Refresh(a_cards);
        }
    }
}
