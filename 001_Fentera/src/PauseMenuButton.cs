using System;
using UnityEngine;

/// <summary>
/// An item of the pause or settings screens. Selecting it runs OverrideOnClick when one is set,
/// otherwise it takes the pause menu to the item's target state.
/// </summary>
[RequireComponent(typeof(UISelectable))]
public class PauseMenuButton : MonoBehaviour
{
    [SerializeField]
    private PauseMenuManager.State.StateName m_targetState = PauseMenuManager.State.StateName.None;

    private Action<PauseMenuButton> m_overrideOnClick;

    /// <summary>
    /// Replaces the move to the target state.
    /// </summary>
    public Action<PauseMenuButton> OverrideOnClick
    {
        get { return m_overrideOnClick; }
        set { m_overrideOnClick = value; }
    }

    private void Awake()
    {
        GetComponent<UISelectable>().SelectAction = (UISelectable s) => { OnClick(); };
    }

    private void OnClick()
    {
        UIManager.Instance.TriggerEffect("pause_item_click");

        if (m_overrideOnClick != null)
        {
            m_overrideOnClick(this);
        }
        else
        {
            MenuManager.Instance.PauseMenuManager.SetState(m_targetState);
        }
    }
}
