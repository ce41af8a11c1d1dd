/*
 * Drives the inventory screen while the player browses cards in the expanded modifier slot, with
 * no equip action. Entering collapses the other slots, locks selection to the slot's card group
 * and lets cancel on either the card or the enemy group pop the state. Hovering an active card
 * shows its trait summary and an inspect button; inspecting pushes the modifier inspect state and
 * keeps the card so that returning hovers it again.
 */
using UnityEngine;

public class UIInventoryState_SelectModifier : UIInventoryState
{
    [SerializeField] private StringLink m_inspectButtonText;

    [SerializeField] private HoverCardTraitSummary m_traitSummary;

    /// <summary>
    /// Card handed to the inspect state; the next TransitionIn hovers it again and then clears it.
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

        // Card group stuff
        UISelectableGroup cardGroup = activeSlot.Container.SelectableGroup;
        // Cancel is placed on the card group and the enemy group rather than on the whole
        // inventory group.
        cardGroup.CancelAction = (s) => Back();
        // Assumes the slot container holds at least one card; an empty container would throw here.
        cardGroup.DefaultSelectable = activeSlot.Container.Cards[0].Selectable;
        cardGroup.OnChildHoveredEvent += OnCardHovered;
        cardGroup.enabled = true;

        // Enemy group stuff
        UISelectableGroup enemyGroup = UIInventory.EnemyContainer.SelectableGroup;
        enemyGroup.CancelAction = (s) => Back();
        // Moving up from the enemy cards lands in this slot's cards; TransitionOut clears this and
        // the enemy cancel.
        enemyGroup.selectOnUp = cardGroup;

        // Fix and control cards
        UISelection.UnlockGroup(cardGroup);
        // The card group is unlocked, cleared and reselected, then locked with the inventory
        // group, in that order.
        UISelection.TryClearGroup(cardGroup);
        UISelection.TrySetGroup(cardGroup, false);
        UISelection.LockGroup(cardGroup, UIInventory.SelectableGroup);

        // Card inspect
        if (m_inspectedCard != null)
        {
            // Coming back from inspection hovers the card again, which brings back its summary and
            // inspect button.
            UISelection.TryHover(m_inspectedCard.Selectable);
            m_inspectedCard = null;
        }

        base.TransitionIn();
    }

    protected override void TransitionOut()
    {
        UIInventory.SelectableGroup.CanSelectSelectableCondition = null;

        UISelectableGroup cardGroup = UIInventory.ActiveSlot.Container.SelectableGroup;
        // Mirrors the += in TransitionIn so re-entry does not stack hover handlers.
        cardGroup.OnChildHoveredEvent -= OnCardHovered;

        cardGroup.enabled = false;

        UISelectableGroup enemyGroup = UIInventory.EnemyContainer.SelectableGroup;
        enemyGroup.CancelAction = null;
        enemyGroup.selectOnUp = null;

        base.TransitionOut();
    }

    private void Back()
    {
        // Hides the trait summary before popping so it does not linger after leaving.
        m_traitSummary.Transition.SetAutoHide(true);
        UIInventory.StateMachine.Pop();
    }

    private void OnCardHovered(UISelectableGroup a_group, UISelectable a_selectable, bool a_hovered)
    {
        // Only a non-fallthrough card in the Active location gets the summary and inspect button;
        // anything else clears both.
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
    /// Stores the card locally and on the inventory before pushing the modifier inspect state.
    /// </summary>
    private void Inspect(UISelectable a_selectable)
    {
        m_traitSummary.Transition.SetAutoHide(true);

        // Save reference to card and then push card inspect
        m_inspectedCard = a_selectable.GetComponent<Card>();
        UIInventory.InspectedCard = m_inspectedCard;
        UIInventory.StateMachine.Push<UIInventoryState_InspectModifier>();
    }
}
