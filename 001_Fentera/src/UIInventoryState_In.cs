/// <summary>
/// Opens the inventory. It places the slots at the top when enemy cards exist and in the centre
/// otherwise, and enables the enemy row's selection only in the first case. It then pushes the
/// inventory menu and initialises every slot. On entering, it drops the selection history if the
/// default selectable can't be selected, shows the slot group, and pushes the category state.
/// </summary>
public class UIInventoryState_In : UIInventoryState
{
    protected override void TransitionIn()
    {
        if (DeckManager.Instance.EnemyContainer.Cards.Count > 0)
        {
            UIInventory.SlotsTransform.position = UIInventory.SlotsPositionTop.position;
            UIInventory.EnemyContainer.SelectableGroup.enabled = true;
        }
        else
        {
            UIInventory.SlotsTransform.position = UIInventory.SlotsPositionCentre.position;
            UIInventory.EnemyContainer.SelectableGroup.enabled = false;
        }
        MenuManager.Instance.Push(UIInventory.Menu);
        foreach (UIInventorySlot slot in UIInventory.Slots)
        {
            slot.Init();
        }
        base.TransitionIn();
    }

    protected override void OnEnter()
    {
        if (!UIInventory.SelectableGroup.DefaultSelectable.IsSelectable)
            UIInventory.SelectableGroup.ClearHistory();

        UIInventory.SlotSelectableGroup.gameObject.SetActive(true);
        UIInventory.StateMachine.Push<UIInventoryState_Category>();
    }
}
