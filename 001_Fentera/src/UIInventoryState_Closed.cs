/*
 * Idle state for the closed inventory. Each update re-evaluates CanOpen and adds or removes the F1
 * inventory button on the primary nav bar, but only when the result changes from the last frame.
 * The button's action calls Open, which plays the open effect and pushes the opening state.
 */
using UnityEngine;

public class UIInventoryState_Closed : UIInventoryState
{
    [SerializeField]
    private StringLink m_inventoryButtonText;

    /// <summary>
    /// CanOpen result from the last update. It is reset to false in OnEnter, so the first update
    /// that finds CanOpen true adds the button.
    /// </summary>
    private bool m_couldOpen;

    /// <summary>
    /// True only in the map game state with a valid encounter panel selection. If the encounter
    /// panel's own group is selected and the encounter has a running page node, that page decides.
    /// Otherwise it is true only when the map's group holds the selection.
    /// </summary>
    private bool CanOpen
    {
        get
        {
            if (Game.Instance.ActiveGameState is GameState_Map)
            {
                EncounterPanel encounterPanel = CardTableManager.Instance.EncounterPanel;
                if (!encounterPanel.SelectableGroup.Selection.IsValid)
                    return false;

                UISelectableGroup selectedGroup = encounterPanel.SelectableGroup.Selection.SelectedGroup;
                if (Encounter.Instance != null && selectedGroup == encounterPanel.SelectableGroup)
                {
                    PageNode runningNode = Encounter.Instance.graph.GetRunningNode<PageNode>();
                    if (runningNode != null)
                        return runningNode.Page.CanShowInventory;
                }

                return selectedGroup == Map.Instance.SelectableGroup;
            }
            else
            {
                return false;
            }
        }
    }


    protected override void OnEnter()
    {
        m_couldOpen = false;

        // Hides the inventory slot group while the inventory is closed; the opening state shows it
        // again.
        UIInventory.SlotSelectableGroup.gameObject.SetActive(false);

        base.OnEnter();
    }


    protected override void OnExit()
    {
        // Removes the F1 button this state may have set on the primary nav bar.
        UI2D.Instance.PrimaryNavBar.ClearF1Button();

        base.OnExit();
    }


    protected override void OnUpdate()
    {
        bool couldOpen = CanOpen;
        // Nav bar changes happen only on a change of result, not every frame.
        if (couldOpen != m_couldOpen)
        {
            SelectionNavBar navBar = UI2D.Instance.PrimaryNavBar;
            if (couldOpen)
            {
                NavBarButton.Data inventoryData = new NavBarButton.Data
                {
                    Action = (UISelectable s) => { Open(); },
                    Text = m_inventoryButtonText,
                    Element = NavBarControl.NavElementTag.navbar_inventory
                };

                navBar.SetF1Button(inventoryData);
            }
            else
            {
                navBar.ClearF1Button();
            }

            m_couldOpen = couldOpen;
        }
    }


    public void Open()
    {
        UIManager.Instance.TriggerEffect("inventory_open");
        UIInventory.StateMachine.Push<UIInventoryState_In>();
    }
}
