/*
 * Rebuilds a grid of trait entries for a card each time SetCard is called. Old entries are
 * destroyed and the grid is repositioned before new ones are created from the prefab and
 * repositioned again. DisplayTraits decides which traits appear and in what order, and
 * DisplayTrait creates and records one entry. The OnClear, OnPreSet and OnPostSet hooks let
 * subclasses add or remove their own items at fixed points in that sequence.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardInfoTraits : CardInfoComponent
{
    #region SerializeFields
    [SerializeField]
    private CardInfoTrait m_cardInfoTraitPrefab;
    [SerializeField]
    private UIGrid m_grid;

    /// <summary>
    /// A value of zero or less removes the cap on equipment cards.
    /// </summary>
    [SerializeField]
    private int m_equipmentCardTraitLimit = 3;

    protected UIGrid Grid
    {
        get { return m_grid; }
    }
    protected CardInfoTrait CardInfoTraitPrefab
    {
        get { return m_cardInfoTraitPrefab; }
    }
    #endregion

    #region Variables
    /// <summary>
    /// Entries created by DisplayTrait, kept so the next SetCard can destroy them.
    /// </summary>
    private List<CardInfoTrait> m_cardInfoTraits = new List<CardInfoTrait>();
    #endregion

    /// <summary>
    /// Sets the card.
    /// </summary>
    /// <param name="a_card">The card.</param>
    public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
    {
        for (int i = 0; i < m_cardInfoTraits.Count; i++)
        {
            // DestroyImmediate removes the entries at once; Destroy would leave them in the
            // hierarchy until the end of the frame, so the Reposition below would still lay them
            // out.
            DestroyImmediate(m_cardInfoTraits[i].gameObject);
        }
        m_cardInfoTraits.Clear();

        OnClear();
        Grid.Reposition();

        OnPreSet(a_card);
        DisplayTraits(a_card, a_card.CardTraits);
        OnPostSet(a_card);

        Grid.Reposition();
    }

    protected virtual void DisplayTraits(Card a_card, IEnumerable<Card.CardTrait> a_cardTraits)
    {
        List<Card.CardTrait> all = a_cardTraits.ToList();

        int numberToDisplay = all.Count;

        // Only equipment cards are capped. For example, 5 traits with a limit of 3 shows the first
        // 3.
        if ((a_card is EquipmentCard) && m_equipmentCardTraitLimit > 0)
        {
            numberToDisplay = Mathf.Min(numberToDisplay, m_equipmentCardTraitLimit);
        }

        // For non-equipment cards that can give a shard, the shard's trait is shown first, ahead
        // of the card's own traits, after its fields are refreshed.
        if (!(a_card is EquipmentCard) && ShardManager.CanGiveShard(a_card, ProfileManager.Instance.Profile))
        {
            ShardType shardType = a_card.ShardType.ShardInstance;
            shardType.UpdateBBFields();
            DisplayTrait(a_card, shardType.Trait);
        }

        for (int i = 0; i < numberToDisplay; ++i)
        {
            DisplayTrait(a_card, all[i]);
        }
    }

    protected virtual void DisplayTrait(Card a_card, Card.CardTrait a_cardTrait)
    {
        CardInfoTrait cardInfoTrait = ObjectUtils.Instantiate(m_cardInfoTraitPrefab, Grid.transform);
        m_cardInfoTraits.Add(cardInfoTrait);
        cardInfoTrait.SetTrait(a_card, a_cardTrait);
    }

    protected virtual void OnClear()
    {
    }

    protected virtual void OnPreSet(Card a_card)
    {
    }

    protected virtual void OnPostSet(Card a_card)
    {
    }
}
