/// <summary>
/// Holds its effects on the target only while it is the last of its side standing.
/// </summary>
public class CombatEffectBuffSolo : CombatEffectBuff
{
    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffSolo(this, a_targetController);
    }

    #endregion
}
