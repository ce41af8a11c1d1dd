using System;
using UnityEngine;

/// <summary>
/// Brings one card up close for the player to read, with its info panel, and waits for a confirm
/// or a cancel on the card (or for the confirm timer) before handing the card to the caller.
/// </summary>
public class CardZoom : MonoBehaviour
{
    /// <summary>
    /// Seconds a zoomed card waits before confirming itself when the caller asks for a timer.
    /// </summary>
    public const float DefaultConfirmTime = 2.5f;

    public enum PositionType
    {
        Centre,
        FarLeft
    }

    /// <summary>
    /// One zoom request. Without a confirm action the card can only be cancelled, and without a
    /// cancel action it can only be confirmed. A ConfirmTime above zero confirms on its own.
    /// </summary>
    public struct ZoomData : IEquatable<ZoomData>
    {
        public Card Card;
        public Type EventType;
        public Action<Card> ConfirmAction;
        public Action<Card> CancelAction;
        public IStringLibraryReader ConfirmText;
        public IStringLibraryReader CancelText;
        public IStringLibraryReader TitleText;
        public StringLibrary contextStringLibrary;
        public float ConfirmTime;
        public CardInfoPanel InfoPanel;
        public CardContainerLayout LayoutPrefab;
        public PositionType Position;
        public string Sting;
        public Action<ZoomData> OnZoomArrived;

        public bool Equals(ZoomData a_other)
        {
            return Card == a_other.Card
                && EventType == a_other.EventType
                && ConfirmAction == a_other.ConfirmAction
                && CancelAction == a_other.CancelAction
                && Position == a_other.Position;
        }

        public override bool Equals(object a_obj)
        {
            return a_obj is ZoomData && Equals((ZoomData)a_obj);
        }

        public override int GetHashCode()
        {
            return Card != null ? Card.GetHashCode() : 0;
        }

        public static bool operator ==(ZoomData a_left, ZoomData a_right)
        {
            return a_left.Equals(a_right);
        }

        public static bool operator !=(ZoomData a_left, ZoomData a_right)
        {
            return !a_left.Equals(a_right);
        }
    }

    [SerializeField]
    private CardContainer m_container;

    [SerializeField]
    private CardContainerLayout m_defaultLayoutPrefab;

    [SerializeField]
    private Transform m_centreAnchor;

    [SerializeField]
    private Transform m_farLeftAnchor;

    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private float m_zoomDuration = 0.4f;

    private ZoomData m_data;
    private Card m_card;
    private bool m_arrived;
    private float m_confirmTimer;

    public CardContainer Container
    {
        get { return m_container; }
    }


    /// <summary>
    /// Deals the card into the zoom container at the requested position and waits for the player.
    /// A card already zoomed is let go first, without calling its actions.
    /// </summary>
    public void Zoom(ZoomData a_data)
    {
        if (m_card != null)
        {
            Release();
        }

        m_data = a_data;
        m_card = a_data.Card;
        m_arrived = false;
        m_confirmTimer = a_data.ConfirmTime;

        if (m_card == null)
        {
            return;
        }

        Transform anchor = a_data.Position == PositionType.FarLeft ? m_farLeftAnchor : m_centreAnchor;
        if (anchor != null)
        {
            m_container.transform.position = anchor.position;
            m_container.transform.rotation = anchor.rotation;
        }

        CardContainerLayout layoutPrefab = a_data.LayoutPrefab != null ? a_data.LayoutPrefab : m_defaultLayoutPrefab;
        if (layoutPrefab != null && m_container.LayoutPrefab != layoutPrefab)
        {
            m_container.SetLayout(layoutPrefab);
        }

        UISelectable selectable = m_card.Selectable;
        selectable.TitleContextText = a_data.TitleText;
        selectable.SelectContextText = a_data.ConfirmAction != null ? a_data.ConfirmText : null;
        selectable.CancelContextText = a_data.CancelAction != null ? a_data.CancelText : null;
        selectable.OnSelectEvent += OnSelected;
        selectable.OnCancelEvent += OnCancelled;
        m_card.OnReleased += OnCardReleased;

        if (m_titleLabel != null)
        {
            if (a_data.TitleText != null)
            {
                UIUtils.SetLabelText(m_titleLabel, a_data.TitleText, a_data.contextStringLibrary);
            }
            else
            {
                m_titleLabel.text = string.Empty;
            }
        }

        Card.DealData dealData = new Card.DealData
        {
            Card = m_card,
            ToContainer = m_container,
            Duration = m_zoomDuration,
            Callback = OnCardArrived
        };
        Card.Deal(dealData);
    }

    private void OnCardArrived(Card a_card, CardContainer a_container)
    {
        if (a_card != m_card)
        {
            return;
        }

        m_arrived = true;
        if (!string.IsNullOrEmpty(m_data.Sting))
        {
            a_card.TriggerSting(m_data.Sting);
        }
        if (m_data.InfoPanel != null)
        {
            m_data.InfoPanel.Set(a_card);
        }

        // The zoom takes the selection, so the player can confirm or cancel the card.
        UISelectableGroup group = m_container.SelectableGroup;
        if (group != null)
        {
            UISelection.UnlockGroup(group);
            if (UISelection.TrySetGroup(group))
            {
                UISelection.LockGroup(group);
            }
        }
        UISelection.TryHover(a_card.Selectable);

        if (m_data.OnZoomArrived != null)
        {
            m_data.OnZoomArrived(m_data);
        }
    }

    /// <summary>
    /// A caller that moves the card out of the zoom itself, e.g. from OnZoomArrived, ends the zoom.
    /// </summary>
    private void OnCardReleased(Card a_card, CardContainer a_container)
    {
        if (a_card == m_card && a_container == m_container)
        {
            Release();
        }
    }

    private void Update()
    {
        if (m_card == null || !m_arrived || m_data.ConfirmTime <= 0.0f)
        {
            return;
        }

        m_confirmTimer -= Time.deltaTime;
        if (m_confirmTimer <= 0.0f)
        {
            Confirm();
        }
    }

    private void OnSelected(UISelectable a_selectable)
    {
        if (m_arrived && m_data.ConfirmAction != null)
        {
            Confirm();
        }
    }

    private void OnCancelled(UISelectable a_selectable)
    {
        if (m_arrived && m_data.CancelAction != null)
        {
            Cancel();
        }
    }

    private void Confirm()
    {
        Action<Card> action = m_data.ConfirmAction;
        Card card = Release();
        if (action != null)
        {
            action(card);
        }
    }

    private void Cancel()
    {
        Action<Card> action = m_data.CancelAction;
        Card card = Release();
        if (action != null)
        {
            action(card);
        }
    }

    /// <summary>
    /// Unhooks the zoomed card and clears its context texts; the card stays in the container until
    /// the caller moves it on.
    /// </summary>
    private Card Release()
    {
        Card card = m_card;
        if (card != null)
        {
            UISelectable selectable = card.Selectable;
            selectable.OnSelectEvent -= OnSelected;
            selectable.OnCancelEvent -= OnCancelled;
            card.OnReleased -= OnCardReleased;
            selectable.TitleContextText = null;
            selectable.SelectContextText = null;
            selectable.CancelContextText = null;
        }
        if (m_titleLabel != null)
        {
            m_titleLabel.text = string.Empty;
        }

        m_card = null;
        m_arrived = false;
        m_data = default(ZoomData);
        return card;
    }
}
