/*
 * Builds one ControlBindElement row per PlayerAction in either the combat or the UI action set. It
 * adds every row's binding fields to the grid's selectable group and links the rows for up and
 * down navigation. Each binding event clears the invalid flag on every row and redraws them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using InControl;
using Fentera;

public class ControlsBindingsGrid : MonoBehaviour
{
	public enum BindingCategory
	{
		Combat,
		UI
	}

	[SerializeField]
	private BindingCategory m_category;

	[SerializeField]
	private UIGrid m_grid;

	[SerializeField]
	private ControlBindElement m_bindElementPrefab;

	private List<ControlBindElement> m_bindElements = new List<ControlBindElement>();

	public List<ControlBindElement> BindElements
	{
		get
		{
			return m_bindElements;
		}
	}

	public UISelectableGroup SelectableGroup
	{
		get
		{
			return m_grid.GetComponent<UISelectableGroup>();
		}
	}

	/// <summary>
	/// Run this only once: rows are appended to m_bindElements without clearing it, so a second
	/// call adds another full set.
	/// </summary>
	public void Init(UISelectableGroup a_selectOnUp)
	{
		UISelectableGroup selectableGroup = SelectableGroup;

        List<PlayerAction> actions = GetPlayerActions(m_category);

		if (actions != null)
		{
	        for (int i = 0; i < actions.Count; ++i)
	        {
				ControlBindElement bind = ObjectUtils.Instantiate<ControlBindElement>(m_bindElementPrefab, m_grid.transform, true);

				bind.gameObject.name = i.ToString();

				bind.PlayerAction = actions[i];

	            bind.OnBind += DuplicateCheck;

		        for (int j = 0; j < bind.BindingFields.Length; ++j)
		        {
                    selectableGroup.Add(bind.BindingFields[j].Selectable);
		        }

                // The first row's first field becomes the group default, which assumes the prefab
                // has at least one binding field.
                if (selectableGroup.DefaultSelectable == null)
                {
                    selectableGroup.DefaultSelectable = bind.BindingFields[0].Selectable;
                }

		        if (m_bindElements.Count > 0)
		        {
					// Each new row is linked both ways with the previous one, so the rows form a
					// vertical chain in action-set order.
					ControlBindElement prev = m_bindElements[m_bindElements.Count - 1];

		            prev.SelectOnDown = bind;
		            bind.SelectOnUp = prev;
		        }

	            m_bindElements.Add(bind);
	        }
		}

        // When a grid above is given, it is linked both ways at group level so navigation can move
        // between grids.
        if (a_selectOnUp != null)
        {
            selectableGroup.selectOnUp = a_selectOnUp;
            a_selectOnUp.selectOnDown = selectableGroup;
        }

        this.DuplicateCheck();

		m_grid.Reposition();
	}

    private List<PlayerAction> GetPlayerActions(BindingCategory a_category)
    {
    	switch (a_category)
    	{
    		case BindingCategory.Combat:
                return Fentera.InputManager.Instance.CombatActionSet.Actions.ToList<PlayerAction>();
    		case BindingCategory.UI:
                return Fentera.InputManager.Instance.UIActionSet.Actions.ToList<PlayerAction>();
    		default:
    			return null;
    	}
    }

    public void Refresh()
    {
        for (int i = 0; i < m_bindElements.Count; ++i)
        {
            // Assigns each row its own action again, so whatever the PlayerAction setter does on
            // assignment runs again for every row.
            m_bindElements[i].PlayerAction = m_bindElements[i].PlayerAction;
        }
    }

    private void DuplicateCheck()
    {
        foreach (ControlBindElement element in m_bindElements)
        {
        	element.Invalid = false;
        }

        this.Refresh();
    }
}
