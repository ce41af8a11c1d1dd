/*
 * Idle loadout state: entering hides the slot group object, and Open plays the inventory open
 * effect and pushes the In state.
 */
using UnityEngine;

public class UIBossLoadoutState_Closed : UIBossLoadoutState
{
    [SerializeField]
    private StringLink m_inventoryButtonText;

    protected override void OnEnter()
    {
        Loadout.SlotSelectableGroup.gameObject.SetActive(false);

        base.OnEnter();
    }

    public void Open()
    {
        UIManager.Instance.TriggerEffect("inventory_open");
        Loadout.StateMachine.Push<UIBossLoadoutState_In>();
    }
}
