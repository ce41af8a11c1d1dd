/*
 * Closes the inventory. TransitionIn sorts every card in the UI slots by kind and deals each group
 * back to its deck container in one batch. It also returns the enemy cards and pops the inventory
 * menu. The base TransitionIn is held back in OnUpdate until every batch reports Done and the menu
 * has finished closing. OnEnter then clears the slot group's selection and hover and pops the
 * state machine down to the closed state.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIInventoryState_Out : UIInventoryState
{
    [SerializeField]
    private float m_maxDealOutDuration = 0.5f;
    
    [SerializeField]
    private float m_dealOutDuration = 0.2f;

    /// <summary>
    /// Set once the deals and menu pop have started. Cleared when the deferred base TransitionIn
    /// runs, so that call happens once per close.
    /// </summary>
    private bool m_yield;
    /// <summary>
    /// True from the menu pop until OnMenuTransitionComplete receives a close notification.
    /// </summary>
    private bool m_menuTransitioning;
    private CardBatchDeal m_challengeDeal;
    private CardBatchDeal m_equipmentHandDeal;
    private CardBatchDeal m_reserveDeal;
    private CardBatchDeal m_modifierDeal;
    private CardBatchDeal m_enemiesDeal;


    /// <summary>
    /// True while any batch started by this state is not Done. A null field, meaning that group had
    /// no cards, never counts as dealing.
    /// </summary>
    private bool IsDealing
    {
        get
        {
            if (m_challengeDeal != null && m_challengeDeal.Done == false)
                return true;

            if (m_equipmentHandDeal != null && m_equipmentHandDeal.Done == false)
                return true;

            if (m_reserveDeal != null && m_reserveDeal.Done == false)
                return true;

            if (m_modifierDeal != null && m_modifierDeal.Done == false)
                return true;

            if (m_enemiesDeal != null && m_enemiesDeal.Done == false)
                return true;

            return false;
        }
    }


    protected override void OnUpdate()
    {
        // Waits for both the card batches and the menu close before finishing the transition.
        if (m_yield && !IsDealing && !m_menuTransitioning)
        {
            m_yield = false;
            base.TransitionIn();
        }
    }


    protected override void TransitionIn()
    {
        UIManager.Instance.TriggerEffect("inventory_close");

        UISelectableGroup slotSelectableGroup = UIInventory.SlotSelectableGroup;
        UISelection.UnlockGroup(slotSelectableGroup);
        // Slot selection is blocked while cards leave the slots.
        UISelection.BlockSelection(slotSelectableGroup);

        // Challenge Slot
        List<Card> challengeCards = new List<Card>();
        // Equipment Slots
        List<Card> equipmentHandCards = new List<Card>();
        List<Card> equipmentReserveCards = new List<Card>();
        // Modifier Slot
        List<Card> modifierCards = new List<Card>();

        // Each slot is walked from its last card to its first. A card goes into at most one list,
        // chosen by type.
        foreach (UIInventorySlot uiSlot in UIInventory.Slots)
        {
            for (int i = uiSlot.Container.Cards.Count - 1; i >= 0; --i)
            {
                Card card = uiSlot.Container.Cards[i];

                if (card is ChallengeCard)
                {
                    challengeCards.Add(card);
                }
                else if (card is ModifierCard || card is UtilityCard)
                {
                    modifierCards.Add(card);
                }
                else if (card is EquipmentCard)
                {
                    EquipmentCard equipCard = card as EquipmentCard;
                    Inventory.Data inventoryData = Player.Instance.InventoryData;
                    // Equipped cards go back to the inventory container and reserved cards to the
                    // reserve deck. Equipment that is neither is left in its slot.
                    if (Inventory.IsEquipped(inventoryData, equipCard))
                    {
                        equipmentHandCards.Add(card);
                    }
                    else if (Inventory.IsReserved(inventoryData, equipCard))
                    {
                        equipmentReserveCards.Add(card);
                    }
                }
            }
        }

        // All batches start together with no start delay. Unlike the category state, each batch
        // gets the full maximum duration and is dealt back to front.
        if (challengeCards.Count > 0)
        {
            CardBatchDeal.Data data = new CardBatchDeal.Data
            {
                Cards = challengeCards,
                ToContainer = DeckManager.Instance.PlayerChallengeHand,
                Direction = CardBatchDeal.Direction.BackToFront,
                MaxTotalDuration = m_maxDealOutDuration,
                Duration = m_dealOutDuration
            };
            m_challengeDeal = Card.Deal(data);
        }

        if (equipmentHandCards.Count > 0)
        {
            CardBatchDeal.Data data = new CardBatchDeal.Data
            {
                Cards = equipmentHandCards,
                ToContainer = DeckManager.Instance.InventoryContainer,
                Direction = CardBatchDeal.Direction.BackToFront,
                MaxTotalDuration = m_maxDealOutDuration,
                Duration = m_dealOutDuration
            };
            m_equipmentHandDeal = Card.Deal(data);
        }

        if (equipmentReserveCards.Count > 0)
        {
            CardBatchDeal.Data data = new CardBatchDeal.Data
            {
                Cards = equipmentReserveCards,
                ToContainer = DeckManager.Instance.ReserveDeck,
                Direction = CardBatchDeal.Direction.BackToFront,
                MaxTotalDuration = m_maxDealOutDuration,
                Duration = m_dealOutDuration
            };
            m_reserveDeal = Card.Deal(data);
        }

        if (modifierCards.Count > 0)
        {
            CardBatchDeal.Data data = new CardBatchDeal.Data
            {
                Cards = modifierCards,
                ToContainer = DeckManager.Instance.InventoryContainer,
                Direction = CardBatchDeal.Direction.BackToFront,
                MaxTotalDuration = m_maxDealOutDuration,
                Duration = m_dealOutDuration
            };
            m_modifierDeal = Card.Deal(data);
        }

        // Enemy cards are copied out of the UI container and their selection category is set to
        // Main before dealing. This batch sets no Direction.
        List<Card> enemyCards = new List<Card>(UIInventory.EnemyContainer.Cards);
        if (enemyCards.Count > 0)
        {
            foreach (Card card in enemyCards)
                card.Selectable.SelectionCategory = SelectionCategory.Main;

            CardBatchDeal.Data data = new CardBatchDeal.Data
            {
                Cards = enemyCards,
                ToContainer = DeckManager.Instance.EnemyContainer,
                MaxTotalDuration = m_maxDealOutDuration,
                Duration = m_dealOutDuration
            };
            m_enemiesDeal = Card.Deal(data);
        }

        m_yield = true;

        UIInventory.RefreshCardTemplates();

        MenuManager.Instance.Pop(UIInventory.Menu.Priority);
        m_menuTransitioning = true;
        // The handler subscribes after Pop and unsubscribes itself on its first call.
        UIInventory.Menu.OnTransitionsComplete += OnMenuTransitionComplete;
    }


    private void OnMenuTransitionComplete(Menu a_menu, bool a_open)
    {
        UIInventory.Menu.OnTransitionsComplete -= OnMenuTransitionComplete;
        // Only a close notification ends the wait; an open notification leaves m_menuTransitioning
        // as it was.
        if (!a_open)
            m_menuTransitioning = false;
    }


    protected override void OnEnter()
    {
        UISelectableGroup slotSelectableGroup = UIInventory.SlotSelectableGroup;
        UISelection.UnlockGroup(slotSelectableGroup);
        UISelection.TryClearGroup(slotSelectableGroup);
        UISelection.TryClearHover(slotSelectableGroup);

        // Pops everything above the closed state, ending this close sequence.
        UIInventory.StateMachine.PopTo<UIInventoryState_Closed>();
    }
}
