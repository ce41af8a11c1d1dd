/*
 * Drives the inventory screen while the player picks a card in the expanded equipment slot.
 * Entering collapses the other slots, routes page selection to an equip attempt, filters which
 * cards may be selected, and locks selection to the slot's card group; leaving unhooks these
 * handlers. Hovering an active card shows its trait summary and an inspect button, and inspecting
 * pushes the inspect state while remembering the card so the return trip hovers it again. Cancel,
 * an already-equipped pick and a finished equip all pop this state.
 */
using UnityEngine;

public class UIInventoryState_SelectEquipment : UIInventoryState
{
    [SerializeField] private StringLink m_inspectButtonText;
    [SerializeField] private PanelAlphaTween m_inventorySummaryTween;

    [SerializeField] private HoverCardTraitSummary m_traitSummary;

    /// <summary>
    /// Card handed to the inspect state; the next TransitionIn hovers it again and then clears it,
    /// so the hover is restored only once.
    /// </summary>
    private Card m_inspectedCard;

    protected override void TransitionIn()
    {
        UIInventorySlot activeSlot = UIInventory.ActiveSlot;

        // Close all other slots
        foreach (UIInventorySlot slot in UIInventory.Slots)
        {
            if (slot != activeSlot)
                slot.PushBack();
        }

        activeSlot.Expand();

        // Cards can Equip
        activeSlot.Browser.OnPageItemSelected = OnCardSelected;

        // The whole inventory group is filtered by CanSelect, and cancel from anywhere in it backs
        // out without equipping.
        UIInventory.SelectableGroup.CanSelectSelectableCondition = CanSelect;
        UIInventory.SelectableGroup.CancelAction = (s) => Back(false);

        // Card group stuff
        UISelectableGroup cardGroup = activeSlot.Container.SelectableGroup;
        // Assumes the slot container holds at least one card; an empty container would throw here.
        cardGroup.DefaultSelectable = activeSlot.Container.Cards[0].Selectable;
        cardGroup.OnChildHoveredEvent += OnCardHovered;
        cardGroup.enabled = true;

        // Enemy group stuff
        UISelectableGroup enemyGroup = UIInventory.EnemyContainer.SelectableGroup;
        // Moving up from the enemy cards lands in this slot's cards; TransitionOut clears the link
        // again.
        enemyGroup.selectOnUp = cardGroup;

        // Fix and control cards
        UISelection.UnlockGroup(cardGroup);
        // Unlock, clear, set and lock run in this order so the card group is released, reselected
        // and then locked with the inventory group.
        UISelection.TryClearGroup(cardGroup);
        UISelection.TrySetGroup(cardGroup, false);
        UISelection.LockGroup(cardGroup, UIInventory.SelectableGroup);

        // Card inspect
        if (m_inspectedCard != null)
        {
            // Coming back from inspection hovers the inspected card again, which brings back its
            // trait summary and inspect button.
            UISelection.TryHover(m_inspectedCard.Selectable);
            m_inspectedCard = null;
        }

        // TransitionOut snaps this tween hidden instead of playing a hide.
        m_inventorySummaryTween.Show(0.0f);

        base.TransitionIn();
    }

    protected override void TransitionOut()
    {
        // Unhooks each callback TransitionIn installed so they stop firing once another state is
        // active.
        UIInventory.ActiveSlot.Browser.OnPageItemSelected = null;
        UIInventory.SelectableGroup.CanSelectSelectableCondition = null;
        UIInventory.SelectableGroup.CancelAction = null;

        UISelectableGroup cardGroup = UIInventory.ActiveSlot.Container.SelectableGroup;
        // Mirrors the += in TransitionIn; without it each re-entry would add another hover
        // subscription.
        cardGroup.OnChildHoveredEvent -= OnCardHovered;

        cardGroup.enabled = false;

        UISelectableGroup enemyGroup = UIInventory.EnemyContainer.SelectableGroup;
        enemyGroup.selectOnUp = null;

        m_inventorySummaryTween.SnapHide();

        base.TransitionOut();
    }

    /// <summary>
    /// A selectable that is not an equipment card is allowed, as is a card outside the Active
    /// location; a card in the Active location is allowed only if it is equipped or the player's
    /// inventory can equip it.
    /// </summary>
    private bool CanSelect(UISelectable a_selectable)
    {
        EquipmentCard card = a_selectable.GetComponent<EquipmentCard>();
        if (card != null)
        {
            UIInventorySlot activeSlot = UIInventory.ActiveSlot;
            AltCardBrowserLayout.CardLocation cardLocation = activeSlot.Browser.Layout.GetCardLocation(card, activeSlot.Container.Cards);
            if (cardLocation == AltCardBrowserLayout.CardLocation.Active)
                return (card.IsEquipped || Inventory.CanEquip(Player.Instance.InventoryData, card));
        }

        return true;
    }

    /// <summary>
    /// An equipped card just leaves the state; otherwise the equip is tried only when allowed, with
    /// Back as its completion callback, so a card that cannot be equipped leaves this state active.
    /// </summary>
    private void OnCardSelected(UISelectable a_selectable)
    {
        EquipmentCard card = a_selectable.GetComponent<EquipmentCard>();

        // Check if card is already equipped and back out
        if (card.IsEquipped)
        {
            Back(true);
            return;
        }

        // Try and equip
        if (Inventory.CanEquip(Player.Instance.InventoryData, card))
            UIInventory.TryEquip(card, Back);
    }

    private void Back(bool a_equipped)
    {
        // Hides the trait summary before popping so it does not linger after leaving.
        m_traitSummary.Transition.SetAutoHide(true);
        UIInventory.StateMachine.Pop();
    }

    private void OnCardHovered(UISelectableGroup a_group, UISelectable a_selectable, bool a_hovered)
    {
        // Shows the summary and inspect button only for a non-fallthrough card in the Active
        // location; an unhover or any other selectable clears the button and hides the summary.
        if (a_hovered && CanShowTraitSummary(a_selectable))
        {
            NavBarButton.Data data = new NavBarButton.Data();
            data.Action = Inspect;
            data.Text = m_inspectButtonText;
            data.AlternateInputButton = InputButton.Inspect;
            UIInventory.NavBar.SetF2Button(data);

            m_traitSummary.Set(a_selectable.GetComponent<Card>());
            m_traitSummary.Transition.SetAutoShow();
        }
        else
        {
            UIInventory.NavBar.ClearF2Button();
            m_traitSummary.Transition.SetAutoHide(true);
        }
    }

    private bool CanShowTraitSummary(UISelectable a_selectable)
    {
        if (a_selectable.IsFallthrough)
            return false;

        Card card = a_selectable.GetComponent<Card>();
        if (card == null)
            return false;

        // Avoid cards that aren't in the deck
        UIInventorySlot activeSlot = UIInventory.ActiveSlot;
        AltCardBrowserLayout.CardLocation cardLocation = activeSlot.Browser.Layout.GetCardLocation(card, activeSlot.Container.Cards);
        if (cardLocation != AltCardBrowserLayout.CardLocation.Active)
            return false;

        return true;
    }

    /// <summary>
    /// Stores the card both here, for the hover on return, and on the inventory before pushing the
    /// inspect state.
    /// </summary>
    private void Inspect(UISelectable a_selectable)
    {
        m_traitSummary.Transition.SetAutoHide(true);

        // Save reference to card and then push card inspect
        m_inspectedCard = a_selectable.GetComponent<Card>();
        UIInventory.InspectedCard = m_inspectedCard;
        UIInventory.StateMachine.Push<UIInventoryState_InspectEquipment>();
    }
}
