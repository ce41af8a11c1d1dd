using System;
using Fentera;

/// <summary>
/// Equips and unequips the player's companion card: the player's companion changes at once, the
/// card moves to or from the companion hand, its listeners and meta modifiers follow, and the
/// companion events fire before the callback.
/// </summary>
public class PlayerCompanion
{
    /// <summary>
    /// Makes a_card the player's companion and moves it into the companion hand when it is
    /// elsewhere. Any earlier companion is replaced without being unequipped; callers unequip it
    /// first.
    /// </summary>
    public static void Equip(CompanionCard a_card, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        if (!a_card.IsEquipped)
        {
            Player.EquipCompanion(Player.Instance, a_card);

            a_card.SubscribeEventListeners();
            MetaModifier.Subscribe(a_card);
        }

        CardContainer hand = DeckManager.Instance.PlayerCompanionHand != null ? DeckManager.Instance.PlayerCompanionHand.Container : null;
        PlayerCardEquip.Equip<CardEventOnCompanionCardEquipped>(a_card, hand, a_callback, a_duration);
    }

    /// <summary>
    /// Clears the player's companion, then, once the unequip event is done, moves the card to the
    /// target container (discarding it into a discard pile). Without a target it stays where it is
    /// and the callback gets a null container.
    /// </summary>
    public static void Unequip(CompanionCard a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        if (a_card.IsEquipped)
        {
            Player.UnequipCompanion(Player.Instance);
        }

        PlayerCardEquip.Unequip<CardEventOnCompanionCardUnequipped>(a_card, a_targetContainer, a_callback, a_duration);
    }
}
