/// <summary>
/// Base inventory state that keeps the UIInventory passed to Init so subclasses can read it.
/// </summary>
public class UIInventoryState : SimpleState
{
    private UIInventory m_uiInventory = null;

    public UIInventory UIInventory
    {
        get { return m_uiInventory; }
    }

    public void Init(UIInventory a_uiInventory)
    {
        m_uiInventory = a_uiInventory;
    }
}
