/*
 * Shows the title, description, card count and rarity-limit lines for the deck builder's active
 * mode. It binds to that mode when enabled and unbinds when disabled. While bound, it refreshes on
 * the mode's card-count changes and highlights the platinum or brimstone line while a card of that
 * rarity is hovered.
 */
using Fentera.Data;
using UnityEngine;

public class DeckBuilderDeckInfo : MonoBehaviour
{
    // --- CONST FIELDS ---
    // --- FIELDS ---

    [SerializeField]
    private UILabel m_title;

    [SerializeField]
    private UILabel m_counter;

    [SerializeField]
    private UILabel m_description;

    [SerializeField]
    private UILabel m_platinumLimitLabel;

    [SerializeField]
    private UILabel m_brimstoneLimitLabel;

    [SerializeField]
    private StringLink m_rarityLimitStringLink;

    [SerializeField]
    private StringLink m_rarityNoLimitLink;

    [SerializeField]
    private Color m_limitLabelDefaultColour;

    [SerializeField]
    private Color m_limitLabelHighlightColour;

    private DeckBuilderMode m_mode;

    // --- PROPERTIES ---
    // --- INTERFACE CLASS METHODS ---
    // --- INTERFACE CLASS PROPERTIES ---
    // --- OVERRIDE METHODS ---

    private void OnEnable()
    {
        if (DeckBuilder.Instance != null)
        {
            // Listeners left from a previous mode are dropped before rebinding, so enabling twice
            // does not subscribe twice.
            if (m_mode != null)
            {
                this.DeregisterListeners();
            }

            m_mode = DeckBuilder.Instance.ActiveMode;

            if (m_mode != null)
            {
                this.RegisterListeners();

                UIUtils.SetLabelText(m_title, m_mode.Title, UIManager.StringLibrary);
                UIUtils.SetLabelText(m_description, m_mode.Description, UIManager.StringLibrary);
                // The platinum line is hidden for the companion mode; the brimstone line stays.
                m_platinumLimitLabel.gameObject.SetActive(!(m_mode is CompanionDeckBuilderMode));
                this.RefreshDisplay(m_mode);
            }
        }
    }

    private void RegisterListeners()
    {
        m_mode.OnCardCountChanged += RefreshDisplay;
        m_mode.OnBuildCardHoveredEvent += OnCardHovered;
    }

    private void OnCardHovered(Card a_card)
    {
        // A null card, meaning nothing is hovered, resets both lines to the default colour.
        m_platinumLimitLabel.color = a_card != null && a_card.Rarity == CardRarity.Platinum ? m_limitLabelHighlightColour : m_limitLabelDefaultColour;
        m_brimstoneLimitLabel.color = a_card != null && a_card.Rarity == CardRarity.Brimstone ? m_limitLabelHighlightColour : m_limitLabelDefaultColour;
    }

    private void DeregisterListeners()
    {
        if (m_mode != null)
        {
            m_mode.OnCardCountChanged -= RefreshDisplay;
            m_mode.OnBuildCardHoveredEvent -= OnCardHovered;
        }
    }

    private void OnDisable()
    {
        DeregisterListeners();
        m_mode = null;
    }

    // --- PUBLIC / INTERNAL METHODS ---
    // --- PRIVATE / PROTECTED METHODS ---

    private void RefreshDisplay(DeckBuilderMode a_mode)
    {
        // Count events from any mode other than the bound one are ignored.
        if (m_mode != null && m_mode == a_mode)
        {
            int cardCount = m_mode.Source.Count;
            int limitCount = m_mode.CardLimit;
            // For example, 3 cards with a limit of 5 reads 3/5.
            m_counter.text = cardCount + "/" + limitCount;
            this.UpdateRarityLimit(m_platinumLimitLabel, CardRarity.Platinum);
            this.UpdateRarityLimit(m_brimstoneLimitLabel, CardRarity.Brimstone);
        }
    }

    private void UpdateRarityLimit(UILabel a_label, CardRarity a_rarity)
    {
        Dungeon.CardRarityRule rule = m_mode.GetRarityRule(a_rarity);

        // A matching rarity means the mode has a rule for it, so the line shows count and limit,
        // for example 1 of 2. Otherwise it shows the no-limit text with only the rarity name.
        if (rule.Rarity == a_rarity)
        {
            int count = DeckBuilderMode.TallyRarityRequirements(m_mode.Source, rule);
            int total = rule.Limit;

            object[] p = new object[]
            {
                new StringReaderParam(GlobalStrings.Instance.GetRarityStringLink(a_rarity), GlobalStringLibrary.Instance),
                count,
                total
            };

            UIUtils.SetLabelText(a_label, m_rarityLimitStringLink, UIManager.StringLibrary, p);
        }
        else
        {
            object[] p = new object[]
            {
                new StringReaderParam(GlobalStrings.Instance.GetRarityStringLink(a_rarity), GlobalStringLibrary.Instance)
            };

            UIUtils.SetLabelText(a_label, m_rarityNoLimitLink, UIManager.StringLibrary, p);
        }
    }
}
