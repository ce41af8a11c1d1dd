/*
 * Represents one customisation stack: the trait it accepts, the container holding its cards, its
 * selectable, and its prompt text. NextCard records the container's top card as the selection, and
 * hovering the selectable plays a child position tween forward or back.
 */
using UnityEngine;

public class UICustomisationSlot : MonoBehaviour
{
	[SerializeField]
	private CustomisationCard.CustomisationType m_cardType = CustomisationCard.CustomisationType.Gender;
	[SerializeField]
	private CardContainer m_container = null;
	[SerializeField]
	private UISelectable m_selectable = null;
	[SerializeField]
	private UISelectable m_layoutController = null;
	[SerializeField]
	private UIInventoryExpandLayout m_expandedLayoutPrefab = null;
	[SerializeField]
	private StringLink m_promptText = null;

	private CustomisationCard m_currentSelectedCard = null;

	public UISelectable Selectable
	{
		get { return m_selectable; }
	}

	public CardContainer Container
	{
		get { return m_container; }
	}

	public CustomisationCard SelectedCard
	{
		get { return m_currentSelectedCard; }
	}

	public UISelectable LayoutController
	{
		get { return m_layoutController; }
	}

	public UIInventoryExpandLayout ExpandedLayout
	{
		get { return Container.Layout as UIInventoryExpandLayout; }
	}

    public StringLink PromptText
    {
        get { return m_promptText; }
    }

    public CustomisationCard.CustomisationType CardType
    {
        get { return m_cardType; }
    }

    /// <summary>
    /// The selection changes only when this is called. It is null when the top card is missing or
    /// is not a CustomisationCard.
    /// </summary>
    public CustomisationCard NextCard()
    {
        m_currentSelectedCard = Container.TopCard as CustomisationCard;
        return m_currentSelectedCard;
    }

	/// <summary>
	/// Subscribed here and removed in OnDestroy, so a destroyed slot stops receiving hover events.
	/// </summary>
	private void Awake()
	{
        Selectable.OnHoverEvent += OnHover;
    }

	private void OnDestroy()
	{
        Selectable.OnHoverEvent -= OnHover;
    }

    /// <summary>
    /// Events from other selectables are ignored. The first TweenPosition found among the children
    /// moves forward on hover and back when the hover ends.
    /// </summary>
    private void OnHover(UISelectable a_selectable, bool a_hover)
    {
        if (a_selectable == Selectable)
        {
            TweenPosition tween = GetComponentInChildren<TweenPosition>();

            if (a_hover) { tween.PlayForward(); }
            else { tween.PlayReverse(); }
        }
    }
}
