/*
 * Base behaviour for one nav bar element. It shows or hides its own GameObject when IsNeeded
 * changes, and reads a per-tag highlight flag from the profile's key data. Subclasses can hook the
 * Unity callbacks and OnRefresh. Refresh keeps visibility and highlight in step, and SetText sets
 * the label and the tag together.
 */
using UnityEngine;
using System;

public abstract class NavBarControl : MonoBehaviour
{
    public enum NavElementTag
    {
        none = 0,
        navbar_campfire,
        navbar_inventory,
        navbar_move,
        navbar_dbcontinue,
        navbar_dbstart,
        navbar_twitchvote,
    }

    [SerializeField]
    private UILabel m_label;

    private NavBar m_parent;
    protected NavBarControl.NavElementTag m_elementTag = NavBarControl.NavElementTag.none;

    /// <summary>
    /// Starts true, so the first Refresh hides a control that is not needed and leaves a needed one
    /// as it is.
    /// </summary>
    private bool m_wasNeeded = true;

    protected virtual bool IsNeeded
    {
        get { return true; }
    }

    public NavBarControl.NavElementTag Tag
    {
        get { return m_elementTag; }
        set { m_elementTag = value; }
    }

    public NavBar Parent
    {
        get { return m_parent; }
        set { m_parent = value; }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void OnRefresh()
    {
    }

    /// <summary>
    /// Show or Hide runs only when IsNeeded changes, not on every call. The highlight is then
    /// reread from the profile, and the subclass hook runs last.
    /// </summary>
    public void Refresh()
    {
        if (!m_wasNeeded && IsNeeded)
        {
            m_wasNeeded = true;
            Show();
        }
        else if (m_wasNeeded && !IsNeeded)
        {
            m_wasNeeded = false;
            Hide();
        }

        ToggleHighlight(IsNavButtonHighlighted(m_elementTag));

        OnRefresh();
    }

    /// <summary>
    /// The tag is always overwritten, so a call that omits a_element resets it to none.
    /// </summary>
    public void SetText(IStringLibraryReader a_text, StringLibrary a_stringLibrary = null, NavElementTag a_element = NavElementTag.none)
    {
        UIUtils.SetLabelText(m_label, a_text, a_stringLibrary);
        SetElement(a_element);
    }

    private void SetElement(NavElementTag a_elementType)
    {
        m_elementTag = a_elementType;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetHighlight(NavBarControl.NavElementTag a_elementType, bool a_value)
    {
        if (m_elementTag == a_elementType)
        {
            ToggleHighlight(a_value);
        }
    }

    /// <summary>
    /// Highlighted when the key named after the tag, such as navbar_move, holds 1. Returns false
    /// when there is no profile or no key data.
    /// </summary>
    protected bool IsNavButtonHighlighted(NavBarControl.NavElementTag a_elementType)
    {
        if (ProfileManager.Instance != null && ProfileManager.Instance.Profile != null && ProfileManager.Instance.Profile.KeyData != null)
        {
            Fentera.Data.KeyData keyData = ProfileManager.Instance.Profile.KeyData;
            return (keyData.GetInt(s_cachedNavElementTagNames[(int)a_elementType], 0) == 1);
        }

        return false;
    }

    public void ToggleHighlight(bool a_show)
    {
        UIEffectToggle effectToggle = GetComponent<UIEffectToggle>();
        if (effectToggle != null)
        {
            effectToggle.ToggleEffect(a_show);
        }
    }

    /// <summary>
    /// Indexed by the enum's integer value, which lines up because GetNames orders names by value
    /// and the values run from 0 without gaps.
    /// </summary>
    static readonly string[] s_cachedNavElementTagNames = Enum.GetNames(typeof(NavBarControl.NavElementTag));
}
