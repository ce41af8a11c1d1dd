/// <summary>
/// Initializes every state on the stack machine with the same inventory UI, which each state keeps
/// for its later transitions.
/// </summary>
public class UIInventoryStateMachine : SimpleStackStateMachine<UIInventoryState>
{
    public void Init(UIInventory a_uiInventory)
    {
        foreach (UIInventoryState state in States)
        {
            state.Init(a_uiInventory);
        }
    }
}
