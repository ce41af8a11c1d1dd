/// <summary>
/// Shows a modifier or utility card up close. On entering, it deals UIInventory.InspectedCard into
/// the zoom container and locks selection and hover on it. It shows the card in the old card info
/// panel. Cancel runs Back, which blocks selection, clears the panel, calls the card's Back, lays
/// out the active slot's cards again and pops.
/// </summary>
public class UIInventoryState_InspectModifier : UIInventoryState
{
    private Card m_inspectedCard;
    private int m_slotCentreIndex;


    protected override void TransitionIn()
    {
        UIInventory.NavBar.ClearF2Button();

        base.TransitionIn();
    }


    protected override void OnEnter()
    {
        base.OnEnter();

        // Kept as a plain Card with no cast, since both ModifierCard and UtilityCard reach this
        // state.
        m_inspectedCard = UIInventory.InspectedCard;

        UIInventory.ZoomContainer.SelectableGroup.SelectAction = null;
        UIInventory.ZoomContainer.SelectableGroup.CancelAction = (UISelectable s) =>
        {
            Back();
        };

        UISelectableGroup cardSelectableGroup = UIInventory.ZoomContainer.SelectableGroup;
        UISelection.UnlockGroup(cardSelectableGroup);
        UISelection.TryClearGroup(cardSelectableGroup);
        Card.Deal(m_inspectedCard, UIInventory.ZoomContainer);
        // Same order as the other inspect states: unlock, clear, deal, set the card as the
        // selection, then lock group and hover.
        UISelection.TrySetGroup(cardSelectableGroup, m_inspectedCard.Selectable, true);
        UISelection.LockGroup(cardSelectableGroup);
        UISelection.LockHoveredObject(cardSelectableGroup);

        // Only the old panel is used; there is no comparison card.
        UI2D.Instance.OldCardInfoPanel.Set(m_inspectedCard);
    }


    private void Back()
    {
        UISelection.BlockSelection(UIInventory.ZoomContainer.SelectableGroup);

        UI2D.Instance.OldCardInfoPanel.Set(null);

        m_inspectedCard.Back();

        UIInventorySlot slot = UIInventory.ActiveSlot;
        // The slot's cards are laid out again over 0.2 whenever a slot is active.
        if (slot != null)
            slot.Container.RepositionCards(0.2f);

        UIInventory.StateMachine.Pop();
    }
}
