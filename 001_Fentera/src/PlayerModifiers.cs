using System;
using Fentera;
using NodeCanvas.Framework;

/// <summary>
/// Equips and unequips blessing and curse cards: the player's modifiers data changes at once, the
/// card moves to or from the inventory, its listeners and meta modifiers follow, and the equip
/// events fire before the callback.
/// </summary>
public class PlayerModifiers
{
    /// <summary>
    /// Records the card as equipped and moves it into the inventory when it is elsewhere. Equipping
    /// a card that is already equipped only moves it and fires the events again.
    /// </summary>
    public static void Equip(ModifierCard a_card, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        if (!Modifiers.Contains(Player.Instance.ModifiersData, a_card))
        {
            a_card.SubscribeEventListeners();
            MetaModifier.Subscribe(a_card);

            Modifiers.Add(Player.Instance.ModifiersData, a_card);
        }

        CardContainer inventory = DeckManager.Instance.InventoryContainer;
        if (inventory != null && a_card.Container != inventory)
        {
            Card.Deal(a_card, inventory, a_duration, (c, cc) =>
            {
                Equip_OnArrived(a_card, cc, a_callback);
            });
        }
        else
        {
            Equip_OnArrived(a_card, a_card.Container, a_callback);
        }
    }

    private static void Equip_OnArrived(ModifierCard a_card, CardContainer a_container, Action<Card, CardContainer> a_callback)
    {
        EventManager.Trigger<CardEventOnModifierCardEquipped>(
            Agent.Make(a_card),
            c => Complete(a_card, a_container, a_callback));
    }

    /// <summary>
    /// Records the card as unequipped, then, once the unequip event is done, moves it to the target
    /// container (discarding it into a discard pile). Without a target it stays where it is and the
    /// callback gets a null container.
    /// </summary>
    public static void Unequip(ModifierCard a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        Modifiers.Remove(Player.Instance.ModifiersData, a_card);

        EventManager.Trigger<CardEventOnModifierCardUnequipped>(
            Agent.Make(a_card),
            c => Unequip_OnUnequipped(a_card, a_targetContainer, a_callback, a_duration));
    }

    private static void Unequip_OnUnequipped(ModifierCard a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback, float a_duration)
    {
        a_card.UnsubscribeEventListeners();
        MetaModifier.Unsubscribe(a_card);

        if (a_targetContainer == null)
        {
            Complete(a_card, null, a_callback);
        }
        else if (DeckManager.Instance.IsDiscardContainer(a_targetContainer))
        {
            Card.Discard(a_card, a_targetContainer, a_duration, a_callback);
        }
        else
        {
            Card.Deal(a_card, a_targetContainer, a_duration, a_callback);
        }
    }

    private static void Complete(Card a_card, CardContainer a_container, Action<Card, CardContainer> a_callback)
    {
        if (a_callback != null)
        {
            a_callback(a_card, a_container);
        }
    }
}
