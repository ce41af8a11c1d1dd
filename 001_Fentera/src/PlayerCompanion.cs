using System;
using Fentera;
using NodeCanvas.Framework;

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
        if (hand != null && a_card.Container != hand)
        {
            Card.Deal(a_card, hand, a_duration, (c, cc) =>
            {
                Equip_OnArrived(a_card, cc, a_callback);
            });
        }
        else
        {
            Equip_OnArrived(a_card, a_card.Container, a_callback);
        }
    }

    private static void Equip_OnArrived(CompanionCard a_card, CardContainer a_container, Action<Card, CardContainer> a_callback)
    {
        EventManager.Trigger<CardEventOnCompanionCardEquipped>(
            Agent.Make(a_card),
            c => Complete(a_card, a_container, a_callback));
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

        EventManager.Trigger<CardEventOnCompanionCardUnequipped>(
            Agent.Make(a_card),
            c => Unequip_OnUnequipped(a_card, a_targetContainer, a_callback, a_duration));
    }

    private static void Unequip_OnUnequipped(CompanionCard a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback, float a_duration)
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
