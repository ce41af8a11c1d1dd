using UnityEngine;

/// <summary>
/// Holds its effects on the target for as long as the target stays in the disabled state State
/// (stunned, prone, frozen or snared).
/// </summary>
public class CombatEffectBuffDisabled : CombatEffectBuff
{
    #region Inspector Variables

    [SerializeField]
    private DisabledState m_state;

    #endregion

    #region Properties

    public DisabledState State
    {
        get { return m_state; }
    }

    #endregion

    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffDisabled(this, a_targetController);
    }

    #endregion
}
