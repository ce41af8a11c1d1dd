using UnityEngine;
using EquipmentType = Equipment.EquipmentType;

/// <summary>
/// This class will display information about a card based on the card type.
/// </summary>
public class CardInfoPanel : MonoBehaviour
{
	#region SerializeFields
	/// <summary>
	/// The default card info panel arrangement.
	/// </summary>
	[SerializeField]
	private CardInfoLayout m_defaultLayout;
	/// <summary>
	/// The default card info panel arrangement for Equipment cards.
	/// </summary>
	[SerializeField]
	private CardInfoLayout m_defaultEquipmentLayout;
	/// <summary>
	/// The arrangement used by Weapon Equipment cards.
	/// </summary>
	[SerializeField]
	private CardInfoLayout m_weaponCardLayout;
	/// <summary>
	/// Optional. When unassigned, defence equipment falls through to the default equipment layout.
	/// </summary>
	[SerializeField]
	private CardInfoLayout m_defenceEquipmentCardLayout;
	[SerializeField]
	private CardInfoLayout m_artifactCardLayout;
	[SerializeField]
	private CardInfoLayout m_blessingCardLayout;
	[SerializeField]
	private CardInfoLayout m_curseCardLayout;
	[SerializeField]
	private CardInfoLayout m_trialCardLayout;

	/// <summary>
	/// The switching panel.
	/// </summary>
	[SerializeField]
	private Transition m_transition;

	/// <summary>
	/// The pivot of the layout.
	/// </summary>
	[SerializeField]
	private Transform m_layoutPivot;

	/// <summary>
	/// If set, the panel uses the grey style and stats are compared against the card of this panel.
	/// </summary>
	[SerializeField]
	private CardInfoPanel m_compareTo;

	/// <summary>
	/// Mirrors every background sprite and texture horizontally once, in Awake, so the panel can
	/// sit on the opposite side.
	/// </summary>
	[Header("Style")]
	[SerializeField]
	private bool m_flippedPanel;

	[SerializeField] 
	private CardInfoStyle m_defaultInfoStyle;
	[SerializeField] 
	private CardInfoStyle m_greyInfoStyle;
	/// <summary>
	/// Searched in order by card type; the first match wins, and unmatched types use the default
	/// style.
	/// </summary>
	[SerializeField]
	private CardInfoStyle[] m_infoStyles;

	#region Sprites and Textures
	[Header("Sprites and Textures")]
	[SerializeField]
	private UISprite m_backgroundSprite;
	[SerializeField]
	private UISprite m_blackBackgroundSprite;
	[SerializeField]
	private UITexture m_backgroundTexture;
	[SerializeField]
	private UITexture m_tiledBackgroundTexture;
	#endregion
	#endregion

	#region Variables
	private Card m_card;
	protected CardInfoLayout m_layout;
	#endregion

	#region Properties
	/// <summary>
	/// Gets the card.
	/// </summary>
	public Card Card
	{
		get { return m_card; }
	}

	public CardInfoPanel CompareTo
	{
		get { return m_compareTo; }
	}
	#endregion

	#region Functions

	private void Awake()
	{
		if (m_flippedPanel)
		{
			m_backgroundSprite.flip = UIBasicSprite.Flip.Horizontally;
			m_backgroundTexture.flip = UIBasicSprite.Flip.Horizontally;
			m_blackBackgroundSprite.flip = UIBasicSprite.Flip.Horizontally;
			m_tiledBackgroundTexture.flip = UIBasicSprite.Flip.Horizontally;
		}
	}

	/// <summary>
	/// Sets the card displayed by the panel with an optional delay.
	/// </summary>
	/// <param name="a_card">The card to display.</param>
	/// <param name="a_showDelay">The time delaying the card being shown.</param>
	public void Set(Card a_card, float a_showDelay = 0.0f)
	{
		// Stored before the null check, so a later Refresh sees no card and does nothing.
		m_card = a_card;

		if (m_card == null)
		{
			// A null card hides the panel and leaves the previous layout instance in place.
			m_transition.SetAutoHide(false);
			return;
		}

		if (m_layout != null)
		{
			// The previous layout instance is destroyed before a new one is made, so only one
			// layout lives under the pivot.
			Destroy(m_layout.gameObject);
		}

		UpdateBackground(m_card);

		m_transition.SetAutoShow(a_showDelay, false);

		// GetLayout can return null when the default layout is unassigned; the panel is then shown
		// with only a background.
		CardInfoLayout layout = GetLayout(m_card);
		if (layout != null)
		{
			m_layout = ObjectUtils.Instantiate(layout, m_layoutPivot);
			m_layout.SetCard(m_card, this);
		}

		// The compared panel's up and down markers depend on this panel's card, so it is refreshed
		// after this card changes.
		if (CompareTo != null)
			CompareTo.Refresh();
	}

	public void Refresh()
	{
		if (m_card != null && m_layout != null)
			m_layout.Refresh(m_card, this);
	}

	/// <summary>
	/// Gets the layout prefab to use for the specific card type.
	/// </summary>
	private CardInfoLayout GetLayout(Card a_card)
	{
		if (a_card is EquipmentCard)
		{
			EquipmentCard equipmentCard = a_card as EquipmentCard;
			// The checks run in order and the first one that matches decides the layout. Defence
			// equipment needs a positive defence value to get its own layout.
			if (equipmentCard.Equipment is WeaponRef && m_weaponCardLayout != null)
			{
				return m_weaponCardLayout;
			}
			else if (equipmentCard.Equipment is DefenceEquipmentRef && equipmentCard.DefenceValue > 0 && m_defenceEquipmentCardLayout != null)
			{
				return m_defenceEquipmentCardLayout;
			}
			else if (equipmentCard.Equipment is ArtifactRef && m_artifactCardLayout != null)
			{
				return m_artifactCardLayout;
			}
			else if (equipmentCard.Equipment is RingRef)
			{
				return m_weaponCardLayout;
			}
			// Displayed as a weapon if the card has a token owner.
			else if (equipmentCard.TokenOwner != null)
			{
				return m_weaponCardLayout;
			}
			else if (m_defaultEquipmentLayout != null)
			{
				return m_defaultEquipmentLayout;
			}

		}
		else if (a_card is FortuneCard)
		{
			// A fortune card that is neither a blessing nor a curse falls through to the default
			// layout.
			if (a_card.CardType == CardType.Blessing)
			{
				return m_blessingCardLayout;
			}
			else if (a_card.CardType == CardType.Curse)
			{
				return m_curseCardLayout;
			}
		}
		else if (a_card is TrialCard && m_trialCardLayout != null)
		{
			return m_trialCardLayout;
		}
		return m_defaultLayout;
	}

	private void UpdateBackground(Card a_card)
	{
		// A comparison panel always uses the grey style, whatever the card type.
		CardInfoStyle style = CompareTo != null ? m_greyInfoStyle : GetStyleForCard(a_card);
		
		if (m_backgroundSprite != null)
		{
			m_backgroundSprite.color = style.BackgroundColour;
		}

		// Exactly one of the plain and tiled textures is active, and only when both are assigned.
		if (m_backgroundTexture != null && m_tiledBackgroundTexture != null)
		{
			if (style.Type == PanelType.Tiled)
			{
				m_tiledBackgroundTexture.mainTexture = style.BackgroundTexture;
				m_tiledBackgroundTexture.color = style.BackgroundTextureTint;
				m_backgroundTexture.gameObject.SetActive(false);
				m_tiledBackgroundTexture.gameObject.SetActive(true);
			}
			else
			{
				m_backgroundTexture.mainTexture = style.BackgroundTexture;
				m_backgroundTexture.color = style.BackgroundTextureTint;
				m_backgroundTexture.gameObject.SetActive(true);
				m_tiledBackgroundTexture.gameObject.SetActive(false);
			}
		}
	}

	private CardInfoStyle GetStyleForCard(Card a_card)
	{
		foreach (CardInfoStyle style in m_infoStyles)
		{
			if (style.CardType == a_card.CardType)
			{
				return style;
			}
		}
		return m_defaultInfoStyle;
	}
	#endregion

	public enum PanelType
	{
		Default,
		Tiled
	}
	
	[System.Serializable]
	public struct CardInfoStyle
	{
		public CardType CardType;
		public Color BackgroundColour;
		public Texture BackgroundTexture;
		public Color BackgroundTextureTint;
		public PanelType Type;
	}
}
