/*
 * Base loadout state: Init stores the owning loadout for subclasses, and OnOpen is an empty hook
 * that states may override.
 */
using UnityEngine;

/// <summary>
/// Internal states for UIBossLoadout.
/// </summary>
public class UIBossLoadoutState : SimpleState
{
    private UIBossLoadout m_loadout;

    public UIBossLoadout Loadout
    {
        get { return m_loadout; }
    }

    public void Init(UIBossLoadout a_loadout)
    {
        m_loadout = a_loadout;
    }

    public virtual void OnOpen()
    {
    }
}
