using System;
using Fentera;
using NodeCanvas.Framework;

/// <summary>
/// The moves and events that PlayerModifiers, PlayerUtilities and PlayerCompanion share once the
/// player's data has changed: the card goes to or from its container, its listeners and meta
/// modifiers are dropped on unequip, and the event fires before the callback.
/// </summary>
public static class PlayerCardEquip
{
    /// <summary>
    /// Moves the card into a_container when it is elsewhere (without a container it stays), then
    /// fires TEquipped. Equipping a card that is already there only fires the event again.
    /// </summary>
    public static void Equip<TEquipped>(Card a_card, CardContainer a_container, Action<Card, CardContainer> a_callback, float a_duration) where TEquipped : Event
    {
        if (a_container != null && a_card.Container != a_container)
        {
            Card.Deal(a_card, a_container, a_duration, (c, cc) =>
            {
                Equip_OnArrived<TEquipped>(a_card, cc, a_callback);
            });
        }
        else
        {
            Equip_OnArrived<TEquipped>(a_card, a_card.Container, a_callback);
        }
    }

    private static void Equip_OnArrived<TEquipped>(Card a_card, CardContainer a_container, Action<Card, CardContainer> a_callback) where TEquipped : Event
    {
        EventManager.Trigger<TEquipped>(
            Agent.Make(a_card),
            c => Complete(a_card, a_container, a_callback));
    }

    /// <summary>
    /// Fires TUnequipped, then moves the card to the target container (discarding it into a discard
    /// pile). Without a target it stays where it is and the callback gets a null container.
    /// </summary>
    public static void Unequip<TUnequipped>(Card a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback, float a_duration) where TUnequipped : Event
    {
        EventManager.Trigger<TUnequipped>(
            Agent.Make(a_card),
            c => Unequip_OnUnequipped(a_card, a_targetContainer, a_callback, a_duration));
    }

    private static void Unequip_OnUnequipped(Card a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback, float a_duration)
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
