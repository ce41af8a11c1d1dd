/*
 * Fills a card's title and card-type labels and activates the decorative container that matches
 * the card type. Only one variation container is active at a time: SetVariation deactivates the
 * previous one before activating the next, and mCurrentVariation tracks which is shown. Awake must
 * run first, so that every container starts hidden and the default one is active.
 */
using UnityEngine;

public class CardInfoTitle : CardInfoComponent
{
    #region SerializeFields
    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private UILabel m_cardTypeLabel;

    [SerializeField]
    private GameObject m_defaultVariation;
    [SerializeField]
    private CardVariation[] m_variations;
    #endregion

    /// <summary>
    /// The variation container currently active; SetVariation compares against it to skip redundant
    /// switches.
    /// </summary>
    private GameObject mCurrentVariation;

    private void Awake()
    {
        // Every container is hidden first, so only the one chosen below stays visible, whatever
        // the prefab's saved active states are.
        foreach (CardVariation variation in m_variations)
        {
            variation.Container.SetActive(false);
        }
        SetVariation(m_defaultVariation);
    }

    /// <summary>
    /// Sets the title of the card.
    /// </summary>
    /// <param name="a_card">The card.</param>
    public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
    {
		UIUtils.SetLabelText(m_title, a_card.Title, a_card.StringLibrary);
        MonsterCard monsterCard = a_card as MonsterCard;
        // A monster card with no title text of its own gets a generated title built from its count
        // and its primary creature's label.
        if ( monsterCard != null && string.IsNullOrEmpty(m_title.text) )
        {
            int count = monsterCard.Count;
            StringLink aiName = monsterCard.PrimaryAIRef.CreatureRef.Label;
            UIUtils.SetLabelText(
                m_title,
                UIStrings.Instance.MonsterCardTitle,
                UIManager.StringLibrary,
                count,
                new StringReaderParam( aiName, monsterCard.PrimaryAIRef.StringLibrary )
                );
        }
        // The card-type label is optional on the prefab and is skipped when it is not assigned.
        if (m_cardTypeLabel != null)
		{
			UIUtils.SetLabelText(m_cardTypeLabel, a_card.CardTypeString, a_card.StringLibrary, a_card.CardTypeStringParams);
		}
        UpdateVariation(a_card);
    }

    /// <summary>
    /// Updates the variation from the card type.
    /// </summary>
    /// <param name="a_card">The card.</param>
    private void UpdateVariation(Card a_card)
    {
        // When several entries share the card's type, the last one wins. When none match, the
        // variation shown before stays active; it does not fall back to the default.
        foreach (CardVariation variation in m_variations)
        {
            if (variation.Type == a_card.CardType)
            {
                SetVariation(variation.Container);
            }
        }
        SetVariation(mCurrentVariation);
    }

    /// <summary>
    /// Sets the variation.
    /// </summary>
    /// <param name="a_variation">The variation.</param>
    private void SetVariation(GameObject a_variation)
    {
        // An early return here avoids deactivating and reactivating the same container.
        if (mCurrentVariation == a_variation)
        {
            return;
        }

        if (mCurrentVariation != null)
        {
            mCurrentVariation.SetActive(false);
        }

        mCurrentVariation = a_variation;
        mCurrentVariation.SetActive(true);
    }

    #region CardVariation
    [System.Serializable]
    private struct CardVariation
    {
        public CardType Type;
        public GameObject Container;
    }
    #endregion
}
