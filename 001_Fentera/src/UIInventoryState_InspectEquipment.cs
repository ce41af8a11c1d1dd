/*
 * Shows one equipment card up close and lets the player equip it. The card is dealt into the zoom
 * container and selection is locked to it. Selecting it calls UIInventory.TryEquip, but only if
 * Inventory.CanEquip allows it. Two info panels show the card: if it is equipped, only the old
 * panel shows it; otherwise the old panel shows the card equipped in that category and the new
 * panel shows the inspected one. Back clears both panels, returns the card and pops.
 */
using System;
using UnityEngine;

public class UIInventoryState_InspectEquipment : UIInventoryState
{
    private EquipmentCard m_inspectedCard;


    protected override void TransitionIn()
    {
        UIInventory.NavBar.ClearF2Button();

        base.TransitionIn();
    }


    protected override void OnEnter()
    {
        base.OnEnter();

        Inventory.Data inventoryData = Player.Instance.InventoryData;

        m_inspectedCard = UIInventory.InspectedCard as EquipmentCard;

        UISelectableGroup cardSelectableGroup = UIInventory.ZoomContainer.SelectableGroup;
        UISelection.UnlockGroup(cardSelectableGroup);
        UISelection.TryClearGroup(cardSelectableGroup);
        Card.Deal(m_inspectedCard, UIInventory.ZoomContainer);

        // With no equip allowed, the select action stays null and selecting the card does nothing.
        // Cancel always calls Back(false).
        Action<UISelectable> selectAction = null;
        if (Inventory.CanEquip(inventoryData, m_inspectedCard))
            selectAction = OnCardSelected;
        m_inspectedCard.Selectable.SelectAction = selectAction;
        m_inspectedCard.Selectable.CancelAction = (UISelectable s) => { Back(false); };

        UISelection.TrySetGroup(cardSelectableGroup, m_inspectedCard.Selectable, true);
        UISelection.LockGroup(cardSelectableGroup);
        UISelection.LockHoveredObject(cardSelectableGroup);

        // An equipped card has nothing to compare against, so only the old panel is filled.
        if (Inventory.IsEquipped(Player.Instance.InventoryData, m_inspectedCard))
        {
            UI2D.Instance.OldCardInfoPanel.Set(m_inspectedCard);
        }
        else
        {
            // Are we inspecting an equippable card or a reserved card
            EquipmentCard equippedCard = Inventory.GetEquippedCard(inventoryData, m_inspectedCard.EquipmentCategory);
            // For a shield category with nothing equipped, the last shield's card is shown for
            // comparison instead of an empty panel.
            if (equippedCard == null && m_inspectedCard.EquipmentCategory == Equipment.EquipmentType.Shield)
            {
                // Empty Equipment slots don't persist the card in fighting slots but should do for shields
                equippedCard = inventoryData.LastShield.Card;
            }

            UI2D.Instance.OldCardInfoPanel.Set(equippedCard);
            UI2D.Instance.NewCardInfoPanel.Set(m_inspectedCard);
        }
    }


    private void OnCardSelected(UISelectable a_selectable)
    {
        EquipmentCard card = a_selectable.GetComponent<EquipmentCard>();
        // Back is handed to TryEquip as its callback.
        UIInventory.TryEquip(card, Back);
    }


    private void Back(bool a_equipped)
    {
        UISelection.BlockSelection(UIInventory.ZoomContainer.SelectableGroup);

        UI2D.Instance.OldCardInfoPanel.Set(null);
        UI2D.Instance.NewCardInfoPanel.Set(null);

        m_inspectedCard.Back();

        UIInventorySlot slot = UIInventory.ActiveSlot;
        // The active slot's cards are laid out again over 0.2 only when a_equipped is false.
        if (slot != null && !a_equipped)
            slot.Container.RepositionCards(0.2f);

        UIInventory.StateMachine.Pop();
    }
}
