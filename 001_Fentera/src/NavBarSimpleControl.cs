/*
 * Nav element whose visibility is set from outside through Set. It reapplies its linked text and
 * current tag each time it is enabled.
 */
using UnityEngine;

public class NavBarSimpleControl : NavBarControl
{

    [SerializeField]
    private StringLink m_text;

    private bool m_isNeeded = false;

    protected override bool IsNeeded
    {
        get
        {
            if (!base.IsNeeded)
            {
                return false;
            }
            return m_isNeeded;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SetText(m_text, null, m_elementTag);
    }

    public void Set(bool a_isNeeded)
    {
        m_isNeeded = a_isNeeded;
        Refresh();
    }
}
