using UnityEngine;

/// <summary>
/// The Veteran's Ring: each application stacks a buff on the target, and the effects land when
/// the stack reaches VeteranStacks.
/// </summary>
public class CombatEffectBuffVeteransRing : CombatEffectBuff
{
    #region Inspector Variables

    [SerializeField]
    private int m_veteranStacks = 1;

    #endregion

    #region Properties

    public int VeteranStacks
    {
        get { return m_veteranStacks; }
    }

    #endregion

    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffVeteransRing(this, a_targetController);
    }

    #endregion
}
