/// <summary>
/// Shows a single enemy card up close. On entering, it deals the SpawnerCard recorded in
/// UIInventory.InspectedCard into the zoom container, locks selection and hover on it, and shows
/// the card in the new card info panel. Cancel runs Back, which blocks selection, clears the panel,
/// calls the card's Back and pops back to the previous state.
/// </summary>
public class UIInventoryState_InspectEnemy : UIInventoryState
{
    private SpawnerCard m_inspectedCard;
    private int m_slotCentreIndex;


    protected override void TransitionIn()
    {
        UIInventory.NavBar.ClearF2Button();

        base.TransitionIn();
    }


    protected override void OnEnter()
    {
        base.OnEnter();

        // The cast yields null for non-SpawnerCard cards; InspectCard pushes this state only for a
        // SpawnerCard.
        m_inspectedCard = UIInventory.InspectedCard as SpawnerCard;

        UIInventory.ZoomContainer.SelectableGroup.SelectAction = null;
        UIInventory.ZoomContainer.SelectableGroup.CancelAction = (UISelectable s) =>
        {
            Back();
        };

        UISelectableGroup cardSelectableGroup = UIInventory.ZoomContainer.SelectableGroup;
        UISelection.UnlockGroup(cardSelectableGroup);
        // The group is cleared before the deal and then set to the dealt card's selectable, so
        // selection lands on the card.
        UISelection.TryClearGroup(cardSelectableGroup);
        Card.Deal(m_inspectedCard, UIInventory.ZoomContainer);
        UISelection.TrySetGroup(cardSelectableGroup, m_inspectedCard.Selectable, true);
        UISelection.LockGroup(cardSelectableGroup);
        // Locks the group and its hover so focus stays on the zoomed card until Back.
        UISelection.LockHoveredObject(cardSelectableGroup);

        UI2D.Instance.NewCardInfoPanel.Set(m_inspectedCard);
    }


    private void Back()
    {
        // Selection is blocked first so no input reaches the card while it leaves the zoom
        // container.
        UISelection.BlockSelection(UIInventory.ZoomContainer.SelectableGroup);

        UI2D.Instance.NewCardInfoPanel.Set(null);

        m_inspectedCard.Back();

        UIInventory.StateMachine.Pop();
    }
}
