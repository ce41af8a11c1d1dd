using UnityEngine;

/// <summary>
/// Base of the settings screens. Listens to the transitions of the menu it sits under: showing
/// gives the screen's group the selection and makes cancel leave the settings, hiding clears the
/// selection and hands it back to the group that had it.
/// </summary>
public class SettingsScreen : MonoBehaviour
{
    private Menu m_menu;

    private UISelectableGroup m_returnGroup;

    /// <summary>
    /// The group on this object that holds the screen's items.
    /// </summary>
    public UISelectableGroup SelectableGroup
    {
        get { return GetComponent<UISelectableGroup>(); }
    }

    protected virtual void Awake()
    {
        m_menu = ObjectUtils.GetParent<Menu>(transform);
        if (m_menu != null)
        {
            m_menu.OnTransitionStart += OnTransitionStart;
        }
    }

    private void OnDestroy()
    {
        if (m_menu != null)
        {
            m_menu.OnTransitionStart -= OnTransitionStart;
        }
    }

    public virtual void OnTransitionStart(Menu a_menu, bool a_showing)
    {
        UISelectableGroup selectableGroup = SelectableGroup;
        if (selectableGroup == null)
        {
            return;
        }

        if (a_showing)
        {
            selectableGroup.CancelAction = (UISelectable s) => { OnControlCancel(); };

            m_returnGroup = UISelectionManager.GetSelection(selectableGroup.SelectionCategory).SelectedGroup;
            UISelection.UnlockGroup(selectableGroup);
            UISelection.TrySetGroup(selectableGroup);
        }
        else
        {
            UISelection.UnlockGroup(selectableGroup);
            UISelection.TryClearHover(selectableGroup);
            UISelection.TryClearGroup(selectableGroup);
            if (m_returnGroup != null)
            {
                UISelection.TrySetGroup(m_returnGroup);
            }
        }
    }

    /// <summary>
    /// Cancel path of the settings: back to the screen that opened them.
    /// </summary>
    protected void OnControlCancel()
    {
        UIManager.Instance.TriggerEffect("pause_item_click");
        MenuManager.Instance.PauseMenuManager.Back();
    }
}
