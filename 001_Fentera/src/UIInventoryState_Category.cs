/*
 * Runs the top level of the open inventory. On transition in, it puts the cards of any previously
 * active slot back in place. It then deals equipment cards (equipped first, then reserved), the
 * utility, blessing and curse cards, and any enemy cards into their UI containers, with a
 * staggered start for each batch. OnEnter makes the non-empty slots selectable and sets cancel to
 * close. Hovering a slot or an enemy card shows an Inspect button and a trait summary panel.
 * Selecting or inspecting pushes a further state chosen by card type. m_lastCardTraitSummary is
 * shared by the show and hide helpers, so only one summary panel is shown at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIInventoryState_Category : UIInventoryState
{
    /// <summary>
    /// Label for the F2 nav bar button that OnCardHovered sets up to call Inspect.
    /// </summary>
    [SerializeField]
    private StringLink m_inspectButtonText;

    /// <summary>
    /// Summary panel for slot cards that are not EquipmentCard, and for every hovered enemy card.
    /// </summary>
    [SerializeField]
    private HoverCardTraitSummary m_basicCardTraitSummary;

    [SerializeField]
    private HoverCardTraitSummary m_equipmentCardTraitSummary;

    /// <summary>
    /// Total time budget for the deal. Each batch gets this minus its own start delay, so with 0.5
    /// and a 0.1 step the batches get 0.5, 0.4 and 0.3 when all three deal.
    /// </summary>
    [SerializeField]
    private float m_maxDealInDuration = 0.5f;
    
    [SerializeField]
    private float m_dealInDuration = 0.2f;

    /// <summary>
    /// Added to startDelay only after a batch that actually dealt cards, so empty batches leave no
    /// gap.
    /// </summary>
    [SerializeField]
    private float m_slotDealDelay = 0.1f;

    /// <summary>
    /// Summary panel last passed to ShowTraitSummary; used to hide the old panel when switching and
    /// by HideTraitSummary.
    /// </summary>
    private HoverCardTraitSummary m_lastCardTraitSummary;


    protected override void TransitionIn()
    {
        Inventory.Data inventoryData = Player.Instance.InventoryData;
        // A slot is still active after a select state pops back here; its cards are restored
        // before the new deal starts.
        if (UIInventory.ActiveSlot != null)
        {
            // Selection on the slot group is unlocked and then blocked so nothing can be picked
            // while the slot retracts.
            UISelection.UnlockGroup(UIInventory.SlotSelectableGroup);
            UISelection.BlockSelection(UIInventory.SlotSelectableGroup);
            UIInventory.NavBar.ClearF2Button();

            // Moves the slot's equipped card to index 0, because OnSlotSelected, OnSlotHovered and
            // Inspect all read Cards[0].
            Card equippedCard = UIInventory.ActiveSlot.Container.Cards.FirstOrDefault(c => inventoryData.InventoryCategoryCards.Contains(c as EquipmentCard));
            if (equippedCard != null)
            {
                UIInventory.ActiveSlot.Container.ReleaseCard(equippedCard);
                UIInventory.ActiveSlot.Container.AcquireCard(equippedCard, 0);
            }

            UIInventory.ActiveSlot.Retract();
            foreach (UIInventorySlot slot in UIInventory.Slots)
            {
                slot.BringForward(null);
            }
        }

        // Cleared so the inspect states' Back, which checks ActiveSlot for null, treats cards as
        // coming from this top level.
        UIInventory.ActiveSlot = null;

        // The first batch starts at 0, which is why its data sets no StartDelay.
        float startDelay = 0f;

        // Inventory Category Slot
        List<Card> InventoryCategoryCards = new List<Card>();
        // Equipped category cards are listed first; reserved cards follow, and the ContainsRef
        // check skips any already in the list.
        foreach (var card in inventoryData.InventoryCategoryCards)
            InventoryCategoryCards.Add(card);
        // N.B. Reserve List order might change as Items are removed
        // Need to iterate backwards to get a consistent deal order
        for (int i = inventoryData.Reserve.Count - 1; i >= 0; i--)
        {
            EquipmentCard reservedCard = inventoryData.Reserve[i];
            if (!InventoryCategoryCards.ContainsRef(reservedCard))
                InventoryCategoryCards.Add(reservedCard);
        }

        if (InventoryCategoryCards.Count > 0)
        {
            // Unlike the other batches, GetContainer routes each card to the equipment slot for
            // its own EquipmentCategory. The cast assumes every listed card is an EquipmentCard,
            // which holds for both sources.
            CardBatchDeal.Data data = new CardBatchDeal.Data
            {
                Cards = InventoryCategoryCards,
                GetContainer = (Card c) => UIInventory.GetEquipmentSlot((c as EquipmentCard).EquipmentCategory).Container,
                Duration = m_dealInDuration,
                MaxTotalDuration = m_maxDealInDuration - startDelay
            };
            Card.Deal(data);
            startDelay += m_slotDealDelay;
        }

        // Modifier Slot
        List<Card> modifierCards = new List<Card>();
        // All modifier-type cards share one slot, in this order: utilities, then blessings, then
        // curses, each walked from its end.
        List<Utilities.ModifierData> utilityModifiers = Player.Instance.UtilitiesData.ModifierData;
        for (int i = utilityModifiers.Count - 1; i >= 0; i--)
            modifierCards.Add(utilityModifiers[i].Card);
        Modifiers.Data modifiers = Player.Instance.ModifiersData;
        // N.B. these lists could potentially change if you could remove cards from them
        // Need to iterate backwards to get a consistent deal order
        for (int i = modifiers.Blessings.Count - 1; i >= 0; i--)
            modifierCards.Add(modifiers.Blessings[i].Card);
        for (int i = modifiers.Curses.Count - 1; i >= 0; i--)
            modifierCards.Add(modifiers.Curses[i].Card);

        if (modifierCards.Count > 0)
        {
            CardBatchDeal.Data data = new CardBatchDeal.Data
            {
                Cards = modifierCards,
                ToContainer = UIInventory.ModifierSlot.Container,
                Duration = m_dealInDuration,
                MaxTotalDuration = m_maxDealInDuration - startDelay,
                StartDelay = startDelay
            };
            Card.Deal(data);
            startDelay += m_slotDealDelay;
        }

        // Enemy Slots
        CardContainer enemeyCardContainer = DeckManager.Instance.EnemyContainer;
        if (enemeyCardContainer.Cards.Count > 0)
        {
            // Centres the enemy row. For 4 cards the offset is 4/2 - 0.5 = 1.5 and is set to -1.5;
            // for 3 cards it is -1.0; for 1 card it stays 0.
            CardContainerLayoutIndexOffset indexOffset = UIInventory.EnemyContainer.Layout.IndexOffset;
            if (indexOffset != null)
            {
                float offset = 0;
                if (enemeyCardContainer.Cards.Count > 1)
                    offset = enemeyCardContainer.Cards.Count / 2.0f - 0.5f;
                indexOffset.SetOffset(-offset);
            }

            // The batch is built from a copy of the enemy container's list, not from the list
            // itself.
            CardBatchDeal.Data data = new CardBatchDeal.Data
            {
                Cards = new List<Card>(enemeyCardContainer.Cards),
                ToContainer = UIInventory.EnemyContainer,
                Duration = m_dealInDuration,
                MaxTotalDuration = m_maxDealInDuration - startDelay,
                StartDelay = startDelay
            };
            Card.Deal(data);

            // Removing before adding keeps a repeated TransitionIn from subscribing twice; Close
            // removes the handler again.
            UIInventory.EnemyContainer.SelectableGroup.OnChildHoveredEvent -= OnEnemyCardHovered;
            UIInventory.EnemyContainer.SelectableGroup.OnChildHoveredEvent += OnEnemyCardHovered;
        }

        UIInventory.RefreshCardTemplates();

        base.TransitionIn();
    }


    protected override void TransitionOut()
    {
        HideTraitSummary();
        m_lastCardTraitSummary = null;

        foreach (UIInventorySlot slot in UIInventory.Slots)
            slot.Container.Selectable.OnHoverEvent -= OnSlotHovered;

        UIInventory.SelectableGroup.SelectAction = null;
        UIInventory.SelectableGroup.CancelAction = null;

        UIInventory.SlotSelectableGroup.enabled = false;
        UIInventory.EnemyContainer.SelectableGroup.selectOnUp = null;

        UIInventory.NavBar.ClearF2Button();
        UIInventory.NavBar.ClearF1Button();

        base.TransitionOut();
    }


    /// <summary>
    /// Sets cancel to Close. Only slots holding cards get a select action and a hover handler;
    /// empty slots are disabled.
    /// </summary>
    protected override void OnEnter()
    {
        base.OnEnter();

        UIInventory.SelectableGroup.CancelContextText = UIStrings.Instance.Back;
        UIInventory.SelectableGroup.CancelAction = (UISelectable s) =>
        {
            Close();
        };

        UISelectableGroup slotSelectableGroup = UIInventory.SlotSelectableGroup;
        foreach (UIInventorySlot slot in UIInventory.Slots)
        {
            if (slot.Container.Cards.Count > 0)
            {
                slot.Container.Selectable.enabled = true;
                // The container's selectable is a child of the slot, so the slot is found through
                // the parent transform.
                slot.Container.Selectable.SelectAction = (UISelectable s) => { OnSlotSelected(s.transform.parent.GetComponent<UIInventorySlot>()); };
                // TransitionOut removes this handler from every slot, including slots that never
                // had it.
                slot.Container.Selectable.OnHoverEvent += OnSlotHovered;
            }
            else
            {
                slot.Container.Selectable.enabled = false;
            }
        }

        UISelectableGroup enemyGroup = UIInventory.EnemyContainer.SelectableGroup;
        // Moving up from the enemy row goes to the slot group.
        enemyGroup.selectOnUp = slotSelectableGroup;

        slotSelectableGroup.enabled = true;
        UISelection.UnlockGroup(UIInventory.SelectableGroup);
        UISelection.TrySetGroup(UIInventory.SelectableGroup, false);
        // Unlocks, makes the inventory group current, then locks selection to it so focus cannot
        // leave while this state is active.
        UISelection.LockGroup(UIInventory.SelectableGroup, UIInventory.SelectableGroup);
    }


    /// <summary>
    /// Sets ActiveSlot, which TransitionIn uses on return, then pushes a select state chosen by the
    /// first card's type. Any other card type sets ActiveSlot but pushes nothing.
    /// </summary>
    private void OnSlotSelected(UIInventorySlot a_slot)
    {
        UIInventory.ActiveSlot = a_slot;

        Card card = a_slot.Container.Cards[0];
        if ((card as EquipmentCard) != null)
            UIInventory.StateMachine.Push<UIInventoryState_SelectEquipment>();
        else if ((card as ModifierCard) != null
            || (card as UtilityCard) != null)
            UIInventory.StateMachine.Push<UIInventoryState_SelectModifier>();
    }


    /// <summary>
    /// The Inspect button appears only when the slot is hovered and its DisableCategoryInspect is
    /// false. An empty or inspect-disabled slot hides the summary.
    /// </summary>
    private void OnSlotHovered(UISelectable a_selectable, bool a_hovered)
    {
        UIInventorySlot slot = a_selectable.GetComponentInParent<UIInventorySlot>();
        OnCardHovered(a_hovered && !slot.DisableCategoryInspect);

        if (a_hovered)
        {
            HoverCardTraitSummary cardTraitSummary = null;

            if (!slot.DisableCategoryInspect && slot.Container.Cards.Count > 0)
            {
                Card card = slot.Container.Cards[0];

                if (card is EquipmentCard)
                    cardTraitSummary = m_equipmentCardTraitSummary;
                else
                    cardTraitSummary = m_basicCardTraitSummary;

                ShowTraitSummary(cardTraitSummary, card);
            }
            else
            {
                HideTraitSummary();
            }
        }
        else
        {
            HideTraitSummary();
        }
    }


    /// <summary>
    /// Handles hover on the enemy row's children. A hovered child without a Card component shows
    /// the button but no summary.
    /// </summary>
    private void OnEnemyCardHovered(UISelectableGroup a_group, UISelectable a_selectable, bool a_hovered)
    {
        OnCardHovered(a_hovered);

        if (a_hovered)
        {
            Card card = a_selectable.GetComponent<Card>();
            if (card != null)
                ShowTraitSummary(m_basicCardTraitSummary, card);
        }
        else
        {
            HideTraitSummary();
        }
    }


    /// <summary>
    /// Hovering adds the F2 Inspect button, which calls Inspect with the hovered selectable;
    /// un-hovering removes it.
    /// </summary>
    private void OnCardHovered(bool a_hovered)
    {
        if (a_hovered)
        {
            NavBarButton.Data inspectData = new NavBarButton.Data
            {
                Action = Inspect,
                Text = m_inspectButtonText,
                AlternateInputButton = InputButton.Inspect
            };

            UIInventory.NavBar.SetF2Button(inspectData);
        }
        else
        {
            UIInventory.NavBar.ClearF2Button();
        }
    }


    /// <summary>
    /// Hides the previous panel only when a different panel is requested. Passing null hides the
    /// old panel and records null.
    /// </summary>
    private void ShowTraitSummary(HoverCardTraitSummary a_traitSummary, Card a_card)
    {
        if (m_lastCardTraitSummary != a_traitSummary)
            HideTraitSummary();

        if (a_traitSummary != null)
        {
            a_traitSummary.Set(a_card);
            a_traitSummary.Transition.SetAutoShow();
        }

        m_lastCardTraitSummary = a_traitSummary;
    }


    /// <summary>
    /// m_lastCardTraitSummary is kept, so a later show of the same panel skips the hide step.
    /// </summary>
    private void HideTraitSummary()
    {
        if (m_lastCardTraitSummary != null)
            m_lastCardTraitSummary.Transition.SetAutoHide(true);
    }


    /// <summary>
    /// Drops the enemy hover handler added in TransitionIn before pushing the closing state.
    /// </summary>
    private void Close()
    {
        UIInventory.EnemyContainer.SelectableGroup.OnChildHoveredEvent -= OnEnemyCardHovered;
        UIInventory.StateMachine.Push<UIInventoryState_Out>();
    }


    /// <summary>
    /// The selectable is either a card itself or a slot container, in which case its first card is
    /// inspected. A container with no cards inspects nothing.
    /// </summary>
    private void Inspect(UISelectable a_selectable)
    {
        Card card = a_selectable.GetComponent<Card>();
        if (card == null)
        {
            CardContainer slot = a_selectable.GetComponent<CardContainer>();
            if (slot != null && slot.Cards.Count > 0)
                card = slot.Cards[0];
        }
        if (card != null)
            InspectCard(card);
    }


    /// <summary>
    /// InspectedCard is set before the push so the pushed state's OnEnter can read it. A card of
    /// any other type is recorded but nothing is pushed.
    /// </summary>
    private void InspectCard(Card a_card)
    {
        UIInventory.InspectedCard = a_card;

        if ((a_card as EquipmentCard) != null)
            UIInventory.StateMachine.Push<UIInventoryState_InspectEquipment>();
        else if ((a_card as ModifierCard) != null || (a_card as UtilityCard) != null)
            UIInventory.StateMachine.Push<UIInventoryState_InspectModifier>();
        else if ((a_card as SpawnerCard) != null)
            UIInventory.StateMachine.Push<UIInventoryState_InspectEnemy>();
    }
}
