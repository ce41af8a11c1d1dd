/*
 * Drives the animated side of equipping, unequipping, reserving and unreserving cards. Each public
 * method first updates Player.Instance.InventoryData through the static Inventory methods, then
 * moves the card between containers and chains callbacks. Before a weapon is dealt, a shield is
 * unequipped if the weapon isn't one-handed, or the reserved last shield is brought back if it is.
 * Equip and Unequip each raise a card event and then a simple event, and only after both does the
 * caller's callback run. Unequip can go on to pick and equip a replacement from the reserve.
 */
using System;
using Fentera;
using NodeCanvas.Framework;
using UnityEngine;

public class PlayerEquipment
{
    /// <summary>
    /// Uses the inventory container as the target.
    /// </summary>
    public static void Equip(EquipmentCard a_card, Action<Card, CardContainer> a_callback = null, float a_duration = 0.5f)
    {
        Equip(a_card, DeckManager.Instance.InventoryContainer, a_callback, a_duration);
    }

    /// <summary>
    /// A shield brought back goes to the inventory container, and a displaced shield goes to the
    /// reserve deck.
    /// </summary>
    public static void Equip(EquipmentCard a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        Equip(
            a_card,
            a_targetContainer,
            DeckManager.Instance.InventoryContainer,
            DeckManager.Instance.ReserveDeck,
            a_callback,
            a_duration);
    }

    public static void Equip(EquipmentCard a_card, CardContainer a_targetContainer, CardContainer a_shieldEquipContainer, CardContainer a_shieldUnequipContainer, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        // Listeners and modifiers are subscribed before the data changes; OnUnequipped undoes
        // both.
        a_card.SubscribeEventListeners();
        MetaModifier.Subscribe(a_card);

        Inventory.Equip(Player.Instance.InventoryData, a_card);
        
        var weaponRef = a_card.Equipment as WeaponRef;

        // A true result from Equip_CheckShield means it has taken over the chain and will deal
        // this card itself once the shield step ends; otherwise the card is dealt now.
        if (weaponRef == null || !Equip_CheckShield(weaponRef, a_card, a_targetContainer, a_shieldEquipContainer, a_shieldUnequipContainer, a_duration, a_callback))
        {
            Equip_Deal(a_card, a_targetContainer, a_callback, a_duration);
        }
    }

    private static bool Equip_CheckShield(WeaponRef a_weaponRef, EquipmentCard a_card, CardContainer a_targetContainer, CardContainer a_shieldEquipContainer, CardContainer a_shieldUnequipContainer, float a_duration, Action<Card, CardContainer> a_callback)
    {
        // One-handed weapon: if the shield slot is empty, or holds data with neither card nor
        // prefab, and the last shield is still in reserve, that shield is unreserved and equipped
        // first. Any other handedness: an equipped shield is unequipped without a replacement
        // check and then reserved.
        if (a_weaponRef.Handedness == Handedness.OneHanded)
        {
            var inventoryData = Player.Instance.InventoryData;
            
            if (inventoryData.Shield == null || (inventoryData.Shield.Card == null && inventoryData.Shield.Prefab == null))
            {
                var lastShield = inventoryData.LastShield;
                if (lastShield != null)
                {
                    if (Inventory.IsReserved(inventoryData, lastShield.Card))
                    {
                        // Equipping the last shield re-enters Equip, but a shield isn't a weapon,
                        // so this check doesn't run again for it.
                        Unreserve(lastShield.Card, null, (c, cc) =>
                        {
                            Equip_OnUnreserveLastShield(c as EquipmentCard, a_shieldEquipContainer, a_card, a_targetContainer, a_callback, a_duration);
                        });

                        return true;
                    }
                }
            }
        }
        else
        {
            EquipmentCard shieldCard = Inventory.GetEquippedCard(Player.Instance.InventoryData, Equipment.EquipmentType.Shield);

            if (shieldCard != null)
            {
                Unequip(shieldCard, false, (c, cc) =>
                {
                    Equip_OnUnequipShield(c as EquipmentCard, a_shieldUnequipContainer, a_card, a_targetContainer, a_callback, a_duration); 
                });
                
                return true;
            }
        }

        return false;
    }

    private static void Equip_OnUnreserveLastShield(EquipmentCard a_lastShieldCard, CardContainer a_shieldEquipContainer, EquipmentCard a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback, float a_duration)
    {
        Equip(a_lastShieldCard, a_shieldEquipContainer, (c, cc) =>
        {
            Equip_Deal(a_card, a_targetContainer, a_callback, a_duration);
        }, a_duration);
    }

    private static void Equip_OnUnequipShield(EquipmentCard a_shieldCard, CardContainer a_shieldUnequipContainer, EquipmentCard a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback, float a_duration)
    {
        Reserve(a_shieldCard, a_shieldUnequipContainer, (c, cc) =>
        {
            Equip_Deal(a_card, a_targetContainer, a_callback, a_duration);
        }, 0.5f);
    }

    private static void Equip_Deal(EquipmentCard a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        // Skips the animation when there is no target or the card is already there, and runs
        // arrival handling at once with the card's current container.
        if (a_targetContainer != null && a_card.Container != a_targetContainer)
        {
            Card.Deal(a_card, a_targetContainer, a_duration, (c, cc) =>
            {
                Equip_OnArrived(c, cc, a_callback);
            });
        }
        else
        {
            Equip_OnArrived(a_card, a_card.Container, a_callback);
        }
    }

    /// <summary>
    /// Fires the card-level equip event, then the simple event when that completes, then the
    /// caller's callback. The card passed along is taken from the event agent's component.
    /// </summary>
    private static void Equip_OnArrived(Card a_card, CardContainer a_container, Action<Card, CardContainer> a_callback)
    {
        EventManager.Trigger<CardEventOnEquipmentCardEquipped>(
            Agent.Make(a_card),
            c => OnEquipTriggerSimpleEvent(c.Component as Card, a_container, a_callback));
    }

    private static void OnEquipTriggerSimpleEvent(Card a_card, CardContainer a_container, Action<Card, CardContainer> a_callback)
    {
        EventManager.Trigger<SimpleEventOnEquipmentCardEquipped>(
            Agent.Make(a_card),
            c => Equip_OnComplete(c.Component as Card, a_container, a_callback));
    }

    private static void Equip_OnComplete(Card a_card, CardContainer a_container, Action<Card, CardContainer> a_callback)
    {
        a_callback?.Invoke(a_card, a_container);
    }

    /// <summary>
    /// With no target container the card stays where it is, and the callback receives a null
    /// container.
    /// </summary>
    public static void Unequip(EquipmentCard a_card, bool a_checkForReplacement, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        Unequip(a_card, null, a_checkForReplacement, a_callback, a_duration);
    }

    public static void Unequip(EquipmentCard a_card, CardContainer a_targetContainer, bool a_checkForReplacement, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        // The slot is cleared before the unequip events fire, so handlers see the card as no
        // longer equipped.
        Inventory.Unequip(Player.Instance.InventoryData, a_card);
        
        EventManager.Trigger<CardEventOnEquipmentCardUnequipped>(
            Agent.Make(a_card),
            c => OnUnequipTriggerSimpleEvent(c.Component as EquipmentCard, a_targetContainer, a_checkForReplacement, a_callback, a_duration));
    }

    private static void OnUnequipTriggerSimpleEvent(EquipmentCard a_card, CardContainer a_container, bool a_checkForReplacement, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        EventManager.Trigger<SimpleEventOnEquipmentCardUnequipped>(
            Agent.Make(a_card),
            c => OnUnequipped(c.Component as EquipmentCard, a_container, a_checkForReplacement, a_callback, a_duration));
    }

    private static void OnUnequipped(EquipmentCard a_card, CardContainer a_targetContainer, bool a_checkForReplacement, Action<Card, CardContainer> a_callback, float a_duration = 0.5f)
    {
        a_card.UnsubscribeEventListeners();
        MetaModifier.Unsubscribe(a_card);

        Action<Card,CardContainer> callback = a_callback;
        // With a replacement check, the caller's callback waits until a replacement has been found
        // and equipped, or until none is found.
        if (a_checkForReplacement)
        {
            callback = (c, cc) =>
            {
                CheckForReplacement(a_card, a_callback);
            };
        }

        if (a_targetContainer != null)
        {
            // Discard containers use Card.Discard instead of Card.Deal.
            if (DeckManager.Instance.IsDiscardContainer(a_targetContainer))
            {
                Card.Discard(a_card, a_targetContainer, a_duration, callback);
            }
            else
            {
                Card.Deal(a_card, a_targetContainer, a_duration, callback);
            }
        }
        else
        {
            callback?.Invoke(a_card, null);
        }
    }

    public static void Reserve(EquipmentCard a_card, Action<Card, CardContainer> a_callback)
    {
        Reserve(a_card, null, a_callback, 0.5f);
    }

    public static void Reserve(EquipmentCard a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback = null, float a_duration = 0.5f)
    {
        Debug.Log("Reserve " + a_card.name, a_card);
        
        // The card joins Reserve before any move, so the data is already current during the
        // animation.
        Inventory.Reserve(Player.Instance.InventoryData, a_card);
        
        if (a_targetContainer != null && a_card.Container != a_targetContainer)
        {
            Card.Deal(a_card, a_targetContainer, a_duration, a_callback);
        }
        else
        {
            a_callback?.Invoke(a_card, a_targetContainer);
        }
    }

    public static void Unreserve(EquipmentCard a_card, Action<Card, CardContainer> a_callback = null)
    {
        Unreserve(a_card, null, a_callback);
    }

    public static void Unreserve(EquipmentCard a_card, CardContainer a_targetContainer, Action<Card, CardContainer> a_callback)
    {
        Debug.Log("Unreserve " + a_card.name, a_card);
        Inventory.Unreserve(Player.Instance.InventoryData, a_card);

        if (a_targetContainer != null)
        {
            // Uses the Card.Deal overload that takes no duration.
            Card.Deal(a_card, a_targetContainer, a_callback);
        }
        else
        {
            a_callback?.Invoke(a_card, null);
        }
    }

    /// <summary>
    /// The replacement is unreserved and then equipped into the inventory container. The caller's
    /// callback receives the unequipped card and a null container, not the replacement.
    /// </summary>
    private static void CheckForReplacement(EquipmentCard a_card, Action<Card, CardContainer> a_callback)
    {
        var replacement = Inventory.GetBestReplacement(Player.Instance.InventoryData, a_card.EquipmentCategory);

        if (replacement != null)
        {
            Unreserve(replacement, (c, cc) =>
            {
                CheckForReplacement_OnUnreserve(a_card, replacement, a_callback);
            });
        }
        else
        {
            a_callback?.Invoke(a_card, null);
        }
    }

    private static void CheckForReplacement_OnUnreserve(EquipmentCard a_card, EquipmentCard a_defaultCard, Action<Card, CardContainer> a_callback)
    {
        Equip(a_defaultCard, (c, cc) =>
        {
            a_callback?.Invoke(a_card, null);
        }, 0.5f);
    }
}
