/*
 * Extends the trait grid by putting a token trait first on non-equipment cards that can give
 * tokens. For cards the profile has not seen, it substitutes the unseen-trait list for the real
 * traits. The base class then adds any shard trait and the remaining traits, so the order is token
 * trait, shard trait, card traits.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardInfoTraitsDB : CardInfoTraits
{
    #region SerializeFields
    [SerializeField]
    private CardInfoFame m_famePrefab;
    #endregion

    #region Variables
    private CardInfoFame m_fame;
    #endregion

    /// <summary>
    /// Called on clear.
    /// </summary>
    protected override void OnClear()
    {
        // The reference is cleared as well, so a later clear does not try to destroy the same
        // object again.
        if (m_fame != null)
        {
            DestroyImmediate(m_fame.gameObject);
            m_fame = null;
        }
    }

    protected override void OnPostSet(Card _card)
    {
        if (Card.IsSeen(_card, ProfileManager.Instance.Profile) && _card is EncounterCard)
        {
        }
    }

    /// <summary>
    /// Displays all the traits using the unseen shortcut if appropriate.
    /// </summary>
    protected override void DisplayTraits(Card a_card, IEnumerable<Card.CardTrait> a_cardTraits)
    {
        if (a_card.CanGiveTokens && !(a_card is EquipmentCard))
        {
            DisplayTrait(a_card, DeckBuilder.Instance.TokenCardTrait);
        }

        if (!Card.IsSeen(a_card, ProfileManager.Instance.Profile))
        {
            // The equipment trait limit in the base class still applies to this substituted list.
            a_cardTraits = DeckBuilder.Instance.GetUnseenTraits(a_card);
        }

        base.DisplayTraits(a_card, a_cardTraits);
    }
}
