using System;
using Fentera;

/// <summary>
/// Equips and unequips utility cards: the player's utilities data changes at once, the card moves
/// to or from the inventory, its listeners and meta modifiers follow, and the equip events fire
/// before the callback.
/// </summary>
public class PlayerUtilities
{
    /// <summary>
    /// Records the card as equipped and moves it into the inventory when it is elsewhere. Equipping
    /// a card that is already equipped only moves it and fires the events again.
    /// </summary>
    public static void Equip(UtilityCard a_card, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        if (!Utilities.Contains(Player.Instance.UtilitiesData, a_card))
        {
            a_card.SubscribeEventListeners();
            MetaModifier.Subscribe(a_card);

            Utilities.Add(Player.Instance.UtilitiesData, a_card);
        }

        PlayerCardEquip.Equip<CardEventOnUtilityCardEquipped>(a_card, DeckManager.Instance.InventoryContainer, a_callback, a_duration);
    }

    /// <summary>
    /// Records the card as unequipped, then, once the unequip event is done, moves it to the target
    /// container (discarding it into a discard pile). Without a target it stays where it is and the
    /// callback gets a null container.
    /// </summary>
    public static void Unequip(UtilityCard a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        Utilities.Remove(Player.Instance.UtilitiesData, a_card);

        PlayerCardEquip.Unequip<CardEventOnUtilityCardUnequipped>(a_card, a_targetContainer, a_callback, a_duration);
    }
}
