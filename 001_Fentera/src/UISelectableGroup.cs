using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of selectables the selection moves within, such as a menu's buttons or a container's
/// cards. Groups nest (AddChild), link to each other with selectOn, remember what was hovered last
/// and carry the select, cancel and scroll actions for their selectables.
/// </summary>
public class UISelectableGroup : MonoBehaviour, IUISelectionObject
{
    public delegate void ChildHoverDelegate(UISelectableGroup a_group, UISelectable a_selectable, bool a_hovered);
    public delegate void FocusDelegate(UISelectableGroup a_group, bool a_focus);
    public delegate void NavigateDelegate(InputButton a_inputButton);

    /// <summary>
    /// History keeps this many selectables; older ones drop off.
    /// </summary>
    private const int k_maxHistory = 10;

    public UISelectableGroup selectOnUp;
    public UISelectableGroup selectOnDown;
    public UISelectableGroup selectOnLeft;
    public UISelectableGroup selectOnRight;

    [SerializeField]
    private SelectionCategory m_selectionCategory = SelectionCategory.Main;

    [SerializeField]
    private List<UISelectable> m_selectables = new List<UISelectable>();

    [SerializeField]
    private UISelectable m_defaultSelectable;

    [SerializeField]
    private UISelectable m_fallthroughSelectable;

    [SerializeField]
    private bool m_useHistory = true;

    [SerializeField]
    private StringLink m_titleContextLink;

    [SerializeField]
    private StringLink m_selectContextLink;

    [SerializeField]
    private StringLink m_cancelContextLink;

    [SerializeField]
    private StringLibrary m_contextStringLibrary;

    private IStringLibraryReader m_titleContextText;
    private IStringLibraryReader m_selectContextText;
    private IStringLibraryReader m_cancelContextText;
    private object[] m_titleContextParams;

    private readonly List<UISelectableGroup> m_children = new List<UISelectableGroup>();
    private readonly List<UISelectable> m_history = new List<UISelectable>();
    private readonly List<Func<UISelectableGroup, bool>> m_selectableConditions = new List<Func<UISelectableGroup, bool>>();
    private UISelectableGroup m_parent;

    public Action<UISelectable> SelectAction;
    public Action<UISelectable> CancelAction;
    public Action<UISelectable, float> ScrollAction;

    /// <summary>
    /// When set, picks the selectable hovered on entering the group, ahead of DefaultSelectable.
    /// </summary>
    public Func<UISelectable> GetDefaultSelectable;

    /// <summary>
    /// Every selectable of this group and the groups below must pass this to be selected.
    /// </summary>
    public Func<UISelectable, bool> CanSelectSelectableCondition;

    public event ChildHoverDelegate OnChildHoveredEvent;
    public event FocusDelegate OnFocus;
    public event NavigateDelegate OnNavigateEvent;

    public SelectionCategory SelectionCategory
    {
        get { return m_selectionCategory; }
        set { m_selectionCategory = value; }
    }

    public UISelection Selection
    {
        get { return UISelectionManager.GetSelection(SelectionCategory); }
    }

    /// <summary>
    /// The selectable hovered on entering the group when history gives none; the first one when
    /// none is set.
    /// </summary>
    public UISelectable DefaultSelectable
    {
        get
        {
            if (m_defaultSelectable != null)
            {
                return m_defaultSelectable;
            }

            return m_selectables.Count > 0 ? m_selectables[0] : null;
        }
        set { m_defaultSelectable = value; }
    }

    public UISelectable FallthroughSelectable
    {
        get { return m_fallthroughSelectable; }
    }

    public bool UseHistory
    {
        get { return m_useHistory; }
        set { m_useHistory = value; }
    }

    /// <summary>
    /// The selectable hovered most recently in this group, or null.
    /// </summary>
    public UISelectable LastHovered
    {
        get
        {
            for (int i = m_history.Count - 1; i >= 0; i--)
            {
                if (m_history[i] != null)
                {
                    return m_history[i];
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Every condition must hold for the selection to enter the group.
    /// </summary>
    public List<Func<UISelectableGroup, bool>> SelectableConditions
    {
        get { return m_selectableConditions; }
    }

    public IStringLibraryReader TitleContextText
    {
        get { return m_titleContextText; }
        set { m_titleContextText = value; }
    }

    public IStringLibraryReader SelectContextText
    {
        get { return m_selectContextText; }
        set { m_selectContextText = value; }
    }

    public IStringLibraryReader CancelContextText
    {
        get { return m_cancelContextText; }
        set { m_cancelContextText = value; }
    }

    public object[] TitleContextParams
    {
        get { return m_titleContextParams; }
        set { m_titleContextParams = value; }
    }

    public StringLibrary ContextStringLibrary
    {
        get
        {
            if (m_contextStringLibrary != null)
            {
                return m_contextStringLibrary;
            }

            UISelectableGroup parent = Parent;
            return parent != null ? parent.ContextStringLibrary : null;
        }
        set { m_contextStringLibrary = value; }
    }

    /// <summary>
    /// The group this one was added to with AddChild, else the nearest group above it in the
    /// hierarchy.
    /// </summary>
    internal UISelectableGroup Parent
    {
        get
        {
            if (m_parent != null)
            {
                return m_parent;
            }

            for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            {
                UISelectableGroup group = parent.GetComponent<UISelectableGroup>();
                if (group != null)
                {
                    return group;
                }
            }

            return null;
        }
    }

    internal List<UISelectable> Selectables
    {
        get { return m_selectables; }
    }

    /// <summary>
    /// The groups directly below this one: those added with AddChild and those whose nearest group
    /// in the hierarchy is this one.
    /// </summary>
    internal List<UISelectableGroup> Children
    {
        get
        {
            List<UISelectableGroup> children = new List<UISelectableGroup>(m_children);

            UISelectableGroup[] below = GetComponentsInChildren<UISelectableGroup>(true);
            for (int i = 0; i < below.Length; i++)
            {
                UISelectableGroup group = below[i];
                if (group != this && !children.Contains(group) && group.Parent == this)
                {
                    children.Add(group);
                }
            }

            return children;
        }
    }

    internal bool HasLinks
    {
        get { return selectOnUp != null || selectOnDown != null || selectOnLeft != null || selectOnRight != null; }
    }

    /// <summary>
    /// Active, enabled and passing every condition.
    /// </summary>
    internal bool CanBeSelected
    {
        get
        {
            if (this == null || !isActiveAndEnabled)
            {
                return false;
            }

            for (int i = 0; i < m_selectableConditions.Count; i++)
            {
                if (!m_selectableConditions[i](this))
                {
                    return false;
                }
            }

            return true;
        }
    }

    private void Awake()
    {
        TakeSerializedContextTexts();

        // Selectables placed in the group beforehand know their group from the start.
        for (int i = 0; i < m_selectables.Count; i++)
        {
            if (m_selectables[i] != null)
            {
                m_selectables[i].SetGroup(this);
            }
        }

        if (m_fallthroughSelectable != null && m_fallthroughSelectable.Group == null)
        {
            m_fallthroughSelectable.SetGroup(this);
        }
    }

    private void OnDestroy()
    {
        if (m_parent != null)
        {
            m_parent.m_children.Remove(this);
        }

        UISelection.OnGroupDestroyed(this);
    }

    /// <summary>
    /// Adds the selectable at the index (clamped), or at the end; it leaves any other group first.
    /// </summary>
    public void Add(UISelectable a_selectable, int a_index = -1)
    {
        if (a_selectable == null)
        {
            return;
        }

        if (a_selectable.Group != null && a_selectable.Group != this)
        {
            a_selectable.Group.Remove(a_selectable);
        }

        m_selectables.Remove(a_selectable);

        if (a_index < 0 || a_index > m_selectables.Count)
        {
            m_selectables.Add(a_selectable);
        }
        else
        {
            m_selectables.Insert(a_index, a_selectable);
        }

        a_selectable.SetGroup(this);
    }

    /// <summary>
    /// Takes the selectable out of the group and its history; a hover on it is cleared.
    /// </summary>
    public void Remove(UISelectable a_selectable)
    {
        if (ReferenceEquals(a_selectable, null))
        {
            return;
        }

        m_selectables.Remove(a_selectable);
        m_history.Remove(a_selectable);

        if (m_defaultSelectable == a_selectable)
        {
            m_defaultSelectable = null;
        }

        UISelection.OnSelectableRemoved(this, a_selectable);

        if (a_selectable.Group == this && a_selectable != m_fallthroughSelectable)
        {
            a_selectable.SetGroup(null);
        }
    }

    public bool Contains(UISelectable a_selectable)
    {
        return m_selectables.Contains(a_selectable);
    }

    /// <summary>
    /// Empties the group and its history. With a_destroy the selectables' objects are destroyed too.
    /// </summary>
    public void Clear(bool a_destroy = false)
    {
        UISelectable[] selectables = m_selectables.ToArray();

        m_selectables.Clear();
        m_history.Clear();
        m_defaultSelectable = null;

        for (int i = 0; i < selectables.Length; i++)
        {
            UISelectable selectable = selectables[i];
            if (selectable == null)
            {
                continue;
            }

            UISelection.OnSelectableRemoved(this, selectable);

            if (selectable.Group == this && selectable != m_fallthroughSelectable)
            {
                selectable.SetGroup(null);
            }

            if (a_destroy)
            {
                ObjectUtils.Destroy(selectable.gameObject);
            }
        }
    }

    /// <summary>
    /// Nests a group below this one: its selectables take this group's actions where they have none,
    /// and a lock on this group lets the selection move into it.
    /// </summary>
    public void AddChild(UISelectableGroup a_group)
    {
        if (a_group == null || a_group == this)
        {
            return;
        }

        if (a_group.m_parent != null)
        {
            a_group.m_parent.m_children.Remove(a_group);
        }

        a_group.m_parent = this;
        if (!m_children.Contains(a_group))
        {
            m_children.Add(a_group);
        }
    }

    /// <summary>
    /// Remembers the selectable as the last hovered, so entering the group again returns to it.
    /// </summary>
    public void AddToHistory(UISelectable a_selectable)
    {
        if (a_selectable == null)
        {
            return;
        }

        m_history.Remove(a_selectable);
        m_history.Add(a_selectable);

        if (m_history.Count > k_maxHistory)
        {
            m_history.RemoveAt(0);
        }
    }

    public void ClearHistory()
    {
        m_history.Clear();
    }

    /// <summary>
    /// True when this is the group or lies anywhere below it.
    /// </summary>
    internal bool IsWithin(UISelectableGroup a_group)
    {
        for (UISelectableGroup group = this; group != null; group = group.Parent)
        {
            if (group == a_group)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Where the hover goes on entering: the last hovered when history is on, then the default
    /// picker, the default, the first hoverable, then the same from the child groups.
    /// </summary>
    internal UISelectable GetStartSelectable()
    {
        if (m_useHistory)
        {
            UISelectable last = LastHovered;
            if (last != null && last.CanHover && last.Group != null && last.Group.IsWithin(this))
            {
                return last;
            }
        }

        if (GetDefaultSelectable != null)
        {
            UISelectable picked = GetDefaultSelectable();
            if (picked != null && picked.CanHover)
            {
                return picked;
            }
        }

        if (m_defaultSelectable != null && m_defaultSelectable.CanHover)
        {
            return m_defaultSelectable;
        }

        for (int i = 0; i < m_selectables.Count; i++)
        {
            UISelectable selectable = m_selectables[i];
            if (selectable != null && selectable.CanHover && selectable != m_fallthroughSelectable)
            {
                return selectable;
            }
        }

        List<UISelectableGroup> children = Children;
        for (int i = 0; i < children.Count; i++)
        {
            UISelectableGroup child = children[i];
            if (child != null && child.CanBeSelected)
            {
                UISelectable selectable = child.GetStartSelectable();
                if (selectable != null)
                {
                    return selectable;
                }
            }
        }

        return null;
    }

    internal bool HasOtherHoverable(UISelectable a_selectable)
    {
        for (int i = 0; i < m_selectables.Count; i++)
        {
            UISelectable selectable = m_selectables[i];
            if (selectable != null && selectable != a_selectable && selectable != m_fallthroughSelectable && selectable.CanHover)
            {
                return true;
            }
        }

        return false;
    }

    internal UISelectableGroup GetLink(InputButton a_inputButton)
    {
        switch (a_inputButton)
        {
            case InputButton.Up:
                return selectOnUp;
            case InputButton.Down:
                return selectOnDown;
            case InputButton.Left:
                return selectOnLeft;
            case InputButton.Right:
                return selectOnRight;
            default:
                return null;
        }
    }

    internal void RaiseFocus(bool a_focus)
    {
        if (OnFocus != null)
        {
            OnFocus(this, a_focus);
        }
    }

    internal void RaiseChildHovered(UISelectable a_selectable, bool a_hovered)
    {
        if (OnChildHoveredEvent != null)
        {
            OnChildHoveredEvent(this, a_selectable, a_hovered);
        }
    }

    internal void RaiseNavigate(InputButton a_inputButton)
    {
        if (OnNavigateEvent != null)
        {
            OnNavigateEvent(a_inputButton);
        }
    }

    /// <summary>
    /// The serialized texts are the starting values; callers may replace or clear them.
    /// </summary>
    private void TakeSerializedContextTexts()
    {
        m_titleContextText = LinkOrNull(m_titleContextLink);
        m_selectContextText = LinkOrNull(m_selectContextLink);
        m_cancelContextText = LinkOrNull(m_cancelContextLink);
    }

    private static IStringLibraryReader LinkOrNull(StringLink a_link)
    {
        return a_link != null && a_link.HasKey ? a_link : null;
    }
}
