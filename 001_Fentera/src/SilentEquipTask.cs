/*
 * Equips the agent equipment card for the player through a chain of deal callbacks, ending the
 * action when the chain finishes. A reserved card is first taken out of reserve, and the decision
 * runs again. A card that cannot be equipped goes to the reserve deck instead. Otherwise the card
 * is equipped directly. If its category is already filled, the existing card is unequipped and
 * reserved before the new one goes in. Non-equipment cards and cards already equipped end the
 * action at once.
 */
using ParadoxNotion.Design;
using UnityEngine;
using System;

[Category ("Card")]
[Name("Silent Equip")]
public class SilentEquipTask : ActionTaskCard
{
    [SerializeField]
    [HideInInspector]
    public bool m_instant;

    /// <summary>
    /// Every deal in the chain takes half a second, or none when m_instant is set.
    /// </summary>
    private float DealDuration
    {
        get
        {
            return m_instant ? 0f : 0.5f;
        }
    }

    protected override string info
    {
        get
        {
            return "Silently equip " + agentInfo + (m_instant ? "\n(Instant)" : string.Empty);
        }
    }

    protected override void OnExecute ()
    {
        EquipmentCard card = Card as EquipmentCard;
        if (card != null && !Inventory.IsEquipped (Player.Instance.InventoryData, card))
        {
            SilentEquip (card);
        }
        else
        {
            EndAction ();
        }
    }

    private void SilentEquip (EquipmentCard a_card)
    {
        if (Inventory.IsReserved(Player.Instance.InventoryData, a_card))
        {
            // The unreserve callback runs SilentEquip again, so the card then takes the reserve or
            // equip branches.
            Unreserve(a_card);
        }
        else if (!Inventory.CanEquip (Player.Instance.InventoryData, a_card))
        {
            // A card that cannot be equipped ends up in the reserve deck, and the action ends
            // there.
            Reserve (a_card, OnSilentEquipComplete);
        }
        else
        {
            EquipmentCard existingCard = Inventory.GetEquippedCard (Player.Instance.InventoryData, a_card.EquipmentCategory);

            if (existingCard == null)
            {
                Equip (a_card);
            }
            else
            {
                UnequipExistingCard (a_card, existingCard);
            }
        }
    }

    private void Reserve (EquipmentCard a_card, System.Action a_callback)
    {
        PlayerEquipment.Reserve (a_card, DeckManager.Instance.ReserveDeck, ((c, cc) =>
        {
            a_callback ();
        }), DealDuration);
    }

    private void Unreserve(EquipmentCard a_card)
    {
        PlayerEquipment.Unreserve(a_card, ((c, cc) =>
        {
            SilentEquip(a_card);
        }));
    }

    private void Equip (EquipmentCard a_card)
    {
        PlayerEquipment.Equip (a_card, ((c, cc) =>
        {
            OnSilentEquipComplete ();
        }), DealDuration);
    }

    private void UnequipExistingCard (EquipmentCard a_newCard, EquipmentCard a_existingCard)
    {
        // Order: unequip the existing card, reserve it, then equip the new card. Each step starts
        // in the previous step's callback.
        System.Action<Card, CardContainer> onExistingUnequipComplete = (c, cc) => {
            Reserve (a_existingCard, () => {
                OnExistingCardHandled (a_newCard);
            });
        };

        PlayerEquipment.Unequip (a_existingCard, false, onExistingUnequipComplete, DealDuration);
    }

    private void OnExistingCardHandled (EquipmentCard a_newCard)
    {
        Equip(a_newCard);
    }

    private void OnSilentEquipComplete ()
    {
        EndAction ();
    }
}
